using UnityEngine;

public class UIObjectToggle : MonoBehaviour
{
    [SerializeField]
    private GameObject on;

    [SerializeField]
    private GameObject off;

    /// <summary>
    /// Sets whether or not the on or off game object is active
    /// </summary>
    /// <param name="enabled">True enables the on object and disables the off object, false enables the off and disables the on</param>
    public void SetActiveToggle(bool enabled)
    {
        // Both objects must be assigned; the off object always gets the opposite state.
        on.SetActive(enabled);
        off.SetActive(!enabled);
    }
}
