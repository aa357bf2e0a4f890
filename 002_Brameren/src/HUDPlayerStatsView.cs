/*
 * Shows the local player's HUD panel: ammo, score, the first-place marker, class and weapon icons,
 * skill views, gear, reserve characters and the dead or ghost overlays. Assigning playerObject
 * moves the onUIEvent subscription from the old PlayerObject to the new one, rebuilds every widget
 * through UpdatePlayerUI, and passes the player on to the gear view. After that, OnUIEvent applies
 * small changes to the cached counters and widgets without rereading the player: ammo deltas, the
 * first-place flag, skill triggers, and death and ghost states. AdjustScore and AdjustPosition are
 * public, so outside code can change the score and first-place state directly.
 */
using System.Collections.Generic;
using LinqExtensions;
using FENRIREX;
using UnityEngine;
using UnityEngine.UI;

public class HUDPlayerStatsView : MonoBehaviour
{
    /// <summary>
    /// Localization keys for the dead overlay text: the first is used while some selected class is
    /// not dead, the second when every selected class is dead.
    /// </summary>
    private const string NEXT_TURN_KEY = "hud_wait_turn_message";
    private const string END_MATCH_KEY = "hud_wait_match_message";

    /// <summary>
    /// Suffixes added after an underscore to build the icon names of the class's weapon image and
    /// HUD portrait; see UpdatePlayerUI.
    /// </summary>
    private const string WEAPON_ICON_FILE_NAME = "weapon";
    private const string HUDPLAYER_ICON_FILE_NAME = "hudplayer";

    /// <summary>
    /// Its position is returned by the controller's GetPlayerFlyOffSkullLocation when this panel is
    /// bound to the requested uid.
    /// </summary>
    public RectTransform FlyOffSkullLocation;

    /// <summary>
    /// Handed out by the controller's TryGetEmoteRectTransformForPlayer as this player's emote
    /// anchor.
    /// </summary>
    public RectTransform emoteRectTransform;

    /// <summary>
    /// Applied to hudClassImage while the player is a ghost; the alive branch of UpdatePlayerUI
    /// resets it to the default material.
    /// </summary>
    [SerializeField]
    private Material deadMaterial;
    [SerializeField]
    private Text currentAmmoText;
    [SerializeField]
    private Text maxAmmoText;
    [SerializeField]
    private TSEffectsGroup currentAmmoEffectsGroup;
    [SerializeField]
    private TSEffectsGroup outOfAmmoEffectsGroup;
    [SerializeField]
    private TSEffectsGroup maxAmmoEffectsGroup;
    [SerializeField]
    private GameObject firstPlaceIndicator;
    [SerializeField]
    private Text currentScoreText;
    [SerializeField]
    private Text targetScoreText;
    [SerializeField]
    private TSEffectsGroup currentKillsIncreasedEffectsGroup;
    [SerializeField]
    private TSEffectsGroup currentKillsReducedEffectsGroup;
    [SerializeField]
    private RawImage weaponImage;
    [SerializeField]
    private RawImage hudClassImage;
    [SerializeField]
    private GameObject hudClassContainer;
    [SerializeField]
    private GameObject hudGraveContainer;
    [SerializeField]
    private PlayerClassPassiveSkillView passiveSkillView;
    [SerializeField]
    private PlayerClassActiveSkillView activeSkillView;
    [SerializeField]
    private GameObject blackOverlayFullContainer;
    [SerializeField]
    private GameObject blackOverlayGearContainer;
    [SerializeField]
    private GameObject blackOverlayTextContainer;
    [SerializeField]
    private Text blackOverlayText;
    [SerializeField]
    private IngameGearView gearView;

    /// <summary>
    /// Cloned twice in Awake, once under each reserve parent, to show the player's other selected
    /// classes.
    /// </summary>
    [SerializeField]
    private ClassGridViewCell classGridViewPrefab;
    [SerializeField]
    private RectTransform reserveCharacterOneParent;
    [SerializeField]
    private RectTransform reserveCharacterTwoParent;
    private ClassGridViewCell reserveCharacterOne;
    private ClassGridViewCell reserveCharacterTwo;

    /// <summary>
    /// The player currently shown. OnValueChanged_PlayerObject, subscribed in Awake, handles its
    /// changes, so an assignment made before Awake runs is not picked up.
    /// </summary>
    public readonly EventVariable<HUDPlayerStatsView, PlayerObject> playerObject;
    /// <summary>
    /// Added to the score from ScoreManager when the panel is rebuilt.
    /// </summary>
    public int scoreOffset;

    /// <summary>
    /// Local copies set from the player in UpdatePlayerUI and changed afterwards only by the deltas
    /// in AdjustAmmo and AdjustMaxAmmo; they are not reread until the next rebuild.
    /// </summary>
    private int maxAmmo;
    private int currentAmmo;

    /// <summary>
    /// Includes scoreOffset. Each rebuild clamps it at zero, but AdjustScore can push it negative.
    /// The controller compares it across panels in UpdateFirstPlaceIcons.
    /// </summary>
    public int currentScore { get; private set; }

    /// <summary>
    /// The EventVariable is built here and not in a field initializer because it needs this as its
    /// source, and C# field initializers cannot reference this.
    /// </summary>
    private HUDPlayerStatsView()
    {
        playerObject = new EventVariable<HUDPlayerStatsView, PlayerObject>(this, null, false);
    }

    /// <summary>
    /// Raises negatives to zero and returns other values unchanged, so -3 gives 0 and 4 gives 4;
    /// source is not read.
    /// </summary>
    private int Check_ShowScore(HUDPlayerStatsView source, int value)
    {
        if(value < 0)
        {
            return 0;
        }

        return value;
    }

    /// <summary>
    /// The reserve cells are created once and reused; each rebuild only replaces their data and
    /// refreshes them.
    /// </summary>
    private void Awake()
    {
        reserveCharacterOne = Instantiate(classGridViewPrefab, reserveCharacterOneParent);
        reserveCharacterTwo = Instantiate(classGridViewPrefab, reserveCharacterTwoParent);
        playerObject.onValueChangeImmediate += OnValueChanged_PlayerObject;
    }

    /// <summary>
    /// Moves the UI event subscription so only the current player's events reach this view. A null
    /// new value leaves the existing widgets as they are, but null is still passed on to the gear
    /// view.
    /// </summary>
    private void OnValueChanged_PlayerObject(HUDPlayerStatsView source, PlayerObject oldValue, PlayerObject newValue)
    {
        if(oldValue != null)
        {
            oldValue.onUIEvent -= OnUIEvent;
        }

        if(newValue != null)
        {
            newValue.onUIEvent += OnUIEvent;

            // A full rebuild runs only for a non-null player, because UpdatePlayerUI dereferences
            // playerObject.value throughout.
            UpdatePlayerUI();
        }

        gearView.data.value = newValue;
    }

    /// <summary>
    /// Rebuilds every widget from the player and the score manager and picks one of three layouts.
    /// Dead shows the grave and message overlay and locks the skills and gear. A ghost class shows
    /// a dimmed class image with the grave and no text. Alive hides the overlays and unlocks the
    /// skills and gear.
    /// </summary>
    private void UpdatePlayerUI()
    {
        PlayerObject player = playerObject.value;

        PlayerClassIdentifier pci = player.classData.playerClass;

        maxAmmo = player.maxAmmo.GetValue();
        GUIUtil.SetText(maxAmmoText, maxAmmo.ToString());

        currentAmmo = player.ammo.GetValue();
        GUIUtil.SetText(currentAmmoText, currentAmmo.ToString());

        int targetScore = ScoreManager.TargetScore;
        GUIUtil.SetText(targetScoreText, targetScore.ToString());

        // Example: a stored score of 2 with scoreOffset -5 gives -3, which the next step clamps to
        // 0.
        currentScore = ScoreManager.GetScoreForPlayer(player.playerData.uid) + scoreOffset;

        if(currentScore < 0)
        {
            currentScore = 0;
        }

        int pos = ScoreManager.GetPlayerPosition(player.playerData.uid);

        bool isFirst = pos == 1;

        // The marker needs position 1 and a positive score, so a leader with zero points gets no
        // marker.
        firstPlaceIndicator.gameObject.SetActive(isFirst && currentScore > 0);

        GUIUtil.SetText(currentScoreText, currentScore.ToString());

        string classNameIcon = "Character";
        string classNameIconColor = "00";
        // With pci Ghost, for example, this gives "CharacterGhost00_weapon"; the HUD portrait name
        // below follows the same pattern with the other suffix.
        string classNameIconResult = string.Format("{0}{1}{2}_{3}", classNameIcon, pci, classNameIconColor, WEAPON_ICON_FILE_NAME);

        IconBundle.LoadIconToImage(weaponImage, IconFolderTypes.Classes, IconSizeTypes.X512, classNameIconResult);

        if(player.dead.GetValue())
        {
            blackOverlayTextContainer.SetActive(true);
            blackOverlayGearContainer.SetActive(true);
            blackOverlayFullContainer.SetActive(true);
            hudGraveContainer.SetActive(true);
            hudClassContainer.SetActive(false);

            activeSkillView.DisableOverride = true;
            gearView.AllowSelect = false;

            // The check runs over all selected classes and looks for any that is not dead.
            bool aliveClassesAvailable = player.playerData.selectedClasses.AnySafe(c => !c.dead);

            if(aliveClassesAvailable)
            {
                GUIUtil.SetTextLocalization(blackOverlayText, NEXT_TURN_KEY);
            }
            else
            {
                GUIUtil.SetTextLocalization(blackOverlayText, END_MATCH_KEY);
            }
        }
        else if(pci == PlayerClassIdentifier.Ghost)
        {
            blackOverlayTextContainer.SetActive(false);
            blackOverlayGearContainer.SetActive(true);
            blackOverlayFullContainer.SetActive(true);
            hudGraveContainer.SetActive(true);
            hudClassContainer.SetActive(true);

            hudClassImage.material = deadMaterial;
        }
        else
        {
            blackOverlayTextContainer.SetActive(false);
            blackOverlayGearContainer.SetActive(false);
            blackOverlayFullContainer.SetActive(false);
            hudGraveContainer.SetActive(false);
            hudClassContainer.SetActive(true);

            activeSkillView.DisableOverride = false;
            gearView.AllowSelect = true;

            // default(Material) is null, which makes the UI image fall back to its default
            // material.
            hudClassImage.material = default(Material);
        }

        string classNameIconHud = string.Format("{0}{1}{2}_{3}", classNameIcon, pci, classNameIconColor, HUDPLAYER_ICON_FILE_NAME);

        IconBundle.LoadIconToImage(hudClassImage, IconFolderTypes.Classes, IconSizeTypes.X512, classNameIconHud);

        passiveSkillView.data.value = player.passiveSkill;
        activeSkillView.data.value = player.activeSkill;

        // The other selected classes, matched by reference against the current classData; three
        // selected classes give two reserves.
        List<ClassData> remaining = player.playerData.selectedClasses.WhereSafeList(i => i != player.classData);

        int remainingCount = remaining.Count;

        // The reserve cells are filled only when exactly two other classes remain; any other count
        // hides both parents.
        if(remainingCount == 2)
        {
            reserveCharacterOneParent.gameObject.SetActive(true);
            reserveCharacterTwoParent.gameObject.SetActive(true);

            // A dead reserve is drawn with the ghost material and the in-game dead marker, on a
            // background coloured by its rarity.
            ClassGridViewData classGridViewData1 = new ClassGridViewData(true)
                                                                            {
                                                                                classIdentifier = remaining[0].playerClass,
                                                                                isAvailable = true,
                                                                                isUnlocked = true,
                                                                                useGhostMaterial = remaining[0].dead,
                                                                                showIngameDead = remaining[0].dead,
                                                                                showLevelProgress = false,
                                                                                backgroundColor = DataManager.CardRarityModel.GetRarityColor(remaining[0].rarity)
                                                                            };

            ClassGridViewData classGridViewData2 = new ClassGridViewData(true)
                                                                            {
                                                                                classIdentifier = remaining[1].playerClass,
                                                                                isAvailable = true,
                                                                                isUnlocked = true,
                                                                                useGhostMaterial = remaining[1].dead,
                                                                                showIngameDead = remaining[1].dead,
                                                                                showLevelProgress = false,
                                                                                backgroundColor = DataManager.CardRarityModel.GetRarityColor(remaining[1].rarity)
                                                                            };
            
            reserveCharacterOne.data = classGridViewData1;
            reserveCharacterTwo.data = classGridViewData2;

            // Refresh follows the data assignment so each cell redraws with the new values.
            reserveCharacterOne.Refresh();
            reserveCharacterTwo.Refresh();
        }
        else
        {
            reserveCharacterOneParent.gameObject.SetActive(false);
            reserveCharacterTwoParent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Sends each player event to its widget. For ammo events extraData[0] is cast to int, and for
    /// the position event to bool, so a missing or differently typed payload throws.
    /// </summary>
    private void OnUIEvent(UIEventType uiEventType, params object[] extraData)
    {
        switch(uiEventType)
        {
            case UIEventType.AdjustAmmo:
                {
                    int amount = (int)extraData[0];
                    AdjustAmmo(amount);
                    break;
                }
            case UIEventType.AdjustMaxAmmo:
                {
                    int amount = (int)extraData[0];
                    AdjustMaxAmmo(amount);
                    break;
                }
            case UIEventType.AdjustPosition:
                {
                    bool amount = (bool)extraData[0];
                    AdjustPosition(amount);
                    break;
                }
            case UIEventType.TriggerPassive:
                {
                    passiveSkillView.TriggerAbilityUsed();
                    break;
                }
            case UIEventType.TriggerActive:
                {
                    activeSkillView.TriggerAbilityUsed();
                    break;
                }
            case UIEventType.CharacterDeath:
                {
                    ShowGraveCharacter();
                    break;
                }
            case UIEventType.GhostDeath:
                {
                    ShowGraveGhost();
                    break;
                }
            case UIEventType.GhostSpawn:
                {
                    ShowGhost();
                    break;
                }
            case UIEventType.OutOfAmmo:
                {
                    // The out-of-ammo effect plays only when the local count is already zero.
                    if(currentAmmo == 0)
                    {
                        outOfAmmoEffectsGroup.Play(true);
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Same layout as the ghost branch of UpdatePlayerUI, but it also locks gear selection and the
    /// active skill.
    /// </summary>
    private void ShowGhost()
    {
        blackOverlayTextContainer.SetActive(false);
        blackOverlayGearContainer.SetActive(true);
        blackOverlayFullContainer.SetActive(true);
        hudGraveContainer.SetActive(true);
        hudClassContainer.SetActive(true);

        hudClassImage.material = deadMaterial;

        gearView.AllowSelect = false;
        activeSkillView.DisableOverride = true;
    }

    /// <summary>
    /// Applies the dead layout of UpdatePlayerUI for a death reported by an event, without a full
    /// rebuild.
    /// </summary>
    private void ShowGraveCharacter()
    {
        blackOverlayTextContainer.SetActive(true);
        blackOverlayGearContainer.SetActive(true);
        blackOverlayFullContainer.SetActive(true);
        hudGraveContainer.SetActive(true);
        hudClassContainer.SetActive(false);

        activeSkillView.DisableOverride = true;
        gearView.AllowSelect = false;

        bool aliveClassesAvailable = playerObject.value.playerData.selectedClasses.AnySafe(c => !c.dead);

        if(aliveClassesAvailable)
        {
            GUIUtil.SetTextLocalization(blackOverlayText, NEXT_TURN_KEY);
        }
        else
        {
            GUIUtil.SetTextLocalization(blackOverlayText, END_MATCH_KEY);
        }
    }

    /// <summary>
    /// Does the same as ShowGraveCharacter; a ghost's death ends in the same dead layout.
    /// </summary>
    private void ShowGraveGhost()
    {
        blackOverlayTextContainer.SetActive(true);
        blackOverlayGearContainer.SetActive(true);
        blackOverlayFullContainer.SetActive(true);
        hudGraveContainer.SetActive(true);
        hudClassContainer.SetActive(false);

        activeSkillView.DisableOverride = true;
        gearView.AllowSelect = false;

        bool aliveClassesAvailable = playerObject.value.playerData.selectedClasses.AnySafe(c => !c.dead);

        if(aliveClassesAvailable)
        {
            GUIUtil.SetTextLocalization(blackOverlayText, NEXT_TURN_KEY);
        }
        else
        {
            GUIUtil.SetTextLocalization(blackOverlayText, END_MATCH_KEY);
        }
    }

    /// <summary>
    /// A zero difference changes nothing and plays no effect; otherwise 3 with a difference of -1
    /// shows 2. The value is not clamped.
    /// </summary>
    private void AdjustAmmo(int difference)
    {
        if(difference == 0)
        {
            return;
        }

        currentAmmoEffectsGroup.Play(true);

        currentAmmo = currentAmmo + difference;

        GUIUtil.SetText(currentAmmoText, currentAmmo.ToString());
    }

    /// <summary>
    /// Works like AdjustAmmo: zero is ignored, and any other delta plays the effect and is added
    /// without a clamp.
    /// </summary>
    private void AdjustMaxAmmo(int difference)
    {
        if(difference == 0)
        {
            return;
        }

        maxAmmoEffectsGroup.Play(true);

        maxAmmo = maxAmmo + difference;

        GUIUtil.SetText(maxAmmoText, maxAmmo.ToString());
    }

    /// <summary>
    /// currentScore already includes scoreOffset after UpdatePlayerUI, so it is not added again.
    /// Only the displayed value is clamped at zero; currentScore can go negative.
    /// </summary>
    public void AdjustScore(int difference)
    {
        if(difference == 0)
        {
            return;
        }

        if(difference > 0)
        {
            currentKillsIncreasedEffectsGroup.Play(true);
        }
        else
        {
            currentKillsReducedEffectsGroup.Play(true);
        }

        // Example: a currentScore of 1 with a difference of -3 stores -2 and shows 0.
        currentScore = currentScore + difference;

        int showScore = currentScore;

        if(showScore < 0)
        {
            showScore = 0;
        }

        GUIUtil.SetText(currentScoreText, showScore.ToString());
    }

    /// <summary>
    /// Sets the marker directly, without the positive-score check that UpdatePlayerUI applies; the
    /// controller's UpdateFirstPlaceIcons does that check itself.
    /// </summary>
    public void AdjustPosition(bool firstPlace)
    {
        firstPlaceIndicator.SetActive(firstPlace);
    }

    /// <summary>
    /// Null when no BoardManager exists; UpdatePlayerUI reads it without a null check, so a rebuild
    /// relies on a board being present.
    /// </summary>
    private IScoreManager ScoreManager
    {
        get
        {
            return BoardManager.Exists ? BoardManager.Instance.ScoreManager : null;
        }
    }
}
