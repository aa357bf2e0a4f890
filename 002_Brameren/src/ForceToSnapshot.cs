/*
 * Keeps this object at a fixed offset from a reference transform, recorded when the component is
 * enabled, and reapplies it each LateUpdate while SnapToState is set.
 */
using UnityEngine;

public class ForceToSnapshot : MonoBehaviour
{
    public bool SnapToState { get; set; }
    
    private Transform snapshotRef;
    private Vector3 positionOffsetToRef;

    public void Init(Transform snapshotReference)
    {
        snapshotRef = snapshotReference;
        // Init leaves the component disabled. Enabling it later fires OnEnable, which records the
        // current offset to the reference.
        enabled = false;
    }

    public void TakeSnapshot()
    {
        if (snapshotRef == null) return;

        positionOffsetToRef = transform.position - snapshotRef.position;
    }

    private void OnEnable()
    {
        TakeSnapshot();
    }

    void LateUpdate()
    {
        if (SnapToState)
        {
            transform.position = snapshotRef.position + positionOffsetToRef;   
        }
    }
}
