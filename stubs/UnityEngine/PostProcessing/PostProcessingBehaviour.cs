// Plain stand-in for the post-processing stack (UnityEngine.PostProcessing), written from this game's
// callers: it holds its profile and renders nothing.
namespace UnityEngine.PostProcessing
{
	public class PostProcessingBehaviour : MonoBehaviour
	{
		public PostProcessingProfile profile;
	}
}
