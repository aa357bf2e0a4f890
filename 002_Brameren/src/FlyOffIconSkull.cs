/*
 * Animates a skull fly-off that tints itself through animator triggers, plays appear and float
 * effect groups, and moves its particle container toward a target. It then applies a score change
 * to a player or opponent HUD view. The delta is subtracted from the view's scoreOffset when the
 * animation starts. It is added back, together with the real score adjustment, once the container
 * arrives. Both StartAnimation overloads build the same chain of sequences and differ only in
 * which HUD view type they update.
 */
using System.Collections;

using FENRIREX;

using UnityEngine;

public class FlyOffIconSkull : MonoBehaviour
{
    public const string COLOR_BLACK_TRIGGER = "Black";
    public const string COLOR_BLUE_TRIGGER = "Blue";
    public const string COLOR_ORANGE_TRIGGER = "Orange";
    public const string COLOR_GREEN_TRIGGER = "Green";
    public const string COLOR_PURPLE_TRIGGER = "Purple";
	
	[SerializeField]
	private Animator animator;
	[SerializeField]
	private Transform particleContainer;
	[SerializeField]
	private TSEffectsGroup appearEffectsGroup;
	[SerializeField]
	private TSEffectsGroup floatEffectsGroup;

	[SerializeField]
	private float speedIncrease = 1;


	/// <summary>
	/// Unlisted enum values fall through to default and get the black trigger.
	/// </summary>
	public void SetIconColor(SkullColorType colorType)
	{
		switch (colorType)
		{
			default:
			case SkullColorType.Black:
				animator.SetTrigger(COLOR_BLACK_TRIGGER);
				break;
			case SkullColorType.Blue:
				animator.SetTrigger(COLOR_BLUE_TRIGGER);
				break;
			case SkullColorType.Green:
				animator.SetTrigger(COLOR_GREEN_TRIGGER);
				break;
			case SkullColorType.Orange:
				animator.SetTrigger(COLOR_ORANGE_TRIGGER);
				break;
			case SkullColorType.Purple:
				animator.SetTrigger(COLOR_PURPLE_TRIGGER);
				break;
		}
	}


	public void StartAnimation(Vector3 targetPosition, HUDPlayerStatsView playerStatsView, int difference)
	{
		// Holds back the pending amount; for example, a difference of 3 lowers scoreOffset by 3
		// until AdjustScore adds the 3 back.
		playerStatsView.scoreOffset -= difference;

		// Resets both effect groups so a reused object replays them from their start.
		appearEffectsGroup.ResetToStart();
		floatEffectsGroup.ResetToStart();

		Sequence main = new EmptySequence();

		Sequence appearEffectsSequence = new EffectsGroupSequence(appearEffectsGroup);
		Sequence floatEffectsSequence = new EffectsGroupSequence(floatEffectsGroup);
		Sequence instantiateFlyOff = new CustomSequence<Vector3>(FloatToTarget, targetPosition);
		Sequence adjustScore = new CallbackSequence<HUDPlayerStatsView, int>(AdjustScore, playerStatsView, difference);

		// The main sequence branches into the appear and float effects; both branches lead to the
		// same movement sequence, which is followed by the score adjustment.
		main.AddFollowupSequence(appearEffectsSequence);
		appearEffectsSequence.AddFollowupSequence(instantiateFlyOff);
		main.AddFollowupSequence(floatEffectsSequence);
		floatEffectsSequence.AddFollowupSequence(instantiateFlyOff);
		instantiateFlyOff.AddFollowupSequence(adjustScore);

		main.Start(this);
	}

	public void StartAnimation(Vector3 targetPosition, HUDOpponentStatsView opponentStatsView, int difference)
	{
		opponentStatsView.scoreOffset -= difference;

		appearEffectsGroup.ResetToStart();
		floatEffectsGroup.ResetToStart();

		Sequence main = new EmptySequence();

		Sequence appearEffectsSequence = new EffectsGroupSequence(appearEffectsGroup);
		Sequence floatEffectsSequence = new EffectsGroupSequence(floatEffectsGroup);
		Sequence instantiateFlyOff = new CustomSequence<Vector3>(FloatToTarget, targetPosition);
		Sequence adjustScore = new CallbackSequence<HUDOpponentStatsView, int>(AdjustScore, opponentStatsView, difference);

		main.AddFollowupSequence(appearEffectsSequence);
		appearEffectsSequence.AddFollowupSequence(instantiateFlyOff);
		main.AddFollowupSequence(floatEffectsSequence);
		floatEffectsSequence.AddFollowupSequence(instantiateFlyOff);
		instantiateFlyOff.AddFollowupSequence(adjustScore);

		main.Start(this);
	}

	private void AdjustScore(HUDOpponentStatsView opponentStatsView, int difference)
	{
		opponentStatsView.scoreOffset += difference;
		opponentStatsView.AdjustScore(difference);

		IngameGUIManager.Instance.HUDViewController.UpdateFirstPlaceIcons();
	}

	private void AdjustScore(HUDPlayerStatsView playerStatsView, int difference)
	{
		playerStatsView.scoreOffset += difference;
		playerStatsView.AdjustScore(difference);
		
		IngameGUIManager.Instance.HUDViewController.UpdateFirstPlaceIcons();
	}

	private IEnumerator FloatToTarget(Vector3 targetPosition)
	{
		float speed = 0f;
		while (true)
		{
			// Speed grows by speedIncrease each second, so the container accelerates from rest;
			// each frame it moves speed times the frame time.
			speed += Time.deltaTime * speedIncrease;
			float moveDistance = speed * Time.deltaTime;

			Vector3 distance = targetPosition - particleContainer.position;

			// Only x and y count toward arrival, so a depth difference from the target never keeps
			// the loop from ending.
			float totalDistance = distance.x * distance.x + distance.y * distance.y;
			totalDistance = Mathf.Sqrt(totalDistance);

			// Ending once the remaining distance fits in one step avoids overshooting; the
			// container is destroyed rather than placed on the target.
			if (totalDistance <= moveDistance)
			{
				Destroy(particleContainer.gameObject);
				break;
			}

			Vector3 direction = distance.normalized;

			particleContainer.position += direction * moveDistance;

			yield return null;
		}
	}

	private EffectsCollector AnimationCollector
	{
		get
		{
			return BoardManager.Exists ? BoardManager.Instance.AnimationCollector : null;
		}
	}
}
