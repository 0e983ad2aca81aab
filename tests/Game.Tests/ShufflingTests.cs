/*
 * Checks the shuffling level in its wizard, brains, junkyard and zoo forms, and losing it by
 * running out of turns. The card listing from Cards is turned into position strings, so the tests
 * can tell whether cards moved, and how. Each test waits for the level to start, spends turns with
 * Miss or wins rounds with WinRounds, then waits for the ending to load the map or the next story.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    public class ShufflingTests
    {
        /// <summary>The wizard's level as the dumpster story hands it on (the map's step 23).</summary>
        static GamePlayer.Player Wizard() => TestGame.Level("Shuffling", 2, 4, new[] { 20, 20, 20 }, new[] { 4, 6, 10 }, new[] { 8, 8, 10 }, new[] { 1, 2, 3 }, 1);

        /// <summary>
        /// The "x, y, z" text inside each "at (...)" in the card listing, in listing order, so the
        /// same index means the same card before and after.
        /// </summary>
        static string[] Positions(GamePlayer.Player game) =>
            Regex.Matches(game.Cards(), @" at \(([^)]*)\)").Select(m => m.Groups[1].Value).ToArray();

        [Fact]
        public void TheWizardSwapsRowsOnAMissAndTurnsIntoACatWhenBeaten()
        {
            var game = Wizard();
            game.Wait(2);
            var before = Positions(game);
            string[] after = before;
            // Misses up to four times until a swap changes some position.
            for (int miss = 0; miss < 4 && after.SequenceEqual(before); miss++)
            {
                game.Miss();
                game.Wait(1);
                after = Positions(game);
            }
            Assert.NotEqual(before, after);
            // A swap only moves cards: the set of positions stays the same.
            Assert.Equal(before.OrderBy(p => p), after.OrderBy(p => p));
            var moved = Enumerable.Range(0, before.Length).Where(i => before[i] != after[i]).ToList();
            // Every moved card keeps its x and changes row. The moved cards come from exactly two
            // distinct y values, meaning two rows swapped.
            Assert.All(moved, i => Assert.Equal(before[i].Split(',')[0], after[i].Split(',')[0]));
            Assert.Equal(2, moved.Select(i => before[i].Split(',')[1]).Distinct().Count());
            var rows = Enumerable.Range(1, 4).Select(r => TestGame.Position(game.Show("row" + r))).ToList();
            // Each wizard ray clone must sit exactly on one of row1 to row4.
            Assert.All(game.Show("Shot2(Clone)").Split('\n'), ray => Assert.Contains(rows, row => row == TestGame.Position(ray)));
            game.WinRounds(3);
            Assert.Contains("trigger act", game.Show("gandalfToCat"));
            Assert.StartsWith("gBubble1", game.Show("gBubble1"));
            // The win turns the wizard into a cat and moves his first accessory to its first
            // target. About 25 seconds later the map opens with step 23 rated.
            TestGame.Near(game.Show("accessoryTarget0_1"), game.Show("gandalfAccessory0"));
            game.Wait(25);
            Assert.Equal("Scene: TerrainMapScene", game.Scene());
            Assert.Contains("stepRating23 = 1", game.Prefs());
        }

        [Fact]
        public void TheBrainsLightRoundByRoundAndTheWinGoesOnToTheLambs()
        {
            var game = TestGame.Level("Shuffling", 2, 0, new[] { 20, 20, 20 }, new[] { 4, 4, 6 }, new[] { 10, 10, 10 }, new[] { 4, 4, 5 }, 1);
            game.Wait(2);
            Assert.StartsWith("brainsStuff", game.Show("brainsStuff"));
            // Only the first electricity effect plays at the start. Each round won lights the
            // next.
            Assert.Contains("particles playing", game.Show("electricity0"));
            Assert.DoesNotContain("playing", game.Show("electricity1"));
            game.WinRounds(1);
            Assert.Contains("particles playing", game.Show("electricity1"));
            // The third win goes on to the lambs' outro rather than to the map.
            game.WinRounds(2);
            game.Wait(9);
            Assert.Equal("Scene: LambsScene", game.Scene());
            Assert.StartsWith("lambOutro", game.Show("lambOutro"));
        }

        [Fact]
        public void TheJunkmanWalksInThenShootsOnHisOwnAndIsBlownUp()
        {
            var game = TestGame.FromTheMap(38, "Shuffling", ("stepsOpened", 39));
            // The game stays hidden during the 14-second intro.
            Assert.StartsWith("boogieMan", game.Show("boogieMan"));
            Assert.StartsWith("Nothing active", game.Show("gameGO"));
            game.Wait(14);
            Assert.StartsWith("Nothing active", game.Show("boogieMan"));
            Assert.StartsWith("junkYardStuff", game.Show("junkYardStuff"));
            var before = Positions(game);
            game.Wait(8);
            // Eight seconds of waiting, with no misses, are enough for the cards to move on their
            // own.
            Assert.NotEqual(before, Positions(game));
            game.WinRounds(2);
            game.Wait(8);
            game.WinRounds(1);
            // After the last win the junkman is at his first step before the map loads.
            // stepsOpened stays 39.
            TestGame.Near(game.Show("junkmanStep1"), game.Show("junkman"));
            game.Wait(12);
            Assert.Equal("Scene: TerrainMapScene", game.Scene());
            Assert.Contains("stepsOpened = 39", game.Prefs());
        }

        [Fact]
        public void TheZooMonkeyThrowsOnAMissAndTheZooFinalePlays()
        {
            var game = TestGame.FromTheMap(34, "ZooScene", ("stepsOpened", 35));
            game.Wait(2);
            Assert.StartsWith("zooStuff", game.Show("zooStuff"));
            // Only the zoo set is active here. The wizard, brains and junkyard sets stay hidden.
            foreach (string other in new[] { "gandalfStuff", "brainsStuff", "junkYardStuff" })
                Assert.StartsWith("Nothing active", game.Show(other));
            // Misses up to six times until the monkey's boo clone appears.
            for (int miss = 0; miss < 6 && game.Show("boo(Clone)").StartsWith("Nothing"); miss++) game.Miss();
            Assert.StartsWith("boo(Clone)", game.Show("boo(Clone)"));
            game.WinRounds(3);
            TestGame.Near(game.Show("zooStep0"), game.Show("player"));
            game.Wait(12);
            Assert.Equal("Scene: TerrainMapScene", game.Scene());
            Assert.Contains("stepRating34 = 1", game.Prefs());
        }

        [Fact]
        public void RunningOutOfTurnsLosesTheShufflingLevel()
        {
            var game = Wizard();
            game.Wait(2);
            // Eight misses are enough to use up the wizard setup's turns. The loss returns
            // playerScore = 100.
            for (int miss = 0; miss < 8; miss++) game.Miss();
            game.Wait(6);
            Assert.Equal("Scene: TerrainMapScene", game.Scene());
            Assert.Contains("playerScore = 100", game.Prefs());
        }
    }
}
