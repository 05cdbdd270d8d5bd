// Plain stand-in for the engine's 3D text component: it holds its string and colour; nothing is drawn.
namespace UnityEngine
{
	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}
}
