/*
 * Fly-off element that sets its single Text component to a given string.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlyOffText : MonoBehaviour
{
	[SerializeField]
	private Text textCollection;


	public void SetText(string text)
	{
		GUIUtil.SetText(textCollection, text);
	}
}
