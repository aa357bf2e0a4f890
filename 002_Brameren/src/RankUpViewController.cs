/*
 * Shows the rank-up reward. It reads the old and new level from the reward's extra data, fills the
 * unlocks list for the new level, and runs a timed coroutine of scale-in, bullet, rotate and end
 * effects that switches the level text from old to new. ViewWillAppear resets the effects player
 * and hides the star, and OnViewEnabled starts the sequence. The shared allowClose flag is cleared
 * when the sequence starts and set once the end effects begin. It gates OnPressContinue, which
 * hides the star and pops this controller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FENRIREX;
using UnityEngine;
using UnityEngine.UI;

public class RankUpViewController : BaseRewardViewController
{
	[SerializeField]
	private RankUnlocksView rankUnlocksView;

	[SerializeField]
	private RankUpEffectsPlayer rankUpEffectsPlayer;

	[SerializeField]
	private RectTransform rankUpStarPositionReference;
	[SerializeField]
	private RectTransform rankUpStarShadowPositionReference;
	
	[SerializeField]
	private Transform rankUpStarTransform;
	[SerializeField]
	private Transform rankUpStarShadowTransform;
	[SerializeField]
	private GameObject rankUpStarContainer;

	/// <summary>
	/// Only RankUpEffectsPlayer.Play sets this. While it is false, Continue presses are ignored.
	/// </summary>
	private bool allowClose = false;

	public override void ViewWillAppear(bool animated)
	{
		allowClose = false;
		// Reset stores this controller as owner. Play dereferences owner, so Reset has to run
		// before the sequence starts.
		rankUpEffectsPlayer.Reset(this);

		GUIUtil.SetActive(rankUpStarContainer, false);
		
		// Copies the reference's x and y world position into the star's local position and keeps
		// the star's own z. Update repeats this every frame so the star keeps following the
		// reference.
		Vector3 pos = rankUpStarPositionReference.position;
		rankUpStarTransform.localPosition = new Vector3(pos.x, pos.y, rankUpStarTransform.localPosition.z);
		
		Vector3 shadowPosition = rankUpStarShadowPositionReference.position;
		rankUpStarShadowTransform.localPosition = new Vector3(shadowPosition.x, shadowPosition.y, rankUpStarShadowTransform.localPosition.z);
	}

	void Update()
	{
		Vector3 pos = rankUpStarPositionReference.position;
		rankUpStarTransform.localPosition = new Vector3(pos.x, pos.y, rankUpStarTransform.localPosition.z);
		
		Vector3 shadowPosition = rankUpStarShadowPositionReference.position;
		rankUpStarShadowTransform.localPosition = new Vector3(shadowPosition.x, shadowPosition.y, rankUpStarShadowTransform.localPosition.z);
	}

	public override void OnViewEnabled()
	{
		UpdateVisuals();
	}

	protected override void UpdateVisuals()
	{
		// extraData must be an int[] of exactly {oldLevel, newLevel}, for example {4, 5}. Anything
		// else logs an error and starts no effects.
		int[] extraData = RewardData.extraData as int[];
        if (extraData == null || extraData.Length != 2)
        {
            Debug.LogError("Somehow failed parsing extradata, its not an int[] with length 2");
            return;
        }

        int oldLevel = extraData[0];
        int newLevel = extraData[1];
		rankUnlocksView.SetCellUnlockData(newLevel);
		
		GUIUtil.SetActive(rankUpStarContainer, true);
		StartCoroutine(rankUpEffectsPlayer.Play(oldLevel, newLevel));
	}

	public void OnPressContinue()
	{
		if (!allowClose)
		{
			return;
		}

		GUIUtil.SetActive(rankUpStarContainer, false);
		
		// pop this view controller off nc
		if (NavigationController != null && NavigationController.LocalTopViewController == this)
		{
			// The pop runs only when this controller is the local top of its navigation
			// controller, so a late press cannot pop another view. RewardManager waits for this
			// pop before it shows the next reward.
			NavigationController.PopViewController(true);
		}
	}
	
	[Serializable]
	public class RankUpEffectsPlayer
	{
		public List<TSEffectsGroup> scaleInEffects = new List<TSEffectsGroup>();
		public float waitTimeBeforeScaleIn;
		public float waitTimeScaleIn;

		/// <summary>
		/// Each bullet is activated in turn and followed by its own waitTime, so the bullets appear
		/// one after another.
		/// </summary>
		public List<BulletEffect> bulletEffects = new List<BulletEffect>();		// n bullets

		public List<TSEffectsGroup> shootRotateEffects = new List<TSEffectsGroup>();
		public float waitTimeRotateBeforeLevel;
		public Text levelText;
		public float waitTimeRotateAfterLevel;
		
		public List<TSEffectsGroup> endEffects = new List<TSEffectsGroup>();		// explosion
		public float waitTimeAfterEnd;

		// private
		private RankUpViewController owner;

		public void Reset(RankUpViewController owner)
		{
			this.owner = owner;
			
			for (int i = 0; i < bulletEffects.Count; i++)
			{
				bulletEffects[i].gameObject.SetActive(false);
			}
		}

		public IEnumerator Play(int oldLevel, int newLevel)
		{
			owner.allowClose = false;
			
			GUIUtil.SetText(levelText, oldLevel.ToString());
			
			for (int i = 0; i < scaleInEffects.Count; i++)
			{
				scaleInEffects[i].transform.localScale = Vector3.zero;
			}
			
			yield return CoroutineUtil.WaitForSecondsRealtime(waitTimeBeforeScaleIn);
			
			for (int i = 0; i < scaleInEffects.Count; i++)
			{
				scaleInEffects[i].Play();
			}
			
			yield return CoroutineUtil.WaitForSecondsRealtime(waitTimeScaleIn);
			
			// bullets
			for (int i = 0; i < bulletEffects.Count; i++)
			{
				bulletEffects[i].gameObject.SetActive(true);
				yield return CoroutineUtil.WaitForSecondsRealtime(bulletEffects[i].waitTime);
			}
			
			// rotate
			for (int i = 0; i < shootRotateEffects.Count; i++)
			{
				shootRotateEffects[i].Play();
			}
			
			yield return CoroutineUtil.WaitForSecondsRealtime(waitTimeRotateBeforeLevel);
			
			// The level text shows oldLevel until the rotate effects and waitTimeRotateBeforeLevel
			// have passed, then switches to newLevel; for example, 4 becomes 5.
			GUIUtil.SetText(levelText, newLevel.ToString());
			
			yield return CoroutineUtil.WaitForSecondsRealtime(waitTimeRotateAfterLevel);
			
			// explosion
			for (int i = 0; i < endEffects.Count; i++)
			{
				endEffects[i].Play();
			}
			// Closing is allowed as soon as the end effects start, before waitTimeAfterEnd has
			// elapsed.
			owner.allowClose = true;
			
			yield return CoroutineUtil.WaitForSecondsRealtime(waitTimeAfterEnd);
		}
	}
}
