/*
 * Shows a timed popup for an active skill: while enabled it listens for the static skill-animation
 * event, fills the container with the user's class portrait, nickname, localized skill name and
 * skill icon, plays the effect group, and after animationDuraration hides the container again. The
 * board's running-animation counter is raised when the popup opens and lowered by the timer
 * callback, so each shown popup counts as one running animation until it closes.
 */
using FENRIREX;
using UnityEngine;
using UnityEngine.UI;

public class ActiveSkillPopup : MonoBehaviour
{
	private const string HUDPLAYER_ICON_FILE_NAME = "hudplayer";

	[SerializeField] private GameObject activeSkillContainer;
	[SerializeField] private TSEffectGroupsTrigger groupsTrigger;
	[SerializeField] private Text playerNameText;
	[SerializeField] private RawImage characterImage;
	[SerializeField] private Text skillNameText;
	[SerializeField] private RawImage skillImage;
	[SerializeField] private float animationDuraration;

	private void Start()
	{
		// Hidden at start so the container only appears while an animation is playing.
		activeSkillContainer.gameObject.SetActive(false);
	}

	void OnEnable()
	{
		PlayActiveSkillAnimation.onPlayActiveSkillAnimation += OnShowActiveSkillAnimation;
	}

	void OnDisable()
	{
		// Unsubscribing here keeps a disabled popup from reacting to skill events.
		PlayActiveSkillAnimation.onPlayActiveSkillAnimation -= OnShowActiveSkillAnimation;
	}

	public void OnShowActiveSkillAnimation(ActiveSkill activeSkill)
	{
		BoardManager.Instance.AnimationCollector.runningAnimations.value++;
		activeSkillContainer.SetActive(true);
		PlayerClassIdentifier playerClassIdentifier = activeSkill.playerObject.classData.playerClass;

		string classIconPrefix = "Character";
		string classIconTier = "00"; //because 00 means Tier 1 character and there are only tier 1 characters
		// Builds names like "Character{class}00_hudplayer", with the class identifier's text
		// between the prefix and the tier.
		string hudPlayerIconFileName = string.Format("{0}{1}{2}_{3}", classIconPrefix, playerClassIdentifier, classIconTier, HUDPLAYER_ICON_FILE_NAME);
		IconBundle.LoadIconToImage(characterImage, IconFolderTypes.Classes, IconSizeTypes.X512, hudPlayerIconFileName);

		string playerName = activeSkill.playerObject.playerData.nickName;
		playerNameText.SetText(playerName);

		string skillName = activeSkill.GetSkillName();
		skillNameText.SetTextLocalization(skillName);

		string skillImageFileName = activeSkill.GetIconImageLocation();
		IconBundle.LoadIconToImage(skillImage, IconFolderTypes.Skills, IconSizeTypes.X128, skillImageFileName);

		groupsTrigger.Trigger(true);

		// The timer is attached to this popup's game object and passes no extra data to the
		// callback.
		TimedCallback.InstantiateTimer(AnimationEndCallback, animationDuraration, this.gameObject, new object[0]);
	}

	void AnimationEndCallback(object[] extraData)
	{
		activeSkillContainer.SetActive(false);
		// Matches the increment in OnShowActiveSkillAnimation, one decrement per timer.
		BoardManager.Instance.AnimationCollector.runningAnimations.value--;
	}
}
