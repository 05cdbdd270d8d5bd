// Plain stand-in for the engine's UI layout groups: they hold their settings; no layout is computed.
namespace UnityEngine.UI
{
	public abstract class LayoutGroup : MonoBehaviour
	{
	}

	public class GridLayoutGroup : LayoutGroup
	{
	}
}
