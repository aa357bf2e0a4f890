/*
 * Drives the per-card reveal views for one entry of a stored CompleteRewardData. SetData must run
 * before Play, which indexes its rewards list. Class-card rewards feed the progress, fuse and
 * max-cards views and start the two animated views as coroutines on this component; other rewards
 * clear those views. The duplicate poker and max-cards views play in both cases, and Hide hides
 * all four.
 */
using UnityEngine;

public class RevealCurrentCardPlayer : MonoBehaviour
{
	[SerializeField]
	private RevealCurrentCardProgressView currentCardProgressView;
	[SerializeField]
	private RevealFuseCardsView fuseCardsView;
	[SerializeField]
	private RevealDuplicatePokerCardView duplicatePokerCardView;
	[SerializeField]
	private RevealMaxCardsView maxCardsView;

	private CompleteRewardData rewardData;
	
	public void SetData(CompleteRewardData rewardData)
	{
		this.rewardData = rewardData;
	}

	public void Play(int rewardIndex)
	{
		SingleRewardData reward = rewardData.rewards[rewardIndex];
		SingleClassCardRewardData cardReward = reward as SingleClassCardRewardData;
		bool isCard = cardReward != null;

		int numCardsBefore = 0;
		int numCardsAfter = 0;
		if (isCard)
		{
			maxCardsView.SetData(cardReward.turnedtoSpursAmount);
			
			CardRarityIdentifier rewardCardRarity = cardReward.CardRarity;
			numCardsBefore = cardReward.cardsOfRarityBefore;
			numCardsAfter = cardReward.cardsOfRarityAfter;
			
			// When the reward's rarity differs from the class's current rarity, the bar starts and
			// ends at the current-rarity count. Fusion can then add cards of that rarity: for
			// example, a current count of 3 plus 2 gained by fusion gives a bar from 3 to 5.
			CardRarityIdentifier prevRarityForClass = MetaGame.CharacterCards.GetCurrentRarity(cardReward.PlayerClassIdentifier);
			if (rewardCardRarity != prevRarityForClass)
			{
				numCardsBefore = MetaGame.CharacterCards.GetCurrentRarityCardsForClass(cardReward.PlayerClassIdentifier);
				numCardsAfter = numCardsBefore;
			}
			
			if (cardReward.DidFusionOccur)
			{
				numCardsAfter += cardReward.fuseResults.GetCardsGainedOfRarity(prevRarityForClass);
			}
			
			fuseCardsView.SetData(cardReward);
			currentCardProgressView.SetData(true, prevRarityForClass, numCardsBefore, numCardsAfter);
			
			StartCoroutine(currentCardProgressView.Play());
			StartCoroutine(fuseCardsView.Play());
		}
		else
		{
			fuseCardsView.SetData(null);
			currentCardProgressView.SetData(false, 0, 0, 0);
			// A value of -1 keeps the max-cards container hidden, because it shows only for
			// positive amounts.
			maxCardsView.SetData(-1);
		}
		
		duplicatePokerCardView.Play(reward);
		maxCardsView.Play();
	}

	public void Hide()
	{
		maxCardsView.Hide();
		duplicatePokerCardView.Hide();
		fuseCardsView.Hide();
		currentCardProgressView.Hide();
	}
}
