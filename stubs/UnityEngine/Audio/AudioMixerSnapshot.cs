// Stand-in for UnityEngine.Audio (Unity is the host and is not rebuilt): AudioMixerSnapshot. There is no mixer to
// blend, so a transition changes nothing that can be heard.
namespace UnityEngine.Audio
{
	public class AudioMixerSnapshot : Object
	{
		public void TransitionTo(float timeToReach) { }
	}
}
