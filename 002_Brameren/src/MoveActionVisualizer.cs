/*
 * Previews a planned move path on the board. SetVisualsSub rebuilds the whole preview from the
 * tile list. Pooled segments join consecutive tiles, pooled hinge discs sit on every tile but the
 * last, and a non-pooled head follows the mouse. A half-opaque copy of the player stands on the
 * last tile, which also takes the player highlight. LateUpdate then keeps the last segment and the
 * head stretched toward the mouse while the left button is held; add, remove and show calls all
 * rebuild from the full tiles list.
 */
using System.Collections.Generic;
using UnityEngine;

public class MoveActionVisualizer : ExtraVisualEffects
{
	public Transform hingePrefab;
	public Transform segmentPrefab;
	public float trailSize;
	public float trailHeight;
	public float headHingeHeight;
	public GameObject pathHead;
	public Material pathHinge;
	public Material pathSegment;
	public GameObject directionPointer;
	/// <summary>
	/// Parent of every piece of one preview; destroyed and recreated on each rebuild.
	/// </summary>
	private GameObject pathParent;
	public List<Transform> hinges;
	public List<Transform> segments;
	public BaseVisualBoardObject visualPlayerObjectCopy;
	/// <summary>
	/// Last segment and head of the current preview, moved each frame by LateUpdate while setMouse
	/// is true.
	/// </summary>
	private Transform dynamicHeadPart;
	private Transform dynamicSegmentPart;
	/// <summary>
	/// Set when a preview of two or more tiles is built; cleared on button release or when the path
	/// shrinks to one tile.
	/// </summary>
	private bool setMouse;

	protected override void Awake()
	{
		base.Awake();
		hinges = new List<Transform>();
		segments = new List<Transform>();
		// These pool keys must match those used by GetInstance and UnInstantiate below.
		PoolManager.AttemptCreatePool<Transform>("MOVEACTION_HINGE", hingePrefab);
		PoolManager.AttemptCreatePool<Transform>("MOVEACTION_SEGMENT", segmentPrefab);
	}

	protected override void AddVisualSub(MapData mapData, Tile tile)
	{
		SetVisualsSub(mapData, tiles);
	}

	protected override void HideVisualsSub(MapData mapData)
	{
		CleanupObjects(mapData);
		if (pathParent != null)
		{
			Destroy(pathParent);
		}
	}

	protected override void RemoveVisualSub(MapData mapData, Tile tile)
	{
		SetVisualsSub(mapData, tiles);
	}

	private void CleanupObjects(MapData mapData)
	{
		foreach (Transform hinge in hinges)
		{
			PoolManager.UnInstantiate<Transform>("MOVEACTION_HINGE", hinge);
		}
		foreach (Transform segment in segments)
		{
			PoolManager.UnInstantiate<Transform>("MOVEACTION_SEGMENT", segment);
		}
		// Puts the highlight back on the player's real tile. The lists are cleared afterwards so
		// no piece is returned twice.
		mapVisualizer.OverridePlayerHighlight(mapData, playerObject, playerObject.currentPosition.GetValue());
		if (visualPlayerObjectCopy != null)
		{
			Destroy(visualPlayerObjectCopy.gameObject);
		}
		visualPlayerObjectCopy = null;
		segments.Clear();
		hinges.Clear();
	}

	private void LateUpdate()
	{
		if (dynamicHeadPart == null)
		{
			return;
		}
		if (dynamicSegmentPart == null)
		{
			return;
		}
		if (!setMouse)
		{
			return;
		}
		Vector3 endPoint;
		// On release the head snaps to the last tile and setMouse turns off, so this frame is the
		// final update.
		if (!Input.GetMouseButton(0))
		{
			setMouse = false;
			endPoint = VisualTile.GetVisualTile(tiles[tiles.Count - 1]).transform.position;
		}
		else
		{
			// While the button is held, the end follows the mouse only over a tile of the path;
			// otherwise it stays on the last tile.
			if (mapVisualizer.previousMouseOverTile == null || !tiles.Contains(mapVisualizer.previousMouseOverTile.tile))
			{
				endPoint = VisualTile.GetVisualTile(tiles[tiles.Count - 1]).transform.position;
			}
			else
			{
				endPoint = mapVisualizer.GetMouseWorldPositionOnField();
			}
		}
		VisualTile previousVisualTile = VisualTile.GetVisualTile(tiles[tiles.Count - 2]);
		Vector3 newVector = endPoint - previousVisualTile.transform.position;
		float distance = Mathf.Sqrt(newVector.x * newVector.x + newVector.z * newVector.z + newVector.y * newVector.y);
		// Clamps the end to 1.3 × xOffset from the second-to-last tile; with xOffset 1 and the
		// mouse 2 units away, the end lands 1.3 units out in the same direction.
		if (distance > mapVisualizer.xOffset * 1.3f)
		{
			distance = mapVisualizer.xOffset * 1.3f;
			Vector3 normal = newVector.normalized;
			endPoint = previousVisualTile.transform.position + normal * distance;
		}
		// Placed as in SetVisualsSub: centred between the ends, LookAt plus -90° about y so local
		// x runs along the vector, x scaled to its length, then turned by the map's rotation.
		Vector3 pos = (previousVisualTile.transform.position + endPoint) / 2f;
		dynamicSegmentPart.position = pos;
		dynamicSegmentPart.LookAt(newVector + dynamicSegmentPart.transform.position);
		dynamicSegmentPart.Rotate(0f, -90f, 0f);
		dynamicSegmentPart.localScale = new Vector3(distance, trailSize, trailSize);
		dynamicSegmentPart.Rotate(mapVisualizer.transform.rotation.eulerAngles);
		dynamicHeadPart.position = endPoint;
		dynamicHeadPart.LookAt(dynamicHeadPart.transform.position + newVector);
		dynamicHeadPart.Rotate(0f, -90f, 0f);
		dynamicHeadPart.Rotate(mapVisualizer.transform.rotation.eulerAngles);
		Vector3 globalVector = dynamicHeadPart.TransformDirection(Vector3.back);
		dynamicHeadPart.position += globalVector * headHingeHeight;
	}

	protected override void SetVisualsSub(MapData mapData, List<Tile> tiles)
	{
		CleanupObjects(mapData);
		if (pathParent != null)
		{
			Destroy(pathParent);
		}
		// One tile or fewer is no path, so only the highlight is restored.
		if (tiles.Count <= 1)
		{
			mapVisualizer.OverridePlayerHighlight(mapData, playerObject, playerObject.currentPosition.GetValue());
			setMouse = false;
			return;
		}
		Vector3 endPoint = mapVisualizer.GetMouseWorldPositionOnField();
		pathParent = new GameObject();
		List<VisualTile> visualTiles = mapVisualizer.GetVisualTiles(tiles);
		// Example: four tiles give three segments and hinges on tiles 0–2; the third segment is
		// the head one and ends at the mouse, not at tile 3.
		for (int i = 0; i < visualTiles.Count - 1; i++)
		{
			bool isHead = visualTiles.Count - 2 == i;
			VisualTile tile1 = visualTiles[i];
			VisualTile tile2 = visualTiles[i + 1];
			Vector3 newVector;
			Vector3 pos;
			if (!isHead)
			{
				newVector = tile2.transform.position - tile1.transform.position;
				pos = (tile1.transform.position + tile2.transform.position) / 2f;
			}
			else
			{
				newVector = endPoint - tile1.transform.position;
				pos = (tile1.transform.position + endPoint) / 2f;
			}
			float distance = Mathf.Sqrt(newVector.x * newVector.x + newVector.z * newVector.z + newVector.y * newVector.y);
			Transform segment = PoolManager.GetInstance<Transform>("MOVEACTION_SEGMENT");
			segments.Add(segment);
			MeshRenderer meshrenderer = segment.GetComponent<MeshRenderer>();
			meshrenderer.material = pathSegment;
			segment.transform.position = pos;
			segment.transform.LookAt(newVector + segment.transform.position);
			segment.transform.Rotate(0f, -90f, 0f);
			segment.transform.localScale = new Vector3(distance, trailSize, trailSize);
			segment.name = "Segment";
			segment.transform.Rotate(mapVisualizer.transform.rotation.eulerAngles);
			segment.transform.SetParent(pathParent.transform);
			Vector3 globalVector = segment.transform.TransformDirection(Vector3.back);
			segment.transform.position += globalVector * trailHeight;
			Transform hinge = PoolManager.GetInstance<Transform>("MOVEACTION_HINGE");
			hinges.Add(hinge);
			meshrenderer = hinge.GetComponent<MeshRenderer>();
			meshrenderer.material = pathHinge;
			pos = tile1.transform.position;
			// Hinges are flat discs: near-zero thickness, tipped 90° on x, then offset along local
			// down by headHingeHeight.
			hinge.transform.localScale = new Vector3(trailSize, 0.001f, trailSize);
			hinge.transform.localRotation = Quaternion.Euler(new Vector3(90f, 0f, 0f));
			hinge.transform.position = pos;
			hinge.name = "Hinge";
			hinge.transform.Rotate(mapVisualizer.transform.rotation.eulerAngles);
			globalVector = hinge.transform.TransformDirection(Vector3.down);
			hinge.transform.position += globalVector * headHingeHeight;
			hinge.transform.SetParent(pathParent.transform);
			if (!isHead)
			{
				continue;
			}
			// Unlike segments and hinges, the head is instantiated rather than pooled, and it is
			// destroyed along with pathParent.
			Transform head = Instantiate(pathHead).transform;
			head.transform.position = endPoint;
			head.transform.LookAt(head.transform.position + newVector);
			head.transform.localScale *= trailSize;
			head.transform.Rotate(0f, -90f, 0f);
			head.name = "Head";
			head.transform.Rotate(mapVisualizer.transform.rotation.eulerAngles);
			globalVector = head.transform.TransformDirection(Vector3.back);
			head.transform.position += globalVector * headHingeHeight;
			head.transform.SetParent(pathParent.transform);
			dynamicHeadPart = head;
			dynamicSegmentPart = segment;
		}
		Tile moveToPosition = tiles[tiles.Count - 2];
		Tile standOnTile = tiles[tiles.Count - 1];
		VisualTile visualTile = VisualTile.GetVisualTile(moveToPosition);
		VisualTile visualTile2 = VisualTile.GetVisualTile(standOnTile);
		// CleanupObjects has just nulled the copy, so a fresh one is built on every rebuild.
		if (visualPlayerObjectCopy == null)
		{
			BaseVisualBoardObject visualPlayerGameObject = mapVisualizer.GetVisualBoardObject(playerObject);
			visualPlayerObjectCopy = Instantiate(visualPlayerGameObject, visualTile2.transform);
			visualPlayerObjectCopy.SetRenderOpacity(0.5f);
			visualPlayerObjectCopy.usedOutsideGame = true;
			// The copy looks one step past the last tile along the final step, with y held so it
			// only yaws; (0,0,0)→(1,0,0) faces (2,y,0).
			Vector3 playerDifference = visualTile2.transform.position - visualTile.transform.position;
			Vector3 targetPosition = visualTile2.transform.position + playerDifference;
			targetPosition.y = visualPlayerObjectCopy.transform.position.y;
			visualPlayerObjectCopy.transform.LookAt(targetPosition);
			foreach (VisualObjectEffectPlayer effectPlayer in visualPlayerObjectCopy.effectPlayers)
			{
				effectPlayer.PlayAnimation(AnimationEventType.Move);
			}
			VisualHelperObject helperObject = visualPlayerObjectCopy.GetComponentInChildren<VisualHelperObject>();
			if (helperObject != null)
			{
				helperObject.SetRenderOpacity(0.5f);
				foreach (VisualObjectEffectPlayer effectPlayer2 in helperObject.effectPlayers)
				{
					effectPlayer2.PlayAnimation(AnimationEventType.Move);
				}
				MountedAnimator mountedAnimator = visualPlayerObjectCopy.GetComponentInChildren<MountedAnimator>();
				mountedAnimator.Mount(helperObject.transform);
			}
		}
		mapVisualizer.OverridePlayerHighlight(mapData, playerObject, standOnTile);
		setMouse = true;
	}

	protected override void ShowVisualsSub(MapData mapData)
	{
		SetVisualsSub(mapData, tiles);
	}
}
