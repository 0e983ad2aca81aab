/*
 * Checks the moving levels: river rows that slide sideways and turn back, the freeway intro, rows
 * that move up and down, and turns, boosters and ads within a moving level. Levels are reached
 * through TestGame.FromTheMap or built directly with TestGame.Level. Rounds are won with
 * WinRounds, and turns are spent with Miss. Positions are read from the Show text with
 * TestGame.Position and compared with TestGame.Near.
 */
using Xunit;

namespace Game.Tests
{
    public class MovingTests
    {
        /// <summary>
        /// Only the x coordinate matters for the sideways rows.
        /// </summary>
        static float X(string shown) => TestGame.Position(shown).x;

        [Fact]
        public void TheRiverRowsSlideAndThePlayerHopsAfterEachRoundWon()
        {
            var game = TestGame.FromTheMap(3, "MovingPackScene");
            float start = X(game.Show("row1"));
            game.Wait(1);
            // row1 moves right, and row2 must end up to the left of -start, the mirror of row1's
            // starting x.
            Assert.True(X(game.Show("row1")) > start);
            Assert.True(X(game.Show("row2")) < -start);
            TestGame.Near(game.Show("riverStone0"), game.Show("player"));
            game.WinRounds(1);
            // Each round won hops the player two stones on: 0, then 2, then 4. The third win ends
            // the level.
            TestGame.Near(game.Show("riverStone2"), game.Show("player"));
            game.WinRounds(1);
            TestGame.Near(game.Show("riverStone4"), game.Show("player"));
            game.WinRounds(1);
            game.Wait(9);
            Assert.Equal("Scene: TerrainMapScene", game.Scene());
            Assert.Contains("stepRating3 = 1", game.Prefs());
            // Winning from step 3 rates that step and opens step 4.
            Assert.Contains("stepsOpened = 4", game.Prefs());
        }

        [Fact]
        public void ARowTurnsBackAtTheEndOfItsRun()
        {
            var game = TestGame.FromTheMap(3, "MovingPackScene");
            // Polls in 0.05 second steps for up to 20 seconds until row1 nears its right end. row1
            // and row2 must then sit at their opposite end targets together.
            for (int tick = 0; tick < 400 && X(game.Show("row1")) < 1.85f; tick++) game.Wait(0.05f);
            TestGame.Near(game.Show("r1rightTarget"), game.Show("row1"));
            TestGame.Near(game.Show("r2leftTarget"), game.Show("row2"));
            game.Wait(1);
            // One second after reaching the ends, both rows have moved back inside the 1.8 limit.
            Assert.True(X(game.Show("row1")) < 1.8f);
            Assert.True(X(game.Show("row2")) > -1.8f);
        }

        [Fact]
        public void TheFreewayIntroEndsWhenACarHitsTheDogOrByItselfAndTheLevelIsWon()
        {
            var hit = TestGame.FromTheMap(1, 29, "MovingPackScene", ("stepsOpened", 30));
            Assert.StartsWith("freewayIntroBubble", hit.Show("freewayIntroBubble"));
            // "(Clone)" in the full scene listing shows that an object has been spawned for the
            // intro.
            Assert.Contains("(Clone)", hit.Show());
            hit.Wait(5);
            Assert.Contains("HITTED DOG", TestGame.Log.ToString());
            Assert.StartsWith("Nothing active", hit.Show("freewayIntroBubble"));
            hit.WinRounds(6);
            hit.Wait(14);
            Assert.Equal("Scene: TerrainMapScene", hit.Scene());
            // Winning again at step 29 leaves stepsOpened at 30.
            Assert.Contains("stepsOpened = 30", hit.Prefs());

            // Started with a different first argument, no car hits the dog. The intro still ends
            // by itself within 4 seconds, and cards are dealt face down.
            var missed = TestGame.FromTheMap(7, 29, "MovingPackScene", ("stepsOpened", 30));
            missed.Wait(4);
            Assert.DoesNotContain("HITTED DOG", TestGame.Log.ToString());
            Assert.StartsWith("Nothing active", missed.Show("freewayIntroBubble"));
            Assert.Contains("down", missed.Cards());
        }

        [Fact]
        public void TheZRowsMoveUpAndDownAndALevelIsWon()
        {
            var game = TestGame.FromTheMap(32, "ZMovementScene", ("stepsOpened", 33));
            var a = TestGame.Position(game.Show("row1A"));
            var b = TestGame.Position(game.Show("row1B"));
            game.Wait(0.1f);
            float upA = TestGame.Position(game.Show("row1A")).y - a.y;
            Assert.NotEqual(0f, upA);
            // The paired rows move by equal and opposite amounts in y, to three decimals.
            Assert.Equal(-upA, TestGame.Position(game.Show("row1B")).y - b.y, 3);
            for (int tick = 0; tick < 40; tick++)
            {
                game.Wait(0.05f);
                // row1B's x never changes, and row1A stays within y 1 to 3, allowing 0.01 either
                // way.
                Assert.Equal(b.x, TestGame.Position(game.Show("row1B")).x);
                Assert.InRange(TestGame.Position(game.Show("row1A")).y, 0.99f, 3.01f);
            }
            game.WinRounds(3);
            game.Wait(9);
            Assert.Equal("Scene: TerrainMapScene", game.Scene());
            Assert.Contains("stepRating32 = 1", game.Prefs());
        }

        [Fact]
        public void TurnsBoostersAndTheAdPauseWorkInTheMovingLevel()
        {
            var boosted = TestGame.FromTheMap(3, "MovingPackScene", ("playerBoosters", 1));
            boosted.Tap("boosterButton");
            // With a booster, the turns count rises to 16 and the saved boosters drop to 0.
            Assert.Contains("text \"16\"", boosted.Show("turnsLeftText"));
            Assert.Contains("playerBoosters = 0", boosted.Prefs());

            var low = TestGame.Level("MovingPackScene", 2, 6, new[] { 20 }, new[] { 4 }, new[] { 3 }, new[] { 1 }, 0, ("playerBoosters", 1));
            // With the ad unready, the booster is used after a miss instead. Turns read 8 and the
            // text is not shown red.
            low.Ad("unready");
            low.Wait(2);
            low.Miss();
            low.Tap("boosterButton");
            low.Wait(1.2f);
            Assert.Contains("text \"8\"", low.Show("turnsLeftText"));
            Assert.DoesNotContain("red", low.Show("turnsLeftText"));

            var game = TestGame.Level("MovingPackScene", 2, 6, new[] { 20 }, new[] { 4 }, new[] { 3 }, new[] { 1 });
            game.Wait(2);
            game.Miss();
            // With no boosters, the inactive booster button plays an ad that restores turns to 8.
            // row1 keeps moving after the ad ends.
            game.Tap("inactiveBoosterButton");
            Assert.Contains("Ad shown", TestGame.Log.ToString());
            game.Wait(0.5f);
            Assert.Contains("text \"8\"", game.Show("turnsLeftText"));
            float x = X(game.Show("row1"));
            game.Wait(0.5f);
            Assert.NotEqual(x, X(game.Show("row1")));

            var lost = TestGame.Level("MovingPackScene", 2, 6, new[] { 20 }, new[] { 3 }, new[] { 2 }, new[] { 1 });
            lost.Wait(2);
            lost.Miss();
            // In this setup two misses use up the turns. The level returns to the map, and
            // playerScore reads 100.
            lost.Miss();
            lost.Wait(6);
            Assert.Equal("Scene: TerrainMapScene", lost.Scene());
            Assert.Contains("playerScore = 100", lost.Prefs());
        }
    }
}
