/*
 * Unbinds players from the HUD at round end, then returns the base routine, which finishes
 * immediately.
 */
using System.Collections;

public class EndRoundPhase : Phase
{
    protected override IEnumerator ExecuteRoutine()
    {
        HUDViewController.UnBindPlayers();
        return base.ExecuteRoutine();
    }

    HUDViewController HUDViewController
    {
        get { return SingleSceneSingleton<IngameGUIManager>.Instance.HUDViewController; }
    }

}
