// Plain stand-in for TextMesh Pro (TMPro), written from this game's callers: the world-space text.
namespace TMPro
{
	public class TextMeshPro : TMP_Text
	{
	}
}
