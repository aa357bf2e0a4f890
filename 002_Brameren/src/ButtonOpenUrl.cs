/*
 * Opens the serialized url when a button calls OnPressButton.
 */
using UnityEngine;

public class ButtonOpenUrl : MonoBehaviour
{
	[SerializeField]
	private string url = "https://";

	public void OnPressButton ()
	{
		Application.OpenURL (url);
	}
}
