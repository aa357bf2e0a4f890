/*
 * Collects extra interactions into one public list, where each interaction pairs a target, an
 * interactor and an action identifier. AddInteraction appends entries in call order and does not
 * check for duplicates, so the same pair can appear twice. ResetData empties the same list
 * instance rather than replacing it.
 */
using System.Collections.Generic;

public class ExtraInteractionManager
{
    public List<ExtraInteractionData> extraInteractions;

    public ExtraInteractionManager()
    {
        extraInteractions = new List<ExtraInteractionData>();
    }

    public void AddInteraction(BoardObject target, BoardObject interactor, ActionSettingsIdentifier actionIdentifier)
    {
        extraInteractions.Add(new ExtraInteractionData(target, interactor, actionIdentifier));
    }

    public void ResetData()
    {
        extraInteractions.Clear();
    }
}

public struct ExtraInteractionData
{
    public BoardObject target;
    public BoardObject interactor;
    public ActionSettingsIdentifier actionIdentifier;

    public ExtraInteractionData(BoardObject target, BoardObject interactor, ActionSettingsIdentifier actionIdentifier)
    {
        this.target = target;
        this.interactor = interactor;
        this.actionIdentifier = actionIdentifier;
    }
}
