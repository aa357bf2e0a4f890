/*
 * Shows a side panel with the class, rarity, stats, skills and gear of a selected player.
 * SetPlayerObject toggles the selection, and changes to playerObject go through
 * OnPlayerObjectChanged to UpdatePlayerUI, which hides the panel for null or fills it and moves
 * the turn timer and banner down. A left click outside HUDArea while a player is shown clears the
 * selection. Selecting a gear slot shows that gear's tooltip and refills the panel for the same
 * player.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdvancedHUDOpponentStatsView : MonoBehaviour
{
	[SerializeField] private Camera sceneCamera;
	[SerializeField] private RectTransform HUDArea;
	[SerializeField] private Transform gearSlotsViewParent;
	[SerializeField] private GearSlotsView gearSlotsViewPrefab;
	[SerializeField] private Image backgroundImage;
	[SerializeField] private Text classNameText;
	[SerializeField] private Text classRarityText;
	[SerializeField] private Text classTypeText;
	[SerializeField] private Text classMovementText;
	[SerializeField] private Text classAmmoText;
	[SerializeField] private Text classTargetText;
	[SerializeField] private Text classRangeText;
    [SerializeField] private RectTransform turnTimer;
    [SerializeField] private RectTransform bannerShower;
    [SerializeField] private OpponentPassiveSkillView passiveSkillView;
	[SerializeField] private OpponentActiveSkillView activeSkillView;
	[SerializeField] private float adjustedHeightTurnTimer;
	[SerializeField] private float adjustedHeightBanner;
	[SerializeField] private IngameGearView gearView;
	/// <summary>
	/// Currently shown player, null when the panel is hidden; its change handler is registered in
	/// Awake.
	/// </summary>
	public EventVariable<AdvancedHUDOpponentStatsView, PlayerObject> playerObject;

	private GearSlotsView gearSlotsViewInstance;

	AdvancedHUDOpponentStatsView()
	{
		playerObject = new EventVariable<AdvancedHUDOpponentStatsView, PlayerObject>(this, null, false);
	}

	public void SetPlayerObject(PlayerObject player)
	{
		// when clicking a player, show their UI, when clicking the same player again, hide it
		if (playerObject.value == player)
		{
			playerObject.value = null;
		}
		else
		{
			playerObject.value = player;
		}
	}

	private void Awake()
	{
		playerObject.onValueChange += OnPlayerObjectChanged;

		// Created once in Awake; its cell-select event is routed to OnGearSlotCellSelect.
		gearSlotsViewInstance = GameObject.Instantiate(gearSlotsViewPrefab, gearSlotsViewParent);
		gearSlotsViewInstance.OnGearSlotCellSelect += OnGearSlotCellSelect;

		// playerObject starts as null, so this first call deactivates the panel and applies no
		// position shift.
		UpdatePlayerUI(playerObject.value);
	}

	private void OnGearSlotCellSelect(int slotIndex)
	{
		GearIdentifier gearIdentifier = gearSlotsViewInstance.GetGearAtSlotIndex(slotIndex);
		// Empty slots show no tooltip and cause no redraw.
		if (gearIdentifier == GearIdentifier.None)
		{
			return;
		}

		RectTransform tooltipPointTransform = gearSlotsViewInstance.GetSlotTooltipTransform(slotIndex);
		UITooltip.ShowGearTooltip(tooltipPointTransform, gearIdentifier);
		// Passing the same player as old and new value undoes and reapplies the position shift, so
		// positions end unchanged while the panel is refilled.
		OnPlayerObjectChanged(this, playerObject.value, playerObject.value);
	}

	
	private void OnPlayerObjectChanged(AdvancedHUDOpponentStatsView source, PlayerObject oldValue, PlayerObject newValue)
	{
		// Undoes the downward shift UpdatePlayerUI applied for the previous player, so the shift
		// is held at most once: null to A shifts down once, A to B undoes and redoes it, and A to
		// null undoes it and hides the panel.
		if (oldValue != null)
		{
            Vector3 pos = turnTimer.localPosition;
            pos.y += adjustedHeightTurnTimer;
            turnTimer.localPosition = pos;

            pos = bannerShower.localPosition;
            pos.y += adjustedHeightBanner;
            bannerShower.localPosition = pos;
        }
		UpdatePlayerUI(newValue);
	}

	private void UpdatePlayerUI(PlayerObject playerObject)
	{
        if (playerObject == null)
		{
			gameObject.SetActive(false);
		}
		else
		{
			gameObject.SetActive(true);
			// Moves the turn timer and banner down by the adjusted heights; OnPlayerObjectChanged
			// reverses this when the player changes.
			Vector3 pos = turnTimer.localPosition;
			pos.y -= adjustedHeightTurnTimer;
            turnTimer.localPosition = pos;

			pos = bannerShower.localPosition;
			pos.y -= adjustedHeightBanner;
            bannerShower.localPosition = pos;

			PlayerClassIdentifier classIdentifier = playerObject.classData.playerClass;
			CardRarityIdentifier rarityIdentifier = playerObject.classData.rarity;

			classNameText.SetTextLocalization(DataManager.PlayerClassModel.GetClassName(classIdentifier));
			classRarityText.SetTextLocalization(DataManager.CardRarityModel.GetRarityName(rarityIdentifier));
			classTypeText.SetTextLocalization(DataManager.PlayerClassModel.GetClassTypeName(classIdentifier));

			int move, ammo, target, range;
			move = DataManager.ClassUpgradeModel.GetMove(classIdentifier, rarityIdentifier);
			ammo = DataManager.ClassUpgradeModel.GetAmmo(classIdentifier, rarityIdentifier);
			target = DataManager.ClassUpgradeModel.GetTargetVisual(classIdentifier, rarityIdentifier);
			range = DataManager.ClassUpgradeModel.GetRangeMaxVisual(classIdentifier, rarityIdentifier);

			classMovementText.SetText(move.ToString());
			classAmmoText.SetText(ammo.ToString());
			classTargetText.SetText(target.ToString());
			classRangeText.SetText(range.ToString());

			// Child views receive the player's skills and gear through their own data variables.
			passiveSkillView.data.value = playerObject.passiveSkill;
			activeSkillView.data.value = playerObject.activeSkill;

			Color color = DataManager.CardRarityModel.GetRarityColor(rarityIdentifier);
			backgroundImage.color = color;
			gearView.data.value = playerObject;
		}
	}

    void Update()
	{
		CheckDeselect();
	}

    private void CheckDeselect()
    {
        // Runs only while the panel is active, since Unity does not call Update on a deactivated
        // object; a press is checked only on the frame it starts.
        if (!Input.GetMouseButtonDown(0)) 
		{
			return;
		}
		
		if (playerObject.value == null)
        {
            return;
        }

		Rect screenRect = UIHelpers.GetScreenRect(HUDArea, sceneCamera);
		Vector2 cursorScreenPos = Input.mousePosition;
		// Uses strict comparisons, so a click exactly on the rect's edge counts as outside and
		// deselects.
		bool overStats = (screenRect.xMax > cursorScreenPos.x && screenRect.xMin < cursorScreenPos.x
							&& screenRect.yMax > cursorScreenPos.y && screenRect.yMin < cursorScreenPos.y);
		if (overStats)
		{
			return;
		}

		// Clearing the value hides the panel through the change handler.
		playerObject.value = null;
    }
}
