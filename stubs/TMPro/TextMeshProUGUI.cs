// Plain stand-in for TextMesh Pro (TMPro), written from this game's callers: the UI text.
namespace TMPro
{
	public class TextMeshProUGUI : TMP_Text
	{
	}
}
