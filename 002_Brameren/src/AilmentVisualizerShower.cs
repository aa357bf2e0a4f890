/*
 * Listens on static events to create, update, show, hide and remove one ailment container per
 * board object, and each frame moves every container to its board object's screen position on the
 * canvas. Any code can raise these events through the static Trigger methods. The dictionary maps
 * container to board object, so lookups by board object scan the values. Create, update and remove
 * ignore ailments whose category is not set to show an indicator. The scene camera comes from
 * MapCameraManager on enable and is replaced whenever that manager reports a new main camera.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// Spawns every visual ailment marker and moves them to the correct screen space position
public class AilmentVisualizerShower : MonoBehaviour
{
	public delegate void AilmentEvent(BaseVisualBoardObject boardObject, BaseAilment ailment, int duration);
	public delegate void AilmentVisualizerEvent(BaseVisualBoardObject boardObject);
	public delegate void RemoveAilmentEvent(BaseVisualBoardObject boardObject, BaseAilment ailment);
	public delegate void RemoveAilmentVisualizerEvent(BaseVisualBoardObject boardObject);

	// Inspector fields
	[SerializeField] private AilmentVisualizerContainer ailmentVisualizerPrefab;
	[SerializeField] private Canvas canvas;
	[SerializeField] private Vector2 offSet;


	// Internal data
	private Camera sceneCamera;
	/// <summary>
	/// Keyed by container, with the board object as the value. OnCreateAilment checks ContainsValue
	/// first, so each board object gets only one container.
	/// </summary>
	private Dictionary<AilmentVisualizerContainer, BaseVisualBoardObject> ailmentVisualizers;


	// Events
	public static AilmentVisualizerEvent onShowAilmentVisualizer;
	public static AilmentVisualizerEvent onHideAilmentVisualizer;
	public static AilmentEvent onUpdateAilment;
	public static AilmentEvent onCreateAilment;
	public static RemoveAilmentEvent onRemoveAilment;
	public static RemoveAilmentVisualizerEvent onRemoveAilmentVisualizer;

	// Lifecycle
	private void Awake()
	{
		ailmentVisualizers = new Dictionary<AilmentVisualizerContainer, BaseVisualBoardObject>();
	}

	private void OnEnable()
	{
		onCreateAilment += OnCreateAilment;
		onUpdateAilment += OnUpdateAilment;
		onRemoveAilment += OnRemoveAilment;
		onHideAilmentVisualizer += OnHideAilmentVisualizer;
		onShowAilmentVisualizer += OnShowAilmentVisualizer;
		onRemoveAilmentVisualizer += OnRemoveAilmentVisualizer;
		// The camera may still be null at this point, and Update treats that as not loaded yet.
		sceneCamera = MapCameraManager.Instance.GetMainCamera();
		MapCameraManager.Instance.onMainCameraChanged += OnMainCameraChanged;
	}

	private void OnDisable()
	{
		onCreateAilment -= OnCreateAilment;
		onUpdateAilment -= OnUpdateAilment;
		onRemoveAilment -= OnRemoveAilment;
		onHideAilmentVisualizer -= OnHideAilmentVisualizer;
		onShowAilmentVisualizer -= OnShowAilmentVisualizer;
		onRemoveAilmentVisualizer -= OnRemoveAilmentVisualizer;
		MapCameraManager.Instance.onMainCameraChanged -= OnMainCameraChanged;
	}

	public bool IsShowingAilment(BaseVisualBoardObject boardObject) {
		// This is a linear scan over the values; BountyShower uses it to add its extra offset when
		// a board object has ailments shown.
		return ailmentVisualizers.ContainsValue(boardObject);
	}


	// Event callbacks
	private void OnMainCameraChanged(Camera camera)
	{
		sceneCamera = camera;
	}

	private void OnCreateAilment(BaseVisualBoardObject boardObject, BaseAilment  ailment, int duration)
	{
		// Categories without an indicator never get a container entry, and update and remove skip
		// them through the same check.
		if (DataManager.AilmentCategoryModel.ShouldShowIndicator(ailment.ailmentCategory) == false)
		{
			return;
		}

		AilmentVisualizerContainer ailmentVisualizerContainer;

		if (ailmentVisualizers.ContainsValue(boardObject) == false)
		{
			// Spawn new visualizer and register
			ailmentVisualizerContainer = Instantiate(ailmentVisualizerPrefab, transform);
			ailmentVisualizers.Add(ailmentVisualizerContainer, boardObject);

			// Position it
			Vector3 worldPos = boardObject.transform.position;
			RectTransform canvasRectTransform = (RectTransform) canvas.transform;

			// With no camera yet, the container keeps its prefab position until Update places it
			// once a camera exists.
			if (sceneCamera != null)
			{
				// Viewport coordinates run from 0 to 1 starting at the bottom left. Multiplying by
				// the canvas size and subtracting half gives an offset from the canvas center. For
				// example, a 1920x1080 canvas and viewport (0.75, 0.5) give (480, 0) before offSet
				// is added.
				Vector2 viewportPosition = sceneCamera.WorldToViewportPoint(worldPos);
				Vector2 proportionalPosition = new Vector2(
					(viewportPosition.x * canvasRectTransform.sizeDelta.x) - canvasRectTransform.sizeDelta.x * 0.5f,
					(viewportPosition.y * canvasRectTransform.sizeDelta.y) - canvasRectTransform.sizeDelta.y  * 0.5f);

				((RectTransform) ailmentVisualizerContainer.transform).anchoredPosition = proportionalPosition + offSet ;
			}
		}
		else
		{
			// If it does exist already, it must have been hidden; just show again
			ailmentVisualizerContainer = ailmentVisualizers.FirstOrDefault(x => x.Value == boardObject).Key;
		}

		// Both branches reach this call, so the ailment is added to the board object's container
		// whether it was just spawned or already existed.
		ailmentVisualizerContainer.OnCreateAilment(ailment, duration);
	}

	private void OnUpdateAilment(BaseVisualBoardObject boardObject, BaseAilment ailment, int duration)
	{
		if (DataManager.AilmentCategoryModel.ShouldShowIndicator(ailment.ailmentCategory) == false)
		{
			return;
		}

		// FirstOrDefault returns a default pair when nothing matches, and its Key is null, so the
		// check below covers board objects that have no container.
		AilmentVisualizerContainer visualizerContainer = ailmentVisualizers.FirstOrDefault(x => x.Value == boardObject).Key;

		if (visualizerContainer == null)
		{
			return;
		}

		visualizerContainer.OnUpdateAilment(ailment, duration);
	}

	private void OnRemoveAilment(BaseVisualBoardObject boardObject, BaseAilment ailment)
	{
		if (DataManager.AilmentCategoryModel.ShouldShowIndicator(ailment.ailmentCategory) == false)
		{
			return;
		}

		AilmentVisualizerContainer visualizerContainer = ailmentVisualizers.FirstOrDefault(x => x.Value == boardObject).Key;

		if (visualizerContainer == null)
		{
			return;
		}

		visualizerContainer.OnRemoveAilment(ailment);
	}

	private void OnRemoveAilmentVisualizer(BaseVisualBoardObject boardObject)
	{
		AilmentVisualizerContainer visualizerContainer = ailmentVisualizers.FirstOrDefault(x => x.Value == boardObject).Key;

		if (visualizerContainer == null)
		{
			return;
		}

		ailmentVisualizers.Remove(visualizerContainer);
		// Destroying the container also destroys the ailment visualizers instantiated under it.
		Destroy(visualizerContainer.gameObject);
	}

	private void OnShowAilmentVisualizer(BaseVisualBoardObject boardObject)
	{
		AilmentVisualizerContainer visualizerContainer = ailmentVisualizers.FirstOrDefault(x => x.Value == boardObject).Key;

		if (visualizerContainer == null)
		{
			return;
		}

		visualizerContainer.gameObject.SetActive(true);
	}

	private void OnHideAilmentVisualizer(BaseVisualBoardObject boardObject)
	{
		AilmentVisualizerContainer visualizerContainer = ailmentVisualizers.FirstOrDefault(x => x.Value == boardObject).Key;

		if (visualizerContainer == null)
		{
			return;
		}

		// Hiding only deactivates the container and keeps its entry and ailments, so showing it
		// again restores the same state.
		visualizerContainer.gameObject.SetActive(false);
	}

	private void Update()
	{
		if (sceneCamera == null)
		{
			// Not yet fully loaded, don't draw ailments
			return;
		}

		// Position them
		List<AilmentVisualizerContainer> cleanUpList = null;

		foreach (KeyValuePair<AilmentVisualizerContainer, BaseVisualBoardObject> pair in ailmentVisualizers)
		{
			AilmentVisualizerContainer key = pair.Key;
			BaseVisualBoardObject value = pair.Value;

			// A destroyed board object compares equal to null under Unity's object equality, which
			// is how dead entries are detected here.
			if (value == null)
			{
				// Can happen if the board objects stop existing or the AV object is removed from the list
				// Clean up automatically
				if (cleanUpList == null)
				{
					cleanUpList = new List<AilmentVisualizerContainer>();
				}

				cleanUpList.Add(key);

				// The break ends the scan at the first dead entry. At most one container is
				// removed per frame, and the entries after it in enumeration order are not
				// repositioned that frame.
				break;
			}

			Vector3 worldPos = value.transform.position;
			RectTransform canvasRectTransform = (RectTransform) canvas.transform;
			Vector2 viewportPosition = sceneCamera.WorldToViewportPoint(worldPos);

			// Use proportion of viewportposition to match same position as viewportposition
			Vector2 proportionalPosition = new Vector2(
				(viewportPosition.x * canvasRectTransform.sizeDelta.x) - canvasRectTransform.sizeDelta.x * 0.5f,
				(viewportPosition.y * canvasRectTransform.sizeDelta.y) - canvasRectTransform.sizeDelta.y  * 0.5f);

			((RectTransform) key.transform).anchoredPosition = proportionalPosition + offSet ;
		}

		// Clean up
		if (cleanUpList != null)
		{
			// Removal waits until after the foreach, because changing the dictionary during
			// enumeration would invalidate the enumerator.
			foreach (AilmentVisualizerContainer container in cleanUpList)
			{
				ailmentVisualizers.Remove(container);
				Destroy(container.gameObject);
			}
		}
	}

	/// <summary>
	/// Each Trigger method checks for subscribers first, so raising an event while no shower is
	/// enabled does nothing.
	/// </summary>
	public static void TriggerOnShowAilmentVisualizer(BaseVisualBoardObject boardObject)
	{
		if (onShowAilmentVisualizer != null)
		{
			onShowAilmentVisualizer(boardObject);
		}
	}

	public static void TriggerOnHideAilmentVisualizer(BaseVisualBoardObject boardObject)
	{
		if (onHideAilmentVisualizer != null)
		{
			onHideAilmentVisualizer(boardObject);
		}
	}

	public static void TriggerOnUpdateAilment(BaseVisualBoardObject boardObject, BaseAilment ailment, int duration)
	{
		if (onUpdateAilment != null)
		{
			onUpdateAilment(boardObject, ailment, duration);
		}
	}

	public static void TriggerOnCreateAilment(BaseVisualBoardObject boardObject, BaseAilment ailment, int duration)
	{
		if (onCreateAilment != null)
		{
			onCreateAilment(boardObject, ailment, duration);
		}
	}

	public static void TriggerOnRemoveAilment(BaseVisualBoardObject boardObject, BaseAilment ailment)
	{
		if (onRemoveAilment != null)
		{
			onRemoveAilment(boardObject, ailment);
		}
	}

	public static void TriggerOnRemoveAilmentVisualizer(BaseVisualBoardObject boardObject)
	{
		if (onRemoveAilmentVisualizer != null)
		{
			onRemoveAilmentVisualizer(boardObject);
		}
	}
}
