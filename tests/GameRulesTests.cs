using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Domain;
using Xunit;
using static Tests.GameTests;

namespace Tests
{
    // The rules the game rests on: the win check, the painting gestures, the save.
    public class GameRulesTests
    {
        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        [InlineData(3)]
        [InlineData(4)]
        public void ShippedSolution_PassesTheWinCheck(int level)
        {
            using var g = Start();
            Pick(g, level);
            Solve();
            On(g, "WinView");
        }

        // Solutions with cells changed ("index=Colour", index = y * width + x); expected in show.
        [Theory]
        [InlineData(1, "2=Green", "views: BoardView\n")] // wrong count: Gray 2, Green 3
        [InlineData(1, "2=Green 5=Gray", "views: BoardView\n")] // broken run: Green at (2,0) and (2,2)
        [InlineData(1, "0=Red 4=Gray", "views: BoardView\n")] // right counts and unbroken runs, but Red and Gray are Ls
        [InlineData(1, "0=White", "views: BoardView\n")] // a white cell left
        [InlineData(2, "7=White", " Yellow2\n")] // one colour left, the hidden cell's own: revealed
        [InlineData(2, "7=White 8=White", " Yellow?\n")] // two colours left: still hidden
        [InlineData(2, "8=White", " Yellow?\n")] // one left, not its own: still hidden
        public void WinCheck_NumbersAndHiddenCell(int level, string changes, string expected)
        {
            using var g = Start();
            Pick(g, level);
            Solve(changes);
            Assert.Contains(expected, g.Do("show"));
        }

        // Strokes ("X Y" cells, press, drags, release; ";" between strokes) and the board after them.
        [Theory]
        // a rectangle that shrinks gives back the cells it left, with their colours before the drag
        [InlineData(1, "2 2,2 1;0 1,2 2,1 2", "Red Red Green2|Red4 Red Green|White Gray3 White")]
        // a path that steps back undoes its tail
        [InlineData(3, "0 3,0 2,0 1,0 2", "Red:Line/Right White Green3 White|Red White White White|White Gray:FullRect/Right White Yellow:Line/Right|White Blue3 White White")]
        // a tap clears a painted cell, not a clue
        [InlineData(1, "0 1,1 2;1 1;0 1", "Red Red Green2|Red4 White White|White Gray3 White")]
        public void Painting_Gestures(int level, string strokes, string board)
        {
            using var g = Start();
            Pick(g, level);
            Paint(g, strokes);
            Assert.Equal(board, Board(g));
        }

        [Theory]
        [InlineData("", 0, 0)]
        [InlineData("1-1 1-3", 3, 50)]
        [InlineData("1-2 1-4 1-3 1-1 1-9", 9, 100)] // 5 of 4 levels: clamped
        public void Save_BiggestCompleteAndPercent(string completed, int biggest, int percent)
        {
            using var _ = new TestGame();
            var save = TestGame.Main.save;
            foreach (var key in completed.Split(' ', StringSplitOptions.RemoveEmptyEntries))
                save.completed[key] = new LevelState();
            Assert.Equal(biggest, save.BiggestComplete);
            Assert.Equal(percent, save.CompletedPercent);
        }

        [Fact]
        public void Save_LastLevelPagesAndFreeHint()
        {
            var save = new Save { lastLevelPlayed = "1-2", lastLevelPlayedCellIndexes = new List<int> { 1 }, lastLevelFixedCellIndexes = new List<int> { 2 } };
            save.SetLastLevel("1-2");
            Assert.Equal(new[] { 1, 2 }, save.lastLevelPlayedCellIndexes.Concat(save.lastLevelFixedCellIndexes));
            save.SetLastLevel("1-3");
            Assert.Equal("1-3", save.lastLevelPlayed);
            Assert.Null(save.lastLevelPlayedCellIndexes);
            Assert.Null(save.lastLevelFixedCellIndexes);

            save.SetLastPage(1, 1);
            save.SetLastPage(1, 2);
            Assert.Equal(2, save.GetLastPage(1));
            Assert.Equal(0, save.GetLastPage(2));

            save.lastTimeGotFreeDate = DateTime.UtcNow.AddHours(-23);
            Assert.False(save.HasFree);
            save.lastTimeGotFreeDate = DateTime.UtcNow.AddHours(-25);
            Assert.True(save.HasFree);
        }
    }
}
