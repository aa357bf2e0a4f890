/*
 * Previews one board object at a time. Each Load method wraps an identifier in a board object,
 * builds a bundle name from it, and passes both to LoadAndSpawn. LoadAndSpawn clears the previous
 * preview, unloads the board-object bundles and starts an asynchronous load of the requested
 * bundle. Its callback sorts the bundle's prefabs into visual objects, sudden-death visuals and
 * audio controllers, then spawns a random matching visual prefab under spawnContainer. The spawned
 * instance is kept in existingInstance, which the animation methods read to list clips and set
 * Animator bools, and loadCounter lets only the latest load finish.
 */
using System.Collections;
using System.Collections.Generic;
using IdentifierExtensions;
using StringExt;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;

public class BOPreviewerBoardObjectLoader : MonoBehaviour
{
    /// <summary>
    /// Set true in Awake and false in OnDestroy, so other code can check whether a previewer loader
    /// currently exists.
    /// </summary>
    public static bool IsBOPreviewerLoaded { get; private set; }

    public GameObject spawnContainer;

    /// <summary>
    /// Filled from the loaded bundle's prefabs and cleared at the start of every LoadAndSpawn;
    /// GetMatchingPrefabs searches only this list.
    /// </summary>
    private List<BaseVisualBoardObject> visualObjectPrefabs = new List<BaseVisualBoardObject>();
    /// <summary>
    /// Filled and cleared together with visualObjectPrefabs.
    /// </summary>
    private List<VisualSuddenDeath> visualSuddenDeathPrefabs = new List<VisualSuddenDeath>();

    /// <summary>
    /// Parent for the audio controllers copied out of the bundle; it is destroyed and recreated on
    /// each load.
    /// </summary>
    private GameObject subAudioControllerContainer;
    /// <summary>
    /// Incremented once per LoadAndSpawn; each bundle callback compares it with the value captured
    /// when its own load started.
    /// </summary>
    private int loadCounter;
    private BaseVisualBoardObject existingInstance;
    /// <summary>
    /// Holds the last event given to PlayEvent, so a repeated press can be detected. The same
    /// int.MinValue cast is written back whenever the preview changes.
    /// </summary>
    private AnimationEventType prevEventType = unchecked((AnimationEventType)int.MinValue);

    private void Awake()
    {
        IsBOPreviewerLoaded = true;
    }

    private IEnumerator Start()
    {
        // Game mode data is cached before the first LoadClass, so it is already in place when the
        // board object is built.
        yield return DataManager.WaitForReady();
        GameController.Instance.CacheGameModeData(GameModeData.CreateDataFromParams(TownTiersIdentifier.CopperCreek, new MatchRules(), MapIdentifier.TheSwamp));
        TSAssetBundle.TSAB<BPAssetBundleType, BPAssetBundleSettings>.UnloadAllAssetBundlesOfType(BPAssetBundleType.BoardObjects);
        LoadClass(PlayerClassIdentifier.Bandit);
    }

    private void OnDestroy()
    {
        IsBOPreviewerLoaded = false;
    }

    public void LoadClass(PlayerClassIdentifier identifier)
    {
        // Builds a minimal player description whose only selected class is the requested one, so
        // the PlayerObject carries that class.
        MultiplayerCollectionData playerData = new MultiplayerCollectionData {uid = 2, nickName = $"Player {0}", photonRegion = 0, selectedClasses = new []{new ClassData(){playerClass = identifier}}};
        BoardObject boardObject = new PlayerObject(null, playerData, playerData.selectedClasses[0], null);
        // The bundle name is the identifier string with whitespace cleared and then lower-cased;
        // the other Load methods build it the same way.
        string bundleName = identifier.GetIdentifier().ClearWhitespaces().ToLowerInvariant();
        LoadAndSpawn(boardObject, bundleName);
    }
    
    public void LoadHazard(HazardIdentifier identifier)
    {
        BoardObject boardObject = new HazardObject(null, identifier, null);
        string bundleName = identifier.GetIdentifier().ClearWhitespaces().ToLowerInvariant();
        LoadAndSpawn(boardObject, bundleName);
    }

    public void LoadHelper(HelperIdentifier identifier)
    {
        BoardObject boardObject = new HelperObject(null, identifier, null);
        string bundleName = identifier.GetIdentifier().ClearWhitespaces().ToLowerInvariant();
        LoadAndSpawn(boardObject, bundleName);
    }

    public void LoadObstacle(ObstaclesIdentifier identifier)
    {
        BoardObject boardObject = new ObstacleObject(null, identifier, null);
        string bundleName = identifier.GetIdentifier().ClearWhitespaces().ToLowerInvariant();
        LoadAndSpawn(boardObject, bundleName);
    } 
    
    public void LoadSuddenDeath(int identifier)
    {
        Debug.LogWarning("not implemented");
    }

    /// <summary>
    /// Empty when nothing is spawned. Matching is by substring, so one clip name can add several event
    /// types. Each type is listed once.
    /// </summary>
    public List<AnimationEventType> GetAnimationsThatExistForCurrentObject()
    {
        var allEventTypes = System.Enum.GetValues(typeof(AnimationEventType));
        List<AnimationEventType> availableEventTypes = new List<AnimationEventType>();
        if (existingInstance == null) return availableEventTypes;
        foreach (var effectPlayer in existingInstance.effectPlayers)
        {
            Animator effectController = effectPlayer.animatorController;

            // Reads clips through runtimeAnimatorController, so every effect player needs an
            // animator with a controller assigned, or this line throws.
            foreach (var clip in effectController.runtimeAnimatorController.animationClips)
            {
                foreach (AnimationEventType eventType in allEventTypes)
                {
                    if (clip.name.Contains(eventType.ToString()) && !availableEventTypes.Contains(eventType))
                    {
                        availableEventTypes.Add(eventType);
                    }
                }
            }
        }

        return availableEventTypes;
    }

    /// <summary>
    /// First sets false, on every effect player's animator, each bool named after an event type
    /// marked with AnimatedEventType. Then it sets the requested event's bool, either at once or
    /// after a delay.
    /// </summary>
    public void OnPress_PlayAnimation(AnimationEventType eventType)
    {
        if (existingInstance == null) return;

        var allEventTypes = System.Enum.GetValues(typeof(AnimationEventType));
        for (int i = 0; i < allEventTypes.GetLength(0); i++)
        {
            System.Enum enumValue = allEventTypes.GetValue(i) as System.Enum;
            if (enumValue.GetAttribute<AnimatedEventType>() == null) continue;
            string enumName = enumValue.ToString();
            foreach (var effectPlayer in existingInstance.effectPlayers)
            {
                var effectController = effectPlayer.animatorController;
                effectController.SetBool(enumName, false);
            }
        }

        // When the same event is pressed twice, the false written above must hold for a while
        // before true is written again. Within one frame the two writes would leave the bool
        // unchanged, so the half-second wait lets the animator see it drop.
        if (prevEventType == eventType)
        {
            StartCoroutine(DelayedPlayEvent(eventType));
        }
        else
        {
            PlayEvent(eventType);
        }
    }

    private IEnumerator DelayedPlayEvent(AnimationEventType eventType)
    {
        yield return new WaitForSeconds(0.5f);
        
        PlayEvent(eventType);
    }

    private void PlayEvent(AnimationEventType eventType)
    {
        // None sets no bool, so every animation stays reset, yet it is still remembered as the
        // previous event.
        if (eventType != AnimationEventType.None)
        {
            foreach (var effectPlayer in existingInstance.effectPlayers)
            {
                var effectController = effectPlayer.animatorController;
                effectController.SetBool(eventType.ToString(), true);
            }
        }
        
        prevEventType = eventType;
    }

    private void LoadAndSpawn(BoardObject bo, string toLoadBundleName)
    {
        // existingInstance is a component, and destroying it removes only that component. The
        // child loop below removes its GameObject, because spawned instances are parented to
        // spawnContainer.
        if (existingInstance != null)
        {
            DestroyImmediate(existingInstance);
            existingInstance = null;
            prevEventType = unchecked((AnimationEventType)int.MinValue);
        }
        
        // Goes backwards because DestroyImmediate removes the child at once, which would shift the
        // higher indices of a forward loop.
        for (int i = spawnContainer.transform.childCount - 1; i >= 0; i--)
        {
            Transform child = spawnContainer.transform.GetChild(i);
            DestroyImmediate(child.gameObject);
        }

        this.loadCounter++;  
        
        string[] sceneNames = new[]{toLoadBundleName}; 
        // Unloads the board-object bundles before the new load, so prefabs from the previous
        // object are not mixed in.
        TSAssetBundle.TSAB<BPAssetBundleType, BPAssetBundleSettings>.UnloadAllAssetBundlesOfType(BPAssetBundleType.BoardObjects);

        if (subAudioControllerContainer != null)
        {
            DestroyImmediate(subAudioControllerContainer);
        }
        
        subAudioControllerContainer = new GameObject("BoardObject AudioControllers");
        // New GameObjects go into the active scene, which ApplyLightingForRoutine switches to a
        // map scene. This move keeps the container in the BOPreviewer scene.
        SceneManager.MoveGameObjectToScene(subAudioControllerContainer, SceneManager.GetSceneByName("BOPreviewer"));
        visualObjectPrefabs.Clear();
        visualSuddenDeathPrefabs.Clear();

        // Example: LoadClass makes the counter 1, and LoadHazard makes it 2 before the first
        // bundle arrives. The first callback then sees 2 against its captured 1 and returns, so
        // only the hazard is spawned.
        int activeLoadCounterRoutine = this.loadCounter;
        TSAssetBundle.TSAB<BPAssetBundleType, BPAssetBundleSettings>.LoadAssetBundlesOfTypeAsync(BPAssetBundleType.BoardObjects, sceneNames, delegate(Dictionary<string, string[]> bundleAssetCollection)
        {
            if (this.loadCounter != activeLoadCounterRoutine)
            {
                // Another call already ran.
                return;
            }
            // Bundles with these names are passed over entirely; none of their assets are read.
            string[] allowedSkipBundles = {"sharedbundle"};
            foreach(KeyValuePair<string, string[]> kvp in bundleAssetCollection)
            {
                string bundleName = kvp.Key;
                string[] assetNames = kvp.Value;
                if(assetNames == null)
                {
                    // This shouldn't happen as unless we're downloading we should 
                    // find this.
                    continue;
                }

                bool skip = false;
                foreach (string allowedSkipBundle in allowedSkipBundles)
                {
                    if (bundleName == allowedSkipBundle)
                    {
                        skip = true;
                        break;
                    }
                }

                if (skip) continue;

                foreach(string assetName in assetNames)
                {
                    // Only prefab assets are loaded; other asset names in the bundle are ignored.
                    if (!assetName.EndsWithFast(".prefab"))
                    {
                        continue;
                    }

                    GameObject boardObjectContainer = TSAssetBundle.TSAB<BPAssetBundleType, BPAssetBundleSettings>.LoadAsset<GameObject>(BPAssetBundleType.BoardObjects, bundleName, assetName);
                    if (boardObjectContainer == null) continue;
                    
                    // The component checks run in this order and the first match wins. A prefab
                    // carrying both BaseVisualBoardObject and AudioController is therefore stored
                    // as a visual object and not copied as audio.
                    BaseVisualBoardObject baseVisualBoardObject = boardObjectContainer.GetComponent<BaseVisualBoardObject>();
                    if (baseVisualBoardObject != null)
                    {
                        visualObjectPrefabs.Add(baseVisualBoardObject);
                        continue;
                    }
                    
                    VisualSuddenDeath visualSuddenDeath = boardObjectContainer.GetComponent<VisualSuddenDeath>();
                    if (visualSuddenDeath != null)
                    {
                        visualSuddenDeathPrefabs.Add(visualSuddenDeath);
                        continue;
                    }
                    
                    AudioController audioController = boardObjectContainer.GetComponent<AudioController>();
                    if (audioController != null)
                    {
                        // Audio controllers are instantiated right away under the audio container
                        // instead of being kept as prefabs.
                        Instantiate(audioController.gameObject, subAudioControllerContainer.transform);
                        continue;
                    }
                }   
            }
            
            // On no match this returns null, so nothing is parented and existingInstance stays
            // null until another load succeeds.
            BaseVisualBoardObject visualBoardObject = CreateRandomBoardObjectInstance(bo);
            if (visualBoardObject != null)
            {
                // Passing false keeps the prefab's local position, rotation and scale relative to
                // spawnContainer instead of its world pose.
                visualBoardObject.transform.SetParent(spawnContainer.transform, false);
                existingInstance = visualBoardObject;
                prevEventType = unchecked((AnimationEventType)int.MinValue);
            }
        });
    }

    
    
    /// <summary>
    /// Picks one prefab at random from those in visualObjectPrefabs that match the board object,
    /// instantiates it, and records its identifier on the board object. Returns null and logs the
    /// object's spawn type when nothing matches.
    /// </summary>
    public BaseVisualBoardObject CreateRandomBoardObjectInstance(BoardObject boardObject)
    {
        List<BaseVisualBoardObject> allOfType = GetMatchingPrefabs(boardObject);
        if(allOfType.Count == 0)
        {
            Debug.Log("No visual objects of type "+boardObject.mapSpawnObjectType);
            return null;
        }

        // The integer overload excludes the upper bound, so with 3 matches the index is 0, 1 or 2.
        int randomIndex = Random.Range(0, allOfType.Count);
        BaseVisualBoardObject visualObjPrimitive = allOfType[randomIndex];
        BaseVisualBoardObject visualBoardObject = GameObject.Instantiate(visualObjPrimitive) as BaseVisualBoardObject;
        // Writes the chosen visual back onto the board object, so the board object reflects what
        // is shown.
        boardObject.visualIdentifier = visualBoardObject.identifier;
        return visualBoardObject;
    }
    
    /// <summary>
    /// Keeps the prefabs whose Matches returns true for this board object, in their stored order;
    /// an empty list means none match.
    /// </summary>
    private List<BaseVisualBoardObject> GetMatchingPrefabs(BoardObject boardObject)
    {
        List<BaseVisualBoardObject> output = new List<BaseVisualBoardObject>();

        foreach (BaseVisualBoardObject baseVisualBoardObject in visualObjectPrefabs)
        {
            if (baseVisualBoardObject.Matches(boardObject))
            {
                output.Add(baseVisualBoardObject);
            }
        }

        return output;
    }
}
