/*
 * Traces the outlines of a set of hex tiles and turns each outline into a closed strip mesh.
 * CreateBorders picks start tiles with no left neighbour in the set and walks each outline edge by
 * edge into LinePosition entries. CreateBorder places a vertex pair at every corner using the two
 * TileCornerOffset instances. It then instantiates the prefab under the map visualizer with a
 * tinted material copy. The working lists are fields that each call clears and refills.
 */
using System.Collections.Generic;
using UnityEngine;

public class BorderCreator : SingleSceneSingleton<BorderCreator>
{
    [SerializeField]
    private Border borderPrefab;

    /// <summary>
    /// Tiles that can still start an outline; the walk removes those it passes so each outline is
    /// traced once.
    /// </summary>
    private List<Tile> keyTiles = new List<Tile>();
    private List<LinePosition> linePositions = new List<LinePosition>(8);
    private List<Vector3> vertices = new List<Vector3>();
    private List<Vector2> textureCoordinates = new List<Vector2>();
    private List<int> indices = new List<int>();
    private TileCornerOffset tileCornerOffsetInner = new TileCornerOffset();
    private TileCornerOffset tileCornerOffsetOuter = new TileCornerOffset();

    protected override void Awake()
    {
        SetInstance(this);
    }

    /// <summary>
    /// Returns one Border per outline, an empty list for no tiles, and one six-sided border for a
    /// single tile.
    /// </summary>
    public List<Border> CreateBorders(MapVisualizer mapVisualizer, MapData mapData, List<Tile> tiles, BorderDetails borderDetails, Color color, bool adjustPivot = false)
    {
        List<Border> results = new List<Border>();
        Tile tileToCheck;

        keyTiles.Clear();
        // A tile with no left neighbour in the set has its left side on an outline, so it can
        // start a walk.
        foreach (Tile tile in tiles)
        {
            if (!TryGetDirectionIfInList(tile, TileDirection.Left, tiles, out tileToCheck))
            {
                keyTiles.Add(tile);
            }
        }

        while (keyTiles.Count > 0)
        {
            linePositions.Clear();

            // A lone tile skips the walk, lists its six sides in order around the tile and returns
            // at once.
            if (tiles.Count == 1)
            {
                Tile tile = tiles[0];
                linePositions.Add(new LinePosition(tile, TileDirection.Left));
                linePositions.Add(new LinePosition(tile, TileDirection.UpLeft));
                linePositions.Add(new LinePosition(tile, TileDirection.UpRight));
                linePositions.Add(new LinePosition(tile, TileDirection.Right));
                linePositions.Add(new LinePosition(tile, TileDirection.DownRight));
                linePositions.Add(new LinePosition(tile, TileDirection.DownLeft));
                results.Add(CreateBorder(mapVisualizer, mapData, linePositions, borderDetails, color, adjustPivot));
                return results;
            }

            Tile currentTile = keyTiles[0];
            keyTiles.RemoveAt(0);

            Tile startTile = currentTile;
            // The walk records the start tile's open left side first and tests UpLeft next. It
            // stops when it is back on the start tile about to test Left.
            TileDirection walkDirection = TileDirection.UpLeft;
            linePositions.Add(new LinePosition(currentTile, TileDirection.Left));
            while (currentTile != startTile || walkDirection != TileDirection.Left)
            {
                // An in-set neighbour continues the outline: step onto it and turn left twice. An
                // open side is a boundary edge: record it and turn right to the next side of the
                // same tile.
                if (TryGetDirectionIfInList(currentTile, walkDirection, tiles, out tileToCheck))
                {
                    currentTile = tileToCheck;
                    walkDirection = walkDirection.RotateLeft().RotateLeft();
                }
                else
                {
                    linePositions.Add(new LinePosition(currentTile, walkDirection));
                    walkDirection = walkDirection.RotateRight();
                }

                // Reaching a key tile about to test its Left side means this walk already covers
                // its outline, so it is dropped to avoid a duplicate border.
                if (keyTiles.Contains(currentTile) && walkDirection == TileDirection.Left)
                {
                    keyTiles.Remove(currentTile);
                }
            }
            results.Add(CreateBorder(mapVisualizer, mapData, linePositions, borderDetails, color, adjustPivot));
        }
        return results;
    }

    private Border CreateBorder(MapVisualizer mapVisualizer, MapData mapData, List<LinePosition> linePositions, BorderDetails borderDetails, Color color, bool adjustPivot)
    {
        // Rounds the repeats up to a whole number and spreads them evenly so the texture meets
        // itself at the seam. For example, 6 edges at 0.3 per line give ceil(1.8) = 2 repeats, an
        // increment of 1/3 per edge.
        int textureRepeats = Mathf.CeilToInt(linePositions.Count * borderDetails.textureRepeatPerLine);
        float textureValueIncrement = (float)textureRepeats / linePositions.Count;

        // Treats half of xOffset as the centre-to-side distance and multiplies by 2/√3 for
        // centre-to-corner; xOffset 1 gives about 0.577.
        float tileCircumradius = (mapVisualizer.xOffset / 2f) * 2f / Mathf.Sqrt(3f);
        float innerLineDistance = borderDetails.innerLineDistance;
        Vector3 localScale = mapVisualizer.transform.localScale;
        // Inner offsets push corners out from a tile's centre by innerLineDistance and by
        // innerLineDistance plus thickness. Outer offsets pull corners in by the same amounts from
        // the centre of the outside tile across the edge. Both are multiplied by the visualizer's
        // x and y scale.
        tileCornerOffsetInner.ApplyOffsets(tileCircumradius + innerLineDistance * localScale.x, tileCircumradius + (innerLineDistance + borderDetails.thickness) * localScale.y);
        tileCornerOffsetOuter.ApplyOffsets(tileCircumradius - (innerLineDistance + borderDetails.thickness) * localScale.x, tileCircumradius - innerLineDistance * localScale.y);

        vertices.Clear();
        textureCoordinates.Clear();
        indices.Clear();

        for (int i = 0; i < linePositions.Count; i++)
        {
            float textureValue = i * textureValueIncrement;
            LinePosition currentLinePosition = linePositions[i];
            LinePosition nextLinePosition;
            if (i < linePositions.Count - 1)
            {
                nextLinePosition = linePositions[i + 1];
            }
            else
            {
                nextLinePosition = linePositions[0];
            }

            // Consecutive edges on the same tile meet at an outward corner, so the pair is
            // measured from that tile's centre.
            if (currentLinePosition.tile == nextLinePosition.tile)
            {
                OffsetVectors offsetVectors = tileCornerOffsetInner.GetOffsetVectors(currentLinePosition.tileDirection);
                Vector3 tileOrigin = mapVisualizer.GetVisualTile(currentLinePosition.tile).transform.localPosition;
                Vector3 innerPoint = tileOrigin + offsetVectors.innerOffset;
                Vector3 outerPoint = tileOrigin + offsetVectors.outerOffset;
                vertices.Add(innerPoint);
                vertices.Add(outerPoint);
                textureCoordinates.Add(new Vector2(textureValue, 1f));
                textureCoordinates.Add(new Vector2(textureValue, 0f));
            }
            else
            {
                // The walk changed tile between these edges, so the corner is measured from the
                // tile across the current edge. Flip then RotateLeft picks that tile's corner. The
                // pair is written outer first with its UVs reversed.
                currentLinePosition.tile.TryGetTileFromDirection(currentLinePosition.tileDirection, out Tile tile, true);
                TileDirection tileDirection = currentLinePosition.tileDirection.Flip().RotateLeft();
                OffsetVectors offsetVectors = tileCornerOffsetOuter.GetOffsetVectors(tileDirection);
                Vector3 tileOrigin = mapVisualizer.GetVisualTile(tile).transform.localPosition;
                Vector3 innerPoint = tileOrigin + offsetVectors.innerOffset;
                Vector3 outerPoint = tileOrigin + offsetVectors.outerOffset;
                vertices.Add(outerPoint);
                vertices.Add(innerPoint);
                textureCoordinates.Add(new Vector2(textureValue, 0f));
                textureCoordinates.Add(new Vector2(textureValue, 1f));
            }

            // Two triangles join pair i to pair i + 1. For the last edge, indices 2n and 2n + 1
            // reach the copied first pair; with 6 edges the last quad uses vertices 10 to 13.
            indices.Add(i * 2 + 3);
            indices.Add(i * 2 + 1);
            indices.Add(i * 2);
            indices.Add(i * 2);
            indices.Add(i * 2 + 2);
            indices.Add(i * 2 + 3);
        }

        // The first pair is copied rather than reused so the closing vertices can carry U equal to
        // the total repeats instead of 0.
        vertices.Add(vertices[0]);
        vertices.Add(vertices[1]);

        Vector3 meshCenterPivot = new Vector3();
        if (adjustPivot)
        {
            // Starts at index 2 so the duplicated first pair counts once. Every vertex is then
            // shifted, and the border is placed at this average, so world positions are unchanged.
            for (int i = vertices.Count - 1; i >= 2; --i)
            {
                meshCenterPivot += vertices[i];
            }
            meshCenterPivot /= vertices.Count - 2;
            for (int i = vertices.Count - 1; i >= 0; --i)
            {
                vertices[i] -= meshCenterPivot;
            }
        }

        textureCoordinates.Add(new Vector2(textureValueIncrement * linePositions.Count, 0f));
        textureCoordinates.Add(new Vector2(textureValueIncrement * linePositions.Count, 1f));

        Border border = Instantiate(borderPrefab);
        Mesh mesh = border.MeshFilter.mesh;
        mesh.SetVertices(vertices);
        mesh.SetIndices(indices.ToArray(), MeshTopology.Triangles, 0);
        mesh.SetUVs(0, textureCoordinates);

        // A copy of the line material keeps this border's tint apart from other borders.
        Material material = new Material(borderDetails.lineMaterial);
        material.SetColor(ObverenHash.SHADER_TINTCOLOR, color);
        border.MeshRenderer.material = material;

        // Parenting with no world offset, unit scale and no rotation lets the mesh use coordinates
        // taken from the tiles' local positions.
        border.transform.SetParent(mapVisualizer.transform, false);
        border.transform.localScale = Vector3.one;
        border.transform.localRotation = Quaternion.identity;
        border.transform.localPosition = meshCenterPivot;
        // Moves the border by lineHeight along the parent's local back axis, off the tile surface.
        Vector3 forward = border.transform.TransformDirection(Vector3.back);
        border.transform.position += forward * borderDetails.lineHeight;
        mesh.RecalculateNormals();

        return border;
    }

    /// <summary>
    /// True only when the neighbour exists and is in the list, which is a linear search. On false,
    /// resultTile may still hold an outside tile, which callers ignore.
    /// </summary>
    private bool TryGetDirectionIfInList(Tile tile, TileDirection tileDirection, List<Tile> tiles, out Tile resultTile)
    {
        if (!tile.TryGetTileFromDirection(tileDirection, out resultTile, false))
        {
            return false;
        }

        if (!tiles.Contains(resultTile))
        {
            return false;
        }
        return true;
    }
}

/// <summary>
/// One boundary edge: a tile in the set and the side of it that lies on the outline.
/// </summary>
public class LinePosition
{
    public Tile tile;
    public TileDirection tileDirection;

    public LinePosition(Tile tile, TileDirection tileDirection)
    {
        this.tile = tile;
        this.tileDirection = tileDirection;
    }
}

public class TileCornerOffset
{
    public OffsetVectors upLeftOffsets;
    public OffsetVectors downLeftOffsets;
    public OffsetVectors downRightOffsets;

    private Vector2 innerSideOffset;
    private Vector2 outerSideOffset;
    private Vector2 innerCornerOffset;
    private Vector2 outerCornerOffset;

    public TileCornerOffset()
    {

    }

    public TileCornerOffset(float outerSideDistance, float innerSideDistance)
    {
        Vector2 axisScale = new Vector2(1f, -1f);
        innerCornerOffset.Scale(axisScale);
        outerCornerOffset.Scale(axisScale);
        downRightOffsets = new OffsetVectors(innerCornerOffset, outerCornerOffset);

        axisScale = new Vector2(-1f, 1f);
        innerCornerOffset.Scale(axisScale);
        outerCornerOffset.Scale(axisScale);
        downLeftOffsets = new OffsetVectors(innerCornerOffset, outerCornerOffset);

        axisScale = new Vector2(1f, -1f);
        innerCornerOffset.Scale(axisScale);
        outerCornerOffset.Scale(axisScale);
        upLeftOffsets = new OffsetVectors(innerCornerOffset, outerCornerOffset);
    }

    /// <summary>
    /// For each distance d, stores the top corner (0, d) and the upper-right corner (√3/2·d, d/2).
    /// For example, d = 1 gives (0, 1) and about (0.866, 0.5).
    /// </summary>
    public void ApplyOffsets(float outerSideDistance, float innerSideDistance)
    {
        innerSideOffset = new Vector2(0f, innerSideDistance);
        outerSideOffset = new Vector2(0f, outerSideDistance);
        float innerCornerX = Mathf.Sqrt(3f) / 2f * innerSideDistance;
        innerCornerOffset = new Vector2(innerCornerX, innerSideDistance / 2f);
        float outerCornerX = Mathf.Sqrt(3f) / 2f * outerSideDistance;
        outerCornerOffset = new Vector2(outerCornerX, outerSideDistance / 2f);
    }

    /// <summary>
    /// Returns the corner each side shares with the next side in the order Left, UpLeft, UpRight,
    /// Right, DownRight, DownLeft, at both radii. For example, UpLeft gives the top corner.
    /// </summary>
    public OffsetVectors GetOffsetVectors(TileDirection tileDirection)
    {
        switch (tileDirection)
        {
            case TileDirection.Left:
                return new OffsetVectors(new Vector2(-innerCornerOffset.x, innerCornerOffset.y), new Vector2(-outerCornerOffset.x, outerCornerOffset.y));
            case TileDirection.Right:
                return new OffsetVectors(new Vector2(innerCornerOffset.x, -innerCornerOffset.y), new Vector2(outerCornerOffset.x, -outerCornerOffset.y));
            case TileDirection.UpLeft:
                return new OffsetVectors(innerSideOffset, outerSideOffset);
            case TileDirection.UpRight:
                return new OffsetVectors(innerCornerOffset, outerCornerOffset);
            case TileDirection.DownLeft:
                return new OffsetVectors(new Vector2(-innerCornerOffset.x, -innerCornerOffset.y), new Vector2(-outerCornerOffset.x, -outerCornerOffset.y));
            case TileDirection.DownRight:
                return new OffsetVectors(-innerSideOffset, -outerSideOffset);
            default:
                throw new System.IndexOutOfRangeException("If this error is ever thrown, punch the person who thinks there are more than 6 sides to a hexagon in the face.");
        }
    }
}

public struct OffsetVectors
{
    public Vector3 innerOffset;
    public Vector3 outerOffset;

    /// <summary>
    /// The Vector2 offsets are stored as Vector3 with z = 0.
    /// </summary>
    public OffsetVectors(Vector2 innerOffset, Vector2 outerOffset)
    {
        this.innerOffset = innerOffset;
        this.outerOffset = outerOffset;
    }
}
