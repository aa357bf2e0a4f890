using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A grid cell that shows one class: its name under the class's image.
/// </summary>
public class ClassImageCell : SelectableViewCell<PlayerClassIdentifier>
{
	[SerializeField] private Text className;

	public override void RefreshCellView()
	{
		GUIUtil.SetTextLocalization(className, DataManager.PlayerClassModel.GetClassName(data));
	}
}
