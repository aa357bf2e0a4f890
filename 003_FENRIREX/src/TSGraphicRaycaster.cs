/*
 * Canvas raycaster that collects the UI Graphics and custom Raycastables under the pointer and
 * appends them to the EventSystem's result list. The public Raycast rejects pointers outside the
 * 0–1 viewport range and can measure the distance to the nearest 2D or 3D blocking collider. It
 * then calls the static Raycast, which gathers hits sorted from highest depth to lowest. Next,
 * ProcessRaycastedObject drops graphics that face away or lie at or beyond the blocker. The
 * eventCamera getter picks the camera that every step uses and can cache the canvas render mode.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace FENRIREX
{
	[RequireComponent(typeof(Canvas))]
    [AddComponentMenu("FENRIREX/TS Graphic Raycaster")]
	public class TSGraphicRaycaster : BaseRaycaster
	{
		/// <summary>
		/// As a LayerMask, -1 has every bit set, so the default blocking mask covers all layers.
		/// </summary>
		protected const int kNoEventMaskSet = -1;

		/// <summary>
		/// This buffer is shared by every instance and is cleared at the end of each static Raycast
		/// call, so it starts empty on the next call.
		/// </summary>
		[System.NonSerialized]
		private static readonly List<RaycastedObject> s_SortedRaycastedObjects = new List<RaycastedObject>();
        public struct RaycastedObject
        {
            public GameObject go;
            public int depth;

            public RaycastedObject(GameObject go, int depth)
            {
                this.go = go;
                this.depth = depth;
            }
        }

		/// <summary>
		/// Raycast tests All by equality next to each single kind, so All runs both the 3D cast and
		/// the 2D cast.
		/// </summary>
		public enum BlockingObjects
		{
			None = 0,
			TwoD = 1,
			ThreeD = 2,
			All = 3,
		}

        [FormerlySerializedAs("ignoreReversedGraphics")]
        [SerializeField]
        private bool m_IgnoreReversedGraphics = true;

        [FormerlySerializedAs("blockingObjects")]
        [SerializeField]
		private BlockingObjects m_BlockingObjects = BlockingObjects.None;

		public bool ignoreReversedGraphics
		{
			get { return m_IgnoreReversedGraphics; }
			set { m_IgnoreReversedGraphics = value; }
		}

		public BlockingObjects blockingObjects
		{
			get { return m_BlockingObjects; }
			set { m_BlockingObjects = value; }
		}

		[SerializeField]
		protected LayerMask m_BlockingMask = kNoEventMaskSet;

		private Canvas m_Canvas;

		[System.NonSerialized]
		private List<RaycastedObject> m_RaycastedResults = new List<RaycastedObject>();

        [Tooltip("Set this if the camera for raycasting will stay the same for UI to improve performance")]
		[SerializeField] private Camera directEventCamera;

        [Tooltip("Set this if the canvas for raycasting will stay the same for UI to improve performance")]
        [SerializeField] private bool cacheCanvasRenderMode;

        /// <summary>
        /// Null means the render mode has not been read yet. It is filled on the first eventCamera
        /// get while cacheCanvasRenderMode is on and is never refreshed, so later render mode
        /// changes are not seen.
        /// </summary>
        private RenderMode? cachedCanvasRenderMode = null;

		protected TSGraphicRaycaster()
		{}

		private Canvas canvas
		{
			get
			{
				if (m_Canvas != null)
					return m_Canvas;

				m_Canvas = GetComponent<Canvas>();
				return m_Canvas;
			}
		}

		/// <summary>
		/// Overlay canvases report their own sortingOrder. Other render modes use the base value.
		/// </summary>
		public override int sortOrderPriority
		{
			get
			{
                if (canvas.renderMode == RenderMode.ScreenSpaceOverlay)
                    return canvas.sortingOrder;
                return base.sortOrderPriority;
			}
		}

		public override int renderOrderPriority
		{
			get
			{
                if (canvas.renderMode == RenderMode.ScreenSpaceOverlay)
                    return canvas.renderOrder;
                return base.renderOrderPriority;
			}
		}

		/// <summary>
		/// Perform the raycast onto Graphic objects.
		/// </summary>
		/// <param name="eventData">Current event data</param>
		/// <param name="resultAppendList">List of hit objects to append new results to.</param>
		public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
		{
			if (canvas == null)
				return;

			Vector2 pointerPosition;
			// With no camera, the pointer is scaled by the screen size. For example, (960, 540) on
			// a 1920×1080 screen becomes (0.5, 0.5). Anything outside 0–1 adds no results.
			if (eventCamera == null)
				pointerPosition = new Vector2(eventData.position.x / Screen.width, eventData.position.y / Screen.height);
			else
				pointerPosition = eventCamera.ScreenToViewportPoint(eventData.position);

			if (pointerPosition.x < 0f || pointerPosition.x > 1f || pointerPosition.y < 0f || pointerPosition.y > 1f)
				return;

			// MaxValue means no blocker was found, so every graphic passes the distance check in
			// ProcessRaycastedObject.
			float hitDistance = float.MaxValue;

			Ray ray = new Ray();

			if (eventCamera != null)
				ray = eventCamera.ScreenPointToRay(eventData.position);

			if (canvas.renderMode != RenderMode.ScreenSpaceOverlay && blockingObjects != BlockingObjects.None)
			{
				// The range 100 is used only when there is no camera. Otherwise the range is the
				// camera's far clip plane minus its near clip plane.
				float distanceToClipPlane = 100.0f;

				if (eventCamera != null)
					distanceToClipPlane = eventCamera.farClipPlane - eventCamera.nearClipPlane;

				if (blockingObjects == BlockingObjects.ThreeD || blockingObjects == BlockingObjects.All)
				{
					RaycastHit hit;
					if (Physics.Raycast(ray, out hit, distanceToClipPlane, m_BlockingMask))
					{
						hitDistance = hit.distance;
					}
				}

				if (blockingObjects == BlockingObjects.TwoD || blockingObjects == BlockingObjects.All)
				{
					RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, distanceToClipPlane, m_BlockingMask);

					if (hit.collider != null)
					{
						// fraction is the part of the cast length covered before the hit, so 0.25
						// over a range of 100 gives 25. Under All, a 2D hit replaces any 3D
						// distance found first.
						hitDistance = hit.fraction * distanceToClipPlane;
					}
				}
			}

			// This per-instance list is emptied before each call, so the static Raycast only
			// appends this pointer's hits.
			m_RaycastedResults.Clear();
			Raycast(canvas, eventCamera, eventData.position, m_RaycastedResults);

			for (var index = 0; index < m_RaycastedResults.Count; index++)
			{
				var go = m_RaycastedResults[index].go;
				var depth = m_RaycastedResults[index].depth;

				ProcessRaycastedObject(eventData, resultAppendList, ref ray, hitDistance, index, go, depth);
			}
		}

		private void ProcessRaycastedObject(PointerEventData eventData, List<RaycastResult> resultAppendList, ref Ray ray, float hitDistance, int index, GameObject go, int depth)
		{
			bool appendGraphic = true;

			if (ignoreReversedGraphics)
			{
				if (eventCamera == null)
				{
					// If we dont have a camera we know that we should always be facing forward
					var dir = go.transform.rotation * Vector3.forward;
					// The test needs a strictly positive dot product, so a graphic turned exactly
					// side-on, with a dot of 0, is dropped along with the ones that face away.
					appendGraphic = Vector3.Dot(Vector3.forward, dir) > 0;
				}
				else
				{
					// If we have a camera compare the direction against the cameras forward.
					var cameraForward = eventCamera.transform.rotation * Vector3.forward;
					var dir = go.transform.rotation * Vector3.forward;
					appendGraphic = Vector3.Dot(cameraForward, dir) > 0;
				}
			}

			if (appendGraphic)
			{
				float distance = 0;

				if (eventCamera == null || canvas.renderMode == RenderMode.ScreenSpaceOverlay)
					distance = 0;
				else
				{
					var trans = go.transform;
					var transForward = trans.forward;

					// This is the ray–plane intersection with the graphic's plane. A plane 10
					// units ahead with a ray along its forward gives 10 / 1 = 10.
					distance = Vector3.Dot(transForward, trans.position - ray.origin) / Vector3.Dot(transForward, ray.direction);

					// Check to see if the go is behind the camera.
					if (distance < 0)
						return;
				}

				// A graphic at the blocker's distance or beyond it counts as hidden behind the
				// blocker.
				if (distance >= hitDistance)
					return;

				// index is taken from the current length of the shared list, so it is the result's
				// position among the hits of all raycasters.
				var castResult = new RaycastResult
				{
					gameObject = go,
					module = this,
					distance = distance,
					screenPosition = eventData.position,
					index = resultAppendList.Count,
					depth = depth,
					sortingLayer = canvas.sortingLayerID,
					sortingOrder = canvas.sortingOrder
				};
				resultAppendList.Add(castResult);
			}
		}

		/// <summary>
		/// See BaseRaycaster.
		/// </summary>
		public override Camera eventCamera
		{
			get
			{
                // With caching on, null is returned only for overlay when neither
                // directEventCamera nor worldCamera is set. Without caching, overlay always gives
                // null, and so does camera mode without a worldCamera. Otherwise the fallback
                // order is directEventCamera, then worldCamera, then Camera.main.
                if (cacheCanvasRenderMode)
                {
                    if (cachedCanvasRenderMode == null)
                        cachedCanvasRenderMode = canvas.renderMode;

                    if (cachedCanvasRenderMode == RenderMode.ScreenSpaceOverlay && directEventCamera == null && canvas.worldCamera == null)
                        return null;
                }
                else if (canvas.renderMode == RenderMode.ScreenSpaceOverlay || (canvas.renderMode == RenderMode.ScreenSpaceCamera && canvas.worldCamera == null))
					return null;

				return directEventCamera != null
				? directEventCamera
				: (canvas.worldCamera != null
				? canvas.worldCamera
				: Camera.main);
			}
		}

		/// <summary>
		/// Perform a raycast into the screen and collect all graphics underneath it.
		/// </summary>
        private static void Raycast(Canvas canvas, Camera eventCamera, Vector2 pointerPosition, List<RaycastedObject> results)
		{
			// Now that we have a list of sprites, we need to raycast into the scene using these.
			IList<Graphic> foundGraphics = GraphicRegistry.GetGraphicsForCanvas(canvas);

            // A graphic is kept only if it is a raycast target, has been given a depth, has a rect
            // that contains the point, and passes its own Raycast test.
            int totalCount = foundGraphics.Count;
            for (int i = 0; i < totalCount; ++i)
			{
				Graphic graphic = foundGraphics[i];

				// -1 means it hasn't been processed by the canvas, which means it isn't actually drawn
				if (!graphic.raycastTarget || graphic.depth == -1 || !RectTransformUtility.RectangleContainsScreenPoint(graphic.rectTransform, pointerPosition, eventCamera) || !graphic.Raycast(pointerPosition, eventCamera))
					continue;

                s_SortedRaycastedObjects.Add(new RaycastedObject(graphic.gameObject, graphic.depth));
			}

			// Custom raycastables go through the same depth, rect and Raycast tests, but they have
			// no raycastTarget flag to check.
			IList<FENRIREX.CustomRaycast.Raycastable> activeRaycasts = FENRIREX.CustomRaycast.RaycastableRegistry.GetRaycastablesForCanvas(canvas);

            totalCount = activeRaycasts.Count;
            for(int i = 0; i < totalCount; ++i)
            {
                FENRIREX.CustomRaycast.Raycastable activeRaycast = activeRaycasts[i];

                if (activeRaycast.depth == -1 || !RectTransformUtility.RectangleContainsScreenPoint(activeRaycast.rectTransform, pointerPosition, eventCamera) || !activeRaycast.Raycast(pointerPosition, eventCamera))
                    continue;

                s_SortedRaycastedObjects.Add(new RaycastedObject(activeRaycast.gameObject, activeRaycast.depth));
            }        

			// The comparison sorts by descending depth, so depths 3, 7 and 5 come out as 7, 5, 3.
			// List.Sort is not stable, so entries with equal depth may swap places.
			s_SortedRaycastedObjects.Sort(delegate(RaycastedObject g1, RaycastedObject g2) { return g2.depth.CompareTo(g1.depth); });

            totalCount = s_SortedRaycastedObjects.Count;
            for(int i = 0; i < totalCount; ++i)
            {
                results.Add(s_SortedRaycastedObjects[i]);
            }

			s_SortedRaycastedObjects.Clear();
		}
	}
}
