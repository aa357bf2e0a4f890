/*
 * Plays a one-off explosion on a target tile. It plays a sound, hides the animator's renderers,
 * spawns a floating text and an explosion prefab on the tile, and starts a timer on the explosion
 * object. The animation ends only when the floating text calls back on its destruction, which runs
 * FinalizeAnimation. Finalizing and skipping both destroy the animator's whole GameObject.
 */
using UnityEngine;

public class ExplodeEffects : BaseEffects
{
    [SerializeField]
    private GameObject explosionPrefab;
    [SerializeField]
    private string explosionSoundKey;

    private Tile aimedTile;

    private FloatingText floatingTextInstance;
    private GameObject explosionInstance;

    private string text = string.Empty;
    [SerializeField]
    private float duration = 2f;

    protected override void Awake()
    {
        base.Awake();
        this.SettingsType = typeof(ExplodeEffectsSettings);
        this.paramsRequired = 1;
        // This replaces the serialized 2f default; ParseSettingsSub, when it is called, replaces
        // it again with the settings' duration.
        duration = 0.2f;
    }

    protected override bool TryParseAnimationData(EffectsEventData animationData)
    {
        // The single parameter must be a Tile; any other value makes parsing fail.
        this.aimedTile = animationData.data[0] as Tile;
        if(aimedTile == null)
        {
            return false;
        }

        return true;
    }

    protected override void PlayAnimationSub()
    {
        AudioController.Play(explosionSoundKey);

        animator.DisableRenderers();

        // The floating text's lifetime sets the length of the animation, because its destroy
        // callback finalizes it.
        floatingTextInstance = FloatingText.Instantiate(OnFloatingTextDestroyed, text, duration);
        VisualTile.SnapToTile(floatingTextInstance.gameObject, aimedTile, 0.8f);

        explosionInstance = Instantiate<GameObject>(explosionPrefab);
        VisualTile.SnapToTile(explosionInstance.gameObject, aimedTile, 0f);
        // The timer's 2f is fixed and does not follow the duration setting.
        DestroyTimer.InstantiateTimer(explosionInstance.gameObject, null, 2f);
    }

    protected override void ParseSettingsSub(EffectsSettings uncastSettings)
    {
        ExplodeEffectsSettings castSettings = uncastSettings as ExplodeEffectsSettings;

        // A null prefab in the settings keeps the serialized one, while the duration and the sound
        // key are always overwritten.
        if(castSettings.explosionPrefab != null)
        {
            this.explosionPrefab = castSettings.explosionPrefab;
        }
        this.duration = castSettings.duration;
        this.explosionSoundKey = castSettings.explosionSoundKey;
    }

    protected override void FinalizeAnimationSub()
    {
        if (this.animator != null)
        {
            // Make sure we don't have any lingering either
            Destroy(this.animator.gameObject);
            animator.CurrentVisualTile = null;
        }
    }

    protected override void SkipAnimationSub()
    {
        if (this.animator != null)
        {
            // Make sure we don't have any lingering either
            Destroy(this.animator.gameObject);
            animator.CurrentVisualTile = null;
        }
    }

    private void OnFloatingTextDestroyed()
    {
        FinalizeAnimation();
    }
}
