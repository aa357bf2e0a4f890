/*
 * Fills one promotion row from a CardPromoteData. Localized texts, raw value texts and the from/to
 * objects are set from the data. Exactly one of the two image components is shown, chosen by
 * isRawImage.
 */
using UnityEngine;
using UnityEngine.UI;

public class CellCardPromoteView : MonoBehaviour
{
	[SerializeField]
	private Text titleText = null;
	[SerializeField]
	private Text categoryText = null;
	[SerializeField]
	private Text itemNameText = null;
	[SerializeField]
	private Text itemDescriptionText = null;
	[SerializeField]
	private Text leftValueText = null;
	[SerializeField]
	private Text rightValueText = null;
	[SerializeField]
	private GameObject[] fromToObjects = null;
	[SerializeField]
	private RawImage rawImage = null;
	[SerializeField]
	private Image image = null;
	[SerializeField]
	private GameObject divider = null;

	public void SetData(CardPromoteData data)
	{
		// Builds the title as "<translated category>: <translated item>", separate from the two
		// single-key labels below.
		GUIUtil.SetText(this.titleText, $"{TSLocalization.GetTranslation(data.categoryName)}: {TSLocalization.GetTranslation(data.itemName)}");
		GUIUtil.SetTextLocalization(this.categoryText, data.categoryName);
		GUIUtil.SetTextLocalization(this.itemNameText, data.itemName);
		GUIUtil.SetTextLocalization(this.itemDescriptionText, data.description);
		GUIUtil.SetText(this.leftValueText, data.leftValue);
		GUIUtil.SetText(this.rightValueText, data.rightValue);

		GUIUtil.SetActive(this.fromToObjects, data.showFromToValue);

		// Only the image that will be visible gets new content. The other keeps its old content
		// and is hidden by the SetActive calls below.
		if(data.isRawImage)
		{
			this.rawImage.texture = data.rawImage;
		}
		else
		{
			GUIUtil.SetImageSprite(this.image, data.sprite);
		}

		GUIUtil.SetActive(this.rawImage, data.isRawImage);
		GUIUtil.SetActive(this.image, !data.isRawImage);

		GUIUtil.SetActive(this.divider, data.showDivider);
	}
}
