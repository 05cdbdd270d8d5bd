// Plain stand-in for the post-processing stack (UnityEngine.PostProcessing), written from this game's
// callers: a profile holds the state of its effects.
namespace UnityEngine.PostProcessing
{
	public class PostProcessingProfile : ScriptableObject
	{
		public GrainModel grain = new GrainModel();
		public BloomModel bloom = new BloomModel();
	}

	public class GrainModel
	{
		public bool enabled;
	}

	public class BloomModel
	{
		public Settings settings;

		public struct Settings
		{
		}
	}
}
