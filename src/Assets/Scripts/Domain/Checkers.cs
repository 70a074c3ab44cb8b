/*
 * Decides whether all cells of one colour on the puzzle grid form a named shape, such as a line,
 * corner, cross or full rectangle, for a given side. CheckersSet maps a shape name and a side to a
 * predicate. Each predicate picks an anchor cell from its list by smallest or largest coordinates,
 * then hands that anchor and a set of step directions to one of the shape tests. A shape test
 * reads the anchor's colour from the grid and walks straight arms of that colour with CalcSize;
 * most tests pass only when the arm lengths plus the anchor equal the number of grid cells with
 * that colour. The list only chooses the anchor: walking and counting read the grid held by the
 * Main singleton at call time, and the class keeps no state of its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gamelogic;
using Gamelogic.Grids;

using UnityEngine;

namespace Assets.Scripts.Domain {
    /// <summary>
    /// Every member is static, so callers reach CheckersSet and the width helper without creating
    /// an instance.
    /// </summary>
    public class Checkers {
        /// <summary>
        /// These relabel library compass points: DOWN is the library's North and UP its South,
        /// while LEFT and RIGHT keep West and East. Every arm walk below uses these names, so read
        /// the directions by them rather than by the compass names.
        /// </summary>
        private static readonly RectPoint DOWN = RectPoint.North;
        private static readonly RectPoint UP = RectPoint.South;
        private static readonly RectPoint LEFT = RectPoint.West;
        private static readonly RectPoint RIGHT = RectPoint.East;

        /// <summary>
        /// One predicate serves all four sides of "Cross" because IsCross always starts from the
        /// cell with the smallest X and walks RIGHT, so the side never changes how the shape is
        /// checked.
        /// </summary>
        private static readonly Func<List<RectPoint>, bool> crossChecker = list =>
                IsCross(list.MinBy(point => point.X));

        /// <summary>
        /// The outer key is the shape name and the inner key is the side, and each lambda uses its
        /// list only to pick the anchor for its shape test. Several sides share identical lambdas:
        /// in Line, BendFree, BendFreeRight and H, Right matches Left and Down matches Up, and
        /// FullRect uses one anchor for every side. For example, CornerFree Right starts at the
        /// smallest-X point and walks RIGHT then DOWN, so an L of three cells across with two more
        /// below gives 2 + 2 + 1 = 5 cells.
        /// </summary>
        public static readonly Dictionary<string, Dictionary<SideEnumType, Func<List<RectPoint>, bool>>> CheckersSet =
            new Dictionary<string, Dictionary<SideEnumType, Func<List<RectPoint>, bool>>> {
                {
                    "CornerFree", new Dictionary<SideEnumType, Func<List<RectPoint>, bool>> {
                        {SideEnumType.Right, list => IsCornerFromPivot(list.MinBy(point => point.X), RIGHT, DOWN)},
                        {SideEnumType.Down, list => IsCornerFromPivot(list.MinBy(point => point.Y), DOWN, LEFT)},
                        {SideEnumType.Left, list => IsCornerFromPivot(list.MaxBy(point => point.X), LEFT, UP)},
                        {SideEnumType.Up, list => IsCornerFromPivot(list.MaxBy(point => point.Y), UP, RIGHT)}
                    }
                },
                {
                    "ThreeFree", new Dictionary<SideEnumType, Func<List<RectPoint>, bool>> {
                        {SideEnumType.Right, list => IsThree(MinY(list), DOWN, LEFT)},
                        {SideEnumType.Down, list => IsThree(list.MinBy(point => point.X), RIGHT, UP)},
                        {SideEnumType.Left, list => IsThree(list.MinBy(point => point.Y), DOWN, RIGHT)},
                        {SideEnumType.Up, list => IsThree(list.MinBy(point => point.X), RIGHT, DOWN)}
                    }
                },
                {
                    "Line", new Dictionary<SideEnumType, Func<List<RectPoint>, bool>> {
                        {SideEnumType.Right, list => IsLine(list.MinBy(point => point.X), DOWN)},
                        {SideEnumType.Down, list => IsLine(list.MinBy(point => point.Y), RIGHT)},
                        {SideEnumType.Left, list => IsLine(list.MinBy(point => point.X), DOWN)},
                        {SideEnumType.Up, list => IsLine(list.MinBy(point => point.Y), RIGHT)}
                    }
                },
                {
                    "BendFree", new Dictionary<SideEnumType, Func<List<RectPoint>, bool>> {
                        {SideEnumType.Right, list => IsBend(list.MinBy(point => point.X), RIGHT, DOWN, RIGHT)},
                        {SideEnumType.Left, list => IsBend(list.MinBy(point => point.X), RIGHT, DOWN, RIGHT)},
                        {SideEnumType.Down, list => IsBend(list.MinBy(point => point.Y), DOWN, LEFT, DOWN)},
                        {SideEnumType.Up, list => IsBend(list.MinBy(point => point.Y), DOWN, LEFT, DOWN)}
                    }
                },

                {
                    "BendFreeRight", new Dictionary<SideEnumType, Func<List<RectPoint>, bool>> {
                        {SideEnumType.Right, list => IsBend(list.MinBy(point => point.X), RIGHT, UP, RIGHT)},
                        {SideEnumType.Left, list => IsBend(list.MinBy(point => point.X), RIGHT, UP, RIGHT)},
                        {SideEnumType.Down, list => IsBend(list.MinBy(point => point.Y), DOWN, RIGHT, DOWN)},
                        {SideEnumType.Up, list => IsBend(list.MinBy(point => point.Y), DOWN, RIGHT, DOWN)}
                    }
                },
                {
                    "Arc", new Dictionary<SideEnumType, Func<List<RectPoint>, bool>> {
                        {
                            SideEnumType.Right, list =>
                                IsArc(list.Where(point => point.X == list.Min(p => p.X)).MaxBy(p => p.Y), UP, RIGHT, DOWN)
                        },
                        {
                            SideEnumType.Down, list =>
                                IsArc(list.Where(point => point.Y == list.Min(p => p.Y)).MinBy(p => p.X), RIGHT, DOWN, LEFT)
                        },
                        {
                            SideEnumType.Left, list =>
                                IsArc(list.Where(point => point.X == list.Min(p => p.X)).MinBy(p => p.Y), DOWN, RIGHT, UP)
                        },
                        {
                            SideEnumType.Up, list =>
                                IsArc(list.Where(point => point.Y == list.Min(p => p.Y)).MaxBy(p => p.X), LEFT, DOWN, RIGHT)
                        }
                    }
                },
                {
                    "Cross", new Dictionary<SideEnumType, Func<List<RectPoint>, bool>> {
                        {SideEnumType.Right, crossChecker},
                        {SideEnumType.Down, crossChecker},
                        {SideEnumType.Left, crossChecker},
                        {SideEnumType.Up, crossChecker}
                    }
                },
                {
                    "H", new Dictionary<SideEnumType, Func<List<RectPoint>, bool>> {
                        {
                            SideEnumType.Right, list =>
                                IsH(MinYFromMaxX(list), DOWN, LEFT, UP, DOWN)
                        },
                        {
                            SideEnumType.Down, list =>
                                IsH(MinXFromMinY(list), RIGHT, DOWN, LEFT, RIGHT)
                        },
                        {
                            SideEnumType.Left, list =>
                                IsH(MinYFromMaxX(list), DOWN, LEFT, UP, DOWN)
                        },
                        {
                            SideEnumType.Up, list =>
                                IsH(MinXFromMinY(list), RIGHT, DOWN, LEFT, RIGHT)
                        }
                    }
                },
                {
                    "A", new Dictionary<SideEnumType, Func<List<RectPoint>, bool>> {
                        {
                            SideEnumType.Right, list =>
                                IsA(MinYFromMaxX(list), DOWN, LEFT, UP, DOWN)
                        },
                        {
                            SideEnumType.Down, list =>
                                IsA(MaxXFromMaxY(list), LEFT, UP, RIGHT, LEFT)
                        },
                        {
                            SideEnumType.Left, list =>
                                IsA(MinXFromMaxY(list), UP, RIGHT, DOWN, UP)
                        },
                        {
                            SideEnumType.Up, list =>
                                IsA(MinXFromMinY(list), RIGHT, DOWN, LEFT, RIGHT)
                        }
                    }
                },
                {
                    "4U", new Dictionary<SideEnumType, Func<List<RectPoint>, bool>> {
                        {
                            SideEnumType.Right, list =>
                                Is4(MinYFromMaxX(list), DOWN, LEFT, UP)
                        },
                        {
                            SideEnumType.Down, list =>
                                Is4(MaxXFromMaxY(list), LEFT, UP, RIGHT)
                        },
                        {
                            SideEnumType.Left, list =>
                                Is4(MinYFromMinX(list), DOWN, RIGHT, DOWN)
                        },
                        {
                            SideEnumType.Up, list =>
                                Is4(MinXFromMinY(list), RIGHT, DOWN, LEFT)
                        }
                    }
                },
                {
                    "4D", new Dictionary<SideEnumType, Func<List<RectPoint>, bool>> {
                        {
                            SideEnumType.Right, list =>
                                Is4(MinYFromMaxX(list), DOWN, LEFT, DOWN)
                        },
                        {
                            SideEnumType.Down, list =>
                                Is4(MaxXFromMaxY(list), LEFT, UP, LEFT)
                        },
                        {
                            SideEnumType.Left, list =>
                                Is4(MinYFromMinX(list), DOWN, RIGHT, UP)
                        },
                        {
                            SideEnumType.Up, list =>
                                Is4(MinXFromMinY(list), RIGHT, DOWN, RIGHT)
                        }
                    }
                },
                {
                    "FU", new Dictionary<SideEnumType, Func<List<RectPoint>, bool>> {
                        {
                            SideEnumType.Right, list =>
                                IsF(MinXFromMinY(list), RIGHT, DOWN, LEFT)
                        },
                        {
                            SideEnumType.Down, list =>
                                IsF(MinYFromMaxX(list), DOWN, LEFT, UP)
                        },
                        {
                            SideEnumType.Left, list =>
                                IsF(MaxXFromMaxY(list), LEFT, UP, RIGHT)
                        },
                        {
                            SideEnumType.Up, list =>
                                IsF(MaxYFromMinX(list), UP, RIGHT, DOWN)
                        }
                    }
                },
                {
                    "FD", new Dictionary<SideEnumType, Func<List<RectPoint>, bool>> {
                        {
                            SideEnumType.Right, list =>
                                IsF(MinXFromMaxY(list), RIGHT, UP, LEFT)
                        },
                        {
                            SideEnumType.Down, list =>
                                IsF(MinYFromMinX(list), DOWN, RIGHT, UP)
                        },
                        {
                            SideEnumType.Left, list =>
                                IsF(MaxXFromMinY(list), LEFT, DOWN, RIGHT)
                        },
                        {
                            SideEnumType.Up, list =>
                                IsF(MaxYFromMaxX(list), UP, LEFT, DOWN)
                        }
                    }
                },
                {
                    "FullRect", new Dictionary<SideEnumType, Func<List<RectPoint>, bool>> {
                        {
                            SideEnumType.Right, list =>
                                IsFullRect(MinYFromMinX(list))
                        },
                        {
                            SideEnumType.Down, list =>
                                IsFullRect(MinYFromMinX(list))
                        },
                        {
                            SideEnumType.Left, list =>
                                IsFullRect(MinYFromMinX(list))
                        },
                        {
                            SideEnumType.Up, list =>
                                IsFullRect(MinYFromMinX(list))
                        }
                    }
                }
            };

        /// <summary>
        /// Each access re-reads the grid through gridSetup, so the checks see whichever grid the
        /// Main singleton holds when they run.
        /// </summary>
        private static IGrid<PuzzleCell, RectPoint> grid => gridSetup.Grid;

        private static Assets.Scripts.Grid.RectGridBehaviour gridSetup =>
                Singleton<Main>.Instance.gridSetup as Assets.Scripts.Grid.RectGridBehaviour;

        /// <summary>
        /// Breaks ties in two steps: it first keeps the points in the row with the smallest Y, then
        /// takes the one in that row with the smallest X. For (2,1), (0,1), (1,0) and (3,0), row
        /// Y=0 holds (1,0) and (3,0), so the result is (1,0). The helpers below follow the same
        /// pattern with other extremes.
        /// </summary>
        private static RectPoint MinXFromMinY(List<RectPoint> list) => list
                .Where(point => point.Y == list.Min(p => p.Y))
                .MinBy(p => p.X);

        private static RectPoint MinXFromMaxY(List<RectPoint> list) => list
                .Where(point => point.Y == list.Max(p => p.Y))
                .MinBy(p => p.X);

        private static RectPoint MaxXFromMaxY(List<RectPoint> list) => list
                .Where(point => point.Y == list.Max(p => p.Y))
                .MaxBy(p => p.X);

        private static RectPoint MaxXFromMinY(List<RectPoint> list) => list
                .Where(point => point.Y == list.Min(p => p.Y))
                .MaxBy(p => p.X);

        /// <summary>
        /// This swaps the roles of X and Y: it first keeps the column with the largest X, then
        /// takes the smallest Y in it. For (2,0), (2,3) and (1,0) it returns (2,0).
        /// </summary>
        private static RectPoint MinYFromMaxX(List<RectPoint> list) => list
                .Where(point => point.X == list.Max(p => p.X))
                .MinBy(p => p.Y);

        private static RectPoint MinYFromMinX(List<RectPoint> list) => list
                .Where(point => point.X == list.Min(p => p.X))
                .MinBy(p => p.Y);

        private static RectPoint MaxYFromMinX(List<RectPoint> list) => list
                .Where(point => point.X == list.Min(p => p.X))
                .MaxBy(p => p.Y);

        private static RectPoint MaxYFromMaxX(List<RectPoint> list) => list
                .Where(point => point.X == list.Max(p => p.X))
                .MaxBy(p => p.Y);

        /// <summary>
        /// Unlike the helpers above, this has no second tie rule, so MinBy decides which point is
        /// returned when several share the top row.
        /// </summary>
        private static RectPoint MinY(List<RectPoint> list) => list
                .MinBy(point => point.Y);

        /// <summary>
        /// Passes for an L: one arm from start along shift1, then a second arm from that arm's far
        /// end along shift2. Each arm needs at least one cell, and no other cells of the colour may
        /// exist anywhere.
        /// </summary>
        public static bool IsCornerFromPivot(
                RectPoint start,
                RectPoint shift1,
                RectPoint shift2
                ) {
            var color = grid[start].PuzzleCellColor;
            var size1 = CalcSize(start, shift1, color);
            // A zero-length first arm means there is no corner to turn at, only a single cell or a
            // line along another direction.
            if (size1 == 0) { return false; }

            // The pivot is the first arm's last cell. For size1 3 it lies three steps of shift1
            // from start, and the second arm is measured from there.
            var pivot = start + shift1 * size1;
            var size2 = CalcSize(pivot, shift2, color);
            if (size2 == 0) { return false; }

            // This counts every grid cell of the colour, not just the points in the caller's list,
            // so a stray cell of the same colour anywhere makes the test fail.
            var all = grid.Where(point => grid[point].PuzzleCellColor == color).ToList();
            // The +1 counts the start, which CalcSize leaves out. Arms of 2 and 3 pass only when
            // exactly 6 cells share the colour.
            return size1 + size2 + 1 == all.Count;
        }

        /// <summary>
        /// The start must be the corner with the smallest X, and within that column the smallest Y.
        /// The colour passes if it fills a width-by-height block anchored there with nothing left
        /// over. For example, a 3x2 block has 6 cells.
        /// </summary>
        private static bool IsFullRect(RectPoint start) {
            var cell = grid[start];
            var all = grid.Where(point => grid[point].PuzzleCellColor == cell.PuzzleCellColor).ToList();
            var area = all.Where(point => !point.Equals(start)).ToList();

            // Fewer than 3 other cells means fewer than 4 in all, so the smallest block that can
            // pass is 2x2.
            if (area.Count < 3) { return false; }
            // These three checks need a cell in the start's column, one in its row, and one in
            // neither. That rejects single rows, single columns and bare L shapes before any
            // measuring.
            if (area.All(point => !(point.X == start.X))) return false;
            if (area.All(point => !(point.Y == start.Y))) return false;
            if (!area.Any(point => point.Y != start.Y && !(point.X == start.X))) return false;

            // Any cell of this colour lying left of or above the start means the start is not
            // the block's minimum, so the product test would not be meaningful.
            if (all.Any(point => point.X < start.X || point.Y < start.Y)) return false;

            // This one counts along increasing Y from the start, and the next one counts along
            // increasing X. Both counts include the start itself, unlike CalcSize. With every cell
            // inside the rectangle they span, the product equals the count only when it is full.
            var height = getOneColorHeight(start.X, start.Y, cell.PuzzleCellColor);
            var width = getOneColorWidth(start.X, start.Y, cell.PuzzleCellColor);
            // A cell of the colour beyond the measured width or height fails here. For example,
            // (0,0), (1,0), (0,1) and (2,1) give height 2, width 2 and a count of 4, so without
            // this line that shape would pass even though (1,1) is missing.
            if (all.Any(point => point.X >= start.X + width || point.Y >= start.Y + height)) return false;

            // A 3-wide, 2-tall block gives width 3 and height 2, and passes only with exactly 6
            // cells of the colour.
            return all.Count.Equals(height * width);
        }

        /// <summary>
        /// Passes when every cell of the colour lies on one straight run from start along shift1.
        /// The walk only goes forward, so start must be the run's first cell. A start with 3 cells
        /// after it passes with 4 cells of the colour.
        /// </summary>
        private static bool IsLine(RectPoint start, RectPoint shift1) {
            var color = grid[start].PuzzleCellColor;
            var size = CalcSize(start, shift1, color);
            // A lone cell has length 0 and fails, so a line needs at least two cells.
            if (size == 0) { return false; }
            var all = grid.Where(point => grid[point].PuzzleCellColor == color).ToList();
            return size + 1 == all.Count;
        }

        /// <summary>
        /// Walks three arms in turn, each from the far end of the one before. CheckersSet passes
        /// the same direction for the first and third arms, which gives a stepped S or Z. Arms of
        /// 1, 1 and 1 need exactly 4 cells.
        /// </summary>
        private static bool IsBend(
                RectPoint start,
                RectPoint shift1,
                RectPoint shift2,
                RectPoint shift3) {
            var color = grid[start].PuzzleCellColor;
            var size1 = CalcSize(start, shift1, color);
            if (size1 == 0) { return false; }

            // Moving the point to each arm's end makes the next walk start from the turning cell
            // rather than from start.
            var point = start + shift1 * size1;
            var size2 = CalcSize(point, shift2, color);
            if (size2 == 0) { return false; }

            point += shift2 * size2;

            var size3 = CalcSize(point, shift3, color);
            if (size3 == 0) { return false; }

            var all = grid.Where(p => grid[p].PuzzleCellColor == color).ToList();
            return size1 + size2 + size3 + 1 == all.Count;
        }

        /// <summary>
        /// Uses the same three-arm walk as IsBend, but CheckersSet passes opposite first and third
        /// directions, so the arms form a U.
        /// </summary>
        private static bool IsArc(
                RectPoint start,
                RectPoint shift1,
                RectPoint shift2,
                RectPoint shift3) {
            var color = grid[start].PuzzleCellColor;
            var size1 = CalcSize(start, shift1, color);
            if (size1 == 0) { return false; }

            var point = start + shift1 * size1;
            var size2 = CalcSize(point, shift2, color);
            // A middle arm of at least two keeps the two side arms a cell apart, leaving a gap
            // inside the U. Arms of 1, 2 and 1 need exactly 5 cells.
            if (size2 < 2) { return false; }

            point += shift2 * size2;

            var size3 = CalcSize(point, shift3, color);
            if (size3 == 0) { return false; }

            var all = grid.Where(p => grid[p].PuzzleCellColor == color).ToList();

            return size1 + size2 + size3 + 1 == all.Count;
        }

        /// <summary>
        /// Start must be the left end of the horizontal bar, which is why every side uses the
        /// smallest-X cell.
        /// </summary>
        private static bool IsCross(RectPoint start) {
            var color = grid[start].PuzzleCellColor;
            var horizontalSize = CalcSize(start, RIGHT, color);
            // The bar needs at least two cells to the right of start, so the crossing can sit
            // strictly between its ends.
            if (horizontalSize < 2) { return false; }

            var minPointUp = start;
            var minPointDown = start;
            // Each match overwrites the last, so despite their names minPointUp and minPointDown
            // end as the last bar cell with a same-colour neighbour above or below. The start
            // itself is never examined.
            for (var point = start + RIGHT; grid.Contains(point) && grid[point].PuzzleCellColor == color;
                 point += RIGHT) {
                var pointShiftUp = point + UP;
                if (grid.Contains(pointShiftUp) && grid[pointShiftUp].PuzzleCellColor == color) {
                    minPointUp = point;
                }

                var pointShiftDown = point + DOWN;
                if (grid.Contains(pointShiftDown) && grid[pointShiftDown].PuzzleCellColor == color) {
                    minPointDown = point;
                }
            }

            // Both points must have moved and must be the same cell, so a neighbour on only one
            // side, or on two different bar cells, is rejected.
            if (minPointUp == start) { return false; }
            if (minPointDown == start) { return false; }
            if (minPointUp != minPointDown) { return false; }
            // A crossing at the arm's last cell makes a T, not a cross.
            if (minPointUp == start + RIGHT * horizontalSize) { return false; }

            // The vertical arms are measured from the crossing cell. A 5-cell plus gives bar 2, up
            // 1 and down 1, so 2 + 1 + 1 + 1 = 5.
            var verticalSize1 = CalcSize(minPointUp, UP, color);
            if (verticalSize1 == 0) { return false; }
            var verticalSize2 = CalcSize(minPointDown, DOWN, color);
            if (verticalSize2 == 0) { return false; }

            // Any branch not walked above adds cells to this count, so the sum no longer matches
            // and the test fails.
            var all = grid.Where(point => grid[point].PuzzleCellColor == color).ToList();
            return horizontalSize + verticalSize1 + verticalSize2 + 1 == all.Count;
        }

        /// <summary>
        /// Checks a T: a bar from start along shift1 of at least two cells, plus one branch along
        /// shift2 from an inner bar cell.
        /// </summary>
        private static bool IsThree(RectPoint start, RectPoint shift1, RectPoint shift2) {
            var color = grid[start].PuzzleCellColor;
            var horizontalSize = CalcSize(start, shift1, color);
            if (horizontalSize < 2) { return false; }

            var minPoint = start;
            var step = start + shift1;
            // The scan starts one step past start and keeps the last cell with a neighbour along
            // shift2, the same pattern IsCross uses.
            while (grid.Contains(step) && grid[step].PuzzleCellColor == color) {
                var pointShift = step + shift2;
                if (grid.Contains(pointShift) && grid[pointShift].PuzzleCellColor == color) {
                    minPoint = step;
                }

                step += shift1;
            }

            // If minPoint is still start, no bar cell after start has a neighbour along shift2. A
            // branch from the bar's far end would make an L, so that fails too.
            if (minPoint == start) { return false; }
            if (minPoint == start + shift1 * horizontalSize) { return false; }

            var verticalSize = CalcSize(minPoint, shift2, color);
            if (verticalSize == 0) { return false; }
            var all = grid.Where(point => grid[point].PuzzleCellColor == color).ToList();
            // A bar of 2 with a branch of 1 passes with exactly 4 cells.
            return horizontalSize + verticalSize + 1 == all.Count;
        }

        /// <summary>
        /// The first arm runs from start to the pivot, the second from the pivot along shift2, and
        /// a branch leaves an inner cell of the second arm along shift3. Arms of 1, 2 and 1 need
        /// exactly 5 cells.
        /// </summary>
        private static bool IsF(
                RectPoint start,
                RectPoint shift1,
                RectPoint
                        shift2,
                RectPoint shift3) {
            var color = grid[start].PuzzleCellColor;
            var size1 = CalcSize(start, shift1, color);
            if (size1 == 0) { return false; }

            var pivot = start + shift1 * size1;
            var size2 = CalcSize(pivot, shift2, color);
            if (size2 == 0) { return false; }

            // The scan starts one step past the pivot, so the pivot is never chosen, and minPoint
            // still at the pivot means no branch was found.
            var minPoint = pivot;
            var step = pivot + shift2;
            while (grid.Contains(step) && grid[step].PuzzleCellColor == color) {
                var pointShift = step + shift3;
                if (grid.Contains(pointShift) && grid[pointShift].PuzzleCellColor == color) {
                    minPoint = step;
                }

                step += shift2;
            }

            if (minPoint == pivot) { return false; }
            if (minPoint == pivot + shift2 * size2) { return false; }

            var size3 = CalcSize(minPoint, shift3, color);
            if (size3 == 0) { return false; }
            var all = grid.Where(point => grid[point].PuzzleCellColor == color).ToList();
            return size1 + size2 + size3 + 1 == all.Count;
        }

        /// <summary>
        /// Checks a bar along shift1 of at least two cells and a bridge of at least two from an
        /// inner bar cell along shift2. At the bridge's end, arms along shift3 and shift4 run in
        /// opposite directions in every CheckersSet entry, forming the second bar.
        /// </summary>
        private static bool IsH(
                RectPoint start,
                RectPoint shift1,
                RectPoint shift2,
                RectPoint shift3,
                RectPoint shift4) {
            var color = grid[start].PuzzleCellColor;
            var size1 = CalcSize(start, shift1, color);
            if (size1 < 2) return false;

            var minPoint = start;
            var step = start + shift1;
            while (grid.Contains(step) && grid[step].PuzzleCellColor == color) {
                var pointShift = step + shift2;
                if (grid.Contains(pointShift) && grid[pointShift].PuzzleCellColor == color) {
                    minPoint = step;
                }

                step += shift1;
            }

            if (minPoint == start) { return false; }
            if (minPoint == start + shift1 * size1) { return false; }

            var size2 = CalcSize(minPoint, shift2, color);
            if (size2 < 2) return false;

            // The pivot is the bridge's last cell and the centre of the far bar. Arms of 2, 2, 1
            // and 1 give bars of 3 cells joined by a 2-cell bridge, 7 cells in all.
            var pivot = minPoint + shift2 * size2;
            var size3 = CalcSize(pivot, shift3, color);
            if (size3 == 0) { return false; }

            var size4 = CalcSize(pivot, shift4, color);
            if (size4 == 0) { return false; }

            var all = grid.Where(point => grid[point].PuzzleCellColor == color).ToList();
            // Writes the four arm lengths to the Unity console on every call that reaches the
            // count.
            Debug.Log(size1 + "," + size2 + "," + size3 + "," + size4);
            return size1 + size2 + size3 + size4 + 1 == all.Count;
        }

        /// <summary>
        /// Repeats the IsH walk, then requires a second bridge from start along shift2 with the
        /// same length as the lower one, closing the top of the shape.
        /// </summary>
        private static bool IsA(
                RectPoint start,
                RectPoint shift1,
                RectPoint shift2,
                RectPoint shift3,
                RectPoint shift4) {
            var color = grid[start].PuzzleCellColor;
            var size1 = CalcSize(start, shift1, color);
            if (size1 < 2) return false;

            var minPoint = start;
            var step = start + shift1;
            while (grid.Contains(step) && grid[step].PuzzleCellColor == color) {
                var pointShift = step + shift2;
                if (grid.Contains(pointShift) && grid[pointShift].PuzzleCellColor == color) {
                    minPoint = step;
                }

                step += shift1;
            }

            if (minPoint == start) { return false; }
            if (minPoint == start + shift1 * size1) { return false; }

            var size2 = CalcSize(minPoint, shift2, color);
            if (size2 < 2) return false;

            var pivot = minPoint + shift2 * size2;
            var size3 = CalcSize(pivot, shift3, color);
            if (size3 == 0) { return false; }

            var size4 = CalcSize(pivot, shift4, color);
            if (size4 == 0) { return false; }

            // The top bridge is measured from start itself, so it begins at the first bar's end
            // rather than at an inner cell.
            var sizeMiddle = CalcSize(start, shift2, color);
            if (sizeMiddle != size2) { return false; }

            var all = grid.Where(point => grid[point].PuzzleCellColor == color).ToList();
            // The top bridge's last cell is also counted in arm 3 once arm 3 reaches it, so only
            // sizeMiddle - 1 is added. For columns x=0 and x=2 over y=0..3 with bridges at y=0 and
            // y=2, anchored at (2,0): arms 3, 2, 2 and 1 plus the start and 1 give 10.
            return size1 + size2 + size3 + size4 + 1 + (sizeMiddle - 1) == all.Count;
        }

        /// <summary>
        /// Checks a bar of at least two cells with an inner branch of at least two along shift2,
        /// then one final arm along shift3 from the branch's end. Arms of 2, 2 and 1 need exactly 6
        /// cells.
        /// </summary>
        private static bool Is4(
                RectPoint start,
                RectPoint shift1,
                RectPoint shift2,
                RectPoint shift3) {
            var color = grid[start].PuzzleCellColor;
            var horizontalSize = CalcSize(start, shift1, color);
            if (horizontalSize < 2) { return false; }

            var minPoint = start;
            var step = start + shift1;
            while (grid.Contains(step) && grid[step].PuzzleCellColor == color) {
                var pointShift = step + shift2;
                if (grid.Contains(pointShift) && grid[pointShift].PuzzleCellColor == color) {
                    minPoint = step;
                }

                step += shift1;
            }

            if (minPoint == start) { return false; }
            if (minPoint == start + shift1 * horizontalSize) { return false; }

            var size2 = CalcSize(minPoint, shift2, color);
            if (size2 < 2) return false;

            var pivot = minPoint + shift2 * size2;
            var size3 = CalcSize(pivot, shift3, color);
            if (size3 == 0) { return false; }

            var all = grid.Where(point => grid[point].PuzzleCellColor == color).ToList();
            return horizontalSize + size2 + size3 + 1 == all.Count;
        }

        /// <summary>
        /// Counts cells from the first step past start, leaving start out, and stops at the first
        /// cell that is off the grid or another colour. Callers find an arm's end at start + shift
        /// * size; 0 means the first neighbour already failed.
        /// </summary>
        private static int CalcSize(RectPoint start, RectPoint shift, PuzzleCellColor color) {
            var size = 0;
            for (var point = start + shift; grid.Contains(point) && grid[point].PuzzleCellColor == color;
                 point += shift) {
                size++;
            }

            return size;
        }

        /// <summary>
        /// Unlike CalcSize, this counts (x, y) itself. A column of three matching cells from (x, y)
        /// gives 3, and the result is 0 when (x, y) is off the grid or another colour.
        /// </summary>
        private static int getOneColorHeight(int x, int y, PuzzleCellColor color) {
            var size = 0;
            for (var step = y; isNotOutOfBounds(x, step) && grid[new RectPoint(x, step)].PuzzleCellColor == color;
                 step++) {
                size++;
            }

            return size;
        }

        /// <summary>
        /// This counts from (x, y) itself along increasing X, with the same stopping rule as
        /// getOneColorHeight.
        /// </summary>
        public static int getOneColorWidth(int x, int y, PuzzleCellColor color) {
            var size = 0;
            for (var step = x; isNotOutOfBounds(step, y) && grid[new RectPoint(step, y)].PuzzleCellColor == color;
                 step++) {
                size++;
            }

            return size;
        }

        /// <summary>
        /// Reads gridSetup.Grid directly, which is the same grid the grid property returns, and
        /// lets the height and width loops stop before indexing outside it.
        /// </summary>
        private static bool isNotOutOfBounds(int x, int y) {
            var point = new RectPoint(x, y);
            return gridSetup.Grid.Contains(point);
        }
    }
}
