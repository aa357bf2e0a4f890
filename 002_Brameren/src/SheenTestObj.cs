/*
 * Test prefab component holding a reference to a SheenEffect.
 */
using UnityEngine;
using UnityEngine.UI;

public class SheenTestObj : MonoBehaviour
{
    public SheenEffect effect;
}
