/*
 * Fills a container with the unlock rows gained by promoting a class between two rarities. It also
 * sets a coloured "<rarity> unlocks" heading. It owns the objects it creates and destroys them on
 * each new SetData or Cleanup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class PossibleUnlocksObject
{
	public CellCardPromoteView cellPromotePrefab;
	public GameObject promoteDividerPrefab;
	public Transform unlocksContainer;
	public Text rarityText;

	private List<GameObject> instances = new List<GameObject>();

	public void SetData(PlayerClassIdentifier identifier, CardRarityIdentifier fromRarity, CardRarityIdentifier toRarity)
	{
		// End is higher then Legendary, set end to Legendary
		if ((int)toRarity > (int)CardRarityIdentifier.Legendary) toRarity = CardRarityIdentifier.Legendary;

		// Rarity text
		if (this.rarityText != null)
		{
			string rarityName = TSLocalization.GetTranslation(DataManager.CardRarityModel.GetRarityName(toRarity));
			string unlocksPostfix = TSLocalization.GetTranslation("common_unlocks");

			GUIUtil.SetText(this.rarityText, $"{rarityName} {unlocksPostfix}");

			var rarityColor = DataManager.CardRarityModel.GetRarityColor(toRarity);
			GUIUtil.SetTextColor(this.rarityText, rarityColor);
		}

		// Cleanup
		this.Cleanup();

		if (toRarity == CardRarityIdentifier.Common)
			return;

		// Unlock texts
		var classUpgradeModel = DataManager.ClassUpgradeModel;

		var datas = classUpgradeModel.CalculateUpgradesFromToRarity(identifier, fromRarity, toRarity);
		for (int i = 0; i < datas.Count; i++)
		{
			// Dividers go only between rows. For example, 3 upgrades give 3 rows and 2 dividers.
			if (this.promoteDividerPrefab != null && i != 0)
			{
				GameObject dividerInstance = MonoBehaviour.Instantiate(this.promoteDividerPrefab, this.unlocksContainer);
				this.instances.Add(dividerInstance);
			}

			CellCardPromoteView instance = MonoBehaviour.Instantiate(this.cellPromotePrefab, this.unlocksContainer);
			instance.SetData(datas[i]);
			this.instances.Add(instance.gameObject);
		}
	}

	public void Cleanup()
	{
		// Destroy is deferred to the end of the frame. Clearing the list right away keeps the next
		// SetData from destroying the new rows.
		for (int i = 0; i < this.instances.Count; i++) { GameObject.Destroy(this.instances[i]); }
		this.instances.Clear();
	}
}
