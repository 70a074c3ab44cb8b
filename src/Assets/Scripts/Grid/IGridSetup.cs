/*
 * Contract for a grid of puzzle cells: its size and shape side, highlight queries, and lookup by
 * world position or flat index. It also covers iteration with or without x and y, conversion to
 * JSON cells, and reset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Grid
{
    public interface IGridSetup
    {
        int Width { get; }
        int Height { get; }
        int FormSide { get; }
        bool HasAnyHighlight { get; }
        PuzzleCell FirstHighlightedCell { get; }
        bool Contains(Vector3 worldPosition);
        List<int> GetPuzzleCellIndexes(JsonLevel level);
        List<JsonCell> ToJsonCells();
        List<PuzzleCell> GetCells();
        PuzzleCell GetCell(Vector3 worldPosition);
        PuzzleCell GetCellByFlatIndex(int index);
        void ForEachCell(Action<PuzzleCell> action);
        void ForEachCellXY(Action<PuzzleCell, int, int> action);
        void Reset();
        void HiglightOff();
    }
}
