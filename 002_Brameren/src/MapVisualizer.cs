using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LinqExtensions;

/// <summary>
/// Builds the hex tile board, turns mouse input into tile enter, exit, down, up and drag events,
/// and owns the highlight objects.
/// </summary>
public class MapVisualizer : MonoBehaviour
{
    /// <summary>
    /// This is sqrt(3)/2, the row-to-column spacing ratio of a hex grid; a 1.0 wide tile gives rows
    /// 0.866 apart.
    /// </summary>
    private const float C_HEX_RATIO = 0.86602540378443864676372317075294f;
    [SerializeField]
    private string sceneName;
    [SerializeField]
    private VisualTile tilePrefab;
    [SerializeField]
    private GameObject mousePositionRaycastablePrefab;
    [SerializeField]
    public Transform tileParent;
    [SerializeField]
    private Transform targetCenterPoint;
    [SerializeField]
    private Camera sceneCamera;

    [SerializeField]
    private BorderDetails playerIndicatorBorderDetails;
    [SerializeField]
    private BorderFaderEffectSettings firstKillBorderSettings;

    [HideInInspector]
    public float xOffset;
    [HideInInspector]
    public float yOffset;

    public VisualObjectLoader visualObjectLoader;
    private List<VisualTile> visualTiles = new List<VisualTile>();
    public VisualTile previousMouseOverTile { get; private set; }
    private List<GameObject> highlightNonResetableObjects = new List<GameObject>();
    private List<GameObject> highlightResetableObjects = new List<GameObject>();

    private GameObject mouseRaycastable;

    private VisualSuddenDeath visualSuddenDeath;

    private bool previousMouseDown = false;

    private RaycastHit hit;
    private int tileLayerMask;
    private int mouseLayerMask;
    private bool dragging;
    private bool pressedOnButton;

    private Dictionary<PlayerObject, List<Border>> playerBorders = new Dictionary<PlayerObject, List<Border>>();
    private GameObject playerIndicatorInstance;

    /* Returns the centerpoint of the scene */
    public Vector3 GetMapCenterPoint()
    {
        return this.targetCenterPoint.position;
    }

	/// <summary>
	/// Runs as a coroutine so the tile sizes can be read from settings after DataManager is ready;
	/// no tile handling happens before that.
	/// </summary>
	private IEnumerator Start()
	{
		yield return DataManager.WaitForReady();

		this.dragging = false;

		this.visualObjectLoader = new VisualObjectLoader(this.sceneName);

		var tileSpacing = 0f;
		DataManager.SettingsModel.TryGetValue(SettingsIdentifier.TileSpacing, out tileSpacing);
		// Tile width plus the configured spacing; if TILE_SPACING is missing, tileSpacing is 0 and
		// tiles touch.
		this.xOffset = this.tilePrefab.SpriteRenderer.bounds.size.x + tileSpacing;
		this.yOffset = C_HEX_RATIO * this.xOffset;

		this.previousMouseOverTile = null;
		this.tileLayerMask = 1 << ObverenHash.LAYER_TILES;
		this.mouseLayerMask = 1 << ObverenHash.LAYER_MOUSE;
		this.previousMouseDown = false;

		this.sceneCamera = MapCameraManager.Instance.GetMainCamera();
		MapCameraManager.Instance.onMainCameraChanged += OnMainCameraChanged;
	}

	private void OnMainCameraChanged(Camera camera)
	{
		this.sceneCamera = camera;
	}

	void Update()
	{
		UpdateTileHandling();
	}

	private void UpdateTileHandling()
	{
		if (this.sceneCamera == null)
			return;

		// Without the GUI manager there is no way to tell whether the click landed on UI, so all
		// tile input is skipped.
		if (!SingleSceneSingleton<IngameGUIManager>.Exists)
			return;

		var mouseDown = Input.GetMouseButton(0);

		VisualTile mouseOverTile = null;
		// When pressing down on the button we don't want to use it on the tile under the button.
		if (Input.GetMouseButtonDown(0) && SingleSceneSingleton<IngameGUIManager>.Instance.IsMouseHoveringUI())
		{
			pressedOnButton = true;
			mouseOverTile = null;
		}
		else if (pressedOnButton)
		{
			mouseOverTile = null;
		}
		else
		{
			/* We take the position that we want to raycast, and this is the screenpoint*/
			var mousePosition = UnityEngine.Input.mousePosition;

			/* Skip invalid mouse positions */
			if (mousePosition.x < 100000 && mousePosition.y < 100000)
			{
				/* We create a ray against the scene camera that goes to an infintiy direction*/
				var ray = this.sceneCamera.ScreenPointToRay(mousePosition);

				// If the ray hits nothing, mouseOverTile stays null and the tile under the cursor
				// is exited below.
				if (Physics.Raycast(ray, out this.hit, 1000f, this.tileLayerMask))
				{
					var tileCollider = this.hit.collider.GetComponent<VisualTileCollider>();
					if (tileCollider != null)
					{
						mouseOverTile = tileCollider.Owner;
					}
					else
					{
						mouseOverTile = null;
					}
				}
			}
		}

		/* So if the previous and the current are not the same */
		if (mouseOverTile != this.previousMouseOverTile)
		{
			/* We to exit the cell, because its not there anymore */
			if (this.previousMouseOverTile != null)
			{
				this.previousMouseOverTile.MouseExit();
			}

			/* We want to enter a new one, but we assumed that it can be null */
			if (mouseOverTile != null)
			{
				mouseOverTile.MouseEnter();
			}

			/* Start dragging when the mouse is held down over a tile */
			if (mouseOverTile != null && mouseDown && !this.dragging)
			{
				VisualTile.TriggerOnDragStarted();

				this.dragging = true;
			}
		}

		/* If mouse is down or if it is released in the same cell */
		if (mouseDown != this.previousMouseDown && mouseOverTile != null)
		{
			/* Mouse is definitely not down */
			if (!mouseDown)
			{
				mouseOverTile.MouseUp();
			}
			else
			{
				mouseOverTile.MouseDown();
			}
		}

		/* Conditions for left mousebutton released */
		if (!mouseDown)
		{
			pressedOnButton = false;

			if (this.dragging)
			{
				VisualTile.TriggerOnDragStopped();
				this.dragging = false;
			}
		}

		// Both values are saved every frame; the next frame detects changes by comparing against
		// them.
		this.previousMouseDown = mouseDown;
		this.previousMouseOverTile = mouseOverTile;
	}


	/* Returns the list of all visual tiles for the given tiles */
	public List<VisualTile> GetVisualTiles(List<Tile> tiles)
    {
        var visuals = new List<VisualTile>();
        foreach (var tile in tiles)
        {
            visuals.Add(this.GetVisualTile(tile));
        }
        return visuals;
    }

    /* Returns the visualtile by comparing the tile with the existing one */
    public VisualTile GetVisualTile(Tile tile)
    {
        var tileCount = this.visualTiles.Count;
        for (var i = 0; i < tileCount; i++)
        {
            if (this.visualTiles[i].tile == tile)
            {
                return this.visualTiles[i];
            }
        }

        return null;
    }
    /// <summary>
    /// Tiles must exist before the bundles load and board objects are placed, because board objects
    /// are snapped onto visual tiles.
    /// </summary>
    public IEnumerator VisualizeMap(MapData mapData, bool updateProgressBar)
    {
        /* Clear the previous map */
        this.ClearMap();

        /* We make new Visual Objects, spawnable objects and from the mapData, "those land tiles" */
        this.GenerateMapTiles(mapData);
        yield return null;

        /* Loads the visual object bundles */
        yield return this.visualObjectLoader.LoadVisualObjectBundles( updateProgressBar );
        yield return null;

        /* We then do the same thing as with GenerateMapTiles with the mapdata */
        this.GenerateMapBoardObjects(mapData);
    }

    public BaseVisualBoardObject VisualizeBoardObject(BoardObject boardObject, Tile tile, bool playInstantiate = false)
    {
        /* If tile is null it is possible that we do not have the actual map indexed yet, so it is best to do it before loading board objects */
        if (tile == null)
        {
            Debug.LogError("Unable to visualize boardobject, tile is null!");
            return null;
        }

        /* Create the visual instance for the board object's visual identifier */
        var visualInstance = this.visualObjectLoader.CreateBoardObjectInstance(boardObject, boardObject.visualIdentifier);

        if (visualInstance == null)
            return null;

        /* Get visual tile by giving the actual Tile */
        var visualTile = VisualTile.GetVisualTile(tile);

        /* The visual tile will inform the BoardObject about the Visual */
        visualInstance.CurrentVisualTile = visualTile;

        /* Update the BoardObject and Parent it with the correct tile */
        VisualTile.SnapToTile(visualInstance, tile, true);

        if (playInstantiate)
        {
            // The board object is cast to int to build the Instantiate effect event.
            boardObject.PlayAnimation(EffectsEvent.Instantiate((int)boardObject, false));
        }

        return visualInstance;
    }

    public string GetVisualIdentifier(BoardObject boardObject)
    {
        return this.visualObjectLoader.CreateVisualIdentifierForBoardObject(boardObject);
    }

    public VisualSuddenDeath VisualizeSuddenDeath(BaseSuddenDeath suddenDeath)
    {
        this.visualSuddenDeath = this.visualObjectLoader.CreateVisualSuddenDeath(suddenDeath);
        if (this.visualSuddenDeath != null)
            this.visualSuddenDeath.transform.SetParent(this.transform);
        return this.visualSuddenDeath;
    }

    public BaseVisualBoardObject GetVisualBoardObject(BoardObject boardObject)
    {
        return this.visualObjectLoader.GetBoardObjectInstance(boardObject);
    }

    /* For loop to add all gameobjects to the visualTiles with an offset to make it like a hexagon/honeycomb structure */
    private void GenerateMapTiles(MapData mapData)
    {
        var min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
        var max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
        foreach (var tilePair in mapData.ghostTiles)
        {
            var location = tilePair.Key;
            var x = location.x * this.xOffset;
            var y = location.y * this.yOffset;
            // Odd rows shift by half a tile to make the honeycomb: with xOffset 1, tile (2,1) sits
            // at x = 2.5, y = 0.866.
            if (location.y % 2 != 0)
            {
                x += this.xOffset / 2f;
            }

            // The tile's world position is read back right after placement, so the bounds include
            // the parent's current transform.
            var visualTile = Instantiate(this.tilePrefab, this.tileParent);
            visualTile.transform.localPosition = new Vector3(x, y);
            visualTile.tile = tilePair.Value;

            var visualTilePos = visualTile.transform.position;
            min.x = min.x <= visualTilePos.x ? min.x : visualTilePos.x;
            min.y = min.y <= visualTilePos.y ? min.y : visualTilePos.y;
            min.z = min.z <= visualTilePos.z ? min.z : visualTilePos.z;
            max.x = max.x >= visualTilePos.x ? max.x : visualTilePos.x;
            max.y = max.y >= visualTilePos.y ? max.y : visualTilePos.y;
            max.z = max.z >= visualTilePos.z ? max.z : visualTilePos.z;
            this.visualTiles.Add(visualTile);
        }

        var mapCenter = (min + max) / 2;
        // Moves the parent so the middle of the board's bounding box sits on targetCenterPoint.
        this.tileParent.position = -mapCenter + this.targetCenterPoint.position;
        // The raycast surface for mouse world positions is a child of tileParent, so it moves with
        // the board.
        this.mouseRaycastable = Instantiate(this.mousePositionRaycastablePrefab, this.tileParent);
        this.mouseRaycastable.transform.localPosition = new Vector3();
    }

    /* Creates the visuals for the board objects of the map */
    private void GenerateMapBoardObjects(MapData mapData)
    {
        /* Board objects are the interactable or whatsoever, all these have a position */
        foreach (var boardObject in mapData.boardObjects)
        {
            var visualInstance = this.visualObjectLoader.CreateBoardObjectInstance(boardObject, boardObject.visualIdentifier);

            if (visualInstance == null)
                continue;

            var tile = boardObject.currentPosition.GetValue();
            VisualTile.SnapToTile(visualInstance, tile, true);
        }

        /* Visualize sudden death at the end */
        if (mapData.suddenDeath != null && SingleSceneSingleton<BoardManager>.Exists && SingleSceneSingleton<BoardManager>.Instance.CurrentTurn > mapData.suddenDeath.startTimer)
        {
            this.VisualizeSuddenDeath(mapData.suddenDeath);

            if (this.visualSuddenDeath != null)
            {
                this.visualSuddenDeath.SyncLoad();
            }
        }
    }

    public void ResetTileColorings()
    {
        foreach (var visualTile in this.visualTiles)
        {
            visualTile.ResetColor();
        }

        this.ClearResetableHighlight();
    }



    public void HighlightAllSpecials()
    {
        this.HighlightNonResetableSpecials();
        this.HighlightResetableSpecials();
    }

    public void HighlightNonResetableSpecials()
    {
        var mapData = BoardManager.Instance.MapData;
        this.HighlightPlayers(mapData);
    }

    public void HighlightResetableSpecials()
    {
        var mapData = BoardManager.Instance.MapData;
        this.HighlightCannonFiringTiles(mapData);
    }

    /* To clean up all Highlights, first resetable and then the other kind of highlight */
    public void ClearAllHighlights()
    {
        this.ClearResetableHighlight();
        this.ClearNonResetableHighlight();
    }

    public void ClearResetableHighlight()
    {
        foreach (var go in this.highlightResetableObjects)
        {
            MonoBehaviour.Destroy(go);
        }

        this.highlightResetableObjects.Clear();
    }

    public void ClearNonResetableHighlight()
    {
        foreach (var go in this.highlightNonResetableObjects)
        {
            MonoBehaviour.Destroy(go);
        }
        this.highlightNonResetableObjects.Clear();

        foreach (var borderList in this.playerBorders.Values)
        {

            foreach (var border in borderList)
            {
                MonoBehaviour.Destroy(border.gameObject);
            }
        }
        this.playerBorders.Clear();
    }

    public void ShowPlayerIndicator(PlayerObject playerObject)
    {
        var visualTile = VisualTile.GetVisualTile(playerObject.currentPosition.GetValue());

        PlayerIndicatorShower.TriggerOnShowPlayerIndicator(visualTile.transform.position, playerObject.playerData.MatchResolveData.wanted);
    }

    public void ClearPlayerIndicator()
    {
        PlayerIndicatorShower.TriggerOnHidePlayerIndicator();
    }

    public void OverridePlayerHighlight(MapData mapData, PlayerObject playerObject, Tile tile)
    {
        List<Border> newBorders;
        if (this.playerBorders.TryGetValue(playerObject, out newBorders))
        {
            foreach (var border in newBorders)
            {
                MonoBehaviour.Destroy(border.gameObject);
            }

            List<Tile> tilesOfPlayer = new List<Tile> { tile };
            newBorders = SingleSceneSingleton<BorderCreator>.Instance.CreateBorders(this, mapData, tilesOfPlayer, this.playerIndicatorBorderDetails, playerObject.playerData.playerColor, true);

            this.playerBorders[playerObject] = newBorders;
        }
        else
        {
            List<Tile> tilesOfPlayer = new List<Tile> { tile };
            newBorders = SingleSceneSingleton<BorderCreator>.Instance.CreateBorders(this, mapData, tilesOfPlayer, this.playerIndicatorBorderDetails, playerObject.playerData.playerColor, true);

            this.playerBorders.Add(playerObject, newBorders);
        }
    }

    /* Adds a border highlight to every player that is visible to the local player */
    private void HighlightPlayers(MapData mapData)
    {
        foreach (var playerObject in mapData.playerObjects)
        {
            if (playerObject.invisibleToUIDs.Contains(SingleSceneSingleton<PlayerProfile>.Instance.UID))
                continue;

            var tilesOfPlayer = new List<Tile> { playerObject.currentPosition.GetValue() };
            var borders = SingleSceneSingleton<BorderCreator>.Instance.CreateBorders(this, mapData, tilesOfPlayer, this.playerIndicatorBorderDetails, playerObject.playerData.playerColor, true);

            // Players with FirstKillAilment get fading borders kept in the non-resetable list and
            // not stored in playerBorders, so OverridePlayerHighlight creates new borders for
            // them.
            if (playerObject.ailments.AnySafe(i => i is FirstKillAilment))
            {
                foreach (var border in borders)
                {
                    this.highlightNonResetableObjects.Add(BorderFaderEffect.InstantiateEffect(border.gameObject, this.firstKillBorderSettings).gameObject);
                }
            }
            else
            {
                // Add throws if the same player is highlighted twice without
                // ClearNonResetableHighlight in between.
                this.playerBorders.Add(playerObject, borders);
            }
        }
    }

    private void HighlightCannonFiringTiles(MapData mapData)
    {
        foreach (var aio in mapData.aiObjects)
        {
            if (aio.aiAction is CannonAI)
            {
                var ai = aio.aiAction as CannonAI;
                if (!ai.fired)
                {
                    var visualTile = VisualTile.GetVisualTile(ai.triggerTile);
                    var go = GameObject.Instantiate(ActionVisualReferencer.CannonTriggerHighlight, visualTile.transform);
                    go.transform.localPosition = new Vector3();
                    this.highlightResetableObjects.Add(go);

                    // Optionally hides the base tile so only the cannon trigger highlight shows;
                    // ResetColor is expected to undo this.
                    if (ActionVisualReferencer.CannonTriggerHighlightHideBaseVisualTile)
                    {
                        visualTile.Hide();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Non-resetable highlights and player borders are kept here; only ClearAllHighlights removes
    /// them.
    /// </summary>
    public void ClearMap()
    {
        /* Clean up the already existing highlight that is reset able */
        this.ClearResetableHighlight();

        /* We destroy all Visual Tiles */
        foreach (var visualtile in this.visualTiles)
        {
            Destroy(visualtile.gameObject);
        }

        /* We clear the existing list to not have anything that is visible and not counted in the list that is actually visited */
        this.visualTiles.Clear();

        /* With the objects we see and the loader we load we destroy that if it exists */
        if (this.visualObjectLoader != null)
        {
            this.visualObjectLoader.DestroyExistingObjects();
        }

        /* If there is a sudden death visual, destroy it */
        if (this.visualSuddenDeath != null)
        {
            Destroy(this.visualSuddenDeath.gameObject);
        }

        this.visualSuddenDeath = null;

        /* The tile parent position now points to origo, again to make sure that loaded map does not inherit the last position */
        this.tileParent.position = new Vector3(0, 0, 0);
    }

    /* Returns the world position of the mouse on the field */
    public Vector3 GetMouseWorldPositionOnField()
    {
        var mousePosition = Input.mousePosition;
        if (mousePosition.x > 100000f || mousePosition.y > 100000f)
            return new Vector3();
        var ray = this.sceneCamera.ScreenPointToRay(mousePosition);
        if (!Physics.Raycast(ray, out this.hit, 1000f, this.mouseLayerMask))
            return new Vector3();

        return this.hit.point;
    }

    public void ResetSimulation()
    {
        this.StopAllCoroutines();
    }

    private void OnDestroy()
    {
        MapCameraManager.Instance.onMainCameraChanged -= OnMainCameraChanged;
        if (this.visualObjectLoader != null)
        {
            this.visualObjectLoader.UnloadAll();
        }
    }
}
