using System;
using System.Collections.Generic;
using FENRIREX;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A row of screens, one screen wide each, that the content slides along. SelectScreen slides to a
/// screen, SnapToTargetIndex jumps there; OnScreenSelected tells of a screen the user swiped to.
/// </summary>
public class SwipeableMainScrollerView : MonoBehaviour, IDragHandler, IEndDragHandler
{
	[SerializeField]
	private RectTransform content;
	[SerializeField]
	private float screenWidth;
	[SerializeField]
	private float slideSpeed = 10f;

	public event Action<int> OnScreenSelected;

	private List<TSViewController> viewControllers = new List<TSViewController>();
	private int targetIndex;

	/// <summary>
	/// Replaces the screens, destroying the old ones that are not among the new, and jumps to
	/// activeIndex.
	/// </summary>
	public void GenerateView(List<TSViewController> screens, int activeIndex)
	{
		foreach (TSViewController oldScreen in viewControllers)
		{
			if (oldScreen != null && !screens.Contains(oldScreen))
			{
				Destroy(oldScreen.gameObject);
			}
		}
		viewControllers = screens;
		targetIndex = Mathf.Clamp(activeIndex, 0, Mathf.Max(0, screens.Count - 1));
		SnapToTargetIndex();
	}

	public List<TSViewController> GetVCs()
	{
		return viewControllers;
	}

	/// <summary>
	/// An index outside the screens is ignored.
	/// </summary>
	public void SelectScreen(int index)
	{
		if (index < 0 || index >= viewControllers.Count)
		{
			return;
		}
		targetIndex = index;
	}

	public void SnapToTargetIndex()
	{
		if (content != null)
		{
			content.anchoredPosition = new Vector2(TargetX, content.anchoredPosition.y);
		}
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (content != null)
		{
			content.anchoredPosition += new Vector2(eventData.delta.x, 0f);
		}
	}

	/// <summary>
	/// A swipe ends on the screen the content was dragged nearest to.
	/// </summary>
	public void OnEndDrag(PointerEventData eventData)
	{
		if (content == null || viewControllers.Count == 0)
		{
			return;
		}
		SelectScreen(Mathf.Clamp(Mathf.RoundToInt(-content.anchoredPosition.x / Mathf.Max(screenWidth, 1f)), 0, viewControllers.Count - 1));
		if (OnScreenSelected != null)
		{
			OnScreenSelected(targetIndex);
		}
	}

	private float TargetX
	{
		get { return -targetIndex * screenWidth; }
	}

	private void Update()
	{
		if (content == null)
		{
			return;
		}
		Vector2 position = content.anchoredPosition;
		position.x = Mathf.Lerp(position.x, TargetX, Mathf.Clamp01(slideSpeed * Time.unscaledDeltaTime));
		content.anchoredPosition = position;
	}
}
