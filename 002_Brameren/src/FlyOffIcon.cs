/*
 * Fly-off element that shows a single sprite through its image container.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlyOffIcon : MonoBehaviour
{
	[SerializeField]
	private Image iconContainer;


	public void SetIcon(Sprite sprite)
	{
		GUIUtil.SetImageSprite(iconContainer, sprite);
	}
}
