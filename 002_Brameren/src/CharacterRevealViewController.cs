/*
 * Runs the reveal sequence for a newly awarded character class. UpdateVisuals fills in the name,
 * weapon, type, description and rarity-based stats from the reward's extraData, which must hold a
 * PlayerClassIdentifier. When the view is enabled, a coroutine loads the class's asset bundle and
 * two additive jail scenes together. It then puts the matching character prefab into the
 * before-scene and waits for a press, plays the detonation and swaps to the after-scene. After a
 * second press it unloads everything and pops the view. Three flags pass completion between the
 * coroutine and the load and press callbacks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using TSAssetBundle;
using FENRIREX;
using GalraTix;

using IdentifierExtensions;
using StringExt;

public class CharacterRevealViewController : BaseRewardViewController
{
    /// <summary>
    /// These names are passed to load and unload, and they are compared in OnSceneLoaded, so each
    /// one must equal the scene's actual name.
    /// </summary>
    private const string jailBeforeSceneName = "JailBreakBefore";
    private const string jailAfterSceneName = "JailBreakAfter";

    [SerializeField] private GameObject particlePrefab;
    [SerializeField] private List<TSEffectsGroup> uiInOutEffects = new List<TSEffectsGroup>();

    /// <summary>
    /// This object is shown only while the sequence waits for the first press; the wait ends
    /// through OnPressRaycastable.
    /// </summary>
    [SerializeField] private GameObject raycastable;

    [SerializeField] private Text classNameText;
    [SerializeField] private Text classWeaponText;
    [SerializeField] private Text classTypeText;
    [SerializeField] private Text classDescriptionText;
    [SerializeField] private Text classMoveValueText;
    [SerializeField] private Text classAmmoText;
    [SerializeField] private Text classTargetText;
    [SerializeField] private Text classRangeText;

    /// <summary>
    /// OnSceneLoaded clears this flag when the matching scene reports loaded; the coroutine keeps
    /// polling until both flags are false.
    /// </summary>
    private bool waitingForLoadBefore = false;
    private bool waitingForLoadAfter = false;
    /// <summary>
    /// The coroutine raises this flag before each press wait and OnPressRaycastable clears it; the
    /// same flag serves both waits.
    /// </summary>
    private bool isWaitingForInput = false;

    /// <summary>
    /// The scene that was active before the reveal, made active again at the end before the jail
    /// scenes unload.
    /// </summary>
    private Scene cachedActiveScene;

    protected override void UpdateVisuals()
    {
        // The effects are stopped and rewound so that they play from the start after the
        // detonation.
        foreach (var effect in uiInOutEffects)
        {
            effect.ForceStopManual();
            effect.ResetToStart();
        }

        // This is an unboxing cast: extraData must hold a boxed PlayerClassIdentifier, as
        // CreateCharacterReward stores it; any other type throws InvalidCastException.
        PlayerClassIdentifier playerClass = (PlayerClassIdentifier)RewardData.extraData;
        CardRarityIdentifier rarity = MetaGame.CharacterCards.GetCurrentRarity(playerClass);

        string classNameString = DataManager.PlayerClassModel.GetClassName(playerClass);
        string classTypeNameString = DataManager.PlayerClassModel.GetClassTypeName(playerClass);
        string classWeaponString = DataManager.PlayerClassModel.GetWeaponName(playerClass);
        string classBreakOutExplanationString = DataManager.PlayerClassModel.GetJailBreakDescription(playerClass);
        // The stats come from the class's current rarity, so the numbers shown follow the player's
        // card progress.
        PlayerStats rarityStats = DataManager.PlayerClassModel.GetVisualPlayerStats(playerClass, rarity);

        GUIUtil.SetTextLocalization(this.classNameText, classNameString);
        GUIUtil.SetTextLocalization(this.classWeaponText, classWeaponString);
        GUIUtil.SetTextLocalization(this.classTypeText, classTypeNameString);
        GUIUtil.SetTextLocalization(this.classDescriptionText, classBreakOutExplanationString);
        GUIUtil.SetText(this.classMoveValueText, rarityStats.movementPoints.ToString());
        GUIUtil.SetText(this.classAmmoText, rarityStats.ammo.ToString());
        GUIUtil.SetText(this.classTargetText, rarityStats.target.ToString());
        GUIUtil.SetText(this.classRangeText, rarityStats.maxRange.ToString());
    }

    public override void OnViewEnabled()
    {
        StartCoroutine(PlayBreakOutOfJailSequence());
    }

    IEnumerator PlayBreakOutOfJailSequence()
    {
        // A short pause before any loading starts.
        yield return CoroutineUtil.WaitForSecondsRealtime(0.4f);

        PlayerClassIdentifier playerClass = (PlayerClassIdentifier)RewardData.extraData;
        // The bundle name is the class identifier string with whitespace removed and then
        // lowercased, so an identifier "Big Gun" would give "biggun".
        string bundleName = playerClass.GetIdentifier().ClearWhitespaces().ToLowerInvariant();

        GameObject go = null;
        bool isLoadingAsset = true;

        string[] bundlesToLoad = new string[] { bundleName };
        // The lambda captures go and isLoadingAsset; the wait loop below reads both, so the
        // callback can complete at any later frame.
        TSAB<BPAssetBundleType, BPAssetBundleSettings>.LoadAssetBundlesOfTypeAsync(BPAssetBundleType.BoardObjects, bundlesToLoad, delegate (Dictionary<string, string[]> bundleAssetCollection)
        {
            foreach (var kvp in bundleAssetCollection)
            {
                // Once a match has been found, the remaining bundles are skipped.
                if (go != null)
                {
                    break;
                }

                string[] assetNames = kvp.Value;
                if (assetNames == null)
                {
                    continue;
                }

                for (int i = 0; i < assetNames.Length; i++)
                {
                    string assetName = assetNames[i];
                    // An asset qualifies only if it is a prefab whose name contains "character" in
                    // any letter case, has a VisualPlayerObject and belongs to this class. The
                    // first asset that qualifies wins.
                    bool isGood = assetName.EndsWithFast(".prefab");
                    if (!isGood)
                    {
                        continue;
                    }

                    bool containsCharacter = assetName.ToLower().Contains("character");
                    if (!containsCharacter)
                    {
                        continue;
                    }

                    GameObject assetGo = TSAB<BPAssetBundleType, BPAssetBundleSettings>.LoadAsset<GameObject>(BPAssetBundleType.BoardObjects, bundleName, assetName);
                    if (assetGo == null)
                    {
                        continue;
                    }

                    var vpo = assetGo.GetComponent<VisualPlayerObject>();
                    if (vpo == null)
                    {
                        continue;
                    }

                    if (vpo.playerClassIdentifier != playerClass)
                    {
                        continue;
                    }

                    go = assetGo;
                    break;
                }
            }

            // This flag is cleared even when nothing matched; the wait then ends with go still
            // null, and no character is instantiated.
            isLoadingAsset = false;

        });

        waitingForLoadBefore = true;
        waitingForLoadAfter = true;

        // The handler is subscribed before the loads start, so a callback raised during LoadScene
        // still clears its flag.
        GalraTixManager.OnSceneLoaded += OnSceneLoaded;

        GalraTixManager.LoadScene(jailBeforeSceneName, true, LoadSceneMode.Additive);
        GalraTixManager.LoadScene(jailAfterSceneName, true, LoadSceneMode.Additive);

        // The two scene loads and the bundle load run together, and this loop polls once per frame
        // until all three have reported.
        while (waitingForLoadBefore || waitingForLoadAfter || isLoadingAsset)
        {
            yield return null;
        }

        GalraTixManager.OnSceneLoaded -= OnSceneLoaded;

        // Cached here so that the active scene can be restored after the jail scenes.
        cachedActiveScene = SceneManager.GetActiveScene();

        Scene jailBeforeScene = SceneManager.GetSceneByName(jailBeforeSceneName);
        GameObject beforeRootObject = SceneContainerObject.GetReference(jailBeforeSceneName);
        GameObject characterContainer = null;
        Animator detonator = null;

        GameObject[] rootObjects = jailBeforeScene.GetRootGameObjects();
        // Any root other than CharacterContainer that has an Animator overwrites detonator, so the
        // last such root with an Animator decides which one plays.
        for (int i = 0; i < rootObjects.Length; ++i)
        {
            // When a prefab was found, the before-scene needs a root with this exact name, because
            // the instance is parented to it.
            if (rootObjects[i].name == "CharacterContainer")
            {
                characterContainer = rootObjects[i];
            }
            else
            {
                Animator rootAnimator = rootObjects[i].GetComponentInChildren<Animator>();
                if (rootAnimator != null)
                {
                    detonator = rootAnimator;
                }
            }
        }

        GameObject characterInstance = null;
        if (go != null)
        {
            // Parented under the container so that the character appears inside the before-scene
            // layout.
            characterInstance = Instantiate(go, characterContainer.transform);
        }

        Scene jailAfterScene = SceneManager.GetSceneByName(jailAfterSceneName);
        GameObject afterRootObject = SceneContainerObject.GetReference(jailAfterSceneName);

        // The before-scene is made active and its root is shown only now, after everything has
        // loaded.
        SceneManager.SetActiveScene(jailBeforeScene);

        beforeRootObject.SetActive(true);
        // False is passed here while the jail scenes are on screen; true is passed back after the
        // second press.
        RewardManager.Instance.OverrideBackgroundState(false);

        GUIUtil.SetActive(raycastable, true);

        // wait for player input
        isWaitingForInput = true;

        // First press: polled every frame until OnPressRaycastable clears the flag.
        while (isWaitingForInput)
        {
            yield return null;
        }

        GUIUtil.SetActive(raycastable, false);

        // Detonate the "before" scene
        detonator.Play(ObverenHash.ANIMATION_DETONATOR_OPEN);

        // The explosion sound starts together with the detonation, and the particles follow 0.4
        // seconds later.
        AudioController.Play("SfxBreakOutExplosion00");

        yield return new WaitForSeconds(0.4f);

        GameObject instance = Instantiate(particlePrefab);
        // Kept across scene loads so that unloading the jail scenes does not remove it; the timed
        // Destroy removes it after 3 seconds.
        DontDestroyOnLoad(instance);
        Destroy(instance, 3f);

        yield return new WaitForSeconds(0.5f);

        // The before-root is hidden, the after-scene becomes active and its root is shown, and
        // then the UI effects play in.
        beforeRootObject.SetActive(false);
        SceneManager.SetActiveScene(jailAfterScene);
        afterRootObject.SetActive(true);

        foreach (var effect in uiInOutEffects)
        {
            effect.Play(true);
        }

        yield return new WaitForSeconds(0.5f);

        // Second press: the same flag is raised again, half a second after the effects start.
        isWaitingForInput = true;

        while (isWaitingForInput)
        {
            yield return null;
        }

        foreach (var effect in uiInOutEffects)
        {
            effect.Play(false);
        }

        // Restores the background state that was overridden before the jail scenes appeared.
        RewardManager.Instance.OverrideBackgroundState(true);

        yield return new WaitForSeconds(0.5f);

        // The character instance is destroyed before its bundle is unloaded.
        if (characterInstance != null)
        {
            Destroy(characterInstance);
        }

        TSAB<BPAssetBundleType, BPAssetBundleSettings>.UnloadAssetBundle(bundleName, false);

        // The previous scene becomes active again before the jail scenes unload, so the active
        // scene is never one that is being unloaded.
        SceneManager.SetActiveScene(cachedActiveScene);
        GalraTixManager.UnloadScene(jailBeforeSceneName);
        GalraTixManager.UnloadScene(jailAfterSceneName);

        // The view pops itself only when it has a navigation controller and that controller is not
        // in a transition; otherwise the view stays.
        if (NavigationController != null)
        {
            if (!NavigationController.IsInTransition)
            {
                NavigationController.PopViewController(true);
            }
        }
    }

    /// <summary>
    /// Receives every scene load while subscribed; any name other than the two jail scenes is
    /// ignored.
    /// </summary>
    private void OnSceneLoaded(string sceneName)
    {
        if (jailBeforeSceneName == sceneName)
        {
            waitingForLoadBefore = false;
        }

        if (jailAfterSceneName == sceneName)
        {
            waitingForLoadAfter = false;
        }
    }

    /// <summary>
    /// Ends whichever press wait is current; a press made while no wait is pending is overwritten
    /// when the next wait raises the flag.
    /// </summary>
    public void OnPressRaycastable()
    {
        isWaitingForInput = false;
    }
}
