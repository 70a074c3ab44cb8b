/*
 * Works out which figure each colour region of the puzzle grid forms, and later checks a region
 * against the figure recorded for it. CheckersSet maps a figure name and a side to a predicate
 * over one colour's cells. Each predicate picks an extreme cell as its start and passes it to a
 * walker such as IsBend or IsH. The walker measures straight same-colour runs with CalcSize and
 * accepts only when the walked cells make up the whole region. DefineShapes stores the first
 * matching name and side on one cell of each colour, and CheckShape reads them back from that cell
 * and runs the matching test again, with hand-written rules for the corner and full-rectangle
 * names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.MeldeFen.Common.Utils;
using Assets.Scripts.Grid;
using Gamelogic;
using Gamelogic.Grids;
using UnityEngine;

namespace Assets.Scripts.Domain
{
    /// <summary>
    /// Holds no instance state of its own: every field is static and each instance method reads the
    /// shared grid, so all instances behave the same.
    /// </summary>
    public class ShapeChecker : SimpleSingleton<ShapeChecker>
    {
        #region Fileds

        /// <summary>
        /// All four sides of the Cross entry share this checker, since a plus looks the same in
        /// every orientation. In a plus the leftmost cell is the left end of the bar and the only
        /// cell in its column, so it is a fixed place to start the walk along RIGHT.
        /// </summary>
        static readonly Func<List<RectPoint>, bool> crossChecker = list =>
        {
            var point = list.MinBy(x => x.X);
            return IsCross(point);
        };

        /// <summary>
        /// The outer key is the figure name and the inner key is the side. Every inner table lists
        /// all four sides, so CheckShape can index any stored side. Each predicate gets the full
        /// list of one colour's cells, and the walker it calls must use up every cell of that
        /// colour to match. DefineShape stops at the first predicate that passes, so when two
        /// entries accept the same region, the one met first in enumeration decides the stored
        /// name.
        /// </summary>
        static readonly Dictionary<string, Dictionary<SideEnumType, Func<List<RectPoint>, bool>>> CheckersSet =
            new Dictionary<string, Dictionary<SideEnumType, Func<List<RectPoint>, bool>>>
            {
                {
                    "CornerFree",
                    new Dictionary<SideEnumType, Func<List<RectPoint>, bool>>
                    {
                        {SideEnumType.Right, (list) =>
                        {
                            // The leftmost cell is the free end of the arm that runs RIGHT, and
                            // the walk turns DOWN at the corner. For example, the start, one step
                            // RIGHT, then one step DOWN gives size1=1, size2=1 and a total of 3,
                            // which must equal the colour's cell count.
                            var start = list.MinBy(x => x.X);
                            return IsCornerFromPivot(start, RIGHT, DOWN);
                        }
                        },
                        {SideEnumType.Down, (list) =>
                        {
                            // Down starts from the smallest-Y cell, runs DOWN, then turns LEFT;
                            // each side turns both directions a quarter step from the one before.
                            var start = list.MinBy(x => x.Y);
                            return IsCornerFromPivot(start, DOWN, LEFT);
                        }
                        },
                        {SideEnumType.Left, (list) =>
                        {
                            var start = list.MaxBy(x => x.X);
                            return IsCornerFromPivot(start, LEFT, UP);
                        }
                        },
                        {SideEnumType.Up, (list) =>
                        {
                            var start = list.MaxBy(x => x.Y);
                            return IsCornerFromPivot(start, UP, RIGHT);
                        }
                        }
                    }
                },
                {
                    "ThreeFree",
                    new Dictionary<SideEnumType, Func<List<RectPoint>, bool>>
                    {
                        {SideEnumType.Right, (list) =>
                        {
                            // ThreeFree tests a bar with one branch off its interior. For Right,
                            // the bar runs DOWN from the smallest-Y cell and the branch must leave
                            // it to the LEFT.
                            var start = MinY(list);
                            return IsThree(start, DOWN, LEFT);
                        }
                        },
                        {SideEnumType.Down, (list) =>
                        {
                            // Down and Up both start at the leftmost cell and run the bar RIGHT;
                            // they differ only in which side the branch leaves from.
                            var start = list.MinBy(x => x.X);
                            return IsThree(start, RIGHT, UP);
                        }
                        },
                        {SideEnumType.Left, (list) =>
                        {
                            var start = list.MinBy(x => x.Y);
                            return IsThree(start, DOWN, RIGHT);
                        }
                        },
                        {SideEnumType.Up, (list) =>
                        {
                            var start = list.MinBy(x => x.X);
                            return IsThree(start, RIGHT, DOWN);
                        }
                        }
                    }
                },
                {
                    "Line",
                    new Dictionary<SideEnumType, Func<List<RectPoint>, bool>>
                    {
                        {SideEnumType.Right, (list) =>
                        {
                            // Right and Left use the same start cell and direction, and so do Down
                            // and Up, so the side stored for a line only tells its two axes apart.
                            var start = list.MinBy(x => x.X);
                            return IsLine(start, DOWN);
                        }
                        },
                        {SideEnumType.Down, (list) =>
                        {
                            var start = list.MinBy(x => x.Y);
                            return IsLine(start, RIGHT);
                        }
                        },
                        {SideEnumType.Left, (list) =>
                        {
                            var start = list.MinBy(x => x.X);
                            return IsLine(start, DOWN);
                        }
                        },
                        {SideEnumType.Up, (list) =>
                        {
                            var start = list.MinBy(x => x.Y);
                            return IsLine(start, RIGHT);
                        }
                        }
                    }
                },
                {
                    "BendFree",
                    new Dictionary<SideEnumType, Func<List<RectPoint>, bool>>
                    {
                        {SideEnumType.Right, (list) =>
                        {
                            // BendFree is a three-run step: along shift1, sideways along shift2,
                            // then along shift1 again. Left repeats Right and Up repeats Down. For
                            // example, RIGHT 1, DOWN 1, RIGHT 1 from the leftmost cell is a 4-cell
                            // step.
                            var start = list.MinBy(x => x.X);
                            return IsBend(start, RIGHT, DOWN, RIGHT);
                        }
                        },
                        {SideEnumType.Left, (list) =>
                        {
                            var start = list.MinBy(x => x.X);
                            return IsBend(start, RIGHT, DOWN, RIGHT);
                        }
                        },
                        {SideEnumType.Down, (list) =>
                        {
                            var start = list.MinBy(x => x.Y);
                            return IsBend(start, DOWN, LEFT, DOWN);
                        }
                        },
                        {SideEnumType.Up, (list) =>
                        {
                            var start = list.MinBy(x => x.Y);
                            return IsBend(start, DOWN, LEFT, DOWN);
                        }
                        }
                    }
                },
                {
                    "BendFreeRight",
                    new Dictionary<SideEnumType, Func<List<RectPoint>, bool>>
                    {
                        {SideEnumType.Right, (list) =>
                        {
                            // BendFreeRight mirrors BendFree: its middle run turns UP or RIGHT
                            // instead of DOWN or LEFT.
                            var start = list.MinBy(x => x.X);
                            return IsBend(start, RIGHT, UP, RIGHT);
                        }
                        },
                        {SideEnumType.Left, (list) =>
                        {
                            var start = list.MinBy(x => x.X);
                            return IsBend(start, RIGHT, UP, RIGHT);
                        }
                        },
                        {SideEnumType.Down, (list) =>
                        {
                            var start = list.MinBy(x => x.Y);
                            return IsBend(start, DOWN, RIGHT, DOWN);
                        }
                        },
                        {SideEnumType.Up, (list) =>
                        {
                            var start = list.MinBy(x => x.Y);
                            return IsBend(start, DOWN, RIGHT, DOWN);
                        }
                        }
                    }
                },
                {
                    "Arc",
                    new Dictionary<SideEnumType, Func<List<RectPoint>, bool>>
                    {
                        {SideEnumType.Right, (list) =>
                        {
                            // Starts at the largest-Y cell of the leftmost column and walks UP,
                            // RIGHT, then DOWN, so a U-shaped region matches only when that cell
                            // is the free end of a leg.
                            var start = list.Where(point => point.X == list.Min(p => p.X)).MaxBy(p => p.Y);
                            return IsArc(start, UP, RIGHT, DOWN);
                        }
                        },
                        {SideEnumType.Down, (list) =>
                        {
                            var start = list.Where(point => point.Y == list.Min(p => p.Y)).MinBy(p => p.X);
                            return IsArc(start, RIGHT, DOWN, LEFT);
                        }
                        },
                        {SideEnumType.Left, (list) =>
                        {
                            var start = list.Where(point => point.X == list.Min(p => p.X)).MinBy(p => p.Y);
                            return IsArc(start, DOWN, RIGHT, UP);
                        }
                        },
                        {SideEnumType.Up, (list) =>
                        {
                            var start = list.Where(point => point.Y == list.Min(p => p.Y)).MaxBy(p => p.X);
                            return IsArc(start, LEFT, DOWN, RIGHT);
                        }
                        }
                    }
                },
                {
                    "Cross",
                    new Dictionary<SideEnumType, Func<List<RectPoint>, bool>>
                    {
                        {SideEnumType.Right, crossChecker },
                        {SideEnumType.Down, crossChecker},
                        {SideEnumType.Left, crossChecker},
                        {SideEnumType.Up, crossChecker }
                    }
                },
                {
                    "H",
                    new Dictionary<SideEnumType, Func<List<RectPoint>, bool>>
                    {
                        {SideEnumType.Right, (list) =>
                        {
                            // H starts at the smallest-Y cell of the rightmost column and runs
                            // DOWN that column. It then branches LEFT from an interior cell and
                            // measures UP and DOWN along the far column. Left reuses Right, and Up
                            // reuses Down.
                            var start = MinYFromMaxX(list);
                            return IsH(start, DOWN, LEFT, UP, DOWN);
                        }
                        },
                        {SideEnumType.Down, (list) =>
                        {
                            var start = MinXFromMinY(list);
                            return IsH(start, RIGHT, DOWN, LEFT, RIGHT);
                        }
                        },
                        {SideEnumType.Left, (list) =>
                        {
                            var start = MinYFromMaxX(list);
                            return IsH(start, DOWN, LEFT, UP, DOWN);
                        }
                        },
                        {SideEnumType.Up, (list) =>
                        {
                            var start = MinXFromMinY(list);
                            return IsH(start, RIGHT, DOWN, LEFT, RIGHT);
                        }
                        }
                    }
                },
                {
                    "4U",
                    new Dictionary<SideEnumType, Func<List<RectPoint>, bool>>
                    {
                        {SideEnumType.Right, (list) =>
                        {
                            // 4U and 4D share Is4's run-branch-run test, with the same start
                            // cells; they differ only in shift3, the direction of the final run.
                            var start = MinYFromMaxX(list);
                            return Is4(start, DOWN, LEFT, UP);
                        }
                        },
                        {SideEnumType.Down, (list) =>
                        {
                            var start = MaxXFromMaxY(list);
                            return Is4(start, LEFT, UP, RIGHT);
                        }
                        },
                        {SideEnumType.Left, (list) =>
                        {
                            var start = MinYFromMinX(list);
                            return Is4(start, DOWN, RIGHT, DOWN);
                        }
                        },
                        {SideEnumType.Up, (list) =>
                        {
                            var start = MinXFromMinY(list);
                            return Is4(start, RIGHT, DOWN, LEFT);
                        }
                        }
                    }
                },
                {
                    "4D",
                    new Dictionary<SideEnumType, Func<List<RectPoint>, bool>>
                    {
                        {SideEnumType.Right, (list) =>
                        {
                            var start = MinYFromMaxX(list);
                            return Is4(start, DOWN, LEFT, DOWN);
                        }
                        },
                        {SideEnumType.Down, (list) =>
                        {
                            var start = MaxXFromMaxY(list);
                            return Is4(start, LEFT, UP, LEFT);
                        }
                        },
                        {SideEnumType.Left, (list) =>
                        {
                            var start = MinYFromMinX(list);
                            return Is4(start, DOWN, RIGHT, UP);
                        }
                        },
                        {SideEnumType.Up, (list) =>
                        {
                            var start = MinXFromMinY(list);
                            return Is4(start, RIGHT, DOWN, RIGHT);
                        }
                        }
                    }
                },
                {
                    "FU",
                    new Dictionary<SideEnumType, Func<List<RectPoint>, bool>>
                    {
                        {SideEnumType.Right, (list) =>
                        {
                            // Each FU side walks a run, turns into a second run, and needs a
                            // branch from the interior of that second run along shift3. Each side
                            // turns all three directions a quarter step from the one before.
                            var start = MinXFromMinY(list);
                            return  IsF(start, RIGHT, DOWN, LEFT);
                        }
                        },
                        {SideEnumType.Down, (list) =>
                        {
                            var start = MinYFromMaxX(list);
                            return  IsF(start, DOWN, LEFT, UP);
                        }
                        },
                        {SideEnumType.Left, (list) =>
                        {
                            var start = MaxXFromMaxY(list);
                            return  IsF(start, LEFT, UP, RIGHT);
                        }
                        },
                        {SideEnumType.Up, (list) =>
                        {
                            var start = MaxYFromMinX(list);
                            return  IsF(start, UP, RIGHT, DOWN);
                        }
                        }
                    }
                },
                {
                    "FD",
                    new Dictionary<SideEnumType, Func<List<RectPoint>, bool>>
                    {
                        {SideEnumType.Right, (list) =>
                        {
                            // After RIGHT, FD turns UP where FU turns DOWN, so its start cell
                            // comes from the opposite Y extreme (largest Y instead of smallest).
                            var start = MinXFromMaxY(list);
                            return  IsF(start, RIGHT, UP, LEFT);
                        }
                        },
                        {SideEnumType.Down, (list) =>
                        {
                            var start = MinYFromMinX(list);
                            return  IsF(start, DOWN, RIGHT, UP);
                        }
                        },
                        {SideEnumType.Left, (list) =>
                        {
                            var start = MaxXFromMinY(list);
                            return  IsF(start, LEFT, DOWN, RIGHT);
                        }
                        },
                        {SideEnumType.Up, (list) =>
                        {
                            var start = MaxYFromMaxX(list);
                            return  IsF(start, UP, LEFT, DOWN);
                        }
                        }
                    }
                }
            };

        #region Point for shapes

        /// <summary>
        /// The vertical names are swapped against the library's compass names: DOWN is the North
        /// step and UP is the South step. Every table entry and walker uses these four values, so
        /// changing them mirrors or rotates all figure checks at once.
        /// </summary>
        static readonly RectPoint DOWN = RectPoint.North;
        static readonly RectPoint UP = RectPoint.South;
        static readonly RectPoint LEFT = RectPoint.West;
        static readonly RectPoint RIGHT = RectPoint.East;

        #endregion

        #endregion

        #region Private fields

        /// <summary>
        /// Read again through Main.Instance on every use, so the checks always work on whatever
        /// grid is current at that moment.
        /// </summary>
        static IGrid<PuzzleCell, RectPoint> grid { get { return gridSetup.Grid; } }
        /// <summary>
        /// The cast throws InvalidCastException if the current setup is not a RectGridBehaviour.
        /// </summary>
        static RectGridBehaviour gridSetup { get { return (RectGridBehaviour)Main.Instance.gridSetup; } }

        #endregion

        #region Private methods

        /// <summary>
        /// Settles ties that a plain MinBy or MaxBy would leave open: first keep only the cells on
        /// the extreme row or column, then take the extreme along the other axis. For example,
        /// cells (0,1), (2,1) and (1,2) give MinXFromMinY=(0,1) and MaxXFromMinY=(2,1). The inner
        /// Min or Max is evaluated again for each element.
        /// </summary>
        static RectPoint MinXFromMinY(List<RectPoint> list)
        {
            return list.Where(point => point.Y == list.Min(p => p.Y)).MinBy(p => p.X);
        }

        static RectPoint MinXFromMaxY(List<RectPoint> list)
        {
            return list.Where(point => point.Y == list.Max(p => p.Y)).MinBy(p => p.X);
        }
        
        static RectPoint MaxXFromMaxY(List<RectPoint> list) 
        {
            return list.Where(point => point.Y == list.Max(p => p.Y)).MaxBy(p => p.X);
        }

        static RectPoint MaxXFromMinY(List<RectPoint> list)
        {
            return list.Where(point => point.Y == list.Min(p => p.Y)).MaxBy(p => p.X);
        }
        
        static RectPoint MinYFromMaxX(List<RectPoint> list) 
        {
            return list.Where(point => point.X == list.Max(p => p.X)).MinBy(p => p.Y);
        }

        static RectPoint MinYFromMinX(List<RectPoint> list)
        {
            return list.Where(point => point.X == list.Min(p => p.X)).MinBy(p => p.Y);
        }

        static RectPoint MaxYFromMinX(List<RectPoint> list)
        {
            return list.Where(point => point.X == list.Min(p => p.X)).MaxBy(p => p.Y);
        }

        static RectPoint MaxYFromMaxX(List<RectPoint> list)
        {
            return list.Where(point => point.X == list.Max(p => p.X)).MaxBy(p => p.Y);
        }

        /// <summary>
        /// Unlike the helpers above, this does not settle ties on Y.
        /// </summary>
        static RectPoint MinY(List<RectPoint> list) { return list.MinBy(x => x.Y); }

        #endregion

        #region Public methods

        /// <summary>
        /// Walks every grid cell and sorts out each colour once; the first cell met of a new colour
        /// triggers ProcessOneColor for that whole region.
        /// </summary>
        public void DefineShapes()
        {
            // Maps each matched colour to its "Name,Side" string. Only matched colours are added,
            // so an unmatched colour is tried again at each of its later cells.
            Dictionary<PuzzleCellColor, string> definedColors = new Dictionary<PuzzleCellColor, string>();


            foreach (var point in grid)
            {
                var cell = grid[point];

                // A colour that already matched is skipped, so each matched region is labelled
                // once per DefineShapes call.
                if (definedColors.ContainsKey(cell.PuzzleCellColor)) continue;

                ProcessOneColor(cell, definedColors);
            }
        }

        /// <summary>
        /// Matches one colour and moves the result onto a single cell. Every cell of the colour has
        /// Shape reset to null, then one of them gets the name and side, so CheckShape must be
        /// given that labelled cell.
        /// </summary>
        void ProcessOneColor(PuzzleCell cell, IDictionary<PuzzleCellColor, string> definedColors)
        {
            var shape = DefineShape(cell.PuzzleCellColor);

            // No figure matched: the region's cells are left as they are and nothing is recorded.
            if (string.IsNullOrEmpty(shape)) return;

            definedColors.Add(cell.PuzzleCellColor, shape);

            List<RectPoint> list = grid.Where((p) => grid[p].PuzzleCellColor == cell.PuzzleCellColor).ToList();
            // Clearing first removes any label that an earlier run left on another cell of this
            // colour, so exactly one cell carries Shape afterwards.
            list.ForEach(p => grid[p].Shape = null);

            // The cell that gets the label is whichever one list.Shuffle leaves at index 0.
            list.Shuffle();

            // The stored string is "Name,Side". No table name contains a comma, so index 0 is the
            // name and index 1 is a SideEnumType name produced by the enum's own ToString, which
            // Enum.Parse reads back. For example, "Line,Down" gives Shape "Line" and Side Down.
            grid[list[0]].Shape = shape.Split(',')[0];
            grid[list[0]].Side = (SideEnumType) Enum.Parse(typeof(SideEnumType), shape.Split(',')[1]);
        }

        /// <summary>
        /// Returns "Name,Side" for the first table predicate that accepts this colour's cells, or
        /// null when none does.
        /// </summary>
        string DefineShape(PuzzleCellColor puzzleCellColor)
        {
            var list = grid.Where((point) => grid[point].PuzzleCellColor == puzzleCellColor).ToList();

            // The nested from clauses try each side of each figure in turn, and FirstOrDefault
            // stops calling predicates at the first match.
            return (from checkers in CheckersSet
                from checkerSide in checkers.Value
                where checkerSide.Value(list)
                select checkers.Key + "," + checkerSide.Key).FirstOrDefault();
        }

        /// <summary>
        /// Tests the region containing host again, using the name and side stored on host's cell.
        /// Host's Shape must be non-null, because shape.Equals on null throws. DefineShape only
        /// writes CheckersSet keys, so the Corner, CornerPivotLeft, CornerPivotDown and FullRect
        /// branches run only when Shape holds one of those names.
        /// </summary>
        public bool CheckShape(RectPoint host)
        {
            var cell = grid[host];
            var shape = cell.Shape;
            var allCellsWithSameColor = grid.Where(point => grid[point].PuzzleCellColor == cell.PuzzleCellColor).ToList();
            // The region without host itself; the hand-written branches count these cells and
            // check where they sit relative to host.
            var removeLookup = allCellsWithSameColor.Where(point => !point.Equals(host)).ToList();

            Debug.Log("Checking shape " + shape);

            // Corner checks only where the other cells lie relative to host: each must be in
            // host's column on one side or in host's row on one side, with at least one of each.
            if (shape.Equals("Corner"))
            {
                // Fewer than two other cells cannot give both an arm in the column and an arm in
                // the row.
                if (removeLookup.Count < 2) return false;

                // This line and the next require at least one other cell sharing host's column and
                // at least one sharing its row.
                if (removeLookup.TrueForAll(point => point.X != host.X)) return false;

                if (removeLookup.TrueForAll(point => point.Y != host.Y)) return false;

                switch (cell.Side)
                {
                    case SideEnumType.Right:
                        // For example, host (2,2) with others (2,3), (2,4) and (1,2) passes for
                        // Right: the first two are in the column with larger Y, and the last is in
                        // the row with smaller X.
                        return removeLookup.All(point => (point.X == host.X && point.Y > host.Y) || (point.Y == host.Y && point.X < host.X));
                    case SideEnumType.Down:
                        return removeLookup.All(point => (point.X == host.X && point.Y < host.Y) || (point.Y == host.Y && point.X < host.X));
                    case SideEnumType.Left:
                        return removeLookup.All(point => (point.X == host.X && point.Y < host.Y) || (point.Y == host.Y && point.X > host.X));
                    case SideEnumType.Up:
                        return removeLookup.All(point => (point.X == host.X && point.Y > host.Y) || (point.Y == host.Y && point.X > host.X));
                    // A side value outside the four named cases reaches this default and throws.
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }


            // Both names use the CornerFree table, behind the same guard the other corner branches
            // apply: host plus at least two other cells.
            if (shape.Equals("CornerPivotLeft") || shape.Equals("CornerFree"))
            {
                if (removeLookup.Count < 2) return false;

                return CheckersSet["CornerFree"][cell.Side].Invoke(allCellsWithSameColor);
            }


            // CornerPivotDown uses its own start cells and turn directions instead of the
            // CornerFree table, and starts from the extreme cell at the free end of the first arm.
            if (shape.Equals("CornerPivotDown"))
            {
                if (removeLookup.Count < 2) return false;

                switch (cell.Side)
                {
                    case SideEnumType.Right:
                        // Right walks up then left from the highest-Y cell.
                        return IsCornerFromPivot(allCellsWithSameColor.MaxBy(point => point.Y), UP, LEFT);
                    case SideEnumType.Down:
                        // Down starts at the leftmost cell, runs RIGHT, then turns UP.
                        return IsCornerFromPivot(allCellsWithSameColor.MinBy(point => point.X), RIGHT, UP);
                    case SideEnumType.Left:
                        return IsCornerFromPivot(allCellsWithSameColor.MinBy(point => point.Y), DOWN, RIGHT);
                    case SideEnumType.Up:
                        return IsCornerFromPivot(allCellsWithSameColor.MaxBy(point => point.X), LEFT, DOWN);
                    default:
                        throw new ArgumentOutOfRangeException();
                }
           }

            // Every other table name goes straight through CheckersSet; CornerFree was handled
            // above with its extra count guard. Each inner table holds all four sides, so this
            // lookup finds any of the four named sides.
            if (CheckersSet.ContainsKey(shape))
            {
                var side = CheckersSet[shape];
                return side[cell.Side].Invoke(allCellsWithSameColor);
            }

            // FullRect accepts a filled, axis-aligned rectangle of at least 2x2: host plus three
            // or more others, with some sharing host's row, some sharing its column, and some
            // sharing neither.
            if (shape.Equals("FullRect"))
            {
                if (removeLookup.Count < 3) return false;

                if (removeLookup.TrueForAll(point => point.X != host.X)) return false;

                if (removeLookup.TrueForAll(point => point.Y != host.Y)) return false;

                if (!removeLookup.Any(point => (point.Y != host.Y) && (point.X != host.X))) return false;

                // When the region is a rectangle, the cell with the smallest X+Y is its corner
                // with minimum X and minimum Y. The next line rejects the region if any cell has a
                // smaller X or a smaller Y than that cell.
                var corner = allCellsWithSameColor.MinBy(point => (point.X + point.Y));

                if (allCellsWithSameColor.Any(point => point.X < corner.X || point.Y < corner.Y)) return false;

                // With every cell inside the rectangle that the two runs span, their product only
                // equals the cell count when the region fills it, e.g. a 3x2 block gives 3*2=6 cells.
                int height = getOneColorHeight(corner.X, corner.Y, cell.PuzzleCellColor);
                int width = getOneColorWidth(corner.X, corner.Y, cell.PuzzleCellColor);

                // Without this bound, cells outside the rectangle could make up for holes inside
                // it and still give the same count.
                if (allCellsWithSameColor.Any(point => point.X >= corner.X + width || point.Y >= corner.Y + height)) return false;

                return allCellsWithSameColor.Count.Equals(height*width);
            }

            // Names not handled above never match.
            return false;
        }

        #region ShapeCheckers

        /// <summary>
        /// Matches an L: an arm of size1 steps along shift1 from start, then size2 steps along
        /// shift2 from that arm's far end. Every caller passes perpendicular directions, so the
        /// walked cells are distinct and the total equals the region size only when the region is
        /// exactly that L.
        /// </summary>
        private static bool IsCornerFromPivot(RectPoint start, RectPoint shift1, RectPoint shift2)
        {
            // The colour comes from start itself, so start must be a cell of the region being
            // tested; every walker relies on this.
            var color = grid[start].PuzzleCellColor;

            var size1 = CalcSize(start, shift1, color);

            if (size1 == 0) return false;

            // The corner cell. CalcSize already counted it in size1, so it is not added again
            // below.
            var end = start + shift1 * size1;

            var size2 = CalcSize(end, shift2, color);

            if (size2 == 0) return false;

            // Start plus both arms; for example, size1=2 and size2=1 give 4 cells.
            var totalSize = size1 + size2 + 1;

            var list = grid.Where(point => grid[point].PuzzleCellColor == color).ToList();

            // Comparing with the whole colour's count rejects any region that has cells off the
            // walked path.
            return totalSize == list.Count;
        }

        /// <summary>
        /// Matches a straight run from start along shift1 that covers the whole colour; for
        /// example, 4 cells give size1=3 and 3+1=4. A single cell fails because size1 is 0.
        /// </summary>
        private static bool IsLine(RectPoint start, RectPoint shift1)
        {
            var color = grid[start].PuzzleCellColor;

            var size1 = CalcSize(start, shift1, color);

            if (size1 == 0) return false;

            var list = grid.Where(point => grid[point].PuzzleCellColor == color).ToList();

            return (size1 + 1) == list.Count;
        }

        /// <summary>
        /// Matches three runs joined end to end, each at least one step long: the second starts
        /// where the first stops and the third where the second stops. The total is the three step
        /// counts plus start; for example, RIGHT 2, DOWN 1, RIGHT 1 gives 5.
        /// </summary>
        private static bool IsBend(RectPoint start, RectPoint shift1, RectPoint shift2, RectPoint shift3)
        {
            var color = grid[start].PuzzleCellColor;

            var size1 = CalcSize(start, shift1, color);

            if (size1 == 0) return false;

            var end = start + shift1 * size1;

            var size2 = CalcSize(end, shift2, color);

            if (size2 == 0) return false;

            end = end + shift2 * size2;

            var size3 = CalcSize(end, shift3, color);

            if (size3 == 0) return false;

            var totalSize = size1 + size2 + size3 + 1;

            var list = grid.Where(point => grid[point].PuzzleCellColor == color).ToList();

            return totalSize == list.Count;
        }

        /// <summary>
        /// The same three-run walk as IsBend, except that the middle run needs at least two steps.
        /// </summary>
        private static bool IsArc(RectPoint start, RectPoint shift1, RectPoint shift2, RectPoint shift3)
        {
            var color = grid[start].PuzzleCellColor;

            var size1 = CalcSize(start, shift1, color);

            if (size1 == 0) return false;

            var end = start + shift1 * size1;

            var size2 = CalcSize(end, shift2, color);

            // In every Arc entry shift1 and shift3 point opposite ways, so a middle run of two or
            // more steps keeps the two legs from touching. For example, UP 1, RIGHT 2, DOWN 1 is a
            // 5-cell U with a gap cell between the legs.
            if (size2 < 2) return false;

            end = end + shift2 * size2;

            var size3 = CalcSize(end, shift3, color);

            if (size3 == 0) return false;

            var totalSize = size1 + size2 + size3 + 1;

            var list = grid.Where(point => grid[point].PuzzleCellColor == color).ToList();

            return totalSize == list.Count;
        }

        /// <summary>
        /// Walks right from the leftmost cell and records the last cell with a same-colour
        /// neighbour above (minPointUp) and below (minPointDown). Both must be the same column,
        /// giving a plus with one vertical stem through the horizontal bar.
        /// </summary>
        private static bool IsCross(RectPoint start)
        {
            var color = grid[start].PuzzleCellColor;

            // The bar must reach at least two cells to the right of start, so it is three or more
            // cells long and has an interior cell for the stem.
            var size1 = CalcSize(start, RIGHT, color);

            if (size1 < 2) return false;

            RectPoint minPointUp = start;
            RectPoint minPointDown = start;

            // The scan begins one step right of start, so start is never recorded as the crossing.
            // If start is still the value after the loop, no stem was found.
            var end = start + RIGHT;
            while (grid.Contains(end) && grid[end].PuzzleCellColor == color)
            {
                var pointShiftUp = end + UP;
                if (grid.Contains(pointShiftUp) && grid[pointShiftUp].PuzzleCellColor == color)
                {
                    minPointUp = end;
                }

                var pointShiftDown = end + DOWN;
                if (grid.Contains(pointShiftDown) && grid[pointShiftDown].PuzzleCellColor == color)
                {
                    minPointDown = end;
                }

                end += RIGHT;
            }

            if (minPointUp == start) return false;
            if (minPointDown == start) return false;
            // Only the last branching cell is kept, so a second stem shows up as extra cells and
            // fails the final count.
            if (minPointUp != minPointDown) return false;
            // A crossing at the bar's last cell makes a T, not a cross.
            if (minPointUp == end - RIGHT) return false;

            var size2 = CalcSize(minPointUp, UP, color);

            if (size2 == 0) return false;

            var size3 = CalcSize(minPointDown, DOWN, color);

            if (size3 == 0) return false;

            // For example, a bar of 3 with one-cell stems above and below its middle gives
            // 2+1+1+1=5 cells.
            var totalSize = size1 + size2 + size3 + 1;

            var list = grid.Where(point => grid[point].PuzzleCellColor == color).ToList();

            return totalSize == list.Count;
        }

        /// <summary>
        /// Finds the last cell along RIGHT that has a branch in UP. It must be neither the
        /// start nor the run's end, so the branch comes off the middle of the bar, forming a T-like
        /// shape.
        /// </summary>
        private static bool IsThree(RectPoint start, RectPoint shift1, RectPoint shift2)
        {
            var color = grid[start].PuzzleCellColor;

            var size1 = CalcSize(start, shift1, color);

            // A size1 of at least 2 means a bar of three or more cells, so the bar has an interior
            // cell.
            if (size1 < 2) return false;

            var minPoint = start;

            var end = start + shift1;
            // Scans the bar along shift1 and keeps the last cell whose shift2 neighbour has the
            // same colour.
            while (grid.Contains(end) && grid[end].PuzzleCellColor == color)
            {
                var pointShift = end + shift2;

                if (grid.Contains(pointShift) && grid[pointShift].PuzzleCellColor == color)
                {
                    minPoint = end;
                }

                end += shift1;
            }

            if (minPoint == start) return false;

            // start + shift1*size1 is the far end of the bar; together with the line above, this
            // keeps the branch off both ends.
            if (minPoint == start + shift1 * size1) return false;

            var size2 = CalcSize(minPoint, shift2, color);

            if (size2 == 0) return false;

            // For example, a bar of 3 (size1=2) with a one-cell branch gives 4.
            var totalSize = size1 + size2 + 1;

            var list = grid.Where(point => grid[point].PuzzleCellColor == color).ToList();

            return totalSize == list.Count;
        }

        /// <summary>
        /// Matches a run along shift1 from start, then a second run along shift2 from its end, with
        /// a branch along shift3 from an interior cell of that second run. The total is the three
        /// runs plus start; for example, size1=1 and size2=2 with a one-cell branch from the middle
        /// give 5.
        /// </summary>
        private static bool IsF(RectPoint start, RectPoint shift1, RectPoint shift2, RectPoint shift3)
        {
            var color = grid[start].PuzzleCellColor;

            var size1 = CalcSize(start, shift1, color);

            if (size1 == 0) return false;

            var end = start + shift1 * size1;

            var size2 = CalcSize(end, shift2, color);
            if (size2 == 0) return false;

            var minPoint = end;

            var endSpace = end + shift2;
            while (grid.Contains(endSpace) && grid[endSpace].PuzzleCellColor == color)
            {
                var pointShift = endSpace + shift3;

                if (grid.Contains(pointShift) && grid[pointShift].PuzzleCellColor == color)
                {
                    minPoint = endSpace;
                }

                endSpace += shift2;
            }

            // The branch may leave neither the turn cell nor the tip of the second run, so a
            // second run of only one step can never match.
            if (minPoint == end) return false;

            if (minPoint == end + shift2 * size2) return false;

            var size3 = CalcSize(minPoint, shift3, color);

            if (size3 == 0) return false;

            var totalSize = size1 + size2 + size3 + 1;

            var list = grid.Where(point => grid[point].PuzzleCellColor == color).ToList();

            return totalSize == list.Count;
        }

        /// <summary>
        /// Matches an H in the given orientation: a first column of size1 steps from start along
        /// shift1, a crossbar along shift2 from one interior cell of that column, and two runs
        /// along shift3 and shift4 at the crossbar's far end that form the second column.
        /// </summary>
        private static bool IsH(RectPoint start, RectPoint shift1, RectPoint shift2, RectPoint shift3, RectPoint shift4)
        {
            var color = grid[start].PuzzleCellColor;

            var size1 = CalcSize(start, shift1, color);

            // A size1 of at least 2 gives the first column an interior cell for the crossbar.
            if (size1 < 2) return false;

            var minPoint = start;

            var startSpace = start + shift1;
            while (grid.Contains(startSpace) && grid[startSpace].PuzzleCellColor == color)
            {
                var pointShift = startSpace + shift2;

                if (grid.Contains(pointShift) && grid[pointShift].PuzzleCellColor == color)
                {
                    minPoint = startSpace;
                }

                startSpace += shift1;
            }

            if (minPoint == start) return false;

            if (minPoint == start + shift1 * size1) return false;

            var size2 = CalcSize(minPoint, shift2, color);

            // A crossbar of two or more steps keeps the two columns at least one cell apart.
            if (size2 < 2) return false;

            var end = minPoint + shift2 * size2;

            var size3 = CalcSize(end, shift3, color);
            if (size3 == 0) return false;

            // Both arms are measured from the same end cell, so shift3 and shift4 must point
            // opposite ways to form one straight column; every H entry passes UP/DOWN or
            // LEFT/RIGHT.
            var size4 = CalcSize(end, shift4, color);
            if (size4 == 0) return false;

            // For example, a first column of 3 cells (size1=2), a crossbar of 2, and one cell
            // above and one below its end give 2+2+1+1+1=7.
            var totalSize = size1 + size2 + size3 + size4 + 1;

            var list = grid.Where(point => grid[point].PuzzleCellColor == color).ToList();

            // Logs the four run lengths before the final count comparison.
            Debug.Log(size1 + "," + size2 +  "," + size3 + "," + size4);
            return totalSize == list.Count;
        }

        /// <summary>
        /// Matches a run from start along shift1, a branch of two or more steps along shift2 from
        /// an interior cell, and a final run along shift3 from the branch's end. For example,
        /// size1=2, size2=2 and size3=1 give 6 cells.
        /// </summary>
        private static bool Is4(RectPoint start, RectPoint shift1, RectPoint shift2, RectPoint shift3)
        {
            var color = grid[start].PuzzleCellColor;

            var size1 = CalcSize(start, shift1, color);

            if (size1 < 2) return false;

            var minPoint = start;

            var startSpace = start + shift1;
            while (grid.Contains(startSpace) && grid[startSpace].PuzzleCellColor == color)
            {
                var pointShift = startSpace + shift2;

                if (grid.Contains(pointShift) && grid[pointShift].PuzzleCellColor == color)
                {
                    minPoint = startSpace;
                }

                startSpace += shift1;
            }

            if (minPoint == start) return false;

            if (minPoint == start + shift1 * size1) return false;

            var size2 = CalcSize(minPoint, shift2, color);
            // The branch needs two or more steps so that the final run stands apart from the first
            // run.
            if (size2 < 2) return false;

            var end = minPoint + shift2*size2;
            var size3 = CalcSize(end, shift3, color);

            if (size3 == 0) return false;


            var totalSize = size1 + size2 + size3 + 1;

            var list = grid.Where(point => grid[point].PuzzleCellColor == color).ToList();

            return totalSize == list.Count;
        }

        #endregion

        /// <summary>
        /// Counts same-colour cells in a straight line from start along shift, not counting start
        /// and stopping at the first cell that is off the grid or of another colour. For example,
        /// two matching cells to the RIGHT followed by a different colour give 2. Every walker
        /// relies on start being left out when it adds 1 for it.
        /// </summary>
        private static int CalcSize(RectPoint start, RectPoint shift, PuzzleCellColor color)
        {
            var result = 0;
            var end = start + shift;
            while (grid.Contains(end) && grid[end].PuzzleCellColor == color)
            {
                result++;
                end += shift;
            }

            return result;
        }

        /// <summary>
        /// Unlike CalcSize, this counts the start cell itself, walking toward larger Y; FullRect
        /// relies on that, so a column two cells tall from the corner gives 2. Returns 0 when (x,y)
        /// is off the grid or of another colour.
        /// </summary>
        public int getOneColorHeight(int x, int y, PuzzleCellColor color)
        {                       
            int size = 0;
            for (int i = y; isNotOutOfBounds(x, i) && grid[new RectPoint(x, i)].PuzzleCellColor == color; i++)
            {
                size++;
            }

            return size;
        }

        /// <summary>
        /// The same as getOneColorHeight but walking toward larger X, which gives FullRect its
        /// width.
        /// </summary>
        public int getOneColorWidth(int x, int y, PuzzleCellColor color)
        {            
            int size = 0;
            for (int i = x; isNotOutOfBounds(i, y) && grid[new RectPoint(i, y)].PuzzleCellColor == color; i++)
            {
                size++;
            }

            return size;
        }

        /// <summary>
        /// Grid-bounds test for the two run counters, using the same grid the grid property
        /// returns.
        /// </summary>
        private bool isNotOutOfBounds(int x, int y)
        {
            return gridSetup.Grid.Contains(new RectPoint(x, y));
        }
    }

    #endregion
}
