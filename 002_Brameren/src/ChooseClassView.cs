/*
 * Shows a single class cell for a chosen player class inside a container that Show and Hide
 * toggle. Show does nothing when the same class is already showing. Otherwise it stores the class,
 * rebuilds the cell and activates the container. The cell is also rebuilt on enable from the
 * stored class. Each rebuild destroys the previous instance, so at most one cell exists at a time.
 */
using UnityEngine;

public class ChooseClassView : MonoBehaviour
{
    [SerializeField]
    private ClassGridViewCell classCellPrefab = null;
    [SerializeField]
    private RectTransform classCellParent = null;
    [SerializeField]
    private GameObject mainContainer = null;

    private ClassGridViewCell classCellInstance = null;

    private PlayerClassIdentifier playerClassIdentifier;
    public bool IsShowing { get; private set; }

    public void Show(PlayerClassIdentifier playerClassIdentifier)
    {
        // Example: Show(A) twice keeps the first cell, while Show(B) or Show(A) after Hide
        // rebuilds it.
        if (this.playerClassIdentifier == playerClassIdentifier && IsShowing)
        {
            return;
        }


        this.playerClassIdentifier = playerClassIdentifier;
        CreateSelectionSlotView();

        IsShowing = true;

        GUIUtil.SetActive(mainContainer, true);
    }

    private void OnEnable()
    {
        // The cell is also rebuilt from the stored class on enable.
        CreateSelectionSlotView();
    }

    private void CreateSelectionSlotView()
    {
        if (classCellInstance!=null)
        {
            Destroy(classCellInstance.gameObject);
            classCellInstance = null;
        }

        // The background color comes from the class's current card rarity, read at rebuild time.
        CardRarityIdentifier currentRarity = MetaGame.CharacterCards.GetCurrentRarity(playerClassIdentifier);

        classCellInstance = Instantiate(classCellPrefab, classCellParent);
        classCellInstance.data = new ClassGridViewData(true)
        {
            classIdentifier = playerClassIdentifier,
            isAvailable = true,
            isUnlocked = true,
            showLevelProgress = false,
            backgroundColor = DataManager.CardRarityModel.GetRarityColor(currentRarity),
        };
        classCellInstance.Refresh();
    }

    public void Hide()
    {
        if (!IsShowing)
        {
            return;
        }
        IsShowing = false;

        GUIUtil.SetActive(mainContainer, false);
    }
}
