/*
 * Plays a unit's death: it removes ailment visuals, plays the Death clip when one exists, then,
 * once an effect player raises its "End" event, sinks the corpse and, when a second object was
 * spawned, moves that object along its own curve. PrepareAnimationSub subscribes OnPlaySinkEffect,
 * UpdateAnimationSub does nothing until that handler sets playSink, and FinalizeAnimationSub
 * unsubscribes and destroys the corpse. The optional spawn comes from the two-entry data built by
 * EffectsEvent.Death(animator, spawnedObject, spawnedTile).
 */
using UnityEngine;

public class DeathEffects : BaseEffects
{
    [SerializeField] private float offsetCorpse;
    [SerializeField] private float offsetDurationCorpse;
    [SerializeField] private float offsetSpeedFactorCorpse;

    [SerializeField] private float offsetGrave;
    [SerializeField] private float offsetDurationGrave;
    [SerializeField] private float offsetSpeedFactorGrave;

    [SerializeField] private string graveAppearSFXString;

    /// <summary>
    /// Stays false until the "End" event fires, so no movement happens while the Death clip is
    /// still playing.
    /// </summary>
    private bool playSink;
    private float currentDuration;
    private float startingHeightCorpse;
    private float startingHeightGrave;

    private bool spawnOther;
    private BoardObject spawnedObject;
    private Tile spawnedTile;
    private BaseVisualBoardObject spawnedVisualObject;

    protected override void Awake()
    {
        base.Awake();

        skippable = false;
    }

    protected override bool TryParseAnimationData(EffectsEventData animationData) {
        // Exactly two entries mean a spawn was requested; any other count, including empty data,
        // plays a plain death with nothing spawned.
        if (animationData.data.Length == 2) {
            // The first entry is an int id turned into a BoardObject through its explicit
            // conversion; a null result or a non-Tile second entry rejects the data.
            spawnedObject = (BoardObject)(int)animationData.data[0];
            if (spawnedObject == null) {
                return false;
            }
            spawnedTile = animationData.data[1] as Tile;
            if (spawnedTile == null) {
                return false;
            }
            spawnOther = true;
        } else {
            spawnOther = false;
        }

        return true;
    }

    protected override void PlayAnimationSub() {
        AilmentVisualizerShower.onRemoveAilmentVisualizer.Invoke(animator);
        if(ContainsAnimation(AnimationEventType.Death)){
            PlayAnimatorAnimations(AnimationEventType.Death);
        } else {
            // Without a Death clip the effect finishes right away, yet the spawn below still runs
            // because it comes after this call.
            FinalizeAnimation();
        }

        playSink = false;

        if (spawnOther) {
            // When a Death clip plays, the spawned object starts lowered by offsetGrave and rises
            // back by the same amount, ending where it was spawned.
            spawnedVisualObject = (BaseVisualBoardObject)BoardManager.Instance.OnObjectSpawned(spawnedObject, spawnedTile, false);
            Vector3 pos = spawnedVisualObject.transform.position;
            if (ContainsAnimation(AnimationEventType.Death)) {
                pos.y += offsetGrave;
                spawnedVisualObject.transform.position = pos;
            }

            // Recorded after any offset so the grave curve starts from where the object now sits.
            startingHeightGrave = pos.y;
        }
    }

    protected override void PrepareAnimationSub()
    {
        if (animator.effectPlayers != null)
        {
            foreach (var effectPlayer in animator.effectPlayers)
            {
                // Every effect player gets the same handler, so whichever raises "End" starts the
                // sink.
                effectPlayer.SubscribeToEffectEvent("End", OnPlaySinkEffect);
            }
        }
    }

    protected override void FinalizeAnimationSub()
    {
        if (animator.effectPlayers != null)
        {
            foreach (var effectPlayer in animator.effectPlayers)
            {
                // Unsubscribed before the corpse is destroyed so the effect players no longer hold
                // this handler.
                effectPlayer.UnsubscribeToEffectEvent("End", OnPlaySinkEffect);
            }
        }
        // Unity defers Destroy to the end of the frame, so animator can still be written on the
        // next line.
        Destroy(animator.gameObject);
        animator.CurrentVisualTile = null;
    }

    private void OnPlaySinkEffect() {
        playSink = true;
        // Taken when the sink begins, not at play time, so any height change made during the Death
        // clip is kept.
        startingHeightCorpse = animator.transform.position.y;

        if (spawnOther) {
            AudioController.Play(graveAppearSFXString);
        }
    }

    protected override void UpdateAnimationSub() {
        if (!playSink) {
            return;
        }

        currentDuration += Time.deltaTime;
        if (currentDuration < offsetDurationCorpse) {
            var posOffsetCorpse = (startingHeightCorpse + (offsetCorpse * Mathf.Pow(currentDuration / offsetDurationCorpse, offsetSpeedFactorCorpse)));

            var pos = animator.transform.position;
            pos.y = posOffsetCorpse;
            animator.transform.position = pos;
        } else {
            float targetY = offsetCorpse + startingHeightCorpse;

            var pos = animator.transform.position;
            pos.y = targetY;
            animator.transform.position = pos;
        }

        if (spawnOther) {
            if (currentDuration < offsetDurationGrave) {
                // Subtracts offsetGrave·(t/duration)^factor from the start; with offsetGrave 1 and
                // factor 1, halfway through the object is 0.5 below where it began.
                var posOffsetGrave = (startingHeightGrave - (offsetGrave * Mathf.Pow(currentDuration / offsetDurationGrave, offsetSpeedFactorGrave)));

                var pos = spawnedVisualObject.transform.position;
                pos.y = posOffsetGrave;
                spawnedVisualObject.transform.position = pos;
            } else {
                float targetY = startingHeightGrave - offsetGrave;

                var pos = spawnedVisualObject.transform.position;
                pos.y = targetY;
                spawnedVisualObject.transform.position = pos;
            }
        }

        // Finishes only when both curves are done: with corpse duration 1.5 and grave duration 2
        // it waits until t passes 2; with no spawn only the corpse time counts.
        if (currentDuration > offsetDurationCorpse) {
            if (currentDuration >= offsetDurationGrave || !spawnOther) {
                FinalizeAnimation();
            }
        }
    }
}
