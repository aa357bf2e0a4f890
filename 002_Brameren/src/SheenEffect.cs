/*
 * Gives a UI graphic its own copy of a sheen material and pushes SheenAnimationValue into the
 * graphic's rendering material whenever that value changes. Init makes the copy and assigns it to
 * the graphic. Init runs at Start if no copy exists yet, and in the editor on validation or reset.
 * TweenSheen writes SheenAnimationValue, and Update forwards it to the material.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class SheenEffect : MonoBehaviour
{
    [SerializeField, ReadOnly]
    Material sheenMaterial;
    [SerializeField, ReadOnly]
    private Graphic graphic;

    [SerializeField, Range(0.0f, 1.0f)]
    public float SheenAnimationValue;

    /// <summary>
    /// This per-object copy lets one graphic's sheen change without affecting other graphics that
    /// use the source material.
    /// </summary>
    private Material instanceMaterial;

    /// <summary>
    /// Last value written. Update writes only when the public value differs from it.
    /// </summary>
    private float oldSheenAnimationValue;

    private Material cachedMaterialForRendering;

    private Material MaterialForRendering
    {
        get
        {
            if (cachedMaterialForRendering == null || !Application.isPlaying)
            {
                cachedMaterialForRendering = graphic.materialForRendering;
            }

            return cachedMaterialForRendering;
        }
    }

    void Start()
    {
        if (instanceMaterial == null)
        {
            Init();
        }
    }

    void OnValidate()
    {
        Init();
    }

    void Reset()
    {
        Init();
    }

    void Init()
    {
        if (sheenMaterial == null)
        {
            Debug.LogError("Sheen Material needs to be set INSIDE script defaults");
        }
        else
        {
            // Every Init makes a new copy, including each OnValidate in the editor.
            instanceMaterial = new Material(sheenMaterial);
            instanceMaterial.name += " (Instance)";
        }

        graphic = GetComponent<Graphic>();
        if (graphic == null)
        {
            Debug.LogError("SheenEffect::Prerequisites for sheen effect are not met");
        }
        else
        {
            graphic.material = instanceMaterial;
        }
    }
    void Update()
    {
        if (graphic == null)
        {
            return;
        }

        if (SheenAnimationValue == oldSheenAnimationValue)
        {
            return;
        }

        // Writes to materialForRendering, which can differ from the assigned material when masking
        // or other material modifiers apply.
        MaterialForRendering.SetFloat(ObverenHash.SHADER_SHEENANIMATION, SheenAnimationValue);
        oldSheenAnimationValue = SheenAnimationValue;
    }
}
