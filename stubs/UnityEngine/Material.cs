// Plain stand-in for the engine's material and shader: a material keeps the values set on it; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
		public Texture mainTexture;

		readonly Dictionary<int, float> floats = new Dictionary<int, float>();
		readonly Dictionary<int, Color> colors = new Dictionary<int, Color>();

		public Material()
		{
		}

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		// A copy of another material with its values.
		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			color = source.color;
			mainTexture = source.mainTexture;
			floats = new Dictionary<int, float>(source.floats);
			colors = new Dictionary<int, Color>(source.colors);
		}

		public void SetFloat(int nameID, float value) { floats[nameID] = value; }
		public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
		public float GetFloat(int nameID) { float v; floats.TryGetValue(nameID, out v); return v; }
		public float GetFloat(string name) { return GetFloat(Shader.PropertyToID(name)); }

		public void SetColor(int nameID, Color value) { colors[nameID] = value; }
		public void SetColor(string name, Color value) { SetColor(Shader.PropertyToID(name), value); }
		public Color GetColor(int nameID) { Color v; colors.TryGetValue(nameID, out v); return v; }
		public Color GetColor(string name) { return GetColor(Shader.PropertyToID(name)); }
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

		// The same id for the same name, for the whole run.
		public static int PropertyToID(string name)
		{
			int id;
			if (!ids.TryGetValue(name, out id))
			{
				id = ids.Count + 1;
				ids[name] = id;
			}
			return id;
		}

		public static Shader Find(string name)
		{
			Shader shader = new Shader();
			shader.name = name;
			return shader;
		}
	}
}
