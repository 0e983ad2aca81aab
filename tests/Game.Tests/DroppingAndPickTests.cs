/*
 * Tests the falling-card and find-the-animal level types on the simulated player. Dropping levels
 * come from map step 17 or, for modes no step uses, from a one-round level built by Level; pick
 * levels come from step 12. Places reads each card's column and row from the Cards listing, so
 * that the fall after a match can be checked card by card against the places before it, and Board
 * pairs card numbers with their items to pick matching or wrong cards.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    public class DroppingAndPickTests
    {
        /// <summary>A dropping level of one round in a mode that no map step uses.</summary>
        static GamePlayer.Player Level(int special, int restriction)
        {
            // Each array holds one entry for the level's single round, the restriction taken from
            // the caller; two seconds let the level start before the test acts.
            var game = TestGame.Level("Dropping", special, 1, new[] { 20 }, new[] { 3 }, new[] { restriction }, new[] { 1 });
            game.Wait(2);
            return game;
        }

        /// <summary>
        /// Returns places in listing order, which the drop test indexes by card number, so it
        /// relies on Cards listing cards in that order.
        /// </summary>
        static (int column, int row)[] Places(GamePlayer.Player game) =>
            Regex.Matches(game.Cards(), @"column (\d+) row (\d+)").Select(m => (int.Parse(m.Groups[1].Value), int.Parse(m.Groups[2].Value))).ToArray();

        [Fact]
        public void ADroppingTimeLevelIsWonOverItsRounds()
        {
            var game = TestGame.FromTheMap(17, "Dropping");
            Assert.StartsWith("snow", game.Show("snow"));
            game.WinRounds(3);
            game.Wait(12);
            Assert.Equal("Scene: TerrainMapScene", game.Scene());
            string prefs = game.Prefs();
            Assert.Contains("stepsOpened = 18", prefs);
            Assert.Contains("stepRating17 = 1", prefs);
            // The score on this time level is bounded only from below: the saved total must exceed
            // 650.
            Assert.True(int.Parse(Regex.Match(prefs, @"playerScore = (\d+)").Groups[1].Value) > 100 + 450 + 100);
        }

        [Fact]
        public void AfterAMatchTheCardsAboveFallDownTheirColumn()
        {
            var game = TestGame.FromTheMap(17, "Dropping");
            var before = Places(game);
            var board = game.Board();
            // Takes two card numbers of the first item that occurs more than once on the board.
            var pair = board.GroupBy(c => c.item).First(g => g.Count() > 1).Take(2).Select(c => c.number).ToArray();
            game.TapCard(pair[0]);
            game.TapCard(pair[1]);
            // A second and a half lets the match resolve and the cards above fall.
            game.Wait(1.5f);
            var after = Places(game);
            for (int card = 0; card < before.Length; card++)
            {
                if (pair.Contains(card)) continue;
                // Cards in other columns stay put, and a card sinks one row for each matched card
                // below it in its column, so rows count upward: a card at column 2 row 3 with a
                // match at row 1 ends at row 2.
                int below = pair.Count(p => before[p].column == before[card].column && before[p].row < before[card].row);
                Assert.Equal((before[card].column, before[card].row - below), after[card]);
            }
        }

        [Fact]
        public void RunningOutOfTimeOrTurnsLoses()
        {
            var game = TestGame.FromTheMap(17, "Dropping");
            // 35 seconds run out the time of step 17.
            game.Wait(35);
            Assert.Contains("Time is up", TestGame.Log.ToString());
            game.Wait(5);
            Assert.Equal("Scene: TerrainMapScene", game.Scene());
            Assert.Contains("playerScore = 100", game.Prefs());

            // A made-up level with restriction 2 is lost after two misses, and the loss counts a
            // game.
            var turns = Level(2, 2);
            turns.Miss();
            turns.Miss();
            turns.Wait(6);
            Assert.Equal("Scene: TerrainMapScene", turns.Scene());
            Assert.Contains("gameCounter = 1", turns.Prefs());
        }

        [Fact]
        public void TheDroppingBoostersAddTimeOrTurnsAndTheAdPausesTheLevel()
        {
            var game = TestGame.FromTheMap(17, "Dropping", ("playerBoosters", 1));
            game.Tap("boosterButton");
            // One owned booster raises the clock of the time level to 0:4x and spends the saved
            // booster.
            Assert.Contains("text \"0:4", game.Show("turnsLeftText"));
            Assert.Contains("playerBoosters = 0", game.Prefs());

            var turns = Level(2, 3);
            turns.Miss();
            // On this level one miss is enough to wake the ad booster.
            Assert.DoesNotContain("does not respond", turns.Show("inactiveBoosterButton"));
            turns.Tap("inactiveBoosterButton");
            turns.TapCard(0);
            // While the ad runs, tapping card 0 leaves it face down, which shows that the level is
            // paused.
            Assert.Matches(@"^card 0: \S+ down", turns.Cards());
            turns.Wait(0.5f);
            Assert.Contains("text \"8\"", turns.Show("turnsLeftText"));
            turns.MatchPair();
            // The pair after one miss scores 10 - 1 = 9.
            Assert.Contains("text \"9\"", turns.Show("p1ScoreText"));
        }

        [Fact]
        public void APickLevelIsWonByFindingTheNamedAnimalEachRound()
        {
            var game = TestGame.FromTheMap(12, "PickCard");
            // Each round shows all cards face up for about 3.5 s, turns them down, names an animal
            // two seconds later and is won by tapping a card with that animal; the score rises 10
            // a round, to 10, 20 and 30.
            for (int round = 0; round < 3; round++)
            {
                Assert.DoesNotContain(" down", game.Cards());
                game.Wait(3.5f);
                Assert.DoesNotContain(" up", game.Cards());
                game.Wait(2);
                string wanted = Regex.Match(game.Show("animalNameToBeFound"), "text \"(\\w+)\"").Groups[1].Value;
                Assert.Contains("image " + wanted, game.Show("animalImage"));
                game.TapCard(game.Board().First(c => c.item == wanted).number);
                Assert.Contains("text \"" + (10 * round + 10) + "\"", game.Show("p1ScoreText"));
                game.Wait(4.5f);
            }
            game.Wait(5);
            Assert.Equal("Scene: TerrainMapScene", game.Scene());
            // 130 is the starting 100 plus the level's 30, and winning step 12 opens step 13.
            Assert.Contains("playerScore = 130", game.Prefs());
            Assert.Contains("stepsOpened = 13", game.Prefs());
        }

        [Fact]
        public void PickingAWrongCardLoses()
        {
            var game = TestGame.FromTheMap(12, "PickCard");
            game.Wait(5.5f);
            string wanted = Regex.Match(game.Show("animalNameToBeFound"), "text \"(\\w+)\"").Groups[1].Value;
            // Tapping any card whose item is not the named animal ends the level as a loss,
            // leaving the score at 100.
            game.TapCard(game.Board().First(c => c.item != wanted).number);
            game.Wait(6);
            Assert.Equal("Scene: TerrainMapScene", game.Scene());
            Assert.Contains("playerScore = 100", game.Prefs());
        }
    }
}
