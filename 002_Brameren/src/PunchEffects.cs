/*
 * Plays a punch toward a tile, marks the tile for player punches and chooses a hit or miss sound.
 * TryParseAnimationData decides from the objects standing on the tile whether the punch lands.
 * PrepareAnimationSub subscribes OnPlayPunchEffect to the effect players' Punch event, so the
 * sound is timed by that event rather than by the start of the animation. FinalizeAnimationSub
 * destroys the markers and unsubscribes.
 */
using System;
using System.Collections.Generic;
using LinqExtensions;
using UnityEngine;

public class PunchEffects : BaseEffects
{
    protected override void Awake()
    {
        base.Awake();
        this.SettingsType = typeof(PunchEffectsSettings);
        // TryParseAnimationData reads only data[0], the tile being punched.
        this.paramsRequired = 1;
        this.coloredTileInstances = new List<ColoredTileMarker>();
    }

    protected override bool TryParseAnimationData(EffectsEventData animationData)
    {
        this.punchTile = (animationData.data[0] as Tile);
        if (this.punchTile == null)
        {
            return false;
        }
        this.visualPunchTile = VisualTile.GetVisualTile(this.punchTile);
        // A player, hazard or helper object standing on the tile counts as a hit; anything else,
        // or nothing, is a miss.
        if (this.visualPunchTile.standingVisualBoardObjects.AnySafe((BaseVisualBoardObject i) => i.GetBoardObject() is PlayerObject || i.GetBoardObject() is HazardObject || i.GetBoardObject() is HelperObject))
        {
            this.targetHit = true;
        }
        else
        {
            this.targetHit = false;
        }
        return true;
    }

    protected override void ParseSettingsSub(EffectsSettings uncastSettings)
    {
        PunchEffectsSettings punchEffectsSettings = uncastSettings as PunchEffectsSettings;
        this.soundEffectPunchHit = punchEffectsSettings.soundEffectPunchHit;
        this.soundEffectPunchMiss = punchEffectsSettings.soundEffectPunchMiss;
    }

    protected override void PrepareAnimationSub()
    {
        if (this.animator.effectPlayers != null)
        {
            foreach (VisualObjectEffectPlayer visualObjectEffectPlayer in this.animator.effectPlayers)
            {
                visualObjectEffectPlayer.SubscribeToEffectEvent("Punch", new Action(this.OnPlayPunchEffect));
            }
        }
    }

    private void OnPlayPunchEffect()
    {
        // A hit with no hit sound set plays the miss sound instead; a miss with no miss sound is
        // silent.
        if (this.targetHit && !string.IsNullOrEmpty(this.soundEffectPunchHit))
        {
            AudioController.Play(this.soundEffectPunchHit);
        }
        else if (!string.IsNullOrEmpty(this.soundEffectPunchMiss))
        {
            AudioController.Play(this.soundEffectPunchMiss);
        }
    }

    protected override void PlayAnimationSub()
    {
        PlayerObject playerObject = this.animator.GetBoardObject() as PlayerObject;
        // Markers are made only when the puncher is a player and a marker prefab is assigned; each
        // one is tracked for removal in FinalizeAnimationSub.
        if (playerObject != null && this.coloredTileMarkerPrefab != null)
        {
            VisualTile visualTile = VisualTile.GetVisualTile(this.punchTile);
            ColoredTileMarker coloredTileMarker = UnityEngine.Object.Instantiate<ColoredTileMarker>(this.coloredTileMarkerPrefab, visualTile.transform);
            coloredTileMarker.transform.localPosition = default(Vector3);
            coloredTileMarker.ColorToPlayer(playerObject);
            this.coloredTileInstances.Add(coloredTileMarker);
        }
        this.PlayAnimatorAnimations(AnimationEventType.Punch);
        Vector3 vector = this.visualPunchTile.transform.position - this.animator.transform.position;
        // Dropping the vertical part turns the puncher around the vertical axis only.
        vector.y = 0f;
        this.animator.transform.LookAt(this.animator.transform.position + vector);
    }

    protected override void FinalizeAnimationSub()
    {
        foreach (ColoredTileMarker coloredTileMarker in this.coloredTileInstances)
        {
            UnityEngine.Object.Destroy(coloredTileMarker.gameObject);
        }
        // Clearing lets the next play start with an empty list.
        this.coloredTileInstances.Clear();
        if (this.animator.effectPlayers != null)
        {
            foreach (VisualObjectEffectPlayer visualObjectEffectPlayer in this.animator.effectPlayers)
            {
                // Removes the handler added in PrepareAnimationSub so later Punch events are not
                // routed here.
                visualObjectEffectPlayer.UnsubscribeToEffectEvent("Punch", new Action(this.OnPlayPunchEffect));
            }
        }
    }

    [SerializeField]
    private string soundEffectPunchHit;

    [SerializeField]
    private string soundEffectPunchMiss;

    /// <summary>
    /// Serialized on this component; ParseSettingsSub does not replace it.
    /// </summary>
    [SerializeField]
    private ColoredTileMarker coloredTileMarkerPrefab;

    private List<ColoredTileMarker> coloredTileInstances;

    private Tile punchTile;

    private VisualTile visualPunchTile;

    private bool targetHit;
}
