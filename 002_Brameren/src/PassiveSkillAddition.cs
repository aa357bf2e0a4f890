/*
 * Base for passive skills that stores an unlock flag and a lowercased key. The three format
 * templates turn that key into a name key, a tooltip key and an icon location. When the owner is a
 * player, construction also sets this skill as the player's passiveSkill, so a skill constructed
 * later overwrites an earlier one.
 */
using System;

public abstract class PassiveSkillAddition : BoardObjectAddition
{
    #region Members

    protected const string ABILITY_ICON_FOLDER_PASSIVE = "skill_{0}_passive";
    protected const string ABILITY_LOCALIZATION_KEY = "skill_{0}_passive_name";
    protected const string ABILITY_LOCALIZATION_KEY_TOOLTIP = "skill_{0}_passive_tooltip_message";

    private string keyName;
    public bool unlocked;

    #endregion
    #region Methods

    public PassiveSkillAddition(BoardObject boardObject, bool unlocked, string keyName) : base(boardObject)
    {
        this.unlocked = unlocked;
        // ToLowerInvariant turns, for example, "Hermit" into "hermit", so GetSkillName then yields
        // "skill_hermit_passive_name".
        this.keyName = keyName.ToLowerInvariant();

        PlayerObject player = boardObject as PlayerObject;
        if (player != null)
        {
            player.passiveSkill = this;
        }
    }

    public string GetSkillName()
    {
        return string.Format(ABILITY_LOCALIZATION_KEY, keyName);
    }

    public string GetToolTipDescription()
    {
        return string.Format(ABILITY_LOCALIZATION_KEY_TOOLTIP, keyName);
    }

    public string GetIconImageLocation()
    {
        return string.Format(ABILITY_ICON_FOLDER_PASSIVE, keyName);
    }


    #endregion
}
