/*
 * Hides a player from every other player for a set number of AilmentsEarly phases. ApplyAilment
 * passes the uids of all other players in the multiplayer player list to OverrideVisibility.
 * OnRemoveAilmentSub resets it with an empty list. The ailment removes itself when its countdown
 * reaches zero, or when a Visibility interaction carries TRUE as its first extra value.
 */
using System.Collections.Generic;
using LinqExtensions;

public class OutOfSightInvisibleAilment : BaseAilment
{
	public PlayerObject playerTarget;
	public short invisibleDuration;
	public short invisibleDurationRemaining;
	/// <summary>
	/// The parameter named invisibleDurationTrigger is the duration; it fills both
	/// invisibleDuration and the countdown.
	/// </summary>
	public OutOfSightInvisibleAilment(MapData mapData, PlayerObject playerTarget, short invisibleDurationTrigger) : base(mapData, AilmentCategoryIdentifier.Minor, playerTarget)
	{
		this.playerTarget = playerTarget;
		invisibleDuration = invisibleDurationTrigger;
		invisibleDurationRemaining = invisibleDurationTrigger;
		// Subscribes the inherited HandlePositionChange, which this class does not override;
		// OnRemoveAilmentSub detaches it again.
		target.currentPosition.onValueChange += HandlePositionChange;
	}
	public OutOfSightInvisibleAilment(MapData mapData, OutOfSightInvisibleAilmentSaveData saveData) : base(mapData, AilmentCategoryIdentifier.Minor, saveData)
	{
		playerTarget = (mapData.GetPlayerObject(saveData.uniqueIdentifier));
		invisibleDuration = (saveData.invisibleDuration);
		invisibleDurationRemaining = (saveData.invisibleDurationRemaining);
		target.currentPosition.onValueChange += HandlePositionChange;
	}
	public override void ApplyAilment()
	{
		List<long> uids = SingleSceneSingleton<MultiplayerPlayerManager>.Instance.PlayersData.WhereSafe(j => j.uid != playerTarget.playerData.uid).SelectSafeList(j => j.uid);
		target.OverrideVisibility(uids);
	}
	protected override void OnRemoveAilmentSub()
	{
		target.OverrideVisibility(new List<long>());
		target.currentPosition.onValueChange -= HandlePositionChange;
	}
	public override void HandleInteraction(BoardObject interactor, CategoryType categoryType, List<InteractionData> interactionData)
	{
		if (categoryType != CategoryType.Visibility)
			return;
		foreach (InteractionData interactionDataItem in interactionData)
		{
			if (interactionDataItem.extraData[0].Equals("TRUE"))
			{
				QuickBoardAct act = new QuickBoardAct(target, true);
				new AdjustValueEffects(act, remove.CreateValueChangeObject(true));
				// Only the first matching entry queues a removal, so several TRUE entries in one
				// call still add a single removal effect.
				break;
			}
		}
	}
	public override AilmentSaveData CreateSaveData()
	{
		return new OutOfSightInvisibleAilmentSaveData(this);
	}
	public override void PrePriority(Priority priority)
	{
		if (priority != Priority.AilmentsEarly)
			return;
		invisibleDurationRemaining -= 1;
		if (invisibleDurationRemaining == 0)
		{
			PriorityBoardAct act = new PriorityBoardAct(target, priority);
			new AdjustValueEffects(act, remove.CreateValueChangeObject(true));
		}
	}
}
