/// <summary>
/// Effects event that, when run, raises the static onPlayActiveSkillAnimation delegate with the
/// stored ActiveSkill; queueAnimation goes to the base constructor.
/// </summary>
public class PlayActiveSkillAnimation : BaseEffectsEvent
{
    public PlayActiveSkillAnimation(ActiveSkill activeSkill, bool queueAnimation) : base(queueAnimation)
    {
        this.activeSkill = activeSkill;
    }

    public override void RunAnimation()
    {
        PlayActiveSkillAnimation.TriggerOnPlayActiveSkillAnimation(this.activeSkill);
    }

    private static void TriggerOnPlayActiveSkillAnimation(ActiveSkill activeSkill)
    {
        // The delegate is null when nothing is subscribed, so it is checked before the call.
        if (PlayActiveSkillAnimation.onPlayActiveSkillAnimation != null)
        {
            PlayActiveSkillAnimation.onPlayActiveSkillAnimation(activeSkill);
        }
    }

    public ActiveSkill activeSkill;

    public static PlayActiveSkillAnimation.ActiveSkillAnimationEvent onPlayActiveSkillAnimation;

    public delegate void ActiveSkillAnimationEvent(ActiveSkill activeSkill);
}
