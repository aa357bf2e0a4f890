/*
 * Scrolls a RawImage's texture by moving its UV rect each frame at a set speed per axis, and
 * restores the original rect on disable. The image is picked up from the same GameObject in the
 * editor.
 */
using UnityEngine;
using UnityEngine.UI;

public class UVAnimator : MonoBehaviour
{
    [SerializeField]
    private RawImage rawImage;

    [SerializeField]
    private bool directionX;

    [SerializeField]
    private float speedX;

    [SerializeField]
    private bool directionY;

    [SerializeField]
    private float speedY;

    private Rect sourceUVRect;

    [Header("Animation"), SerializeField]
    private bool unscaledTime = true;

    private void Awake()
    {
        sourceUVRect = this.rawImage.uvRect;
    }

    private void OnDisable()
    {
        // Restoring the rect saved in Awake means re-enabling starts scrolling from the original
        // offset again.
        this.rawImage.uvRect = this.sourceUVRect;
    }

    private void Update()
    {
        float deltaTime;
        if (this.unscaledTime)
        {
            deltaTime = Time.unscaledDeltaTime;
        }
        else
        {
            deltaTime = Time.deltaTime;
        }
        // A false direction flag negates the speed, so speedX 0.5 with directionX false moves x by
        // -0.5 per second.
        float offsetX = this.speedX * deltaTime * ((!this.directionX) ? -1 : 1);
        float offsetY = this.speedY * deltaTime * ((!this.directionY) ? -1 : 1);
        Rect uvRect = this.rawImage.uvRect;
        uvRect.x += offsetX;
        uvRect.y += offsetY;
        this.rawImage.uvRect = uvRect;
    }

    private void Reset()
    {
        this.rawImage = base.GetComponent<RawImage>();
    }

    private void OnValidate()
    {
        this.rawImage = base.GetComponent<RawImage>();
    }
}
