/*
 * Holds the general effect event, which names a board object by int id, an AnimationEventType and
 * a payload, plus static factories that build the effect events. EffectsEvent factories pass
 * queueAnimation to the base constructor, which queues the event in the board's EffectsCollector
 * when it is true; with the default false the event is only built. When run or skipped, the event
 * converts its id to a BoardObject and hands itself over, and effect components read the payload
 * positions set here, such as DeathEffects reading [spawnedObject, tile] and DisableGearEffects
 * reading [animator, gearIndex].
 */
using System.Collections.Generic;
using UnityEngine;

public class EffectsEvent : BaseEffectsEvent
{
    /// <summary>
    /// An id, not a reference; RunAnimation and SkipAnimation resolve it through BoardObject's
    /// explicit int conversion each time.
    /// </summary>
    public readonly int animator;
    public readonly AnimationEventType eventType;
    public readonly EffectsEventData eventData;
    /// <summary>
    /// Keeps the flag given at construction; it does not change if the event is added to the
    /// collector later.
    /// </summary>
    public readonly bool queuedAnimation;

	/// <summary>
	/// Same lookup as the base class's private property, repeated because that one is not
	/// accessible here; null without a BoardManager.
	/// </summary>
	private static EffectsCollector AnimationCollector {
        get {
            return BoardManager.Exists ? BoardManager.Instance.AnimationCollector : null;
        }
    }

    /// <summary>
    /// Protected, so outside code creates events through the factories below; the base constructor
    /// has already queued the event when this body runs.
    /// </summary>
    protected EffectsEvent(int animator, AnimationEventType eventType, bool queueAnimation, EffectsEventData eventData = null) : base(queueAnimation) {
        this.animator = animator;
        this.eventType = eventType;
        this.eventData = eventData;
        this.queuedAnimation = queueAnimation;

        // A missing payload becomes empty data, so GetEventData from this class never returns
        // null.
        if (this.eventData == null) {
            this.eventData = new EffectsEventData();
        }
    }

    public override EffectsEventData GetEventData() {
        return eventData;
    }

    /// <summary>
    /// Matches by id only, so every event for the same board object matches regardless of its type.
    /// </summary>
    public override bool MatchesAnimator(int animator) {
        return this.animator == animator;
    }

    /// <summary>
    /// Always succeeds, unlike the base version which reports no animator.
    /// </summary>
    public override bool TryGetAnimator(out int animator) {
        animator = this.animator;
        return true;
    }

    public override bool MatchesEventType(AnimationEventType eventType) {
        return this.eventType == eventType;
    }

    /// <summary>
    /// Converts the id to a BoardObject and passes this whole event, so the object can read
    /// eventType and eventData.
    /// </summary>
    public override void RunAnimation() {
        ((BoardObject)animator).PlayAnimation(this);
    }

    /// <summary>
    /// Same lookup as RunAnimation, but asks the board object to skip rather than play.
    /// </summary>
    public override void SkipAnimation() {
        ((BoardObject)animator).SkipAnimation(this);
    }

    #region ef

    #region Factory

    /// <summary>
    /// Acts on the collector immediately and throws if no BoardManager exists, since
    /// AnimationCollector is then null.
    /// </summary>
    public static void NewAnimationList() {
        AnimationCollector.NewAnimationList();
    }

    /// <summary>
    /// Instead of acting on the collector now, builds a NewListEffectsEvent and passes it the
    /// queueAnimation flag.
    /// </summary>
    public static NewListEffectsEvent NewAnimationList(bool queueAnimation){
        return new NewListEffectsEvent(queueAnimation);
    }

    /// <summary>
    /// Factories without a payload, such as this one, leave eventData null here and get empty data
    /// from the constructor.
    /// </summary>
    public static EffectsEvent Instantiate(int animator, bool queueAnimation = false) {
        return new EffectsEvent(animator, AnimationEventType.Instantiate, queueAnimation);
    }

    public static EffectsEvent Bleed(int animator, bool queueAnimation = false) {
        return new EffectsEvent(animator, AnimationEventType.Bleed, queueAnimation);
    }

    public static EffectsEvent Burn(int animator, bool queueAnimation = false) {
        return new EffectsEvent(animator, AnimationEventType.Burn, queueAnimation);
    }

    public static EffectsEvent Bound(int animator, bool queueAnimation = false) {
        return new EffectsEvent(animator, AnimationEventType.Bound, queueAnimation);
    }
    public static EffectsEvent Poison(int animator, bool queueAnimation = false) {
        return new EffectsEvent(animator, AnimationEventType.Poison, queueAnimation);
    }

    public static EffectsEvent Sleep(int animator, bool queueAnimation = false) {
        return new EffectsEvent(animator, AnimationEventType.Sleep, queueAnimation);
    }
    public static EffectsEvent Paralyze(int animator, bool queueAnimation = false) {
        return new EffectsEvent(animator, AnimationEventType.Paralyze, queueAnimation);
    }

    public static EffectsEvent Confuse(int animator, bool queueAnimation = false) {
        return new EffectsEvent(animator, AnimationEventType.Confused, queueAnimation);
    }

    /// <summary>
    /// Plain death with empty data, which DeathEffects treats as no spawn because the entry count
    /// is not two.
    /// </summary>
    public static EffectsEvent Death(int animator, bool queueAnimation = false) {
        return new EffectsEvent(animator, AnimationEventType.Death, queueAnimation);
    }

    public static EffectsEvent FakeDeath(int animator, bool queueAnimation = false) {
        return new EffectsEvent(animator, AnimationEventType.FakeDeath, queueAnimation);
    }

    /// <summary>
    /// Death with a spawn: data is [spawnedObject id, spawnedTile], the exact two-entry layout
    /// DeathEffects checks for.
    /// </summary>
    public static EffectsEvent Death(int animator, int spawnedObject, Tile spawnedTile, bool queueAnimation = false) {
        return new EffectsEvent(animator, AnimationEventType.Death, queueAnimation, new EffectsEventData(spawnedObject, spawnedTile));
    }

    /// <summary>
    /// Tile-only factories, this one and Move, Jump, Fling, Knockback, Remove, Attack, Punch and
    /// Teleport, store the tile as data[0].
    /// </summary>
    public static EffectsEvent LookAt(int animator, Tile lookAtTile, bool queueAnimation = false) {
        return new EffectsEvent(animator, AnimationEventType.LookAt, queueAnimation, new EffectsEventData(lookAtTile));
    }

    public static EffectsEvent Move(int animator, Tile moveTile, bool queueAnimation = false){
        return new EffectsEvent(animator, AnimationEventType.Move, queueAnimation, new EffectsEventData(moveTile));
    }

    /// <summary>
    /// The three Move overloads share AnimationEventType.Move and differ only in data: a Tile,
    /// nothing, or a Vector3 at data[0].
    /// </summary>
    public static EffectsEvent Move(int animator, bool queueAnimation = false) {
        return new EffectsEvent(animator, AnimationEventType.Move, queueAnimation);
    }

    public static EffectsEvent Move(int animator, Vector3 location, bool queueAnimation = false) {
        return new EffectsEvent(animator, AnimationEventType.Move, queueAnimation, new EffectsEventData(location));
    }

    public static EffectsEvent Jump(int animator, Tile moveTile, bool queueAnimation = false){
		return new EffectsEvent(animator, AnimationEventType.Jump, queueAnimation, new EffectsEventData(moveTile));
    }

    /// <summary>
    /// Data is [mountedObject id, mounting flag].
    /// </summary>
    public static EffectsEvent MountHorse(int animator, int mountedObject, bool mounting, bool queueAnimation = false) {
        return new EffectsEvent(animator, AnimationEventType.MountHorse, queueAnimation, new EffectsEventData(mountedObject, mounting));
    }

    public static EffectsEvent Fling(int animator, Tile moveTile, bool queueAnimation = false){
        return new EffectsEvent(animator, AnimationEventType.Fling, queueAnimation, new EffectsEventData(moveTile));
    }

    /// <summary>
    /// Data is [struggler id, showParticle].
    /// </summary>
    public static EffectsEvent Struggle(int animator, int struggler, bool showParticle, bool queueAnimation = false) {
        return new EffectsEvent(animator, AnimationEventType.Struggle, queueAnimation, new EffectsEventData(struggler, showParticle));
    }

    /// <summary>
    /// Returns a separate event class whose run and skip both trigger the player's AdjustPosition
    /// UI event.
    /// </summary>
    public static BaseEffectsEvent AdjustFirstPlace(int animator, bool firstPlace, bool queueAnimation = false) {
        return new AdjustFirstPlaceEffectsEvent(animator, firstPlace, queueAnimation);
    }

    /// <summary>
    /// Data is [pusher id, moveTile].
    /// </summary>
    public static EffectsEvent Push(int animator, int pusher, Tile moveTile, bool queueAnimation = false){
        return new EffectsEvent(animator, AnimationEventType.Push, queueAnimation, new EffectsEventData(pusher, moveTile));
    }


    public static EffectsEvent Knockback(int animator, Tile moveTile, bool queueAnimation = false) {
        return new EffectsEvent(animator, AnimationEventType.Knockback, queueAnimation, new EffectsEventData(moveTile));
    }

    /// <summary>
    /// Reload, AdjustAmmo and AdjustMaxAmmo each store one int at data[0]; AdjustAmmo(id, -1) gives
    /// data [-1].
    /// </summary>
    public static EffectsEvent Reload(int animator, int ammoAdded, bool queueAnimation = false){
        return new EffectsEvent(animator, AnimationEventType.Reload, queueAnimation, new EffectsEventData(ammoAdded));
    }

    public static EffectsEvent AdjustAmmo(int animator, int ammoDifference, bool queueAnimation = false){
        return new EffectsEvent(animator, AnimationEventType.AdjustAmmo, queueAnimation, new EffectsEventData(ammoDifference));
    }

    public static EffectsEvent AdjustMaxAmmo(int animator, int maxAmmoDifference, bool queueAnimation = false){
        return new EffectsEvent(animator, AnimationEventType.AdjustMaxAmmo, queueAnimation, new EffectsEventData(maxAmmoDifference));
    }

    /// <summary>
    /// Passive and active triggers differ in both event type and the SkillType stored at data[0].
    /// </summary>
    public static EffectsEvent TriggerPassiveAbility(int animator, bool queueAnimation = false){
        return new EffectsEvent(animator, AnimationEventType.TriggerPassiveAbility, queueAnimation, new EffectsEventData(SkillType.Passive));
    }

    public static EffectsEvent TriggerActiveAbility(int animator, bool queueAnimation = false){
        return new EffectsEvent(animator, AnimationEventType.TriggerActiveAbility, queueAnimation, new EffectsEventData(SkillType.Active));
    }

    /// <summary>
    /// The animator id is repeated as data[0] before gearIndex, so gear effects can find the player
    /// from the data alone.
    /// </summary>
    public static EffectsEvent UseGear(int animator, int gearIndex, bool queueAnimation = false) {
        return new EffectsEvent(animator, AnimationEventType.UseGear, queueAnimation, new EffectsEventData(animator, gearIndex));
    }

    public static EffectsEvent DisableGear(int animator, int gearIndex, bool queueAnimation = false) {
        return new EffectsEvent(animator, AnimationEventType.DisableGear, queueAnimation, new EffectsEventData(animator, gearIndex));
    }

    public static EffectsEvent Remove(int animator, Tile removeTile, bool queueAnimation = false){
        return new EffectsEvent(animator, AnimationEventType.Remove, queueAnimation, new EffectsEventData(removeTile));
    }

    public static EffectsEvent Attack(int animator, Tile tile, bool queueAnimation = false){
        return new EffectsEvent(animator, AnimationEventType.Attack, queueAnimation, new EffectsEventData(tile));
    }

    public static EffectsEvent Punch(int animator, Tile tile, bool queueAnimation = false){
        return new EffectsEvent(animator, AnimationEventType.Punch, queueAnimation, new EffectsEventData(tile));
    }

    /// <summary>
    /// Data is [targetedTiles, ammoAdjustment], with the whole list as one entry.
    /// </summary>
    public static EffectsEvent Shoot(int animator, List<Tile> targetedTiles, int ammoAdjustment, bool queueAnimation = false){
        return new EffectsEvent(animator, AnimationEventType.Shoot, queueAnimation, new EffectsEventData(targetedTiles, ammoAdjustment));
    }

    /// <summary>
    /// Reuses AnimationEventType.Shoot but stores a single Tile at data[0] where Shoot stores a
    /// List&lt;Tile&gt;, so a Shoot handler can see either shape.
    /// </summary>
    public static EffectsEvent CannonFire(int animator, Tile targetedTile, bool queueAnimation = false) {
        return new EffectsEvent(animator, AnimationEventType.Shoot, queueAnimation, new EffectsEventData(targetedTile));
    }

    public static EffectsEvent Agitate(int animator, bool queueAnimation = false)
    {
        return new EffectsEvent(animator, AnimationEventType.Agitate, queueAnimation);
    }

    /// <summary>
    /// Uses AnimationEventType.Afflicted, with data [stateName, value].
    /// </summary>
    public static EffectsEvent ChangeState(int animator, string stateName, bool value, bool queueAnimation = false){
        return new EffectsEvent(animator, AnimationEventType.Afflicted, queueAnimation, new EffectsEventData(stateName, value));
    }

    public static EffectsEvent Hit(int animator, bool queueAnimation = false){
        return new EffectsEvent(animator, AnimationEventType.Hit, queueAnimation);
    }

    /// <summary>
    /// ammoAdjustment is optional and comes before queueAnimation, so queuing requires passing it
    /// too; data is [thrownObject id, targetedTile, ammoAdjustment].
    /// </summary>
    public static EffectsEvent GearThrow(int animator, int thrownObject, Tile targetedTile, int ammoAdjustment = 0, bool queueAnimation = false) {
        return new EffectsEvent(animator, AnimationEventType.GearThrow, queueAnimation, new EffectsEventData(thrownObject, targetedTile, ammoAdjustment));
    }

    /// <summary>
    /// Single-target throw: wraps targetedTile in a one-element list and delegates, giving data
    /// [thrownObject, targetedTile, [targetedTile], ammoAdjustment].
    /// </summary>
    public static EffectsEvent Throw(int animator, int thrownObject, Tile targetedTile, int ammoAdjustment, bool queueAnimation = false) {
        return Throw(animator, thrownObject, targetedTile, new List<Tile> {targetedTile}, ammoAdjustment, queueAnimation);
    }

    public static EffectsEvent Throw(int animator, int thrownObject, Tile targetedTile, List<Tile> affectedTiles, int ammoAdjustment, bool queueAnimation = false){
        return new EffectsEvent(animator, AnimationEventType.Throw, queueAnimation, new EffectsEventData(thrownObject, targetedTile, affectedTiles,  ammoAdjustment));
    }

    public static EffectsEvent TriggerTrap(int animator, bool queueAnimation = false){
        return new EffectsEvent(animator, AnimationEventType.TriggerTrap, queueAnimation);
    }

    public static EffectsEvent ToggleVisibility(int animator, bool toggleValue, List<long> uids, bool queueAnimation = false) {
		// Copies uids so later changes to the caller's list do not reach the event; a null list
		// throws here. Data is [toggleValue, copy].
		List<long> getUids = new List<long>(uids);
        return new EffectsEvent(animator, AnimationEventType.ToggleVisibility, queueAnimation, new EffectsEventData(toggleValue, getUids));
    }

    public static EffectsEvent Spawn(int animator, int spawnedObject, Tile tile, bool queueAnimation = false){
        return new EffectsEvent(animator, AnimationEventType.Spawn, queueAnimation, new EffectsEventData(spawnedObject, tile));
    }

    /// <summary>
    /// Data is [spawnedObject id, tile, ammoUsed]; the Move and Jump variants below add moveTile
    /// after spawnTile.
    /// </summary>
    public static EffectsEvent SpawnTrap(int animator, int spawnedObject, Tile tile, int ammoUsed, bool queueAnimation = false){
		var data = new EffectsEventData(spawnedObject, tile, ammoUsed);

		return new EffectsEvent(animator, AnimationEventType.SpawnTrap, queueAnimation, data);
    }

    public static EffectsEvent SpawnTrapMove(int animator, int spawnedObject, Tile spawnTile, Tile moveTile, int ammoUsed, bool queueAnimation = false){
		var data = new EffectsEventData(spawnedObject, spawnTile, moveTile, ammoUsed);

		return new EffectsEvent(animator, AnimationEventType.SpawnTrapMove, queueAnimation, data);
    }

    public static EffectsEvent SpawnTrapJump(int animator, int spawnedObject, Tile spawnTile, Tile moveTile, int ammoUsed, bool queueAnimation = false) {
        var data = new EffectsEventData(spawnedObject, spawnTile, moveTile, ammoUsed);

        return new EffectsEvent(animator, AnimationEventType.SpawnTrapJump, queueAnimation, data);
    }

    /// <summary>
    /// SpecialSpawn, ShowBanner, PlayActiveSkillAnimation and BindPlayerToHud return their own
    /// event classes rather than EffectsEvent.
    /// </summary>
    public static SpecialSpawnEffectsEvent SpecialSpawn(int spawnedObject, Tile tile, bool playInstantiate = true, bool queueAnimation = false) {
        return new SpecialSpawnEffectsEvent(spawnedObject, tile, playInstantiate, queueAnimation);
    }

    /// <summary>
    /// extraData follows queueAnimation, so callers must pass queueAnimation explicitly before any
    /// extra arguments.
    /// </summary>
    public static ShowBannerEvent ShowBanner(BannerType bannerType, bool queueAnimation = false, params object[] extraData) {
        return new ShowBannerEvent(bannerType, queueAnimation, extraData);
    }

    public static PlayActiveSkillAnimation PlayActiveSkillAnimation(ActiveSkill activeSkill, bool queueAnimation = false) {
		return new PlayActiveSkillAnimation(activeSkill, queueAnimation);
	}

    /// <summary>
    /// Data is [oldBounty, newBounty].
    /// </summary>
    public static EffectsEvent ShowWantedBounty(int animator, int oldBounty, int newBounty, bool queueAnimation = false) {
        return new EffectsEvent(animator, AnimationEventType.WantedBounty, queueAnimation, new EffectsEventData(oldBounty, newBounty));
    }

    /// <summary>
    /// args is stored as one entry, so data is [flyoffType, animator, args]; FlyOff(5, t, false, 1,
    /// 2) gives data[2] = {1, 2}.
    /// </summary>
    public static EffectsEvent FlyOff(int animator, FlyoffType flyoffType, bool queueAnimation = false, params object[] args) {
        return new EffectsEvent(animator, AnimationEventType.FlyOff, queueAnimation, new EffectsEventData(flyoffType, animator, args));
    }

    /// <summary>
    /// CreateAilment and UpdateAilment store [ailment, duration], the layout CreateAilmentEffects
    /// reads; RemoveAilment stores only the ailment.
    /// </summary>
    public static EffectsEvent CreateAilment(int animator, BaseAilment ailment, int duration, bool queueAnimation = false) {
        return new EffectsEvent(animator, AnimationEventType.CreateAilment, queueAnimation, new EffectsEventData(ailment, duration));
    }

    public static EffectsEvent UpdateAilment(int animator, BaseAilment ailment, int duration, bool queueAnimation = false) {
        return new EffectsEvent(animator, AnimationEventType.UpdateAilment, queueAnimation, new EffectsEventData(ailment, duration));
    }

    public static EffectsEvent RemoveAilment(int animator, BaseAilment ailment, bool queueAnimation = false) {
        return new EffectsEvent(animator, AnimationEventType.RemoveAilment, queueAnimation, new EffectsEventData(ailment));
    }

    public static EffectsEvent Teleport(int animator, Tile teleportedTile, bool queueAnimation = false) {
        return new EffectsEvent(animator, AnimationEventType.Teleport, queueAnimation, new EffectsEventData(teleportedTile));
	}

    public static BindPlayerEffectsEvent BindPlayerToHud(PlayerObject playerObject, bool queueAnimation = false) {
		return new BindPlayerEffectsEvent(playerObject, queueAnimation);
	}

    /// <summary>
    /// Data is [particleType, particleDuration, heightoffset], defaulting to 2 and 0.
    /// </summary>
    public static EffectsEvent Particle(int animator, ParticleType particleType, float particleDuration = 2f, float heightoffset = 0f, bool queueAnimation = false) {
        return new EffectsEvent(animator, AnimationEventType.Particle, queueAnimation, new EffectsEventData(particleType, particleDuration, heightoffset));
    }

	/// <summary>
	/// Data is [particleColor].
	/// </summary>
	public static EffectsEvent ColorParticle(int animator, Color particleColor, bool queueAnimation = false) {
		return new EffectsEvent(animator, AnimationEventType.ColorParticle, queueAnimation, new EffectsEventData(particleColor));
	}

    #endregion

    #endregion
}
