/*
 * Wraps a Gamelogic grid of PuzzleCells and a 3D world map for any point type, turning world
 * positions into grid points and cells and running bulk operations over every cell. It also
 * converts cells to and from JsonCell records for saving and loading levels. Subclasses fix the
 * point type and supply the neighbour rule. The grid and the map are set once in the constructor
 * and shared by every query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Domain;
using Gamelogic;
using Gamelogic.Grids;
using UnityEngine;

namespace Assets.Scripts.Grid
{
    public abstract class GridSetup<TPoint> where TPoint : IGridPoint<TPoint>
    {
		/// <summary>
		/// The object the cells are parented under; GridBuilder assigns it after construction.
		/// </summary>
		public GameObject root;
        protected readonly IGrid<PuzzleCell, TPoint> grid;
		private readonly IMap3D<TPoint> map;

		public abstract List<TPoint> GetNeighbours(TPoint point);

        /// <summary>
        /// The cell scale the grid was built with; GridBuilder overwrites this default with the
        /// value it computed.
        /// </summary>
        public float scale = .5f;

        public GridSetup(IGrid<PuzzleCell, TPoint> grid, IMap3D<TPoint> map)
        {
            this.grid = grid;
			this.map = map;
		}
		
		public IGrid<PuzzleCell, TPoint> Grid { get { return grid; } }
		
		public bool HasAnyHighlight { get { return grid.WhereCell(cell => cell.HighlightOn).Any(); } }
		/// <summary>
		/// First throws InvalidOperationException when no cell is highlighted, so check
		/// HasAnyHighlight first.
		/// </summary>
		public PuzzleCell FirstHighlightedCell { get { return grid[grid.First(point => grid[point].HighlightOn)]; } }

		public List<int> GetPuzzleCellIndexes(JsonLevel level)
		{
			// Returns, in grid enumeration order, the position of each cell's stored jsonCell
			// within level.cells.
			return grid.Select(point => grid[point].jsonCell).Select(cell => level.cells.IndexOf(cell)).ToList();
		}

        public bool Contains(Vector3 worldPosition)
        {
            // The map can yield a point outside the grid; that is why this check exists and
            // callers run it before GetCell.
            var gridPoint = map[worldPosition];
            return grid.Contains(gridPoint);
        }

        public TPoint GetPoint(Vector3 worldPosition)
        {
            return map[worldPosition];
        }

		public PuzzleCell GetCell(Vector3 worldPosition)
		{
			return grid[GetPoint(worldPosition)];
		}

        /// <summary>
        /// The highlighted points are collected into a list before any are switched off; each
        /// setter call also refreshes that cell's presentation.
        /// </summary>
        public void HiglightOff()
        {
            grid.Where(rectPoint => grid[rectPoint].HighlightOn).ToList()
                    .ForEach(rectPoint => grid[rectPoint].HighlightOn = false);
        }
        
        public void ForEachCell(Action<PuzzleCell> action)
        {
            foreach (var point in grid)
            {
                action(grid[point]);
            }
        }

        public PuzzleCell GetCellByFlatIndex(int index)
        {
        	var count = 0;
            // The counter is bumped inside the predicate, so the cell at position index in
            // enumeration order matches; index 0 gives the first cell, and a negative index or one
            // at or past the cell count gives null.
            return grid.Select(rectPoint => grid[rectPoint]).FirstOrDefault(cell => count++ == index);
        }

        /// <summary>
        /// Clears every cell's shape and paints it white; Number, Side and State are left as they
        /// are.
        /// </summary>
        public void Reset()
        {
            grid.Apply(cell =>
                       {
                           cell.Shape = null;
                           cell.PuzzleCellColor = PuzzleCellColor.White;
                       });
        }
        #region serialize

        public List<JsonCell> ToJsonCells()
        {
            return grid.Select(point => ToJsonCell(point)).ToList();
        }
        
        /// <summary>
        /// Colour and side are written as enum names, and number and state are copied directly.
        /// </summary>
        JsonCell ToJsonCell(TPoint point)
        {
            var cell = grid[point];
            return new JsonCell()
            {
                shape = cell.Shape,
                color = cell.PuzzleCellColor.ToString(),
                number = cell.Number,
                side = cell.Side.ToString(),
				state = cell.State
            };
        }

        /// <summary>
        /// Restores only the shape and colour, and keeps tpl as the cell's jsonCell for
        /// GetPuzzleCellIndexes; number, side and state in tpl are not applied. A non-empty shape
        /// also zeroes the cell's Number, and Enum.Parse throws if tpl.color is not a
        /// PuzzleCellColor name.
        /// </summary>
        public void FillWithJsonCell(PuzzleCell cell, JsonCell tpl)
        {
			cell.jsonCell = tpl;
            cell.Shape = tpl.shape;
            cell.PuzzleCellColor = (PuzzleCellColor)Enum.Parse(typeof(PuzzleCellColor), tpl.color);
        }
        #endregion
		
		/// <summary>
		/// Returns a new list in grid order, so changing the list does not change the grid.
		/// </summary>
		public List<PuzzleCell> GetCells()
		{
			return grid.Select(point => grid[point]).ToList();
		}
    }
}
