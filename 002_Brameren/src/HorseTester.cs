/*
 * Debug harness that maps keys to rider actions. Z parents the horse under the player's parent,
 * resets its local position and rotation, and mounts it. X unmounts, C plays the shoot animation
 * and V plays the move animation. All four act on components found beside the Animator child
 * fetched once in Awake.
 */
using UnityEngine;

public class HorseTester : MonoBehaviour
{
    public VisualPlayerObject animator;

    public GameObject horseInstance;

    public GameObject horseSaddle;

    Animator playerAnimator;

    private void Awake()
    {
        // Cached once; MountedAnimator and VisualObjectEffectPlayer are later looked up on this
        // same object, so they must sit on it.
        playerAnimator = animator.GetComponentInChildren<Animator>();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Z))
        {
            Mount();
        }

        if (Input.GetKeyDown(KeyCode.X))
        {
            UnMount();
        }

        if(Input.GetKeyDown(KeyCode.C))
        {
            TestAnimPlayShoot();
        }

        if(Input.GetKeyDown(KeyCode.V))
        {
            TestAnimPlayMove();
        }
    }

    private void Mount()
    {
        horseInstance.transform.SetParent(animator.transform.parent);
        horseInstance.transform.localPosition = new Vector3();
        horseInstance.transform.localRotation = new Quaternion();
        playerAnimator.GetComponent<MountedAnimator>().Mount(horseInstance.transform);
    }

    private void UnMount()
    {
        playerAnimator.GetComponent<MountedAnimator>().UnMount();
    }

    private void TestAnimPlayShoot()
    {
        playerAnimator.GetComponent<VisualObjectEffectPlayer>().PlayAnimation(AnimationEventType.Shoot);
    }

    private void TestAnimPlayMove()
    {
        playerAnimator.GetComponent<VisualObjectEffectPlayer>().PlayAnimation(AnimationEventType.Move);
    }
}
