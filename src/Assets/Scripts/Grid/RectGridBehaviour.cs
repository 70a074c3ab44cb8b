/*
 * A rectangular-grid GridSetup that also implements IGridSetup, so code that holds only the
 * interface can work with a rect grid. Its explicit interface members pass straight through to the
 * base methods. The class adds width, height and iteration over cells with their coordinates. The
 * constructor accepts only a RectGrid, and that is what lets Width and Height cast the base field
 * back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Gamelogic.Grids;

namespace Assets.Scripts.Grid
{
    public class RectGridBehaviour : GridSetup<RectPoint>, IGridSetup
    {
        public RectGridBehaviour(RectGrid<PuzzleCell> grid, IMap3D<RectPoint> map) : base(grid, map)
        {
        }

		/// <summary>
		/// The base field always holds the RectGrid given to the constructor, so this cast
		/// succeeds.
		/// </summary>
		public Int32 Width { get { return ((RectGrid<PuzzleCell>)grid).Width; } }
		public Int32 Height { get { return ((RectGrid<PuzzleCell>)grid).Height; } }

		public int FormSide { get { return 1; } }
		
        /// <summary>
        /// The same grid as the base class exposes.
        /// </summary>
        public IGrid<PuzzleCell, RectPoint> Grid { get { return grid; } }

		public Type ShapeEnumType { get; private set; }

		public Type SideEnumType { get; private set; }
		
        /// <summary>
        /// Passes each cell along with its X and Y grid coordinates; for example, the cell at
        /// RectPoint(2,1) arrives as (cell, 2, 1).
        /// </summary>
        public void ForEachCellXY(Action<PuzzleCell, int, int> action)
        {
            foreach (var point in grid)
            {
                action(grid[point], point.X, point.Y);
            }
        }

        public override List<RectPoint> GetNeighbours(RectPoint point)
        {
            return new List<RectPoint>();
        }

        /// <summary>
        /// The explicit members below only forward to the base GridSetup methods of the same name.
        /// </summary>
        bool IGridSetup.Contains(Vector3 worldPosition)
        {
            return Contains(worldPosition);
        }
        List<int> IGridSetup.GetPuzzleCellIndexes(JsonLevel level)
        {
            return GetPuzzleCellIndexes(level);
        }
        List<JsonCell> IGridSetup.ToJsonCells()
        {
            return ToJsonCells();
        }

        List<PuzzleCell> IGridSetup.GetCells()
        {
            return GetCells();
        }

        PuzzleCell IGridSetup.GetCell(Vector3 worldPosition)
        {
            return GetCell(worldPosition);
        }

        PuzzleCell IGridSetup.GetCellByFlatIndex(int index)
        {
            return GetCellByFlatIndex(index);
        }

        void IGridSetup.ForEachCell(Action<PuzzleCell> action)
        {
            ForEachCell(action);
        }

        void IGridSetup.Reset()
        {
            Reset();
        }

        void IGridSetup.HiglightOff()
        {
            HiglightOff();
        }

        bool IGridSetup.HasAnyHighlight { get { return HasAnyHighlight; } }

        PuzzleCell IGridSetup.FirstHighlightedCell { get { return FirstHighlightedCell; } }
    }
}
