/*
 * Drives one team slot's 3D character model on the team-select screen. Start and OnTeamChanged
 * only record which class the slot should show. Update compares that class with the loaded model
 * and, when they differ and no load is running, starts a coroutine that dissolves out and unloads
 * the old model, loads the new prefab from an asset bundle and dissolves it in. While idle, Update
 * counts down a random timer that plays a reload animation. A static counter shared by every
 * instance lowers the background loading priority while any slot is loading.
 */
using UnityEngine;
using System.Collections;
using System;
using StringExt;
using IdentifierExtensions;
using TSAssetBundle;
using GalraTix;

public class TeamSelectClassView : MonoBehaviour
{

    [SerializeField]
    private float appearDuration = 1;
    [SerializeField]
    private float reloadAnimationCooldownMin = 8;
    [SerializeField]
    private float reloadAnimationCooldownMax = 15;
    [SerializeField]
    private int teamIndex;

    [SerializeField]
    private Material appearMaterial;

    [SerializeField]
    private GameObject choosingContainer;

    private PlayerClassIdentifier currentPlayerClass;
    private VisualPlayerObject loadedVisualPlayerObject;
    private Animator loadedObjectAnimator;


    private Coroutine currentLoadingRoutine;

    private SceneInitializer sceneInitializer;

    private bool canPlayReload = false;
    private float currentReloadAnimationCooldown = 0;

    private static int loadingCount = 0;
    private bool doesLoadedClassHaveReload = false;
    private static ThreadPriority? beforeLoadPriority = null;

    private void Awake()
    {
        sceneInitializer = SceneInitializer.GetInitializerForObject(gameObject);

        // Registering here makes the scene initializer wait until Start reports completion under
        // the same name.
        if (sceneInitializer != null)
        {
            sceneInitializer.WaitForCompletion(name);
        }
    }

    private IEnumerator Start()
    {
        this.currentPlayerClass = MetaGame.CharacterCards.TeamSelected[this.teamIndex];

        // An empty slot completes at once; otherwise Start waits until Update has begun a load and
        // that coroutine has cleared currentLoadingRoutine with a model in place.
        if(currentPlayerClass != 0)
        {
            //wait for anything to be loaded before calling complete
            while(loadedVisualPlayerObject == null || currentLoadingRoutine != null)
            {
                yield return null;
            }
        }

        if (sceneInitializer != null)
        {
            sceneInitializer.Complete(this.name);
        }
    }

    private void OnEnable()
    {
        MetaGame.CharacterCards.OnTeamChanged += OnTeamChanged;
    }

    private void OnDisable()
    {
        // A coroutine stopped mid-way never reaches its own DecreaseLoadCount, so the decrement is
        // done here to keep the shared counter balanced.
        if (currentLoadingRoutine != null)
        {
            StopCoroutine(currentLoadingRoutine);
            currentLoadingRoutine = null;
            DecreaseLoadCount();
        }

        if (!MetaGame.Exists)
            return;

        MetaGame.CharacterCards.OnTeamChanged -= OnTeamChanged;
        this.UnloadCharacter();


        SetChoosingState(false);
    }

    private void OnTeamChanged(PlayerClassIdentifier[] teamSelected)
    {
        // Only the target class is stored; Update notices the mismatch on the next frame and
        // starts the swap.
        this.currentPlayerClass = teamSelected[this.teamIndex];
    }

    private void Update()
    {
        
        // A running load blocks new ones, so a class changed mid-load is picked up once the
        // coroutine clears currentLoadingRoutine; an empty slot keeps whatever model is loaded.
        if(currentLoadingRoutine == null 
            && currentPlayerClass != PlayerClassIdentifier.None)
        {
            if (loadedVisualPlayerObject == null || currentPlayerClass != this.loadedVisualPlayerObject.playerClassIdentifier)
            {
                currentLoadingRoutine = StartCoroutine(SetToClassRoutine(currentPlayerClass));
            }
            else
            {
                UpdateReloadCooldown();
            }
        }
    }

    private void UpdateReloadCooldown()
    {
        if (!canPlayReload)
            return;

        currentReloadAnimationCooldown -= Time.deltaTime;
        if (currentReloadAnimationCooldown <= 0)
        {
            // Each wait is drawn between min and max (8 to 15 seconds by default). UnloadCharacter
            // sets the timer to 0, so the first tick after a new model appears fires at once.
            currentReloadAnimationCooldown = UnityEngine.Random.Range(reloadAnimationCooldownMin, reloadAnimationCooldownMax);
            if (doesLoadedClassHaveReload)
                loadedObjectAnimator.SetTrigger("Reload");
        }
    }

    public void SetChoosingState(bool isChoosing)
    {
        GUIUtil.SetActive(choosingContainer, isChoosing);
    }

    public void OnPressedView()
    {
        if (loadedObjectAnimator == null)
            return;

        // Restarting the timer delays the next reload by at least the minimum wait after a hit.
        currentReloadAnimationCooldown = UnityEngine.Random.Range(reloadAnimationCooldownMin, reloadAnimationCooldownMax);
        loadedObjectAnimator.SetTrigger("Hit");
    }

    private IEnumerator SetToClassRoutine(PlayerClassIdentifier classIdentifier)
    {
        // The counter is raised before any yield, so OnDisable can balance it wherever the
        // coroutine is stopped.
        IncreaseLoadCount();
        if (loadedVisualPlayerObject != null)
        {
            var appearEffect = loadedVisualPlayerObject.GetComponent<VisualObjectDissolvePlayer>();
            appearEffect.Stop();
            yield return appearEffect.PlayOut(null);

            UnloadCharacter();
        }

        // Bundle and asset names come from the class identifier: a whitespace-cleared identifier
        // "Ranger" gives bundle "ranger" and asset "characterranger00.prefab".
        var bundleToLoad = classIdentifier.GetIdentifier().ClearWhitespaces().ToLower();
        var className = classIdentifier.GetIdentifier().ClearWhitespaces();
        var assetName = string.Format("Character{0}00.prefab", className).ToLower();

        // The load reports through a callback, so isDone is polled every frame; a null asset still
        // sets isDone and ends in the error branch.
        bool isDone = false;
        VisualPlayerObject loadedPlayerObject = null;
        TSAB<BPAssetBundleType, BPAssetBundleSettings>.LoadAssetAsync<GameObject>(BPAssetBundleType.BoardObjects,
            bundleToLoad, assetName, (GameObject loadedAsset) =>
        {
            isDone = true;
            if (loadedAsset != null)
            {
                loadedPlayerObject = loadedAsset.GetComponent<VisualPlayerObject>();
            }
        });

        while(!isDone)
        {
            yield return null;
        }

        if (loadedPlayerObject != null)
        {
            var loadedInstance = GameObject.Instantiate<VisualPlayerObject>(loadedPlayerObject, this.transform);
            loadedVisualPlayerObject = loadedInstance;
            loadedObjectAnimator = loadedInstance.GetComponentInChildren<Animator>();

            doesLoadedClassHaveReload = false;
            foreach( var vari in loadedObjectAnimator.parameters )
            {
                if(vari.name == "Reload") doesLoadedClassHaveReload = true;
            }

            var appearEffect = loadedInstance.gameObject.AddComponent<VisualObjectDissolvePlayer>();
            appearEffect.SetData(this.appearMaterial, loadedInstance, appearDuration, 2);


            yield return appearEffect.PlayIn(null);

            canPlayReload = true;
        }
        else
        {
            Debug.LogError("No boardobject found in bundle!");
        }

        DecreaseLoadCount();

        // currentLoadingRoutine is cleared last, so Update and Start treat the slot as busy until
        // this cleanup is done.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        currentLoadingRoutine = null;
    }

    private void UnloadCharacter()
    {
        currentReloadAnimationCooldown = 0;
        canPlayReload = false;

        if(loadedVisualPlayerObject != null)
        {
            var playerClassIdentifier = loadedVisualPlayerObject.playerClassIdentifier;
            Destroy(loadedVisualPlayerObject.gameObject);

            // Another slot can show the same class from the same bundle, so the bundle is unloaded
            // only when no selected team slot still uses that class.
            if(!ArrayEx.Contains(MetaGame.CharacterCards.TeamSelected, playerClassIdentifier))
            {
                var bundleToUnload = playerClassIdentifier.GetIdentifier().ClearWhitespaces().ToLower();
                TSAB<BPAssetBundleType, BPAssetBundleSettings>.UnloadAssetBundle(bundleToUnload, true);
            }
        }
    }

    private void IncreaseLoadCount()
    {
        // Only the first load saves the priority and drops it to Low, and only when no scene group
        // is loading. With two slots loading, the counter goes 0→1→2, and the saved value is
        // restored only on the final 1→0 step.
        if (!SceneGroupLoader.IsLoading && loadingCount == 0)
        {
            beforeLoadPriority = Application.backgroundLoadingPriority;
            Application.backgroundLoadingPriority = ThreadPriority.Low;
        }
        
        loadingCount++;
    }

    private void DecreaseLoadCount()
    {
        loadingCount--;
        // If loading began while a scene group was loading, nothing was saved and the priority is
        // left as it is.
        if (!SceneGroupLoader.IsLoading && loadingCount == 0 && beforeLoadPriority != null)
        {
            Application.backgroundLoadingPriority = beforeLoadPriority.Value;
            beforeLoadPriority = null;
        }
    }
}
