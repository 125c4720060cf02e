/*
 * Maps positions on the XZ plane, passed as Vector2 (x, z), to cells of a gridLengthX by
 * gridLengthZ grid of square cells gridSize wide whose origin sits at (-maxBorderX, -maxBorderZ),
 * all read from GameControl. Cells are numbered row by row as x + gridLengthX * y, and the methods
 * convert between positions, coordinates, indices and cell centres. On top of that it lists
 * neighbouring cells and traces lines either cell by cell against the wall list or with a physics
 * linecast against wall colliders.
 */
using System.Collections.Generic;
using UnityEngine;

public class Grid : MonoBehaviour
{
    /// <summary>
    /// Step, in cells, taken along each axis per trace step.
    /// </summary>
    private static float lineDirStep = 1f;

    public static int GetGridIndex(Vector2 pos)
    {
        // Example: maxBorderX 10 and gridSize 2 put x = -10 in column 0 and x = 3 in column
        // floor(13 / 2) = 6; values past the last column or row are pulled back to it.
        int xIndex = (int)Mathf.Floor((pos.x + GameControl.maxBorderX) / GameControl.gridSize);
        int yIndex = (int)Mathf.Floor((pos.y + GameControl.maxBorderZ) / GameControl.gridSize);

        if (xIndex > GameControl.gridLengthX - 1)
            xIndex = GameControl.gridLengthX - 1;
        if (yIndex > GameControl.gridLengthZ - 1)
            yIndex = GameControl.gridLengthZ - 1;

        return xIndex + GameControl.gridLengthX * yIndex;
    }

    public static Vector2 GetGridCoordinate(Vector2 pos)
    {
        int xIndex = (int)Mathf.Floor((pos.x + GameControl.maxBorderX) / GameControl.gridSize);
        int yIndex = (int)Mathf.Floor((pos.y + GameControl.maxBorderZ) / GameControl.gridSize);

        if (xIndex > GameControl.gridLengthX - 1)
            xIndex = GameControl.gridLengthX - 1;
        if (yIndex > GameControl.gridLengthZ - 1)
            yIndex = GameControl.gridLengthZ - 1;

        return new Vector2(xIndex, yIndex);
    }

    public static Vector2 GetGridCoordinate(int index)
    {
        // Inverse of the row-major numbering: with gridLengthX 10, index 37 gives (7, 3).
        int x = index % GameControl.gridLengthX;
        int y = (int)Mathf.Floor((index - x) / GameControl.gridLengthX);

        return new Vector2(x, y);
    }

    public static int GetGridIndexFromCoordinate(Vector2 coordinate)
    {
        // Clamping to the grid edges makes out-of-range neighbours collapse onto border cells
        // rather than wrap into another row.
        if (coordinate.x < 0)
            coordinate.x = 0;
        if (coordinate.y < 0)
            coordinate.y = 0;
        if (coordinate.x > (GameControl.gridLengthX - 1))
            coordinate.x = (GameControl.gridLengthX - 1);
        if (coordinate.y > (GameControl.gridLengthZ - 1))
            coordinate.y = (GameControl.gridLengthZ - 1);

        return (int)(coordinate.x + GameControl.gridLengthX * (coordinate.y));
    }

    public static Vector2 GetGridCenterPosition(int gridIndex)
    {
        Vector2 coordinate = GetGridCoordinate(gridIndex);

        // Left edge of the cell plus half a cell: with gridSize 2 and maxBorderX 10, column 6
        // centres at 6 * 2 - 10 + 1 = 3.
        float xCoordinate = (coordinate.x * GameControl.gridSize) - GameControl.maxBorderX + GameControl.gridHalfSize;
        float yCoordinate = (coordinate.y * GameControl.gridSize) - GameControl.maxBorderZ + GameControl.gridHalfSize;

        return new Vector2(xCoordinate, yCoordinate);
    }

    public static int[] GetSurroundingGrids(Vector2 pos, int maxRange = 1)
    {
        Vector2 coordinate = GetGridCoordinate(pos);

        List<int> listGridIndex = new List<int>();

        int indexMu;

        for (int x = 0; x <= maxRange; x++)
        {
            for (int y = 0; y <= maxRange; y++)
            {
                // Keeps offsets whose summed size is at most maxRange + 1, skipping (0,0), and
                // mirrors each into all four quadrants, so maxRange 1 yields the eight cells
                // around the start. Near a border clamping can map an offset back onto the start
                // cell or onto a cell already found, so each index is added once only.
                if (x + y != 0 && x + y <= maxRange + 1)
                {
                    indexMu = GetGridIndexFromCoordinate(coordinate - new Vector2(x, y));
                    if (!listGridIndex.Contains(indexMu))
                        listGridIndex.Add(indexMu);

                    indexMu = GetGridIndexFromCoordinate(new Vector2(coordinate.x - x, coordinate.y + y));
                    if (!listGridIndex.Contains(indexMu))
                        listGridIndex.Add(indexMu);

                    indexMu = GetGridIndexFromCoordinate(coordinate + new Vector2(x, y));
                    if (!listGridIndex.Contains(indexMu))
                        listGridIndex.Add(indexMu);

                    indexMu = GetGridIndexFromCoordinate(new Vector2(coordinate.x + x, coordinate.y - y));
                    if (!listGridIndex.Contains(indexMu))
                        listGridIndex.Add(indexMu);
                }
            }
        }

        return listGridIndex.ToArray();
    }

    /// <summary>
    /// Walks one cell per call toward endGrid, stepping diagonally while both axes differ and
    /// straight after: (0,0) to (3,1) visits (1,1), (2,1), (3,1), the end cell included. A wall on
    /// the next cell stops the trace and reports the centre of the current cell; with
    /// ignoreCollision set, only walls marked forceCollision stop it. Recursion depth equals the
    /// larger axis distance.
    /// </summary>
    public static CollisionStat LineTraceToTarget(int startingGrid, int endGrid, bool ignoreCollision = false)
    {
        List<Grid> freeGrids = new List<Grid>();

        Vector2 startPos = GetGridCoordinate(startingGrid);
        Vector2 endPos = GetGridCoordinate(endGrid);
        Vector2 dir = endPos - startPos;

        if (dir.x > 0)
            dir.x = lineDirStep;
        else if (dir.x < 0)
            dir.x = lineDirStep * -1;
        else
            dir.x = 0;

        if (dir.y > 0)
            dir.y = lineDirStep;
        else if (dir.y < 0)
            dir.y = lineDirStep * -1;
        else
            dir.y = 0;

        int currentGrid = GetGridIndexFromCoordinate(startPos + dir);

        Tembok tembok = TembokList.tembokData.tembok.Find(t => t.grid == currentGrid);

        if (tembok != null)
        {
            if ((ignoreCollision && tembok.forceCollision) || !ignoreCollision)
                return new CollisionStat
                {
                    isCollide = true,
                    newpos = GetGridCenterPosition(startingGrid)
                };
        }

        if (startPos + dir != endPos)
            return LineTraceToTarget(GetGridIndexFromCoordinate(startPos + dir), GetGridIndexFromCoordinate(endPos), ignoreCollision);

        return new CollisionStat
        {
            isCollide = false
        };

    }

    /// <summary>
    /// Casts at height 5 between the two XZ points. Only the first collider hit is examined: it
    /// counts as a collision when it carries TembokProperties with bates other than passThrough,
    /// and newpos is then the hit point in XZ; otherwise a default CollisionStat is returned.
    /// </summary>
    public static CollisionStat LineTraceToTarget(Vector2 startingPos, Vector2 endPos)
    {
        Vector3 start = new Vector3(startingPos.x, 5, startingPos.y);
        Vector3 end = new Vector3(endPos.x, 5, endPos.y);


        RaycastHit hitInfo;
        if (Physics.Linecast(start, end, out hitInfo))
        {
            bool isTembok = hitInfo.collider.GetComponent<TembokProperties>();

            if (isTembok && hitInfo.collider.GetComponent<TembokProperties>().bates != TembokBates.passThrough)
                return new CollisionStat
                {
                    isCollide = true,
                    newpos = new Vector2(hitInfo.point.x, hitInfo.point.z)
                };

        }

        return new CollisionStat();
    }
}
