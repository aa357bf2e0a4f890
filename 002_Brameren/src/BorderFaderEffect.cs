/*
 * Repeatedly spawns copies of a template object as a fading border effect. InstantiateEffect wraps
 * the template in a new parent at its position, attaches this component there and stores the
 * template and settings. Update then clones the template under that parent after firstDelay and
 * every creationDelay after that. Each clone is passed to BorderFaderEffectPiece with subSettings.
 */
using UnityEngine;

public class BorderFaderEffect : MonoBehaviour
{
    private BorderFaderEffectSettings settings;
    private GameObject borderFaderGameObject;
    private float delayRemaining;

    void Start()
    {
        delayRemaining = settings.firstDelay;
    }

    void Update()
    {
        delayRemaining -= Time.deltaTime;
        if (delayRemaining <= 0f)
        {
            // Adding keeps the overshoot so spacing doesn't drift, but only one copy spawns per
            // frame.
            delayRemaining += settings.creationDelay;
            GameObject gameObject = Instantiate(borderFaderGameObject, transform);
            BorderFaderEffectPiece.InstantiateEffect(gameObject, settings.subSettings);
        }
    }

    public static BorderFaderEffect InstantiateEffect(GameObject gameObject, BorderFaderEffectSettings settings)
    {
        GameObject originObject = new GameObject();
        originObject.transform.SetParent(gameObject.transform.parent);
        originObject.transform.localPosition = gameObject.transform.localPosition;

        gameObject.transform.SetParent(originObject.transform);
        gameObject.transform.localPosition = new Vector3();

        BorderFaderEffect component = originObject.AddComponent<BorderFaderEffect>();
        component.borderFaderGameObject = gameObject;
        component.settings = settings;

        return component;
    }
}
