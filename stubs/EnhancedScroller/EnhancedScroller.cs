// Stand-in for echo17's EnhancedScroller (EnhancedUI.EnhancedScroller), a recycling scroll list, in the
// customised form the game uses (the extra JumpToDataIndex overloads and resetToNormalizedPosition).
// There is no viewport to fill, so every cell is active: ReloadData asks the delegate for the number of
// cells and for a view of each (views come back through GetCellView, which reuses a recycled view of the
// same prefab or instantiates the prefab under the scroller), then refreshes them. Scroll positions are
// kept as values: a cell's position is the sum of the sizes of the cells before it, and a
// jump moves there at once or, tweened, when its time has passed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EnhancedUI.EnhancedScroller
{
	public interface IEnhancedScrollerDelegate
	{
		int GetNumberOfCells(EnhancedScroller scroller);
		float GetCellViewSize(EnhancedScroller scroller, int dataIndex);
		EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex);
	}

	public class EnhancedScroller : MonoBehaviour
	{
		public enum TweenType
		{
			immediate,
			linear,
			easeInOutSine
		}

		/// <summary>The scroll position the game's table views go back to when they reset.</summary>
		public float resetToNormalizedPosition;

		/// <summary>The source of the cells: setting it reloads them on the next frame, unless ReloadData runs first.</summary>
		public IEnhancedScrollerDelegate Delegate
		{
			get { return scrollerDelegate; }
			set { scrollerDelegate = value; reloadPending = true; }
		}

		private IEnhancedScrollerDelegate scrollerDelegate;
		private bool reloadPending;

		private readonly List<EnhancedScrollerCellView> activeCellViews = new List<EnhancedScrollerCellView>();
		private readonly List<EnhancedScrollerCellView> recycledCellViews = new List<EnhancedScrollerCellView>();
		private readonly List<float> cellOffsets = new List<float>();
		private float scrollSize;
		private float scrollPosition;
		private float tweenEndTime;
		private float tweenTarget;
		private Action tweenComplete;

		public bool IsTweening { get; private set; }

		public int NumberOfCells
		{
			get { return Delegate != null ? Delegate.GetNumberOfCells(this) : 0; }
		}

		/// <summary>Position from the top, kept between 0 and the length of the cells.</summary>
		public float ScrollPosition
		{
			get { return scrollPosition; }
			set { scrollPosition = Mathf.Clamp(value, 0f, scrollSize); }
		}

		public float NormalizedScrollPosition
		{
			get { return scrollSize > 0f ? scrollPosition / scrollSize : 0f; }
		}

		/// <summary>
		/// Rebuilds the list from the delegate and scrolls to the given fraction of its length.
		/// </summary>
		public void ReloadData(float scrollPositionFactor = 0f)
		{
			reloadPending = false;
			foreach (EnhancedScrollerCellView view in activeCellViews)
			{
				if (view != null)
				{
					view.gameObject.SetActive(false);
					recycledCellViews.Add(view);
				}
			}
			activeCellViews.Clear();
			cellOffsets.Clear();
			scrollSize = 0f;
			if (Delegate == null)
			{
				scrollPosition = 0f;
				return;
			}

			int count = Delegate.GetNumberOfCells(this);
			for (int dataIndex = 0; dataIndex < count; dataIndex++)
			{
				cellOffsets.Add(scrollSize);
				scrollSize += Delegate.GetCellViewSize(this, dataIndex);

				EnhancedScrollerCellView view = Delegate.GetCellView(this, dataIndex, dataIndex);
				if (view == null)
				{
					continue;
				}
				recycledCellViews.Remove(view);
				view.dataIndex = dataIndex;
				view.cellIndex = dataIndex;
				view.gameObject.SetActive(true);
				activeCellViews.Add(view);
				view.RefreshCellView();
			}
			ScrollPosition = scrollPositionFactor * scrollSize;
		}

		/// <summary>
		/// A view for a cell: a recycled view made from the same prefab, or a new copy of the prefab.
		/// </summary>
		public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView cellPrefab)
		{
			EnhancedScrollerCellView view = recycledCellViews.Find(v => v != null && v.prefab == cellPrefab);
			if (view != null)
			{
				recycledCellViews.Remove(view);
			}
			else
			{
				view = Instantiate(cellPrefab, transform);
				view.prefab = cellPrefab;
			}
			view.gameObject.SetActive(true);
			return view;
		}

		public void RefreshActiveCellViews()
		{
			foreach (EnhancedScrollerCellView view in activeCellViews)
			{
				if (view != null)
				{
					view.RefreshCellView();
				}
			}
		}

		/// <summary>
		/// Scrolls to the cell's start moved by cellOffset of its size (there is no viewport, so the
		/// scroller offset, spacing and velocity options change nothing).
		/// </summary>
		public void JumpToDataIndex(int dataIndex, float scrollerOffset, float cellOffset, bool useSpacing, TweenType tweenType, float tweenTime, Action jumpComplete, bool forceCalculateRange)
		{
			Jump(dataIndex, cellOffset, tweenType, tweenTime, jumpComplete);
		}

		public void JumpToDataIndex(int dataIndex, float scrollerOffset = 0f, float cellOffset = 0f, bool useSpacing = true, TweenType tweenType = TweenType.immediate, float tweenTime = 0f, bool overrideScrollVelocityMax = false, bool ignoreLoop = false, bool forceCalculateRange = false, Action onEnd = null)
		{
			Jump(dataIndex, cellOffset, tweenType, tweenTime, onEnd);
		}

		private void Jump(int dataIndex, float cellOffset, TweenType tweenType, float tweenTime, Action onEnd)
		{
			float target = 0f;
			if (cellOffsets.Count > 0)
			{
				int index = Mathf.Clamp(dataIndex, 0, cellOffsets.Count - 1);
				float cellSize = (index + 1 < cellOffsets.Count ? cellOffsets[index + 1] : scrollSize) - cellOffsets[index];
				target = cellOffsets[index] + cellOffset * cellSize;
			}
			if (tweenType == TweenType.immediate || tweenTime <= 0f)
			{
				IsTweening = false;
				ScrollPosition = target;
				if (onEnd != null)
				{
					onEnd();
				}
				return;
			}
			IsTweening = true;
			tweenTarget = target;
			tweenEndTime = Time.unscaledTime + tweenTime;
			tweenComplete = onEnd;
		}

		private void Update()
		{
			if (reloadPending)
			{
				ReloadData();
			}
			if (IsTweening && Time.unscaledTime >= tweenEndTime)
			{
				IsTweening = false;
				ScrollPosition = tweenTarget;
				Action complete = tweenComplete;
				tweenComplete = null;
				if (complete != null)
				{
					complete();
				}
			}
		}
	}

	/// <summary>
	/// One cell's view; the scroller sets its indices before refreshing it.
	/// </summary>
	public class EnhancedScrollerCellView : MonoBehaviour
	{
		public int dataIndex;
		public int cellIndex;
		internal EnhancedScrollerCellView prefab;

		public virtual void RefreshCellView()
		{
		}
	}
}
