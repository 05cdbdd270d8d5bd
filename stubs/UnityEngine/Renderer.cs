// Plain stand-in for the engine's renderers: they hold their materials, sorting and line points; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
		public string sortingLayerName = "Default";

		Material _material;
		Material _sharedMaterial;

		// The renderer's own material; made blank on first use.
		public Material material
		{
			get { return _material ?? (_material = new Material(sharedMaterial)); }
			set { _material = value; }
		}

		public Material sharedMaterial
		{
			get { return _material ?? _sharedMaterial ?? (_sharedMaterial = new Material((Shader)null)); }
			set { _sharedMaterial = value; _material = null; }
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public class ParticleSystemRenderer : Renderer
	{
	}

	public class LineRenderer : Renderer
	{
		public float widthMultiplier = 1;

		List<Vector3> positions = new List<Vector3>();

		public int positionCount
		{
			get { return positions.Count; }
			set
			{
				while (positions.Count < value) positions.Add(Vector3.zero);
				if (positions.Count > value) positions.RemoveRange(value, positions.Count - value);
			}
		}

		public void SetPosition(int index, Vector3 position)
		{
			positions[index] = position;
		}

		public Vector3 GetPosition(int index)
		{
			return positions[index];
		}

		public void SetPositions(Vector3[] newPositions)
		{
			for (int i = 0; i < newPositions.Length && i < positions.Count; i++) positions[i] = newPositions[i];
		}
	}

	public class TrailRenderer : Renderer
	{
		public float time = 5;

		/// <summary>
		/// Empty here because the stub keeps no trail points; in Unity, Clear removes every point
		/// of the trail.
		/// </summary>
		public void Clear()
		{
		}
	}
}
