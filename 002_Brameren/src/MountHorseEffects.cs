/*
 * Keeps a horse model on a character in step with its mounted state. On Start, if the board object
 * is already mounted, it loads a horse model and mounts it, passing true to the loader for wanted
 * players. Each event reads a mount flag from its second parameter. On finalize or skip it loads
 * and mounts a horse only if there is none, or unmounts and destroys the current one, so a
 * repeated event with the same flag changes nothing.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class MountHorseEffects : BaseEffects
{
    [SerializeField]
    private float characterHeightIncrease;

    private bool mounting;
    private GameObject horseInstance;

    protected override void Awake()
    {
        base.Awake();
        this.paramsRequired = 2;
    }
    
    // Mount the horse if there should be one
    private void Start()
    {
        if(animator != null)
        {
            BoardObject bo = animator.GetBoardObject();
            if(bo != null && bo.horseMounted.GetValue() == true)
            {
                PlayerObject playerObject = bo as PlayerObject;
                if (playerObject != null && playerObject.playerData.MatchResolveData.wanted)
                {
                    horseInstance = SingleSceneSingleton<BoardManager>.Instance.mapVisualizer.visualObjectLoader.LoadMountedHorseModel(true);
                }
                else
                {
                    horseInstance = SingleSceneSingleton<BoardManager>.Instance.mapVisualizer.visualObjectLoader.LoadMountedHorseModel(false);
                }

                Mount();
            }
        }
    }

    protected override bool TryParseAnimationData(EffectsEventData animationData)
    {
        // Only the second of the two parameters is read.
        this.mounting = (bool)animationData.data[1];
        return true;
    }

    protected override void PlayAnimationSub()
    {
        FinalizeAnimation();
    }

    protected override void FinalizeAnimationSub()
    {
        if(mounting && horseInstance == null)
        {
            // Mounts driven by events always pass false to the loader, unlike Start, which checks
            // the wanted flag.
            horseInstance = SingleSceneSingleton<BoardManager>.Instance.mapVisualizer.visualObjectLoader.LoadMountedHorseModel(false);
            Mount();
        }
        else if(!mounting && horseInstance != null)
        {
            UnMount();
            // UnMount runs before the horse is destroyed, and the field is cleared so that a later
            // mount event loads a new model.
            Destroy(horseInstance);
            horseInstance = null;
        }
    }

    private void Mount()
    {
        MountedAnimator mountedAnimator = animator.GetComponentInChildren<MountedAnimator>();

        // Zeroing the local position and rotation after parenting puts the horse at the
        // character's origin before MountedAnimator receives its transform.
        horseInstance.transform.SetParent(animator.transform);
        horseInstance.transform.localPosition = default(Vector3);
        horseInstance.transform.localRotation = default(Quaternion);
        mountedAnimator.Mount(horseInstance.transform);
    }

    private void UnMount()
    {
        MountedAnimator mountedAnimator = animator.GetComponentInChildren<MountedAnimator>();

        mountedAnimator.UnMount();
    }

    protected override void SkipAnimationSub()
    {
        if(mounting && horseInstance == null)
        {
            horseInstance = SingleSceneSingleton<BoardManager>.Instance.mapVisualizer.visualObjectLoader.LoadMountedHorseModel(false);
            Mount();
        }
        else if(!mounting && horseInstance != null)
        {
            UnMount();
            Destroy(horseInstance);
            horseInstance = null;
        }
    }
}
