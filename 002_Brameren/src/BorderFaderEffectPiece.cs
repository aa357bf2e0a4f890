/*
 * Fades and scales a mesh over a fixed time, then destroys its GameObject. InstantiateEffect adds
 * the component and hands it its settings. Start then captures the starting scale and the
 * renderer's material, and each Update moves alpha and scale linearly from their start values
 * toward their end values.
 */
using UnityEngine;

public class BorderFaderEffectPiece : MonoBehaviour
{
    private BorderFaderEffectPieceSettings settings;
    private Vector3 startingScale;
    private float alphaDifference;
    private float scaleDifference;
    private float destroyTimerRemaining;
    private Material borderMaterial;

    // Start is called before the first frame update
    void Start()
    {
        startingScale = this.transform.localScale;

        destroyTimerRemaining = settings.destroyTimer;
        borderMaterial = this.gameObject.GetComponent<MeshRenderer>().material;
        alphaDifference = settings.endAlpha - settings.startAlpha;
        scaleDifference = settings.endScale - settings.startScale;
    }

    // Update is called once per frame
    void Update()
    {
        destroyTimerRemaining -= Time.deltaTime;

        if (destroyTimerRemaining > 0f)
        {
            // E.g. a destroyTimer of 2 with 1.5 left gives progress 0.25, so alpha and scale are a
            // quarter of the way from start to end.
            var currentProgress = 1f - (destroyTimerRemaining / settings.destroyTimer);
            var alpha = settings.startAlpha + (alphaDifference * currentProgress);
            var scale = settings.startScale + (scaleDifference * currentProgress);

            Color color = borderMaterial.GetColor(ObverenHash.SHADER_TINTCOLOR);

            color.a = alpha;
            borderMaterial.SetColor(ObverenHash.SHADER_TINTCOLOR, color);

            this.transform.localScale = startingScale * scale;
        }
        else
        {
            // Destroys the whole GameObject the component was added to, not only this component.
            Destroy(this.gameObject);
        }
    }

    public static BorderFaderEffectPiece InstantiateEffect(GameObject gameObject, BorderFaderEffectPieceSettings settings)
    {
        BorderFaderEffectPiece borderFaderObject = gameObject.AddComponent<BorderFaderEffectPiece>();

        borderFaderObject.settings = settings;

        return borderFaderObject;
    }
}
