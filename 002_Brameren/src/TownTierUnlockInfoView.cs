/*
 * A panel that activates itself and fills its unlock list with the user level that unlocks a given
 * town tier. It deactivates on hide or close.
 */
using UnityEngine;

public class TownTierUnlockInfoView : MonoBehaviour
{
    [SerializeField] private RankUnlocksListView rankUnlocksListView = null;

    public void Show(TownTiersIdentifier identifier)
    {
        gameObject.SetActive(true);

        var unlocksLevel = DataManager.UserLevelModel.GetLevelToUnlockTownTierId(identifier);
        rankUnlocksListView.SetCellUnlockData(unlocksLevel);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnPressClose()
    {
        Hide();
    }
}
