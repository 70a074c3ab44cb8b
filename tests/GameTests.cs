/*
 * Plays the game scene through TestGame's commands: clicks on named view buttons, presses and
 * drags on board cells, keys, waits and show. The text from show lists the open views, the board
 * rows and the sound, ads and store messages. The static helpers, which other test classes also
 * import, start a game on a fresh data folder with an optional save.json, pick a level, paint
 * strokes, and read the board and the saved JSON. Solve instead paints a whole solution straight
 * into the cells and runs the win check. Each test walks through one screen or feature and checks
 * what show prints and what save.json holds.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Assets.Scripts;
using Assets.Scripts.Controllers;
using Assets.Scripts.Domain;
using Newtonsoft.Json.Linq;
using Prime31;
using UnityEngine;
using Xunit;

namespace Tests
{
    // The game scene, a test for each thing it does, played through the host's commands.
    public class GameTests
    {
        internal const string Level1 = "White White Green2|Red4 White White|White Gray3 White";
        // Level 1's solution as strokes (cells "X Y", press, drags, release): Red4, Green2, Gray3 in two.
        internal const string Win1 = "0 1,1 2;2 2,2 1;1 0,0 0;1 0,2 0";
        /// <summary>
        /// A save with level 1-1 completed, for tests that need progress past the first level.
        /// </summary>
        const string Done11 = "{\"completed\":{\"1-1\":{}}}";

        // A game on a fresh data folder, holding save as save.json when given.
        internal static TestGame Start(string save = null)
        {
            // A new temp folder for each game keeps one test's save out of another's.
            string data = TestGame.Temp();
            if (save != null) File.WriteAllText(Path.Combine(data, "save.json"), save);
            return new TestGame(data: data);
        }

        /// <summary>
        /// Level buttons count from 0, so level n is Levels.(n - 1).
        /// </summary>
        internal static void Pick(TestGame g, int level) =>
            g.Do("click TitleView.Play", "click LevelsView.Levels." + (level - 1) + ".Select");

        internal static void Paint(TestGame g, string strokes)
        {
            // A stroke's first cell is pressed, the rest are dragged to, and the release repeats
            // the last cell. A one-cell stroke such as "0 0" is a tap.
            foreach (var cells in strokes.Split(';').Select(s => s.Split(',')))
                g.Do(cells.Select((c, i) => (i == 0 ? "press " : "drag ") + c).Append("release " + cells.Last()).ToArray());
        }

        internal static void Has(string text, params string[] parts) => Assert.All(parts, p => Assert.Contains(p, text));

        /// <summary>
        /// The first line of show names the open views, starting with the one underneath.
        /// </summary>
        internal static void On(TestGame g, string views) => Assert.Equal("views: " + views, g.Do("show").Split('\n')[0]);

        // The board's rows, top first, cells one space apart, rows joined by "|".
        internal static string Board(TestGame g) => string.Join("|", Regex.Matches(g.Do("show"), @"(?m)^  \d+: (.*)$")
            .Select(m => Regex.Replace(m.Groups[1].Value.Trim(), " +", " ")));

        internal static JObject Saved(TestGame g) => JObject.Parse(File.ReadAllText(Path.Combine(g.Data, "save.json")));

        // Paints each cell its jsonCell colour, or "index=Colour" from changes, then runs the win check.
        internal static void Solve(string changes = "")
        {
            // A repeated index makes ToDictionary throw, and an unknown colour name makes
            // Enum.Parse throw.
            var set = changes.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(c => c.Split('='))
                .ToDictionary(p => int.Parse(p[0]), p => p[1]);
            // i counts cells in ForEachCell's order, so each index in changes names the cell at
            // that position.
            int i = 0;
            TestGame.Main.gridSetup.ForEachCell(cell =>
                cell.PuzzleCellColor = Enum.Parse<PuzzleCellColor>(set.TryGetValue(i++, out var c) ? c : cell.jsonCell.color));
            ((InGameMouseHandler)TestGame.Main.mouseHandler).CheckWinState();
        }

        [Fact]
        public void Start_ShowsTitle_PlaysMusic_CreatesSave()
        {
            using var g = new TestGame();
            Has(g.Do("show"), "views: TitleView\n", "[Sound] Danoizz_MorningAgain");
            // The save file is written at start, before anything is played.
            Assert.True(File.Exists(Path.Combine(g.Data, "save.json")));
        }

        [Fact]
        public void Title_Toggles_Rate_Play_Continue()
        {
            using var g = Start();
            Assert.Contains("TitleView.CompleteText \"0%\"", g.Do("show"));
            // With no level played, Continue is hidden, and clicking it reports that.
            Assert.Contains("is hidden", g.Do("click TitleView.Continue"));
            g.Do("click TitleView.ToggleMusic", "click TitleView.ToggleSound");
            // Exactly two AudioSources sit under the SoundController, and the two toggles leave
            // both muted and the settings saved.
            Assert.Equal(new[] { true, true }, SoundController.Instance.GetComponentsInChildren<AudioSource>().Select(a => a.mute));
            Assert.True((bool)Saved(g)["isMusicOff"] && (bool)Saved(g)["isSoundOff"]);
            g.Do("click TitleView.Rate");
            On(g, "TitleView, RateUsView");
            g.Do("key Escape", "click TitleView.Play");
            On(g, "LevelsView");
            g.Do("click LevelsView.Levels.0.Select");
            Paint(g, Win1);
            g.Do("click WinView.OpenLevelsView", "click LevelsView.Back");
            // One of the pack's four levels completed gives 25%.
            Assert.Contains("TitleView.CompleteText \"25%\"", g.Do("show"));
            g.Do("click TitleView.Continue");
            On(g, "BoardView");
            // Continue reopens level 1 at its starting board.
            Assert.Equal(Level1, Board(g));
        }

        [Fact]
        public void LevelList_Marks_Pages_Back_Shop_Pick()
        {
            string assets = TestGame.CopyAssets();
            // 45 levels in pack 1 make three pages of 20: levels 1–20, 21–40 and 41–45.
            File.WriteAllText(Path.Combine(assets, "Resources", "json-meta.json"), "{\"levelsInPackCounts\":{\"1\":45}}");
            using var g = new TestGame(assets: assets);
            TestGame.Main.save.completed["1-3"] = new LevelState();
            g.Do("click TitleView.Play");
            Assert.Contains("PageText \"1/3\", LevelsView.Levels: [0] 1  [1] 2  [2] 3 done  [3] 4  [4] 5 ", g.Do("show"));
            g.Do("click LevelsView.PrevPage");
            // PrevPage on the first page wraps to the last one, and the saved page is 2, counted
            // from 0.
            Assert.Contains("PageText \"3/3\", LevelsView.Levels: [0] 41  [1] 42  [2] 43  [3] 44  [4] 45\n", g.Do("show"));
            Assert.Equal(2, (int)Saved(g)["lastPages"]["1"]);
            // NextPage wraps back to page 1, then a leftward drag from x 700 to 400 turns to page
            // 2.
            g.Do("click LevelsView.NextPage", "press 700 900", "drag 400 900", "release 400 900");
            Assert.Contains("PageText \"2/3\", LevelsView.Levels: [0] 21 ", g.Do("show"));
            g.Do("click LevelsView.Back");
            On(g, "TitleView");
            g.Do("click TitleView.Play", "click LevelsView.OpenShopView");
            // Play reopens the remembered page, and the shop opens over the level list.
            Assert.Contains("views: LevelsView, ShopView\n  LevelsView: LevelsView.PageText \"2/3\"", g.Do("show"));
            // A press at x 100 released at 400 swipes back to page 1, where item 1 is level 2,
            // whose top row is four cells wide.
            g.Do("click ShopView.Back", "press 100 900", "release 400 900", "click LevelsView.Levels.1.Select");
            On(g, "BoardView");
            Assert.Equal("Red4 White White White", Board(g).Split('|')[0]);
        }

        [Fact]
        public void PlayLevel_PaintsToWin_ShapesAndHiddenCell()
        {
            using (var first = Start())
            {
                Pick(first, 1);
                Paint(first, Win1);
                Has(first.Do("show"), "views: WinView\n", "[Sound] cat_super");
                Assert.NotNull(Saved(first)["completed"]["1-1"]);
            }
            using var g = Start();
            Pick(g, 4);
            Paint(g, "4 1,4 0;4 1,4 2;0 2,0 1;0 2,0 3,1 3;1 4,0 4;1 4,2 4,2 3;3 0,0 0;2 2,1 2;2 2,3 2;4 3,3 4");
            Assert.Equal("Gray White Gray1-3 White Blue:Line/Right", Board(g).Split('|')[3]);
            // The last two strokes complete level 4.
            Paint(g, "2 1,1 1;2 1,3 1");
            On(g, "WinView");
            Assert.NotNull(Saved(g)["completed"]["1-4"]);
        }

        [Fact]
        public void Hints_FillACell_NoneLeftOpensShop()
        {
            using var g = Start();
            Pick(g, 1);
            g.Do("click BoardView.UseHint");
            Paint(g, "0 0");
            // After UseHint, a tap fills (0, 0), which is shown with a *.
            Assert.Equal("Gray* Gray3 White", Board(g).Split('|')[2]);
            // One hint is spent: 10 becomes 9, both on screen and in the save.
            Assert.Contains("BoardView.HintsNumber \"9\"", g.Do("show"));
            Assert.Equal(9, (int)Saved(g)["hints"]);
            TestGame.Main.save.hints = 0;
            g.Do("click BoardView.UseHint");
            // With no hints left, UseHint opens the shop over the board.
            On(g, "BoardView, ShopView");
        }

        [Fact]
        public void WinView_Next_RateRequestAndInterstitialCadence()
        {
            using var g = Start();
            // Sets gamesPlayed just before the win, then solves the current level and presses
            // Next.
            string NextAfter(int played)
            {
                TestGame.Main.save.gamesPlayed = played;
                Solve();
                return g.Do("click WinView.Next", "show");
            }
            Pick(g, 1);
            Paint(g, Win1);
            Assert.NotNull(Saved(g)["completed"]["1-1"]);
            var show = g.Do("click WinView.Next", "show");
            Assert.StartsWith("views: BoardView\n", show);
            Assert.DoesNotContain("[Ads] interstitial", show);
            // Next goes on to level 2, a 4×4 board.
            Assert.Equal("Red4 White White White|White White White Green4|White Gray3 White White|Blue3 White White Yellow?", Board(g));
            // The rounds go level by level. Level 2 solved with 19 games played opens the rate
            // dialog, level 3 with 14 shows an interstitial, and level 4, the pack's last, with 0
            // goes to the level list.
            show = NextAfter(19);
            Assert.StartsWith("views: BoardView, RateUsView\n", show);
            Assert.DoesNotContain("[Ads] interstitial", show);
            g.Do("key Escape");
            Has(NextAfter(14), "views: BoardView\n", "[Ads] interstitial");
            Assert.StartsWith("views: LevelsView\n", NextAfter(0));
        }

        [Fact]
        public void Pause_Resume_Toggles_Restart_Levels()
        {
            using var g = Start();
            Pick(g, 1);
            Paint(g, "0 1,1 2");
            g.Do("key Escape");
            On(g, "BoardView, PauseView");
            Paint(g, "2 2,2 1");
            Assert.Equal("Red Red Green2|Red4 Red White|White Gray3 White", Board(g));
            g.Do("click PauseView.Resume", "click BoardView.Pause", "click PauseView.ToggleMusic", "click PauseView.ToggleSound");
            Has(g.Do("show"), "PauseView.IsMusicOff", "PauseView.IsSoundOff");
            Assert.True((bool)Saved(g)["isMusicOff"] && (bool)Saved(g)["isSoundOff"]);
            g.Do("click PauseView.Restart");
            On(g, "BoardView");
            Assert.Equal(Level1, Board(g));
            g.Do("click BoardView.Pause", "click PauseView.Levels");
            On(g, "LevelsView");
        }

        [Fact]
        public void Shop_Prices_RefusedBuy_FreeOncePerDay_Video_PaidBuyRemovesAds()
        {
            using var g = Start(Done11);
            Pick(g, 1);
            g.Do("click BoardView.OpenShopView");
            Has(g.Do("show"), "Lot1Price \"$0.99\"", "Lot2Price \"$2.99\"", "Lot3Price \"$5.99\"", "Lot5Price \"FREE\"");
            // An unpaid purchase is refused and the hints stay at 10.
            Has(g.Do("click ShopView.BuyLot1", "show"), "[Store] purchase com.meldefen.shikaku.hints1 refused: unpaid", "hints: 10");
            // The free lot gives one hint and then shows LATER, so the second click adds nothing.
            Has(g.Do("click ShopView.BuyLot5", "click ShopView.BuyLot5", "show"), "Lot5Price \"LATER\"", "hints: 11");
            // Moving the last free date 25 hours back makes the free lot FREE again when the shop
            // reopens. Lot 4 then shows an interstitial and adds a hint.
            TestGame.Main.save.lastTimeGotFreeDate = DateTime.UtcNow.AddHours(-25);
            Has(g.Do("click ShopView.Back", "click BoardView.OpenShopView", "click ShopView.BuyLot4", "show"),
                "Lot5Price \"FREE\"", "[Ads] interstitial", "hints: 12");
            GoogleIAB.MakeNextPurchasePaid();
            // A paid lot 2 adds 35 hints (12 becomes 47), turns ads off and hides the banner.
            Has(g.Do("click ShopView.BuyLot2", "show"), "ShopView.HintsNumber \"47\"", "[Ads] banner hidden");
            Assert.True((bool)Saved(g)["isAdsOff"]);
            Assert.Equal(47, (int)Saved(g)["hints"]);
            // 14 games played would bring an interstitial after Next, as in the cadence test, but
            // with ads off none shows.
            TestGame.Main.save.gamesPlayed = 14;
            g.Do("click ShopView.Back");
            Paint(g, Win1);
            g.Do("show");
            Assert.DoesNotMatch(@"\[Ads\] (banner shown|interstitial)", g.Do("click WinView.Next", "show"));
        }

        [Fact]
        public void RateDialog_RateOpensStoreAndStopsRequests_CancelCloses()
        {
            using var g = Start();
            g.Do("click TitleView.Rate", "click RateUsView.Cancel");
            On(g, "TitleView");
            // Rate opens the store page, closes the dialog and turns rate requests off in the
            // save.
            Has(g.Do("click TitleView.Rate", "click RateUsView.Rate", "show"), "views: TitleView\n",
                "[Store] open url https://play.google.com/store/apps/details?id=com.meldefen.shikaku");
            Assert.True((bool)Saved(g)["isRateRequestOff"]);
            // 19 games played would open the rate dialog after Next, but with requests off Next
            // goes straight to the board.
            TestGame.Main.save.gamesPlayed = 19;
            Pick(g, 1);
            Paint(g, Win1);
            g.Do("click WinView.Next");
            On(g, "BoardView");
        }

        [Fact]
        public void BackKey_OnEveryScreen_QuitsFromTitle()
        {
            using var g = Start();
            // what opens a screen > the views after Escape on it
            foreach (var step in new[] { "click TitleView.Rate>TitleView", "click TitleView.Play>TitleView",
                "click TitleView.Play|click LevelsView.OpenShopView>LevelsView", "click LevelsView.Levels.0.Select>BoardView, PauseView",
                ">BoardView", "click BoardView.OpenShopView>BoardView" })
            {
                // Each step has the form "commands>views": the commands are split on |, Escape is
                // appended, and the views are those left open. The empty step only presses Escape,
                // which closes the pause view opened by the step before.
                var parts = step.Split('>');
                g.Do(parts[0].Split('|', StringSplitOptions.RemoveEmptyEntries).Append("key Escape").ToArray());
                On(g, parts[1]);
            }
            Paint(g, Win1);
            g.Do("key Escape");
            On(g, "LevelsView");
            g.Do("click LevelsView.Back");
            // Back reaches the title without quitting; only Escape on the title requests the quit.
            Assert.False(Engine.QuitRequested);
            g.Do("key Escape");
            Assert.True(Engine.QuitRequested);
        }

        [Fact]
        public void Ads_BannerOnceLevel1Done_HiddenOnWin_NoneWhenAdsOff()
        {
            using (var fresh = Start())
                Assert.DoesNotContain("[Ads]", fresh.Do("show"));
            using (var done = Start(Done11))
            {
                // With 1-1 completed, the banner is requested at start, hidden on a win and shown
                // again on the level list.
                Assert.Contains("[Ads] banner requested", done.Do("show"));
                Pick(done, 1);
                Paint(done, Win1);
                Assert.Contains("[Ads] banner hidden", done.Do("show"));
                Assert.Contains("[Ads] banner shown", done.Do("click WinView.OpenLevelsView", "show"));
            }
            using var g = Start("{\"isAdsOff\":true,\"completed\":{\"1-1\":{}}}");
            Pick(g, 1);
            Paint(g, Win1);
            // isAdsOff in the save keeps every ad message away, even after Next.
            Assert.DoesNotContain("[Ads]", g.Do("click WinView.Next", "show"));
        }

        [Fact]
        public void Progress_KeptAcrossRestart()
        {
            string data;
            using (var first = Start())
            {
                data = first.Data;
                Pick(first, 1);
                first.Do("click BoardView.UseHint");
                Paint(first, "0 0;" + Win1);
                first.Do("click WinView.OpenLevelsView", "click LevelsView.Back", "click TitleView.ToggleSound");
            }
            // A new game on the same data folder must show the first game's progress, sound
            // setting and hint count.
            using var g = new TestGame(data: data);
            Has(g.Do("show"), "TitleView.CompleteText \"25%\"", "TitleView.IsSoundOff", "hints: 9");
            Assert.Contains("[0] 1 done  [1] 2  ", g.Do("click TitleView.Play", "show"));
            g.Do("click LevelsView.Back", "click TitleView.Continue");
            Assert.Equal(Level1, Board(g));
        }
    }
}
