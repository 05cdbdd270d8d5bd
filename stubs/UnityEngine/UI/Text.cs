// Plain stand-in for the engine's UI text: it holds its string and style; nothing is drawn.
namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		public string text = "";
	}
}
