/*
 * Checks the sliding level, where cards creep down toward a line. The tests win it, lose it by
 * letting a card reach the line, and push the cards back with a booster or an ad. Lowest reads the
 * card listing from Cards to track how far the slide has gone. A second setup with turns checks
 * that the turns form of the level can also be won.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    public class SlidingTests
    {
        /// <summary>The slide level as the dumpster story hands it on (the map's step 24).</summary>
        static GamePlayer.Player Slide() =>
            TestGame.Level("Sliding", 3, 2, new[] { 20, 20, 50 }, new[] { 4, 5, 4 }, new[] { 0, 0, 0 }, new[] { 2, 2, 2 });

        /// <summary>
        /// Takes the y of every card line and returns the smallest, the card nearest the line.
        /// Enumerable.Min throws if no card line matches.
        /// </summary>
        static float Lowest(GamePlayer.Player game) =>
            Regex.Matches(game.Cards(), @"^card \d+: \S+ (up|down) column \d+ row \d+ at \([-\d.]+, ([-\d.]+)", RegexOptions.Multiline)
                .Select(m => float.Parse(m.Groups[2].Value)).Min();

        [Fact]
        public void ASlideLevelIsWonWhileTheCardsCreepTowardTheLine()
        {
            var game = Slide();
            game.Wait(1);
            // The slide form shows no turns counter.
            Assert.StartsWith("Nothing active", game.Show("turnsLeftText"));
            float start = Lowest(game);
            game.Wait(5);
            Assert.True(Lowest(game) < start);
            game.WinRounds(3);
            game.Wait(6);
            Assert.Equal("Scene: TerrainMapScene", game.Scene());
            Assert.Contains("stepRating23 = 1", game.Prefs());
            // Removing carriage returns and adding a newline makes this match only the whole line,
            // so a score such as 1000 does not count as 100.
            Assert.DoesNotContain("playerScore = 100\n", game.Prefs().Replace("\r", "") + "\n");
        }

        [Fact]
        public void TheSlideReachingTheLineLoses()
        {
            var game = Slide();
            // Left alone for 52 seconds, the cards reach the line. The loss then returns the map
            // with playerScore = 100.
            game.Wait(52);
            Assert.Contains("A card reached the line", TestGame.Log.ToString());
            game.Wait(5);
            Assert.Equal("Scene: TerrainMapScene", game.Scene());
            Assert.Contains("playerScore = 100", game.Prefs());
        }

        [Fact]
        public void TheBoosterPushesTheCardsBackAndTheAdPausesTheSlide()
        {
            var game = TestGame.Level("Sliding", 3, 2, new[] { 20 }, new[] { 4 }, new[] { 0 }, new[] { 2 }, 0, ("playerBoosters", 1));
            game.Wait(20);
            Assert.True(Lowest(game) < 1.7f);
            game.Tap("boosterButton");
            game.Wait(1);
            // After 20 seconds the lowest card is below 1.7. The booster pushes all cards back to
            // between 1.95 and 2.
            Assert.InRange(Lowest(game), 1.95f, 2f);
            Assert.Contains("playerBoosters = 0", game.Prefs());

            var ad = Slide();
            ad.Wait(41);
            // By 41 seconds without boosters, the inactive booster button responds and offers an
            // ad.
            Assert.DoesNotContain("does not respond", ad.Show("inactiveBoosterButton"));
            ad.Tap("inactiveBoosterButton");
            Assert.Contains("Ad shown", TestGame.Log.ToString());
            ad.Wait(1);
            Assert.InRange(Lowest(ad), 1.95f, 2f);
            ad.Wait(5);
            // The ad also pushes the cards back. Five seconds later they are sliding down again.
            Assert.True(Lowest(ad) < 2f);
        }

        [Fact]
        public void ATurnsSlidingLevelIsWon()
        {
            var game = TestGame.Level("Sliding", 2, 4, new[] { 20, 20, 20 }, new[] { 4, 6, 10 }, new[] { 8, 8, 10 }, new[] { 1, 2, 3 });
            game.Wait(3);
            // With turns set, the counter shows 8 turns.
            Assert.Contains("text \"8\"", game.Show("turnsLeftText"));
            game.WinRounds(3);
            game.Wait(9);
            Assert.Equal("Scene: TerrainMapScene", game.Scene());
            Assert.Contains("stepRating23 = 1", game.Prefs());
        }
    }
}
