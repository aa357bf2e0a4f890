using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The view of one board tile. MapVisualizer feeds it the mouse (MouseEnter/Exit/Down/Up): a short
/// press and release on the tile selects it, a press kept for the Tile Held Duration setting holds
/// it until release, and moving onto a tile with the button down drags from the previous tile to
/// it. Board objects standing on the tile share it, spread around its centre by the Tile Sharing
/// Object Distance setting.
/// </summary>
public class VisualTile : MonoBehaviour
{
    public delegate void DragEvent();
    public delegate void TileEvent(VisualTile visualTile);
    public delegate void TileDragEvent(VisualTile fromVisualTile, VisualTile toVisualTile);

    public static event DragEvent onDragStarted;
    public static event DragEvent onDragStopped;

    public event TileEvent onTileSelected;
    public event TileEvent onTileHeld;
    public event TileEvent onTileReleased;
    public event TileDragEvent onTileDragged;

    /// <summary>
    /// The tile a drag last entered (or the pressed tile); null when no button is down on a tile.
    /// </summary>
    private static VisualTile dragFromTile;

    [SerializeField]
    private SpriteRenderer spriteRenderer;

    [HideInInspector]
    public Tile tile;

    public readonly StandingList standingVisualBoardObjects;

    private Color startColor;
    private bool pressed;
    private bool held;
    private float pressTime;

    public VisualTile()
    {
        standingVisualBoardObjects = new StandingList(this);
    }

    public SpriteRenderer SpriteRenderer
    {
        get { return spriteRenderer; }
    }

    private void Awake()
    {
        if (spriteRenderer != null)
        {
            startColor = spriteRenderer.color;
        }
    }

    private void Update()
    {
        if (!pressed || held)
        {
            return;
        }

        float heldDuration;
        if (!DataManager.SettingsModel.TryGetValue(SettingsIdentifier.TileHeldDuration, out heldDuration))
        {
            heldDuration = 0.5f;
        }

        if (Time.time - pressTime >= heldDuration)
        {
            held = true;
            onTileHeld?.Invoke(this);
        }
    }

    /// <summary>
    /// Null outside a match (no board), as for a tile with no view.
    /// </summary>
    public static VisualTile GetVisualTile(Tile tile)
    {
        return SingleSceneSingleton<BoardManager>.Exists ? SingleSceneSingleton<BoardManager>.Instance.GetVisualTile(tile) : null;
    }

    /// <summary>
    /// The world direction from a tile to its neighbour in the given direction (rows go up with the
    /// board's local y, odd rows sit half a tile to the right).
    /// </summary>
    public static Vector3 GetTileDirection(TileDirection tileDirection)
    {
        Vector3 direction;
        switch (tileDirection)
        {
            case TileDirection.Left: direction = new Vector3(-1f, 0f); break;
            case TileDirection.Right: direction = new Vector3(1f, 0f); break;
            case TileDirection.UpLeft: direction = new Vector3(-0.5f, 0.8660254f); break;
            case TileDirection.UpRight: direction = new Vector3(0.5f, 0.8660254f); break;
            case TileDirection.DownLeft: direction = new Vector3(-0.5f, -0.8660254f); break;
            default: direction = new Vector3(0.5f, -0.8660254f); break;
        }
        return SingleSceneSingleton<BoardManager>.Instance.mapVisualizer.tileParent.TransformDirection(direction);
    }

    /// <summary>
    /// Places a board object's visual at its place on the tile (its shared position when it stands
    /// there), optionally parenting it to the tile.
    /// </summary>
    public static void SnapToTile(BaseVisualBoardObject visualBoardObject, Tile tile, bool parentToTile)
    {
        VisualTile visualTile = GetVisualTile(tile);
        if (visualTile == null)
        {
            return;
        }

        if (parentToTile)
        {
            visualBoardObject.transform.SetParent(visualTile.transform, true);
        }

        Vector3 position = visualTile.transform.position;
        if (visualTile.standingVisualBoardObjects.Contains(visualBoardObject))
        {
            Vector3 shared = visualBoardObject.SharedPositionOffset;
            position.x = shared.x;
            position.z = shared.y;
        }
        visualBoardObject.transform.position = position;
    }

    /// <summary>
    /// Places an effect object on the tile, raised by height.
    /// </summary>
    public static void SnapToTile(GameObject gameObject, Tile tile, float height)
    {
        VisualTile visualTile = GetVisualTile(tile);
        if (visualTile == null)
        {
            return;
        }
        gameObject.transform.position = visualTile.transform.position + Vector3.up * height;
    }

    public static void TriggerOnDragStarted()
    {
        onDragStarted?.Invoke();
    }

    public static void TriggerOnDragStopped()
    {
        dragFromTile = null;
        onDragStopped?.Invoke();
    }

    public void Show()
    {
        spriteRenderer.enabled = true;
    }

    public void Hide()
    {
        spriteRenderer.enabled = false;
    }

    /// <summary>
    /// Undoes any colouring and hiding of the tile's sprite.
    /// </summary>
    public void ResetColor()
    {
        spriteRenderer.color = startColor;
        Show();
    }

    public void MouseEnter()
    {
        if (dragFromTile != null && dragFromTile != this && Input.GetMouseButton(0))
        {
            VisualTile fromTile = dragFromTile;
            dragFromTile = this;
            onTileDragged?.Invoke(fromTile, this);
        }
    }

    /// <summary>
    /// Leaving the tile ends a hold and cancels a press, so a drag never selects its first tile.
    /// </summary>
    public void MouseExit()
    {
        if (held)
        {
            held = false;
            onTileReleased?.Invoke(this);
        }
        pressed = false;
    }

    public void MouseDown()
    {
        pressed = true;
        held = false;
        pressTime = Time.time;
        dragFromTile = this;
    }

    public void MouseUp()
    {
        if (held)
        {
            held = false;
            onTileReleased?.Invoke(this);
        }
        else if (pressed)
        {
            onTileSelected?.Invoke(this);
        }
        pressed = false;
        dragFromTile = null;
    }

    /// <summary>
    /// Gives each standing object its place on the tile: the centre for one object, otherwise
    /// evenly around a circle. The objects then move there through their shared position.
    /// </summary>
    private void UpdateStandingPositions()
    {
        float distance;
        if (!DataManager.SettingsModel.TryGetValue(SettingsIdentifier.TileSharingObjectDistance, out distance))
        {
            distance = 0f;
        }

        int count = standingVisualBoardObjects.Count;
        for (int i = 0; i < count; i++)
        {
            Vector3 position = transform.position;
            if (count > 1)
            {
                float angle = 2f * Mathf.PI * i / count;
                position += new Vector3(Mathf.Cos(angle), 0f, Mathf.Sin(angle)) * distance;
            }
            standingVisualBoardObjects[i].SharedPositionOffset = position;
        }
    }

    /// <summary>
    /// The objects standing on a tile; adding or removing one places them all again.
    /// </summary>
    public class StandingList : List<BaseVisualBoardObject>
    {
        private readonly VisualTile owner;

        public StandingList(VisualTile owner)
        {
            this.owner = owner;
        }

        public new void Add(BaseVisualBoardObject visualBoardObject)
        {
            base.Add(visualBoardObject);
            owner.UpdateStandingPositions();
        }

        public new bool Remove(BaseVisualBoardObject visualBoardObject)
        {
            bool removed = base.Remove(visualBoardObject);
            if (removed)
            {
                owner.UpdateStandingPositions();
            }
            return removed;
        }
    }
}
