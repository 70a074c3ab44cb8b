/*
 * Builds rectangular grids of pooled PuzzleCell objects and returns them wrapped as IGridSetup.
 * Cells are spawned from the "Common" pool, reset to a blank state, positioned by a Gamelogic rect
 * map centred in the tk2d camera's native screen rect, and parented under a root.
 * DespawnPuzzleCells returns a root's active children to the same pool, so a grid can be rebuilt
 * on the same root.
 */
using System;
using System.Collections.Generic;
using Gamelogic;
using PathologicalGames;
using UnityEngine;
using Gamelogic.Grids;

/// <summary>
/// Supplies methods to build a rect grid using GamelogicGrid plugin.
/// </summary>
public class GridBuilder
{
    public static PuzzleCell SpawnPuzzleCell()
    {
        var tr = PoolManager.Pools["Common"].Spawn(Singleton<Main>.Instance.cellPrefab.transform);
        var cell = tr.gameObject.GetComponent<PuzzleCell>();
        // Pooled cells can come back with state from an earlier use, so every indicator is reset
        // here; each setter also refreshes the cell's child objects.
        cell.Solved = false;
		cell.State = Assets.Scripts.Domain.PuzzleCellState.Normal;
        cell.HighlightOn = false;
        cell.Number = 0;
        cell.Shape = null;
        cell.Side = Assets.Scripts.Domain.SideEnumType.Right;
        // These markers have no property on the cell, so they are hidden directly.
        cell.transform.FindChild("IsClosed").gameObject.SetActive(false);
        cell.transform.FindChild("IsNew").gameObject.SetActive(false);
        return cell;
    }

    public static Rect ScreenRect
    {
        // The map centres the grid in the tk2d camera's native resolution, not in the actual
        // screen size.
        get { return new Rect(0, 0, tk2dCamera.Instance.nativeResolutionWidth, tk2dCamera.Instance.nativeResolutionHeight); }
    }

    #region despawn
    public static void DespawnPuzzleCells(Transform tr)
    {
        List<Transform> children = new List<Transform>();
        for (int i = 0; i < tr.childCount; i++)
        {
            // Only active children are collected; building the list first keeps the scan
            // unaffected by whatever Despawn does to the hierarchy.
            if (!tr.GetChild(i).gameObject.activeSelf) continue;
            children.Add(tr.GetChild(i));
        }
        children.ForEach(transform => PoolManager.Pools["Common"].Despawn(transform));
    }
    #endregion

    #region rect grid
    public static Assets.Scripts.Grid.IGridSetup CreateRectGrid(GameObject root, int width, int height, float scale = 1f, bool reflectByX = false, Action<int, PuzzleCell> cellAction = null, float cellScale = -1f)
    {
        // The scale argument is always overridden. Grids up to 5 wide use 1, and wider ones shrink
        // so the total width stays five cells' worth; for example, width 8 gives 0.625.
        scale = width <= 5 ? 1f : 5f/width;
        var rectGrid = RectGrid<PuzzleCell>.Rectangle(width, height);

        /* The map is calculated so that the grid is centered on the board. */
        IMap3D<RectPoint> map;
        // The cell size in world units matches PuzzleCell.Dimensions.
        int cellSize = 200;
        // Cell spacing is cellSize times scale, for example 125 world units at width 8; reflectByX
        // flips the map about the X axis before windowing and centring.
        if (reflectByX)
            map = new RectMap(new Vector2(cellSize * scale, cellSize * scale)).ReflectAboutX().WithWindow(ScreenRect).AlignMiddleCenter(rectGrid).To3DXY();
        else
            map = new RectMap(new Vector2(cellSize * scale, cellSize * scale)).WithWindow(ScreenRect).AlignMiddleCenter(rectGrid).To3DXY();

        /** This step initializes the grid with assets.
        * Note: Shapes and sizes are set later.
        */
        int i = 0;
        foreach (RectPoint point in rectGrid)
        {
            var puzzleCell = SpawnPuzzleCell();
            // A positive cellScale sizes cells independently of their spacing; otherwise cells
            // scale with the grid.
            float sc = cellScale <= 0 ? scale : cellScale;
            var worldPosition = map[point];
            // The parent is set before localPosition, so the mapped position is applied relative
            // to root.
            puzzleCell.transform.parent = root.transform;
            puzzleCell.transform.localScale = new Vector3(sc, sc, 1f);
            puzzleCell.transform.localPosition = worldPosition;
            puzzleCell.name = point.ToString();
            // cellAction receives a running index that counts from 0 in grid enumeration order.
            if (cellAction != null)
                cellAction(i, puzzleCell);
            rectGrid[point] = puzzleCell;
            i++;
        }

        // The wrapper records the computed scale, not the value the caller passed.
        return new Assets.Scripts.Grid.RectGridBehaviour(rectGrid, map) { scale = scale, root = root };
    }
    #endregion
}
