/*
 * Reusable asset of effect-group playback options: handling of a disabled target on play, what
 * happens when finished, and restart behaviour on activation.
 */
using UnityEngine;

namespace FENRIREX
{
	[CreateAssetMenu(menuName = "FENRIREX/TSEffectGroup Effect Settings", fileName = "TSEffectGroup Effect Settings")]
	public class TSEffectGroupEffectSettings : ScriptableObject
    {
	    public EnableCondition ifTargetDisabledOnPlay;
		public DisableCondition whenFinished;
		public ResetOnPlay onActivation = ResetOnPlay.RestartTween;
	    public bool raiseOnFinishedOnDisable = true;
    }
}
