/*
 * Drives the level editor through TestGame's text commands ("press x y", "key ...", "call
 * Type.Method ...", "wait", "show"). It checks the board text that show prints, the grid cells and
 * the JSON files in the game's Resources folder. A press and release on one cell selects it, and
 * the calls and keys that follow act on the selected cell. The last test opens the default scene
 * instead and checks its effects and the title shimmer.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Assets.Scripts.Domain;
using Assets.Scripts.Grid;
using Gamelogic.Grids;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The level editor and the scene scripts.</summary>
    public class EditorTests
    {
        /// <summary>
        /// Rows appear as show prints them, highest y first. The row labelled 0 is the bottom,
        /// where (1, 0) holds Gray3.
        /// </summary>
        static readonly string[] Level1 = { "2: Red    Red    Green2", "1: Red4   Red    Green", "0: Gray   Gray3  Gray" };

        static PuzzleCell At(int x, int y) => ((RectGridBehaviour)TestGame.Main.gridSetup).Grid[new RectPoint(x, y)];

        static List<PuzzleCell> Cells() => TestGame.Main.gridSetup.GetCells();

        static string Select(int x, int y) => "press " + x + " " + y + "\nrelease " + x + " " + y;

        static string Run(TestGame game, params string[] lines) => game.Do(string.Join("\n", lines).Split('\n'));

        static JObject Json(TestGame game, string name) => JObject.Parse(File.ReadAllText(Path.Combine(game.Assets, "Resources", name + ".json")));

        [Fact]
        public void OpenShowsLevelOneAndThePaletteOfShapes()
        {
            using (var game = new TestGame("Editor"))
            {
                string board = game.Do("show");
                Assert.All(Level1, row => Assert.Contains(row, board));
                string palette = Run(game, Select(0, 0), Select(0, 0), "show");
                Assert.Contains("palette", palette);
                // Palette entries print as "White:<shape>/Right". Their sorted names must equal
                // the sorted keys of the dictionary in shapes.json, so each shape appears exactly
                // once.
                var shown = Regex.Matches(palette, @"White:([^/]+)/Right").Select(m => m.Groups[1].Value).OrderBy(s => s);
                Assert.Equal(((JObject)Json(game, "shapes")["dictionary"]).Properties().Select(p => p.Name).OrderBy(s => s), shown);
            }
        }

        [Fact]
        public void EditsTheSelectedCell()
        {
            using (var game = new TestGame("Editor"))
            {
                // A trailing ^ marks the selected cell; (0, 1) is Level 1's Red4.
                Assert.Contains("Red4^", Run(game, Select(0, 1), "show"));
                Assert.Contains("Red3^", game.Do("call Main.SetNumber 3", "show"));
                Assert.Contains("Red:Line/Right^", game.Do("call Main.SetShape Line", "show"));
                // A press and release with a third argument of 1 on the selected cell turns its
                // side from Right to Down.
                Assert.Contains("Red:Line/Down^", game.Do("press 0 1 1", "release 0 1 1", "show"));
                Assert.Contains("White:Line/Down^", game.Do("call Main.SetColor 0", "show"));
                // White, Red, Green, Gray are used: C takes the next.
                Assert.Contains("Yellow:Line/Down^", game.Do("key C", "show"));
                TestGame.Main.SetShape(""); // an empty shape is no shape
                Assert.Equal(PuzzleCellMode.Colored, At(0, 1).Mode);
                Assert.Contains("Yellow^", game.Do("key Delete", "show"));
                TestGame.Main.selectedState = (int)PuzzleCellState.QuestionMark;
                Assert.Contains("Yellow?^", game.Do("wait 0.1", "show"));

                // Selecting (2, 0) twice opens the palette. After the wait, a click at (2, 1)
                // gives the cell the Line shape and returns to the board.
                Run(game, Select(2, 0), Select(2, 0), "wait 0.3", "press 2 1", "release 2 1");
                Assert.Equal("Line", At(2, 0).Shape);
                Assert.Contains("board", game.Do("show"));

                game.Do("key LeftControl+Delete");
                // A null Shape adds nothing to the string, so "White" means a white cell with no
                // shape.
                Assert.All(Cells(), c => Assert.Equal("White", c.PuzzleCellColor + c.Shape));
            }
        }

        [Fact]
        public void SaveWritesThePackAndSaveAsNewGrowsIt()
        {
            using (var game = new TestGame("Editor"))
            {
                Run(game, Select(1, 0), "call Main.SetNumber 5", "call Main.Save");
                // cells[1] is (1, 0) on the 3-wide board (index y × 3 + x), which is the cell just
                // set to 5.
                Assert.Equal(5, (int)Json(game, "levels-1")["levels"][0]["cells"][1]["number"]);
                using (var again = new TestGame("Editor", assets: game.Assets))
                {
                    Assert.Contains("0: Gray   Gray5  Gray", again.Do("show"));
                    // asNew makes Save append the level, so both the pack's level list and its
                    // count in json-meta reach 5.
                    TestGame.Main.asNew = true;
                    again.Do("call Main.Save");
                }
                Assert.Equal(5, ((JArray)Json(game, "levels-1")["levels"]).Count);
                Assert.Equal(5, (int)Json(game, "json-meta")["levelsInPackCounts"]["1"]);
            }
        }

        [Fact]
        public void GeneratesARandomPuzzle()
        {
            using (var game = new TestGame("Editor"))
            {
                game.Do("call PuzzleGenerator.Go 4x4");
                Assert.Equal(new[] { 4, 4 }, new[] { TestGame.Main.gridSetup.Width, TestGame.Main.gridSetup.Height });
                var clues = Cells().Where(c => c.HasNumber).ToList();
                // The regions cover the grid, so the clue numbers sum to 4 × 4 = 16.
                Assert.Equal(16, clues.Sum(c => c.Number));
                Assert.All(clues, c => Assert.InRange(c.Number, 2, 4));
                // Equal counts mean every clue has its own colour and none is white.
                Assert.Equal(clues.Count, clues.Select(c => c.PuzzleCellColor).Where(c => c != PuzzleCellColor.White).Distinct().Count());
            }
        }

        [Fact]
        public void DefinesShapesOfPaintedRegionsAndColoursTheClues()
        {
            using (var game = new TestGame("Editor"))
            {
                game.Do("call Main.Build 3x3", "key LeftControl+Delete");
                var regions = new Dictionary<int, string>
                {
                    { 1, "0,0 1,0 2,0 Line/Down" }, { 2, "0,1 0,2 Line/Right" }, { 5, "2,1 2,2 1,2 CornerFree/Down" }
                };
                // Tokens without a comma are the expected shapes and are skipped. Each cell is
                // selected, given the region's colour number and waited on before the next.
                foreach (var region in regions)
                    foreach (var p in region.Value.Split(' ').Where(p => p.Contains(',')))
                        Run(game, Select(p[0] - '0', p[2] - '0'), "call Main.SetColor " + region.Key, "wait 0.3");
                game.Do("call ShapeChecker.DefineShapes");
                foreach (var region in regions)
                {
                    var tagged = Cells().Where(c => (int)c.PuzzleCellColor == region.Key && c.HasShape).ToList();
                    // Each region gets exactly one tagged cell: the row of three is tagged
                    // Line/Down and the column of two Line/Right.
                    Assert.Equal(region.Value.Split(' ').Last(), Assert.Single(tagged).Shape + "/" + tagged[0].Side);
                }

                game.Do("call Main.SetColors");
                var clues = Cells().Where(c => c.HasShape).ToList();
                // SetColors gives the three clues three different colours and leaves every other
                // cell white.
                Assert.Equal(3, clues.Select(c => c.PuzzleCellColor).Where(c => c != PuzzleCellColor.White).Distinct().Count());
                Assert.All(Cells().Except(clues), c => Assert.Equal(PuzzleCellColor.White, c.PuzzleCellColor));
            }
        }

        [Fact]
        public void MiddleClickThenLLoadsTheSolutionAndWins()
        {
            var logs = new List<string>();
            Application.LogCallback log = (message, stack, type) => logs.Add(message);
            using (var game = new TestGame("Editor"))
            {
                game.Do("key LeftControl+Delete");
                Application.logMessageReceived += log;
                // On the cleared board, a press and release with a third argument of 2, followed
                // by key L, bring back Level 1's rows and log WIN.
                string board = game.Do("press 1 1 2", "release 1 1 2", "key L", "show");
                Application.logMessageReceived -= log;
                Assert.All(Level1, row => Assert.Contains(row, board));
                Assert.Contains("WIN", logs);
            }
        }

        [Fact]
        public void SceneScriptsSetUpEffectsAndShimmerTheTitle()
        {
            using (var game = new TestGame())
            {
                var sparkles = GameObject.Find("Effects").transform.Find("Sparkles");
                Assert.True(sparkles.gameObject.activeSelf);
                var renderer = sparkles.GetComponent<Renderer>();
                Assert.Equal(3000, renderer.sharedMaterial.renderQueue);
                Assert.Equal("Sparkles", renderer.sharedMaterial.name);
                Assert.Equal("Foreground", renderer.sortingLayerName);

                var sprite = GameObject.Find("Decor").transform.Find("Sprite1").GetComponent<SpriteRenderer>();
                float before = sprite.color.a;
                game.Do("wait 1");
                Assert.NotEqual(before, sprite.color.a);
                // After one second the sprite's alpha has changed and lies between 0.5 and 0.6.
                Assert.InRange(sprite.color.a, 0.5f, 0.6f);
                game.Do("click TitleView.Play");
                float hidden = sprite.color.a;
                game.Do("wait 1");
                // After Play is clicked, the alpha no longer changes.
                Assert.Equal(hidden, sprite.color.a);
            }
        }
    }
}
