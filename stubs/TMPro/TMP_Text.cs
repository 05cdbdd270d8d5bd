// Plain stand-in for TextMesh Pro (TMPro), written from this game's callers: text components that
// hold their text and colour (from Graphic) and draw nothing.
using UnityEngine.UI;

namespace TMPro
{
	public abstract class TMP_Text : MaskableGraphic
	{
		public string text = "";
	}
}
