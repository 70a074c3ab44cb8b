/*
 * Turns pointer input on the puzzle grid into cell painting and checks for a solved board after
 * each release. OnMouseDown records the pressed cell and either spends a pending hint on it or
 * starts a drag. OnMouseMove then paints either a rectangle anchored at the start cell or a path
 * that can be walked back to undo. OnMouseUp clears the cell on a tap, commits the changed cells
 * and runs CheckWinState. The handlers share startCell, the go field that marks an active drag,
 * and two collections of uncommitted cells.
 */
using Assets.MeldeFen.Common.Utils;
using Assets.Scripts.Controllers;
using Assets.Scripts.Domain;
using Assets.Scripts.View;
using Gamelogic;
using Gamelogic.Grids;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Grid = Assets.Scripts.Grid;

namespace Assets.Scripts
{
    public class InGameMouseHandler : AbstractHandler, IMouseHandler
    {
        /// <summary>
        /// Only its entry count is read here: the number of distinct satisfied colors needed to
        /// win, and the basis for opening a hidden region.
        /// </summary>
        public static Dictionary<PuzzleCellColor, int> colorValuesMap = new Dictionary<PuzzleCellColor, int>();
        private Vector3 screenPoint;
        private Transform tr;
        private GameObject go;
        private PuzzleCell startCell;
        private RectPoint startPoint;
        private PuzzleCell onDownCell;
        private Vector3 onDownPosition;

        /// <summary>
        /// Cells painted by the current rectangle drag; it is replaced on each rectangle move,
        /// after the cells that left the rectangle are undone.
        /// </summary>
        HashSet<PuzzleCell> lastChangedSet = new HashSet<PuzzleCell>();
        /// <summary>
        /// Cells painted by a path drag, in the order they were entered, so the newest can be
        /// undone when the pointer steps back.
        /// </summary>
        List<PuzzleCell> lastChangedList = new List<PuzzleCell>();
        private PuzzleCell onMoveCell;
        /// <summary>
        /// Set when a press was spent on a hint; move and release then return early until the next
        /// press resets it.
        /// </summary>
        private bool skipMouseUp;
        private int mStartSwipingColumn;
        private int mStartSwipingRow;
        private int mEndSwipingColumn;
        private int mEndSwipingRow;
        /// <summary>
        /// The cell last handled in the drag, so movement inside one cell repeats no painting or
        /// sound.
        /// </summary>
        private int currentSwipingColumn;
        private int currentSwipingRow;

        public void OnMouseDown(Vector3 worldPosition)
        {
            mStartSwipingColumn = getColumn(worldPosition);
            mStartSwipingRow = getRow(worldPosition);
            currentSwipingColumn = mStartSwipingColumn;
            currentSwipingRow = mStartSwipingRow;

            onDownCell = gridSetup.GetCell(worldPosition);
            startPoint = gridSetup.GetPoint(worldPosition);

            startCell = onDownCell;

            skipMouseUp = false;
            // In hint mode, a press on a number or shape clue returns without starting a drag; any
            // other cell goes to Main.OnHintSelected.
            if (Views.boardViewHandler.IsUsingHint) {
                if (startCell.HasNumber || startCell.HasShape) {
                    return;
                }
                Main.Instance.OnHintSelected(startCell);
                skipMouseUp = true;
                return;
            }
            go = startCell.gameObject;
            tr = go.transform;
            onDownPosition = tr.position;
            screenPoint = Camera.main.WorldToScreenPoint(onDownPosition);

        }

        private int getColumn(Vector3 worldPosition)
        {
            var point = gridSetup.GetPoint(worldPosition);
            return point.X;
        }

        private int getRow(Vector3 worldPosition)
        {
            var point = gridSetup.GetPoint(worldPosition);
            return point.Y;
        }

        public void OnMouseMove()
        {
            if (skipMouseUp) {
                return;
            }
            if (go == null) return;
            var worldPosition = GridBuilderUtils.ScreenToWorld(root, Input.mousePosition);
            var currentColumn = getColumn(worldPosition);
            var currentRow = getRow(worldPosition);
            if (currentColumn == currentSwipingColumn && currentRow == currentSwipingRow) {
                return;
            }
            // Outside the grid the position is still recorded, so coming back into the grid counts
            // as entering a new cell.
            if (!gridSetup.Contains(worldPosition)) {
                currentSwipingColumn = currentColumn;
                currentSwipingRow = currentRow;
                return;
            }
            Singleton<SoundController>.Instance.Play("button_click", 0.85f);
            // A number clue or a FullRect shape clue paints the whole rectangle from startPoint to
            // the pointer; any other start cell paints a path one cell at a time.
            if (startCell.Mode == PuzzleCellMode.ColoredNumber ||
                (startCell.Mode == PuzzleCellMode.ColoredShape && startCell.Shape.Equals("FullRect"))) {
                tryToPaintRange(currentColumn, currentRow);
            } else {
                var currentCell = gridSetup.GetCell(worldPosition);
                currentCell.tryToSetColorOf(startCell);
                // Stepping back undoes the newest cell. From start A through B and C the list is
                // [B, C]; returning to B matches the second-to-last entry and undoes C, then
                // returning to A with [B] undoes B.
                if (lastChangedList.Count == 1 && currentCell.Equals(startCell) ||
                    (lastChangedList.Count > 1 && currentCell.Equals(lastChangedList[lastChangedList.Count - 2]))) {
                    lastChangedList.Last().undo();
                    lastChangedList.RemoveAt(lastChangedList.Count - 1);
                } else {
                    lastChangedList.Add(currentCell);
                }
            }

            currentSwipingColumn = currentColumn;
            currentSwipingRow = currentRow;
        }

        public void OnMouseUp()
        {
            if (skipMouseUp) {
                return;
            }
            var worldPosition = GridBuilderUtils.ScreenToWorld(root, Input.mousePosition);
            mEndSwipingColumn = getColumn(worldPosition);
            mEndSwipingRow = getRow(worldPosition);

            // A press and release on the same cell count as a tap, even after a drag that came
            // back, and the cell is asked to clear itself.
            if (mStartSwipingColumn == mEndSwipingColumn && mStartSwipingRow == mEndSwipingRow && startCell != null) {
                Debug.Log("tryToClear");
                startCell.tryToClear();
            }
            startCell = null;
            go = null;

            // Union stops a cell held in both collections from being committed twice; nothing is
            // committed before release.
            foreach (var cell in lastChangedList.Union(lastChangedSet)) {
                cell.commit();
            }
            lastChangedSet.Clear();
            lastChangedList.Clear();
            CheckWinState();
        }

        public void OnRightMouseDown()
        {
        }

        private void tryToPaintRange(int currentColumn, int currentRow)
        {
            if (startCell == null) {
                return;
            }
            Debug.Log("tryToPaintRange " + currentColumn + ":" + currentRow);
            Debug.Log("start " + startPoint.X + ":" + startPoint.Y);
            var nowChangedSet = new HashSet<PuzzleCell>();

            // The rectangle includes both ends: start (2,1) and pointer (0,3) give x 0..2 and y
            // 1..3, which is nine cells.
            var startX = Mathf.Min(startPoint.X, currentColumn);
            var endX = Mathf.Max(startPoint.X, currentColumn);
            var startY = Mathf.Min(startPoint.Y, currentRow);
            var endY = Mathf.Max(startPoint.Y, currentRow);

            for (var x = startX; x <= endX; x++) {
                for (var y = startY; y <= endY; y++) {
                    var cellPoint = new RectPoint(x, y);
                    var cell = gridSetup.Grid[cellPoint];
                    if (startCell.Mode == PuzzleCellMode.None) {
                        cell.tryToClear();
                        continue;
                    }
                    if (startCell.Mode == PuzzleCellMode.Colored ||
                        startCell.Mode == PuzzleCellMode.ColoredNumber ||
                        startCell.Mode == PuzzleCellMode.ColoredShape) {
                        // The start cell keeps its clue and is never recolored or tracked.
                        if (startCell != cell) {
                            cell.tryToSetColorOf(startCell);
                            nowChangedSet.Add(cell);
                        }
                    }
                }
            }
            //remove cells in previous poll that no longer in range
            lastChangedSet.RemoveWhere(cell => nowChangedSet.Contains(cell));
            // After RemoveWhere the set holds only cells that were in the last rectangle but are
            // not in this one, so only those are undone.
            foreach (var cell in lastChangedSet) {
                cell.undo();
            }
            lastChangedSet.Clear();
            lastChangedSet.AddRange(nowChangedSet);
        }

        public void CheckWinState()
        {
            // A set, so a color satisfied by several clues counts once.
            var gridCheckedColors = new HashSet<PuzzleCellColor>();
            var numberCellChecked = new HashSet<PuzzleCell>();

            var numberCells = grid.WhereCell(cell => cell.HasNumber);
            foreach (var cellPoint in numberCells) {
                var numberIsCorrect = CheckNumber(cellPoint);
                if (numberIsCorrect) {
                    gridCheckedColors.Add(grid[cellPoint].PuzzleCellColor);
                }
            }

            var shapeCells = grid.WhereCell(cell => cell.HasShape);
            foreach (var cellPoint in shapeCells) {
                if (ShapeChecker.Instance.CheckShape(cellPoint)) {
                    gridCheckedColors.Add(grid[cellPoint].PuzzleCellColor);
                }
            }

            // check if there is some hidden region
            var hasHiddenRegion = grid.Any(point => grid[point].State == PuzzleCellState.QuestionMark);
            if (hasHiddenRegion) {
                // make sure that there is enough unchecked colors for the hidden region to be opened
                var revealCell = grid[grid.First(point => grid[point].State == PuzzleCellState.QuestionMark)];
                var revealCellColor = revealCell.PuzzleCellColor;
                // The cell opens when every color is satisfied, or when all but one are and the
                // missing color is its own. For example, with 4 colors it opens once 3 are
                // satisfied and none of them is the hidden cell's color.
                if (gridCheckedColors.Count == colorValuesMap.Count ||
                (gridCheckedColors.Count == colorValuesMap.Count - 1 &&
                !gridCheckedColors.Contains(revealCellColor))) {
                    revealCell.State = PuzzleCellState.Normal;
                }
            }
            Debug.Log(gridCheckedColors.Count + "/" + colorValuesMap.Count);
            var hasWhiteCells = grid.Any(point => grid[point].PuzzleCellColor == PuzzleCellColor.White);
            // Any white cell left blocks a win, however many colors pass.
            if (hasWhiteCells) {
                return;
            }
            if (gridCheckedColors.Count == colorValuesMap.Count) {
                onWin();
            }
        }

        /// <summary>
        /// A number clue is correct when its color covers exactly Number cells and the covered rows
        /// and columns each form an unbroken run. A run check on each axis alone does not rule out
        /// gaps inside the box, so the cells must also fill it.
        /// </summary>
        private bool CheckNumber(RectPoint rectPoint)
        {
            var numberCell = grid[rectPoint];
            var cells = grid.Where(point => grid[point].PuzzleCellColor == numberCell.PuzzleCellColor).ToList();

            var uniqueX = cells.Select(point => point.X).Distinct().OrderBy(i => i).ToList();
            var uniqueY = cells.Select(point => point.Y).Distinct().OrderBy(i => i).ToList();

            // A 6 covering x 1..3 and y 0..1 passes, since 3 × 2 = 6 cells. An L of 3 cells spans
            // 2 × 2 = 4, so it fails even though both runs are unbroken. The cells list always
            // includes the clue cell, so First and Last never see an empty list.
            var numberIsValid = cells.Count == numberCell.Number;
            var hasValidX = (uniqueX.Last() - uniqueX.First() + 1) == uniqueX.Count;
            var hasValidY = (uniqueY.Last() - uniqueY.First() + 1) == uniqueY.Count;
            return numberIsValid && hasValidX && hasValidY && cells.Count == uniqueX.Count * uniqueY.Count;
        }

        private void onWin()
        {
            Debug.Log("WIN!");
            Main.Instance.OnWin();
        }
    }
}
