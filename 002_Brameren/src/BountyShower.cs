/*
 * Shows a bounty number on a board object when TriggerOnShowBounty is raised, reusing one
 * BountyVisualizer per board object and repositioning all of them every frame. While the ailment
 * shower shows ailments for the same object, the offset grows by additionalOffsetAilment so the
 * two markers sit apart. Entries are dropped once the visualizer or its board object is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

// Visualizes the effect bounty on the given visual board object
public class BountyShower : MonoBehaviour
{
	public delegate void BountyEvent(BaseVisualBoardObject boardObject, int oldBounty, int newBounty);

	// Inspector fields
	[SerializeField] private BountyVisualizer bountyVisualizerPrefab;
	[SerializeField] private Canvas canvas;
	[SerializeField] private Vector2 offSet;
	[SerializeField] private Vector2 additionalOffsetAilment;

	[SerializeField] private AilmentVisualizerShower ailmentShower;


	// Internal data
	private Camera sceneCamera;
	private List<BountyVisualizer> bountyInstances;

	// Events
	public static BountyEvent onShowBounty;

	// Lifecycle
	private void Awake()
	{
		bountyInstances = new List<BountyVisualizer>();
	}

	private void OnEnable()
	{
		onShowBounty += OnShowBounty;
		sceneCamera = MapCameraManager.Instance.GetMainCamera();
		MapCameraManager.Instance.onMainCameraChanged += OnMainCameraChanged;
	}

	private void OnDisable()
	{
		onShowBounty -= OnShowBounty;
		MapCameraManager.Instance.onMainCameraChanged -= OnMainCameraChanged;
	}

	// Event handlers
	private void OnShowBounty(BaseVisualBoardObject boardObject, int oldBounty, int newBounty)
	{
		Vector2 currentOffset = offSet;
		if (ailmentShower.IsShowingAilment(boardObject))
		{
			currentOffset += additionalOffsetAilment;
		}

		// Reusing a matching instance means a repeated bounty change re-initializes the same
		// marker instead of stacking a second one.
		BountyVisualizer instance = bountyInstances.Find(i => i.chasingObject == boardObject);
		if (instance == null)
		{
			instance = Instantiate(bountyVisualizerPrefab, transform);
			bountyInstances.Add(instance);
		}

		// The camera is passed in here, so a later camera change reaches an existing instance only
		// on its next OnShowBounty.
		instance.Initialize(canvas, sceneCamera, boardObject, oldBounty, newBounty);
		instance.SetPosition(currentOffset);
	}

	// Internal behaviour
	private void Update()
	{
		if (sceneCamera == null)
		{
			return;
		}

		// Iterating backwards lets RemoveAt run without skipping the entry that would shift into
		// the freed index.
		for (int i = bountyInstances.Count-1; i >= 0; i--)
		{
			// A visualizer destroyed elsewhere is only dropped from the list; one whose board
			// object is gone is also destroyed here.
			if (bountyInstances[i] == null)
			{
				bountyInstances.RemoveAt(i);
			}
			else if (bountyInstances[i].chasingObject == null)
			{
				Destroy(bountyInstances[i].gameObject);
				bountyInstances.RemoveAt(i);
			}
			else
			{
				Vector2 currentOffset = offSet;
				if (ailmentShower.IsShowingAilment(bountyInstances[i].chasingObject))
				{
					currentOffset += additionalOffsetAilment;
				}

				bountyInstances[i].SetPosition(currentOffset);
			}
		}
	}

	private void OnMainCameraChanged(Camera camera)
	{
		sceneCamera = camera;
	}

	// Triggers
	public static void TriggerOnShowBounty(BaseVisualBoardObject boardObject, int oldBounty, int newBounty)
	{
		if (onShowBounty != null)
		{
			onShowBounty(boardObject, oldBounty, newBounty);
		}
	}
}
