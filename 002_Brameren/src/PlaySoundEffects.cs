/*
 * Plays a sound after a delay. The sound is played in FinalizeAnimationSub, so a delay of zero or
 * less plays it at once when playing. Otherwise the updates count the delay down to zero first.
 */
using UnityEngine;

public class PlaySoundEffects : BaseEffects
{
    [SerializeField]
    private string soundEffect;
    [SerializeField]
    private float delay;
    private float delayRemaining;
    
    protected override void PlayAnimationSub()
    {
        delayRemaining = delay;
        if(delayRemaining <= 0)
        {
            FinalizeAnimation();
        }
    }

    protected override void UpdateAnimationSub()
    {
        delayRemaining -= Time.deltaTime;
        if (delayRemaining <= 0)
        {
            FinalizeAnimation();
        }
    }

    protected override void FinalizeAnimationSub()
    {
        AudioController.Play(soundEffect);
    }
}
