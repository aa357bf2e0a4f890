/*
 * Loads the asset bundles that hold the board-object visuals a match needs, keeps their prefabs,
 * and creates scene instances from them. LoadVisualObjectBundles is a coroutine that must finish
 * first. It works out bundle names from the match rules, map settings and player data, unloads
 * bundles no longer needed and loads the new ones. It then sorts their prefabs into board-object
 * and sudden-death lists and takes the map's variation lists. The create methods pick prefabs
 * through GetMatchingPrefabs, which narrows by those variation lists, and instances are tracked
 * per BoardObject until DestroyExistingObjects or UnloadAll.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using IdentifierExtensions;
using LinqExtensions;
using StringExt;
using TSAssetBundle;
using UnityEngine;
using UnityEngine.SceneManagement;

public class VisualObjectLoader
{
    /// <summary>
    /// Identifier of the horse prefab chosen when a wanted horse is asked for; every other
    /// wild-horse prefab counts as the plain one.
    /// </summary>
    private const string WANTED_HORSE_IDENTIFIER = "WildHorseWanted";

    /// <summary>
    /// Prefabs from all loaded bundles; the create methods search these flat lists.
    /// </summary>
    private List<BaseVisualBoardObject> visualObjectPrefabs;
    private List<VisualSuddenDeath> visualSuddenDeathPrefabs;
    /// <summary>
    /// Live instances keyed by the board object they show; CreateBoardObjectInstance returns an
    /// existing live entry instead of adding a second one.
    /// </summary>
    private Dictionary<BoardObject, BaseVisualBoardObject> visualObjects;
    /// <summary>
    /// Records which prefabs came from which bundle, so a bundle's prefabs can be taken out of the
    /// flat lists when it is unloaded. Its keys are also the set of loaded bundles that the load
    /// diff compares against.
    /// </summary>
    private Dictionary<string, List<BaseVisualBoardObject>> visualObjectsInBundles;
    private Dictionary<string, List<VisualSuddenDeath>> visualSuddenDeathsInBundles;

    /// <summary>
    /// Allowed prefab identifiers per object kind, taken from the map setting record; a kind with
    /// no entry allows every matching prefab.
    /// </summary>
    private Dictionary<ObstaclesIdentifier, List<string>> obstacleVariations;
    private Dictionary<HelperIdentifier, List<string>> helperVariations;
    private Dictionary<HazardIdentifier, List<string>> hazardVariations;

    /// <summary>
    /// Parent for the AudioController copies made from loaded bundles; created lazily and destroyed
    /// by UnloadAll.
    /// </summary>
    private GameObject subAudioControllerContainer;
    private string sceneName;
    /// <summary>
    /// Set while a load runs; UnloadAll clears it so that a load still waiting on its bundles drops
    /// its results.
    /// </summary>
    private bool isLoadingBundles;

    /// <summary>
    /// Only the scene name is stored; nothing is loaded until LoadVisualObjectBundles runs.
    /// </summary>
    public VisualObjectLoader(string sceneName)
    {
        this.sceneName = sceneName;
        visualObjectPrefabs = new List<BaseVisualBoardObject>();
        visualSuddenDeathPrefabs = new List<VisualSuddenDeath>();
        visualObjects = new Dictionary<BoardObject, BaseVisualBoardObject>();
        obstacleVariations = new Dictionary<ObstaclesIdentifier, List<string>>();
        helperVariations = new Dictionary<HelperIdentifier, List<string>>();
        hazardVariations = new Dictionary<HazardIdentifier, List<string>>();
        visualObjectsInBundles = new Dictionary<string, List<BaseVisualBoardObject>>();
        visualSuddenDeathsInBundles = new Dictionary<string, List<VisualSuddenDeath>>();
    }

    /// <summary>
    /// Destroys the instances but keeps prefabs and bundles, so new instances can be made without
    /// reloading. Entries whose object Unity already destroyed compare equal to null and are
    /// skipped.
    /// </summary>
    public void DestroyExistingObjects()
    {
        foreach (var visualObject in visualObjects.Values)
        {
            if (visualObject != null)
            {
                GameObject.Destroy(visualObject.gameObject);
            }
        }

        visualObjects.Clear();
    }

    /// <summary>
    /// Unloads every bundle recorded in visualObjectsInBundles and forgets all prefabs, instances
    /// and variation lists, leaving only the scene name. Instances in visualObjects are dropped
    /// from the dictionary here, not destroyed.
    /// </summary>
    public void UnloadAll()
    {
        TSAB<BPAssetBundleType, BPAssetBundleSettings>.UnloadAssetBundlesOfType(BPAssetBundleType.BoardObjects, visualObjectsInBundles.Keys.ToArraySafe());

        visualObjects.Clear();
        visualObjectPrefabs.Clear();
        visualObjectsInBundles.Clear();
        visualSuddenDeathPrefabs.Clear();
        visualSuddenDeathsInBundles.Clear();
        obstacleVariations.Clear();
        helperVariations.Clear();
        hazardVariations.Clear();
        
        if (subAudioControllerContainer != null)
        {
            // DestroyImmediate removes the container and the audio controllers under it at once
            // rather than at the end of the frame.
            GameObject.DestroyImmediate(subAudioControllerContainer);
        }

        // A LoadVisualObjectBundles coroutine still waiting on its load sees this flag and stops
        // before it stores any results.
        isLoadingBundles = false;
    }

    /// <summary>
    /// Creates the container only once; later calls return early.
    /// </summary>
    private void GenerateAudioControllerContainer()
    {
        if (subAudioControllerContainer != null)
        {
            return;
        }

        subAudioControllerContainer = new GameObject("BoardObject AudioControllers");
        // The container goes into the loader's named scene rather than whichever scene is active,
        // so it belongs to that scene.
        SceneManager.MoveGameObjectToScene(subAudioControllerContainer, SceneManager.GetSceneByName(sceneName));
    }

    /// <summary>
    /// Callers must run this coroutine to completion before the create methods can find any
    /// prefabs. When updateProgressBar is true, it reports LoadingBasics progress as 0 at the start
    /// and 1 at the end.
    /// </summary>
    public IEnumerator LoadVisualObjectBundles(bool updateProgressBar)
    {
        if (updateProgressBar)
        {
            BPLoadProgressor.SetProgressForId(BPLoadProcessType.LoadingBasics, 0f);
        }

        isLoadingBundles = true;

        GenerateAudioControllerContainer();

        var mapSettingRecord = DataManager.MapSettingModel.GetRecordData(Singleton<GameController>.Instance.GameModeData.mapSetting);
        var matchRules = Singleton<GameController>.Instance.GameModeData.matchRules;
        var players = SingleSceneSingleton<MultiplayerPlayerManager>.Instance.PlayersData;

        Debug.Log(string.Format("Loading assetbundle for mapsettings {0}", Singleton<GameController>.Instance.GameModeData.map));

        // The shared bundle is always requested; each enabled rule and the players' setup add more
        // names.
        var bundlesToLoad = new List<string>()
        {
            "sharedbundle"
        };

        if (matchRules.allowSuddenDeath)
        {
            bundlesToLoad.AddRange(GetSuddenDeathBundles(mapSettingRecord.suddenDeathIdentifier));
        }

        if (matchRules.allowObstacles)
        {
            bundlesToLoad.AddRange(GetObstacleBundles(matchRules, mapSettingRecord));
        }

        if (matchRules.allowHelpers)
        {
            bundlesToLoad.AddRange(GetHelperBundles(matchRules, mapSettingRecord));
        }

        if (matchRules.allowHazards)
        {
            bundlesToLoad.AddRange(GetHazardBundles(matchRules, mapSettingRecord));
        }

        bundlesToLoad.AddRange(GetPlayerRelatedBundles(players));

        // The sources overlap, for example several gears can add the fire bundle, so duplicates
        // are removed before the diff.
        bundlesToLoad = bundlesToLoad.DistinctSafeList();

        var isLoading = true;
        Dictionary<string, string[]> bundleAssetCollection = null;

        // Example of the diff: loaded {a, b} and needed {b, c}. Here a is unloaded, only c is
        // requested, and b's prefabs stay registered unchanged.
        var loadedBundles = visualObjectsInBundles.Keys.ToListSafe();
        var loadedBundlesToUnload = loadedBundles.ExceptSafeList(bundlesToLoad);
        var unloadedBundlesToLoad = bundlesToLoad.ExceptSafeList(loadedBundles);

        // A bundle's prefabs leave the flat lists before the bundle is unloaded, so the create
        // methods can no longer pick them.
        foreach (var loadedBundleToUnload in loadedBundlesToUnload)
        {
            foreach (var visualObject in visualObjectsInBundles[loadedBundleToUnload])
            {
                visualObjectPrefabs.Remove(visualObject);
            }

            foreach (var visualSuddenDeath in visualSuddenDeathsInBundles[loadedBundleToUnload])
            {
                visualSuddenDeathPrefabs.Remove(visualSuddenDeath);
            }

            visualObjectsInBundles.Remove(loadedBundleToUnload);
            visualSuddenDeathsInBundles.Remove(loadedBundleToUnload);
        }

        TSAB<BPAssetBundleType, BPAssetBundleSettings>.UnloadAssetBundlesOfType(BPAssetBundleType.BoardObjects, loadedBundlesToUnload.ToArray());
        // The callback sets both locals; the loop below polls isLoading once per frame until the
        // callback has run.
        TSAB<BPAssetBundleType, BPAssetBundleSettings>.LoadAssetBundlesOfTypeAsync(BPAssetBundleType.BoardObjects, unloadedBundlesToLoad.ToArraySafe(), (result) =>
        {
            bundleAssetCollection = result;
            isLoading = false;
        });

        while (isLoading)
        {
            yield return null;
        }

        // UnloadAll during the wait clears isLoadingBundles; stopping here keeps anything from
        // this load from being registered after that reset.
        if (!isLoadingBundles)
        {
            yield break;
        }

        var bundlesUsedLog = "Bundles used: ";

        foreach (var kvp in bundleAssetCollection)
        {
            var assetbundle = kvp.Key;
            var bundleResources = kvp.Value;
            if (bundleResources == null)
            {
                continue;
            }

            // Nothing from sharedbundle is registered as a prefab or recorded per bundle, so it
            // also stays out of the unload diff.
            if (assetbundle == "sharedbundle")
            {
                continue;
            }

            var visualObjectsInBundle = new List<BaseVisualBoardObject>();
            var visualSuddenDeathInBundle = new List<VisualSuddenDeath>();

            visualObjectsInBundles.Add(assetbundle, visualObjectsInBundle);
            visualSuddenDeathsInBundles.Add(assetbundle, visualSuddenDeathInBundle);

            // Only .prefab assets are inspected. Each prefab is sorted by the first component
            // found, in this order: board-object visual, then sudden-death visual, then audio
            // controller. Later checks are skipped once one is found.
            foreach (var resourcePath in bundleResources)
            {
                if (!resourcePath.EndsWithFast(".prefab"))
                {
                    continue;
                }

                var loadedAssetBundle = TSAB<BPAssetBundleType, BPAssetBundleSettings>.LoadAsset<GameObject>(BPAssetBundleType.BoardObjects, assetbundle, resourcePath);
                if (loadedAssetBundle == null)
                {
                    continue;
                }

                var visual = loadedAssetBundle.GetComponent<BaseVisualBoardObject>();
                if (visual != null)
                {
                    visualObjectsInBundle.Add(visual);
                    visualObjectPrefabs.Add(visual);
                    continue;
                }

                var suddenDeath = loadedAssetBundle.GetComponent<VisualSuddenDeath>();
                if (suddenDeath != null)
                {
                    visualSuddenDeathInBundle.Add(suddenDeath);
                    visualSuddenDeathPrefabs.Add(suddenDeath);
                    continue;
                }

                var controller = loadedAssetBundle.GetComponent<AudioController>();
                if (controller != null)
                {
                    // Audio controllers are not kept as prefabs; a copy is placed under the
                    // container that GenerateAudioControllerContainer made at the start of this
                    // method.
                    GameObject.Instantiate(controller.gameObject, subAudioControllerContainer.transform);
                }
            }

            bundlesUsedLog += string.Format("\"{0}\", ", assetbundle);
        }

        Debug.Log(bundlesUsedLog);

        // These replace any earlier variation lists and from now on narrow GetMatchingPrefabs for
        // hazards, helpers and obstacles.
        obstacleVariations = mapSettingRecord.ObstacleVariations;
        helperVariations = mapSettingRecord.HelperVariations;
        hazardVariations = mapSettingRecord.HazardVariations;

        if (updateProgressBar)
        {
            BPLoadProgressor.SetProgressForId(BPLoadProcessType.LoadingBasics, 1f);
        }
    }

    /// <summary>
    /// Creates an unbound wild-horse model. The identifier-only match is used, so map variation
    /// lists do not narrow the choice. With wantedHorse the prefab carrying WANTED_HORSE_IDENTIFIER
    /// is used; otherwise it is the first wild-horse prefab with any other identifier. Returns null
    /// when no such prefab is loaded.
    /// </summary>
    public GameObject LoadMountedHorseModel(bool wantedHorse)
    {
        var visualsOfType = GetMatchingPrefabs(HelperIdentifier.WildHorse);
        if (visualsOfType.Count == 0)
        {
            Debug.Log("No visual objects of type horse");
            return null;
        }

        BaseVisualBoardObject selectedModel;
        if (wantedHorse)
        {
            selectedModel = visualsOfType.Find(i => i.identifier == WANTED_HORSE_IDENTIFIER);
        }
        else
        {
            selectedModel = visualsOfType.Find(i => i.identifier != WANTED_HORSE_IDENTIFIER);
        }

        if (selectedModel == null)
        {
            Debug.Log("No visual objects of type horse");
            return null;
        }
        
        return GameObject.Instantiate(selectedModel.gameObject);
    }

    /// <summary>
    /// Instantiates the first loaded sudden-death prefab with the same identifier and binds it,
    /// which subscribes it to the logic object's animation events. Returns null when no prefab
    /// fits. The instance is not tracked by this loader.
    /// </summary>
    public VisualSuddenDeath CreateVisualSuddenDeath(BaseSuddenDeath suddenDeath)
    {
        var visualSD = visualSuddenDeathPrefabs.Find(i => i.suddenDeathIdentifier == suddenDeath.suddenDeathIdentifier);
        if (visualSD == null)
        {
            Debug.Log("No visual suddendeaths of type '" + suddenDeath.suddenDeathIdentifier.ToString());
            return null;
        }

        var visualSuddenDeath = GameObject.Instantiate(visualSD);
        visualSuddenDeath.Bind(suddenDeath);

        return visualSuddenDeath;
    }

    /// <summary>
    /// Chooses which visual variant a board object will use, without creating anything. One of the
    /// matching prefabs that survive variation filtering is picked at a BPRandom index and its
    /// identifier returned, or null if none match. The identifier is what CreateBoardObjectInstance
    /// expects.
    /// </summary>
    public string CreateVisualIdentifierForBoardObject(BoardObject boardObject)
    {
        var visualsOfType = GetMatchingPrefabs(boardObject);

        if (visualsOfType.Count == 0)
        {
            return null;
        }

        var index = BPRandom.Next(0, visualsOfType.Count);
        var newObject = visualsOfType[index];

        return newObject.identifier;
    }

    /// <summary>
    /// Returns the tracked instance if it is still alive; an entry whose object was destroyed is
    /// dropped and a new instance made. The prefab must match the board object, pass the variation
    /// filter and carry the given identifier, or null is returned and nothing is tracked.
    /// </summary>
    public BaseVisualBoardObject CreateBoardObjectInstance(BoardObject boardObject, string identifier)
    {
        BaseVisualBoardObject existingObject;
        if (visualObjects.TryGetValue(boardObject, out existingObject))
        {
            if (existingObject != null)
            {
                Debug.Log("Object already exists of " + boardObject.mapSpawnObjectType.ToString());
                return existingObject;
            }

            visualObjects.Remove(boardObject);
        }

        var visualsOfType = GetMatchingPrefabs(boardObject);

        if (visualsOfType.Count == 0)
        {
            Debug.Log("No visual objects of type " + boardObject.mapSpawnObjectType.ToString());
            return null;
        }

        var visual = visualsOfType.Find(i => i.identifier == identifier);
        if (visual == null)
        {
            Debug.Log("No visual object of type '" + boardObject.mapSpawnObjectType.ToString() + "' and identifier '" + identifier + "' exists");
            return null;
        }

        var instance = GameObject.Instantiate(visual);

        // Bound before it is recorded, so an entry in visualObjects is already tied to its board
        // object.
        instance.SetBoardObject(boardObject);

        visualObjects.Add(boardObject, instance);

        return instance;
    }

    /// <summary>
    /// Lookup only: returns null for a null board object or one without an instance, and never
    /// creates one. A returned entry may be a destroyed Unity object that compares equal to null.
    /// </summary>
    public BaseVisualBoardObject GetBoardObjectInstance(BoardObject boardObject)
    {
        if (boardObject == null)
        {
            return null;
        }

        BaseVisualBoardObject instance;
        if (visualObjects.TryGetValue(boardObject, out instance))
        {
            return instance;
        }

        return null;
    }

    /// <summary>
    /// Collects prefabs whose Matches accepts the board object. For hazards, helpers and obstacles
    /// it then keeps only those whose identifier is in the map's variation list for that kind. A
    /// kind with no list keeps every match, and other board object types are not filtered.
    /// </summary>
    private List<BaseVisualBoardObject> GetMatchingPrefabs(BoardObject boardObject)
    {
        var results = new List<BaseVisualBoardObject>();

        foreach (var visualObject in visualObjectPrefabs)
        {
            if (visualObject.Matches(boardObject))
            {
                results.Add(visualObject);
            }
        }

        if (boardObject is HazardObject)
        {
            var hazardIdentifier = (boardObject as HazardObject).hazardIdentifier;
            List<string> usedHazards;
            if (hazardVariations.TryGetValue(hazardIdentifier, out usedHazards))
            {
                // Walking backwards lets RemoveAt run without skipping items. Example: matches [A,
                // B, C] with allowed [B]. At i=2 C is removed, at i=1 B is kept, at i=0 A is
                // removed, leaving [B].
                for (var i = results.Count - 1; i >= 0; i--)
                {
                    if (usedHazards.Contains(results[i].identifier))
                    {
                        continue;
                    }

                    results.RemoveAt(i);
                }
            }
        }
        else if (boardObject is HelperObject)
        {
            var helperIdentifier = (boardObject as HelperObject).helperIdentifier;

            List<string> usedHelpers;
            if (helperVariations.TryGetValue(helperIdentifier, out usedHelpers))
            {
                for (var i = results.Count - 1; i >= 0; i--)
                {
                    if (usedHelpers.Contains(results[i].identifier))
                    {
                        continue;
                    }

                    results.RemoveAt(i);
                }
            }
        }
        else if (boardObject is ObstacleObject)
        {
            var obstacleIdentifier = (boardObject as ObstacleObject).obstacleIdentifier;

            List<string> usedObstacles;
            if (obstacleVariations.TryGetValue(obstacleIdentifier, out usedObstacles))
            {
                for (var i = results.Count - 1; i >= 0; i--)
                {
                    if (usedObstacles.Contains(results[i].identifier))
                    {
                        continue;
                    }

                    results.RemoveAt(i);
                }
            }
        }

        return results;
    }

    /// <summary>
    /// Identifier-only variant; no variation filtering applies here.
    /// </summary>
    private List<BaseVisualBoardObject> GetMatchingPrefabs(HelperIdentifier identifier)
    {
        var results = new List<BaseVisualBoardObject>();

        foreach (var visualObject in visualObjectPrefabs)
        {
            if (visualObject.Matches(identifier))
            {
                results.Add(visualObject);
            }
        }

        return results;
    }

    /// <summary>
    /// Bundle names for the map's sudden death: its own identifier plus the additions the
    /// sudden-death model lists for it, normalised like every other name. The WildAnimals and
    /// PowderKegs names are then removed from the list.
    /// </summary>
    private List<string> GetSuddenDeathBundles(SuddenDeathIdentifier suddenDeathIdentifier)
    {
        var bundlesToLoad = new List<string>();

        var suddenDeathsToLoad = new SuddenDeathIdentifier[]
        {
            suddenDeathIdentifier
        };

        var suddenDeathData = DataManager.SuddenDeathModel.GetAdditions(suddenDeathIdentifier);

        foreach (var suddenDeath in suddenDeathsToLoad)
        {
            bundlesToLoad.Add(suddenDeath.GetIdentifier().ClearWhitespaces().ToLowerInvariant());
        }
        
        foreach (var additionalSuddenDeath in suddenDeathData)
        {
            bundlesToLoad.Add(additionalSuddenDeath.ClearWhitespaces().ToLowerInvariant());
        }

        bundlesToLoad.Remove(SuddenDeathIdentifier.WildAnimals.GetIdentifier().ClearWhitespaces().ToLowerInvariant());
        bundlesToLoad.Remove(SuddenDeathIdentifier.PowderKegs.GetIdentifier().ClearWhitespaces().ToLowerInvariant());

        return bundlesToLoad;
    }

    /// <summary>
    /// Uses the match rules' obstacle list when it has entries, otherwise the map record's list;
    /// GetHelperBundles and GetHazardBundles follow the same rule.
    /// </summary>
    private List<string> GetObstacleBundles(MatchRules matchRules, MapSettingRecord mapSettingRecord)
    {
        var bundlesToLoad = new List<string>();

        ObstaclesIdentifier[] obstaclesToLoad;

        if (matchRules.obstacleValues.Length > 0)
        {
            obstaclesToLoad = matchRules.obstacleValues;
        }
        else
        {
            obstaclesToLoad = mapSettingRecord.obstacleRecords;
        }

        foreach (var obstacle in obstaclesToLoad)
        {
            bundlesToLoad.Add(obstacle.GetIdentifier().ClearWhitespaces().ToLowerInvariant());
        }

        return bundlesToLoad;
    }

    private List<string> GetHelperBundles(MatchRules matchRules, MapSettingRecord mapSettingRecord)
    {
        var bundlesToLoad = new List<string>();

        HelperIdentifier[] helpersToLoad;
        if (matchRules.helperValues.Length > 0)
        {
            helpersToLoad = matchRules.helperValues;
        }
        else
        {
            helpersToLoad = mapSettingRecord.helperRecords;
        }

        foreach (var helper in helpersToLoad)
        {
            bundlesToLoad.Add(helper.GetIdentifier().ClearWhitespaces().ToLowerInvariant());
        }

        return bundlesToLoad;
    }

    private List<string> GetHazardBundles(MatchRules matchRules, MapSettingRecord mapSettingRecord)
    {
        var bundlesToLoad = new List<string>();

        HazardIdentifier[] hazardsToLoad;

        if (matchRules.hazardValues.Length > 0)
        {
            hazardsToLoad = matchRules.hazardValues;
        }
        else
        {
            hazardsToLoad = mapSettingRecord.hazardRecords;
        }

        foreach (var hazard in hazardsToLoad)
        {
            bundlesToLoad.Add(hazard.GetIdentifier().ClearWhitespaces().ToLowerInvariant());
        }

        return bundlesToLoad;
    }

    /// <summary>
    /// Bundle names driven by the players. The wild horse bundle is added if any player is wanted,
    /// and the fire bundle if any player has an Outlaw class. There is one bundle per selected
    /// class and one per gear with a visual. Cigar gear adds both the cigar and fire bundles; gear
    /// not listed adds nothing. Duplicates are left for the caller to remove.
    /// </summary>
    private List<string> GetPlayerRelatedBundles(MultiplayerCollectionData[] players)
    {
        var bundlesToLoad = new List<string>();

        var wildHorseIdentifier = HelperIdentifier.WildHorse;
        var fireIdentifier = ResolveIdentifier.Fire;

        var anyWanted = players.AnySafe(i => i.MatchResolveData.wanted);
        if (anyWanted)
        {
            bundlesToLoad.Add(wildHorseIdentifier.GetIdentifier().ToLowerInvariant());
        }

        var anyOutlaw = players.AnySafe(i => i.selectedClasses.AnySafe(j => j.playerClass == PlayerClassIdentifier.Outlaw));
        if (anyOutlaw)
        {
            bundlesToLoad.Add(fireIdentifier.GetIdentifier().ToLowerInvariant());
        }

        foreach (var playerData in players)
        {
            foreach (var classData in playerData.selectedClasses)
            {
                bundlesToLoad.Add(classData.playerClass.GetIdentifier().ClearWhitespaces().ToLowerInvariant());

                foreach (var gear in classData.gears)
                {
                    switch (gear)
                    {
                        case GearIdentifier.Cigar:
                            bundlesToLoad.Add(ResolveIdentifier.Cigar.GetIdentifier().ClearWhitespaces().ToLowerInvariant());
                            bundlesToLoad.Add(ResolveIdentifier.Fire.GetIdentifier().ClearWhitespaces().ToLowerInvariant());
                            break;
                        case GearIdentifier.SnareTrap:
                            bundlesToLoad.Add(ResolveIdentifier.SnareTrap.GetIdentifier().ClearWhitespaces().ToLowerInvariant());
                            break;
                        case GearIdentifier.MeatSlab:
                            bundlesToLoad.Add(ResolveIdentifier.MeatSlab.GetIdentifier().ClearWhitespaces().ToLowerInvariant());
                            break;
                    }
                }
            }
        }

        return bundlesToLoad;
    }
}
