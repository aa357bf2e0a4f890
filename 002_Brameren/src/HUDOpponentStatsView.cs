/*
 * Panel for one opponent showing name, ammo, score, class icon and a first-place marker. Setting
 * playerObject moves the onUIEvent subscription from the old player to the new one and rebuilds
 * everything from the player and ScoreManager. After that, UI events and AdjustScore change the
 * ammo, position, score and icon by deltas without reading the player again. The panel also
 * follows advancedHUD.playerObject. It shows the class list when the advanced HUD shows this
 * player, shows a disabled overlay when it shows another player, and shows neither when it shows
 * nobody.
 */
using UnityEngine;
using UnityEngine.UI;
using FENRIREX;

public class HUDOpponentStatsView : MonoBehaviour
{
	#region Static Variables
	const string WEAPON_ICON_FILE_NAME = "weapon";
	#endregion


	#region Public Inspector variables
	public RectTransform emoteRectTransform;

	public RectTransform FlyOffSkullLocation;
	#endregion


	#region Inspector Variables
	[SerializeField] GameObject HUDDisabledTransform;

	[SerializeField] HUDOpponentAdvancedClassesView advancedHUDClasses;
	
	[SerializeField] ClassGridViewCell classGridViewPrefab;

	[SerializeField] CanvasGroup containerCanvas;

	[SerializeField] CanvasGroup dividerCanvas;
	
	[SerializeField] Text nameText;

	[SerializeField] Text currentAmmoText;
	
	[SerializeField] Text currentKillsText;
	
	[SerializeField] TSEffectsGroup currentAmmoEffectsGroup_Grey;
	
	[SerializeField] TSEffectsGroup currentAmmoEffectsGroup_Red;

	[SerializeField] TSEffectsGroup currentAmmoEffectsGroup_White;
	
	[SerializeField] TSEffectsGroup currentScoreEffectsGroup_White;

	[SerializeField] TSEffectsGroup currentScoreEffectsGroup_Gold;

	[SerializeField] CanvasGroup firstPlaceCanvasGroup;

	[SerializeField] GameObject firstPlaceIndicator;

    [SerializeField] RectTransform classGridViewCellParent;

    [SerializeField] AdvancedHUDOpponentStatsView advancedHUD;
    #endregion


    #region Instance Variables
    /// <summary>
    /// The one class cell, created in Awake under classGridViewCellParent and reused by every icon
    /// update.
    /// </summary>
    ClassGridViewCell classGridViewCell;

    /// <summary>
    /// Read from the player in UpdatePlayerUI, then moved only by AdjustAmmo deltas.
    /// </summary>
    int currentAmmo;

	/// <summary>
	/// Added only to the displayed score in AdjustScore. currentScore itself does not include it.
	/// </summary>
	public int scoreOffset;
    #endregion

    public readonly EventVariable<HUDOpponentStatsView, PlayerObject> playerObject;

    #region Getters
    /// <summary>
    /// Set from ScoreManager and clamped at 0 on a full refresh, then changed by AdjustScore
    /// deltas.
    /// </summary>
    public int currentScore { get; private set; }
    #endregion

    #region Monobehaviour
    HUDOpponentStatsView()
    {
        // Starts as null, which UpdatePlayerUI shows as a fully transparent panel.
        playerObject = new EventVariable<HUDOpponentStatsView, PlayerObject>(this, null, false);
    }

    void Awake()
    {
        // The cell must exist before the handlers below are subscribed, since they write to it.
        classGridViewCell = Instantiate(classGridViewPrefab, classGridViewCellParent);

        playerObject.onValueChangeImmediate += OnPlayerObjectChanged;
        advancedHUD.playerObject.onValueChangeImmediate += OnAdvancedHUDPlayerObjectChanged;
    }
    #endregion

    #region Management
    /// <summary>
    /// Each of the three branches sets all three outputs, so the result depends only on the two
    /// current player values.
    /// </summary>
    void UpdateAdvancedUI()
	{
        if (advancedHUD.playerObject.value == null)
        {
            GUIUtil.SetActive(HUDDisabledTransform, false);
            GUIUtil.SetActive(advancedHUDClasses, false);
            firstPlaceCanvasGroup.alpha = 1;
        }
        else if (advancedHUD.playerObject.value == playerObject.value)
        {
            advancedHUDClasses.SetData(playerObject.value);
            GUIUtil.SetActive(advancedHUDClasses, true);
            GUIUtil.SetActive(HUDDisabledTransform, false);
            firstPlaceCanvasGroup.alpha = 0;
        }
        else
        {
            GUIUtil.SetActive(advancedHUDClasses, false);
            GUIUtil.SetActive(HUDDisabledTransform, true);
            firstPlaceCanvasGroup.alpha = 0;
        }
    }

    #region Events
    void OnAdvancedHUDPlayerObjectChanged(AdvancedHUDOpponentStatsView source, PlayerObject oldValue, PlayerObject newValue)
    {
        UpdateAdvancedUI();
    }

    /// <summary>
    /// Moving the subscription stops events from a previously assigned player from reaching this
    /// panel.
    /// </summary>
    void OnPlayerObjectChanged(HUDOpponentStatsView source, PlayerObject oldValue, PlayerObject newValue)
    {
        if (oldValue != null)
        {
            oldValue.onUIEvent -= OnUIEvent;
        }

        if (newValue != null)
        {
            newValue.onUIEvent += OnUIEvent;
        }

        UpdatePlayerUI();
    }

    void UpdatePlayerUI()
    {
        PlayerObject playerObject = this.playerObject.value;
        // A null player hides the panel through alpha only, and the objects stay active.
        if (playerObject == null)
        {
            containerCanvas.alpha = 0f;
            dividerCanvas.alpha = 0f;
            return;
        }

        containerCanvas.alpha = 1f;
        dividerCanvas.alpha = 1f;

        PlayerClassIdentifier identifier = playerObject.classData.playerClass;
        CardRarityIdentifier rarityIdentifier = playerObject.classData.rarity;
        currentAmmo = playerObject.ammo.GetValue();
        
        GUIUtil.SetText(currentAmmoText, currentAmmo.ToString());
        // Zero ammo shows red for a class that can reload and grey otherwise. Non-zero ammo shows
        // white. SkipToEnd jumps to the final look, while AdjustAmmo plays the same groups
        // animated.
        if (currentAmmo == 0)
        {
			if (CanPlayerReload(playerObject.classData.playerClass))
			{
				currentAmmoEffectsGroup_Red.SkipToEnd();
			}
			else
			{
				currentAmmoEffectsGroup_Grey.SkipToEnd();
			}
        }
        else
        {
            currentAmmoEffectsGroup_White.SkipToEnd();
        }

        GUIUtil.SetText(nameText, playerObject.playerData.nickName);



        // A full refresh shows either the grave or the plain icon. The ghost look comes only from
        // the GhostSpawn event.
        if (playerObject.dead.GetValue())
        {
            ClassGridViewData iconData = new ClassGridViewData(true)
            {
                classIdentifier = identifier,
                isAvailable = true,
                isUnlocked = true,
                isGrave = true,
                showLevelProgress = false,
                backgroundColor = DataManager.CardRarityModel.GetRarityColor(rarityIdentifier)
            };

            classGridViewCell.data = iconData;
        }
        else
        {
            ClassGridViewData iconData = new ClassGridViewData(true)
            {
                classIdentifier = identifier,
                isAvailable = true,
                isUnlocked = true,
                showLevelProgress = false,
                backgroundColor = DataManager.CardRarityModel.GetRarityColor(rarityIdentifier)
            };

            classGridViewCell.data = iconData;
        }

        
        currentScore = ScoreManager.GetScoreForPlayer(playerObject.playerData.uid);
        GUIUtil.SetText(currentKillsText, currentScore.ToString());

        // The clamp affects only the stored currentScore used by later AdjustScore calls and the
        // check below. The text was already set.
        if (currentScore < 0)
            currentScore = 0;

        // The marker needs position 1 and a positive score. For example, a leader still on 0 shows
        // no marker.
        bool isFirstPlace = (ScoreManager.GetPlayerPosition(playerObject.playerData.uid) == 1);
        firstPlaceIndicator.gameObject.SetActive(isFirstPlace && currentScore > 0);

        classGridViewCell.Refresh();
    }

    /// <summary>
    /// AdjustAmmo expects an int delta at extraData[0] and AdjustPosition a bool at extraData[0].
    /// Other event types are ignored.
    /// </summary>
    void OnUIEvent(UIEventType uiEventType, params object[] extraData)
    {
        switch (uiEventType)
        {
            case UIEventType.AdjustAmmo:
            {
                int difference = (int)extraData[0];
                AdjustAmmo(difference);
            }
            break;

            case UIEventType.AdjustPosition:
            {
                bool isFirstPlace = (bool)extraData[0];
                AdjustPosition(isFirstPlace);
            }
            break;

            case UIEventType.CharacterDeath:
            {
                ShowGrave();
            }
            break;

            case UIEventType.GhostSpawn:
            {
                ShowGhost();
            }
            break;
        }
    }

    /// <summary>
    /// Ghost and grave both replace the whole cell data. They differ only in useGhostMaterial
    /// versus isGrave.
    /// </summary>
    void ShowGhost()
    {
        ClassGridViewData iconData = new ClassGridViewData(true)
        {
            classIdentifier = playerObject.value.classData.playerClass,
            isAvailable = true,
            isUnlocked = true,
            showLevelProgress = false,
            useGhostMaterial = true,
            backgroundColor = DataManager.CardRarityModel.GetRarityColor(playerObject.value.classData.rarity)
        };

        classGridViewCell.data = iconData;
        classGridViewCell.Refresh();
    }

    void ShowGrave()
    {
        ClassGridViewData iconData = new ClassGridViewData(true)
        {
            classIdentifier = playerObject.value.classData.playerClass,
            isAvailable = true,
            isUnlocked = true,
            isGrave = true,
            showLevelProgress = false,
            backgroundColor = DataManager.CardRarityModel.GetRarityColor(playerObject.value.classData.rarity)
        };

        classGridViewCell.data = iconData;
        classGridViewCell.Refresh();
    }


    /// <summary>
    /// A zero delta returns before any effect plays. For example, ammo 2 with difference -2 gives
    /// 0, so a Sniper plays the red effect.
    /// </summary>
    void AdjustAmmo(int difference)
    {
        if (difference == 0)
            return;

        currentAmmo += difference;

        if (currentAmmo == 0)
        {
			if (CanPlayerReload(playerObject.value.classData.playerClass))
			{
				currentAmmoEffectsGroup_Red.Play(true);
			}
			else
			{
				currentAmmoEffectsGroup_Grey.Play(true);
			}
        }
        else
        {
            currentAmmoEffectsGroup_White.Play(true);
        }


        GUIUtil.SetText(currentAmmoText, currentAmmo.ToString());
    }

	/// <summary>
	/// Exactly six classes count as able to reload, and every other class returns false.
	/// </summary>
	bool CanPlayerReload(PlayerClassIdentifier identifier)
	{
		if(identifier == PlayerClassIdentifier.Bandit)
			return true;
		else if(identifier == PlayerClassIdentifier.Demolitionist)
			return true;
		else if(identifier == PlayerClassIdentifier.Desperado)
			return true;
		else if(identifier == PlayerClassIdentifier.Marauder)
			return true;
		else if(identifier == PlayerClassIdentifier.Outlaw)
			return true;
		else if(identifier == PlayerClassIdentifier.Sniper)
			return true;
		return false;
	}

	#endregion

	/// <summary>
	/// Example: currentScore 4, scoreOffset 1, TargetScore 6, difference +1 gives currentScore 5
	/// and a displayed 6. Since 6 ≥ 5, the gold effect plays. Only the displayed value is clamped
	/// at 0.
	/// </summary>
	public void AdjustScore(int difference)
	{
		if(difference == 0)
			return;

		currentScore += difference;
		
		int stringCurrentScore = currentScore + scoreOffset;
		if(stringCurrentScore < 0)
		    stringCurrentScore = 0;
		
		// Play effects
		if(stringCurrentScore >= ScoreManager.TargetScore-1)
		{
			currentScoreEffectsGroup_Gold.Play(true);
		}
		else
		{
			currentScoreEffectsGroup_White.Play(true);
		}
		
		GUIUtil.SetText(currentKillsText, stringCurrentScore.ToString());
	}
	#endregion


	#region Events
	/// <summary>
	/// UpdateAdvancedUI does not run from this call directly. It runs from the handler subscribed
	/// to advancedHUD.playerObject.
	/// </summary>
	public void OnToggleAdvancedHUD()
    {
        advancedHUD.SetPlayerObject(playerObject.value);
    }
	
	/// <summary>
	/// Unlike UpdatePlayerUI, this sets the marker without checking for a positive score.
	/// </summary>
	public void AdjustPosition(bool firstPlace)
	{
		firstPlaceIndicator.SetActive(firstPlace);
	}
	#endregion

	#region Getters
	/// <summary>
	/// Evaluated on every access, and null when no BoardManager exists.
	/// </summary>
	IScoreManager ScoreManager => SingleSceneSingleton<BoardManager>.Exists ? SingleSceneSingleton<BoardManager>.Instance.ScoreManager : null;
	#endregion
}
