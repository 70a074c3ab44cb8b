/*
 * Checks the puzzle rules below the editor: ShapeChecker against hand-drawn regions,
 * PuzzleGenerator over thirty seeds, and FileUtils saving and loading a Save. Each shape case
 * paints one region red on a fresh 6x6 editor grid, puts the shape and side on its first cell and
 * compares CheckShape with the expected result. DefineShapes then runs on the same region, and any
 * cell it tags must pass CheckShape as well. The generator test looks only at the solution and
 * puzzle arrays it fills.
 */
using System;
using System.Linq;
using Assets.MeldeFen.Common.Utils;
using Assets.Scripts.Domain;
using Assets.Scripts.Generator;
using Assets.Scripts.Grid;
using Gamelogic.Grids;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The rules under the editor: shape checks, the generator, FileUtils.</summary>
    public class CheckerTests
    {
        /// <summary>"Side x,y ...": cells (y up) painted Red on a white 6x6 grid, the first the clue.</summary>
        [Theory]
        [InlineData("Corner", "R 2,2 2,3 1,2", true)]
        [InlineData("Corner", "R 2,2 2,3 3,2", false)]
        [InlineData("CornerPivotLeft", "D 3,1 3,2 3,3 2,3 1,3", true)]
        [InlineData("CornerPivotLeft", "D 3,1 3,2 3,3 4,3", false)]
        [InlineData("CornerPivotDown", "R 3,3 3,2 3,1 2,1 1,1", true)]
        [InlineData("CornerPivotDown", "R 3,3 3,2 3,1 4,1", false)]
        [InlineData("CornerFree", "R 1,1 2,1 3,1 3,2 3,3", true)]
        [InlineData("CornerFree", "R 1,1 2,1 3,1", false)]
        [InlineData("FullRect", "R 1,1 2,1 3,1 1,2 2,2 3,2", true)]
        [InlineData("FullRect", "R 1,1 2,1 3,1 1,2", false)] // an L: no cell off the clue's row and column
        [InlineData("FullRect", "R 1,1 2,1 3,1 1,2 2,2 2,3", false)] // row times column is 6, but 3,2 is missing, 2,3 outside
        [InlineData("ThreeFree", "R 3,1 3,2 3,3 2,2", true)]
        [InlineData("ThreeFree", "R 3,1 3,2 3,3 2,3", false)]
        [InlineData("Line", "R 2,1 2,2 2,3", true)]
        [InlineData("Line", "R 1,2 2,2 3,2", false)]
        [InlineData("BendFree", "R 1,1 2,1 2,2 3,2", true)]
        [InlineData("BendFree", "R 1,2 2,2 2,1 3,1", false)]
        [InlineData("BendFreeRight", "R 1,2 2,2 2,1 3,1", true)]
        [InlineData("BendFreeRight", "R 1,1 2,1 2,2 3,2", false)]
        [InlineData("Arc", "R 1,2 1,1 2,1 3,1 3,2", true)]
        [InlineData("Arc", "R 1,2 1,1 2,1 2,2", false)]
        [InlineData("Cross", "R 1,2 2,2 3,2 2,1 2,3", true)]
        [InlineData("Cross", "R 1,2 2,2 3,2 2,1 3,3", false)] // the two arms on different columns
        [InlineData("Cross", "R 1,2 2,2 3,2 3,1 3,3", false)] // a T: the bar crosses the arm's last cell
        [InlineData("H", "R 4,1 4,2 4,3 3,2 2,2 2,1 2,3", true)]
        [InlineData("H", "R 3,1 3,2 3,3 2,1 2,2 2,3", false)]
        [InlineData("4U", "R 4,1 4,2 4,3 3,2 2,2 2,1", true)]
        [InlineData("4U", "R 4,1 4,2 4,3 3,2 2,2 2,3", false)]
        [InlineData("4D", "R 4,1 4,2 4,3 3,2 2,2 2,3", true)]
        [InlineData("4D", "R 4,1 4,2 4,3 3,2 2,2 2,1", false)]
        [InlineData("FU", "R 1,1 2,1 2,2 2,3 2,4 1,3", true)]
        [InlineData("FU", "R 1,1 2,1 2,2 2,3 2,4 1,4", false)]
        [InlineData("FD", "R 1,4 2,4 2,3 2,2 2,1 1,2", true)]
        [InlineData("FD", "R 1,4 2,4 2,3 2,2 2,1 1,1", false)]
        public void CheckShape(string shape, string region, bool passes)
        {
            using (new TestGame("Editor"))
            {
                TestGame.Main.Build("6x6");
                var grid = ((RectGridBehaviour)TestGame.Main.gridSetup).Grid;
                // Reset after Build clears the grid, so only the painted region is red.
                TestGame.Main.gridSetup.Reset();
                // Skip(1) drops the side letter. Each point takes one digit on either side of the
                // comma, so "2,3" becomes (2, 3) and coordinates must stay within 0 to 9.
                var points = region.Split(' ').Skip(1).Select(p => new RectPoint(p[0] - '0', p[2] - '0')).ToList();
                points.ForEach(p => grid[p].PuzzleCellColor = PuzzleCellColor.Red);
                // The first listed cell is the clue, and it is the only cell given a shape and a
                // side.
                grid[points[0]].Shape = shape;
                // Any letter other than 'R' gives Down, which is what the "D" cases use.
                grid[points[0]].Side = region[0] == 'R' ? SideEnumType.Right : SideEnumType.Down;
                Assert.Equal(passes, ShapeChecker.Instance.CheckShape(points[0]));
                // Checkers holds the same checks for these two shapes.
                if (shape == "Cross" || shape == "FullRect")
                    Assert.Equal(passes, Checkers.CheckersSet[shape][grid[points[0]].Side](points));

                // Whatever DefineShapes tags the region with must pass CheckShape.
                grid[points[0]].Shape = null;
                ShapeChecker.Instance.DefineShapes();
                Assert.All(points.Where(p => grid[p].HasShape), p => Assert.True(ShapeChecker.Instance.CheckShape(p), grid[p].Shape + "/" + grid[p].Side));
            }
        }

        [Fact]
        public void GeneratorCoversTheGridWithRectanglesEachWithOneAreaClue()
        {
            for (int seed = 0; seed < 30; seed++)
            {
                // The seed is set before each generator runs, so every run draws the same thirty
                // puzzles and a failing seed can be rerun.
                UnityEngine.Random.InitState(seed);
                var gen = new PuzzleGenerator { rows = 6, cols = 5, puzzle = new int[6, 5], solution = new int[6, 5] };
                gen.generateBlockerPuzzle();
                // Flat index i maps to row i / 5 and column i % 5; for example, i = 7 is row 1,
                // column 2.
                var cells = Enumerable.Range(0, 30).Select(i => (r: i / 5, c: i % 5)).ToList();
                // No cell may keep 0 in solution.
                Assert.All(cells, p => Assert.NotEqual(0, gen.solution[p.r, p.c]));
                foreach (var region in cells.GroupBy(p => gen.solution[p.r, p.c]))
                {
                    int height = region.Max(p => p.r) - region.Min(p => p.r) + 1, width = region.Max(p => p.c) - region.Min(p => p.c) + 1;
                    // A region is a full rectangle exactly when its cell count equals its bounding
                    // box area. A 2×3 box needs all 6 cells, so an L of 4 cells fails. Two
                    // separate regions sharing one id also fail, because their joint box is larger
                    // than their count.
                    Assert.Equal(height * width, region.Count());
                    Assert.True(region.Count() > 1, "seed " + seed + ": a 1x1 region");
                    // Exactly one cell of each region carries a nonzero puzzle number, and that
                    // number equals the region's size.
                    Assert.Equal(new[] { region.Count() }, region.Select(p => gen.puzzle[p.r, p.c]).Where(n => n != 0));
                }
            }
        }

        [Fact]
        public void FileUtilsRoundTripsASaveAndMissesAFile()
        {
            // Points persistentDataPath at a new temp folder, where FileUtils then writes and
            // reads.
            Application.persistentDataPath = TestGame.Temp();
            var save = new Save { hints = 7, lastLevelPlayed = "1-2", lastTimeGotFreeDate = new DateTime(2020, 1, 2, 3, 4, 5, DateTimeKind.Utc) };
            save.completed.Add("1-2", new LevelState());
            save.lastPages["1"] = 2;
            save.events.Add("rated");
            FileUtils.SafeWriteToFile(save, "round.json");
            var back = FileUtils.LoadAndDeserialize<Save>("round.json");
            // Comparing the serialized text checks every saved field, including the dictionaries
            // and the event list.
            Assert.Equal(FileUtils.Serialize(save), FileUtils.Serialize(back));
            Assert.True(back.hints == 7 && back.completed.ContainsKey("1-2"));
            // A file that was never written loads as null instead of throwing.
            Assert.Null(FileUtils.LoadAndDeserialize<Save>("missing.json"));
        }
    }
}
