/*
 * Seats a rider on a mount's saddle and drives the mount's animator. Mount finds a child named
 * "RigSaddle" in the target and makes it the locker's reference. It also sets the rider's
 * "mounted" parameter and, after 0.4 seconds, locks the locker's transforms relative to the
 * saddle. Each LateUpdate moves the pelvis onto the saddle while mounted and lets the locker
 * reapply its cached transforms. UnMount clears the flag, unlocks the locker and drops the saddle,
 * which stops all LateUpdate work.
 */
using System.Collections;
using UnityEngine;

public class MountedAnimator : MonoBehaviour
{
    [SerializeField]
    private Animator animator;

    [SerializeField]
    private Transform playerPelvis;

    [SerializeField]
    private TransformLocker locker;

    public bool IsMounted { get; private set; }

    private Animator mountedObjectAnimator;

    private Transform mountedOnTarget;

    private Coroutine lockLegsDelayedRoutine;
    /// <summary>
    /// Euler offset in degrees, added on top of the pelvis local rotation and the saddle rotation.
    /// </summary>
    readonly static Vector3 SADDLE_ROTATION_OFFSET = new Vector3(0, 90, 90);
    private void LateUpdate()
    {
        if (mountedOnTarget == null) return;

        if (IsMounted)
        {
            playerPelvis.position = mountedOnTarget.position;
            // Rotations are summed as Euler angles: a saddle at (0,45,0) with a pelvis local
            // rotation of (0,0,0) gives (0,135,90).
            playerPelvis.rotation = Quaternion.Euler(SADDLE_ROTATION_OFFSET + playerPelvis.localRotation.eulerAngles + mountedOnTarget.rotation.eulerAngles);
        }
        // Runs after the pelvis move each frame and reapplies locked transforms against the
        // saddle's current matrix.
        locker.Unity_LateUpdate();
    }

    public void Mount(Transform target)
    {
        IsMounted = true;

        mountedObjectAnimator = target.GetComponentInChildren<Animator>();
        mountedOnTarget = FindHorseSaddle(target);
        
        locker.SetRelativeTo(mountedOnTarget);

        animator.SetBool("mounted", true);
        
        // we have to delay this, because the actuall position of the player
        // will come from animations, and not the mounted saddle.
        if (lockLegsDelayedRoutine != null)
        {
            // Cancels a pending lock from an earlier Mount, so only one delayed lock runs at a
            // time.
            StopCoroutine(lockLegsDelayedRoutine);
        }
        lockLegsDelayedRoutine = StartCoroutine(LockLegsDelayed());
    }

    public void UnMount()
    {
        IsMounted = false;
        animator.SetBool("mounted", false);

        locker.IsLocked = false;
        
        if (lockLegsDelayedRoutine != null)
        {
            StopCoroutine(lockLegsDelayedRoutine);
        }

        mountedOnTarget = null;
    }

    private IEnumerator LockLegsDelayed()
    {
        yield return CoroutineUtil.WaitForSeconds(0.4f);

        // Skips locking if the rider was unmounted or the parameter was cleared during the wait.
        if (!IsMounted || !animator.GetBool("mounted"))
        {
            yield break;
        }

        locker.IsLocked = true;
    }

    /// <summary>
    /// Clears any pending Idle trigger, then sets Move unless layer 1 is already in Move and not
    /// heading to Idle. This needs a prior Mount, because Mount sets the mount animator.
    /// </summary>
    public void TriggerAnimMove()
    {
        mountedObjectAnimator.ResetTrigger("Idle");
        if (mountedObjectAnimator.GetCurrentAnimatorStateInfo(1).IsName("Move"))
        {
            if (!mountedObjectAnimator.GetNextAnimatorStateInfo(1).IsName("Idle"))
            {
                return;
            }
        }
        mountedObjectAnimator.SetTrigger("Move");
    }
    
    /// <summary>
    /// Uses the same guard as TriggerAnimMove, applied to the Death state.
    /// </summary>
    public void TriggerAnimDeath()
    {
        mountedObjectAnimator.ResetTrigger("Idle");
        if (mountedObjectAnimator.GetCurrentAnimatorStateInfo(1).IsName("Death"))
        {
            if (!mountedObjectAnimator.GetNextAnimatorStateInfo(1).IsName("Idle"))
            {
                return;
            }
        }
        mountedObjectAnimator.SetTrigger("Death");
    }
    
    public void TriggerAnimIdle()
    {
        mountedObjectAnimator.SetTrigger("Idle");
    }

    /// <summary>
    /// Searches depth-first, checking the given transform first and then each child in order;
    /// returns the first match, or null.
    /// </summary>
    private static Transform FindHorseSaddle(Transform transform)
    {
        if (transform.name == "RigSaddle")
        {
            return transform;
        }

        for (int i = 0; i < transform.childCount; i++)
        {
            var child = transform.GetChild(i);

            var find = FindHorseSaddle(child);
            if (find != null)
            {
                return find;
            }
        }

        return null;
    }
}
