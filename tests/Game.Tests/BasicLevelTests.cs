/*
 * Plays the ordinary memory levels end to end on the simulated clock. Each test starts a
 * GamePlayer.Player from saved preferences, either at the loading scene as a first-run tutorial or
 * from a map step through TestGame.FromTheMap, and then drives it with waits, misses, matched
 * pairs and taps. Results are read back as text: Show gives an object's state, with a Text as text
 * "…"; Scene names the loaded scene; Prefs lists saved keys as "key = value" lines; and
 * TestGame.Log collects messages such as "Time is up". The waits are part of each expected
 * schedule, so changing a delay in the game shifts these tests.
 */
using Xunit;

namespace Game.Tests
{
    public class BasicLevelTests
    {
        /// <summary>The first-run tutorial, as the opening story leaves it to start.</summary>
        static GamePlayer.Player Tutorial(params (string, object)[] more)
        {
            // Preferences the tutorial starts with; entries from more are appended after these,
            // which is how a test adds a key such as a saved stepRating0.
            var prefs = new System.Collections.Generic.List<(string, object)> { ("playerStep", 1), ("stepsOpened", 1), ("numberOfCards0", 4),
                ("numberOfAnimals0", 2), ("iterations", 1), ("theme", 6), ("special", 0), ("levelName", "Basic20Scene") };
            prefs.AddRange(more);
            return TestGame.Start("LoadingScene", prefs.ToArray());
        }

        /// <summary>
        /// Reads the digits of the first text "…" in a Show result, so a line holding text "29"
        /// gives 29; with no such match the group is empty and int.Parse throws a FormatException.
        /// </summary>
        static int Number(string shown) => int.Parse(System.Text.RegularExpressions.Regex.Match(shown, "text \"(\\d+)\"").Groups[1].Value);

        [Fact]
        public void TheTutorialIsWonAndGoesBackToTheMap()
        {
            var game = Tutorial();
            game.Wait(2);
            Assert.Equal("Scene: Basic20Scene", game.Scene());
            // The intro bubble shows first; clearing the board brings a second bubble, then the
            // treasure, then the return to the map, each reached by waiting simulated seconds.
            Assert.StartsWith("introBubble", game.Show("introBubble"));
            game.ClearBoard();
            game.Wait(2);
            Assert.StartsWith("introBubble2", game.Show("introBubble2"));
            game.Wait(10);
            Assert.StartsWith("treasure", game.Show("treasure"));
            game.Wait(12);
            Assert.Equal("Scene: TerrainMapScene", game.Scene());
            string prefs = game.Prefs();
            // The tutorial is given no playerScore, so all 20 come from this level; stepsOpened
            // stays at 1.
            Assert.Contains("playerScore = 20", prefs);
            Assert.Contains("stepsOpened = 1", prefs);
            // Stripping carriage returns and adding a final newline lets "levelName = " followed
            // by a line end match even on the last line, so this checks that the level name was
            // saved as empty.
            Assert.Contains("levelName = \n", prefs.Replace("\r", "") + "\n");
        }
    
        static GamePlayer.Player FromTheMap(int step, params (string, object)[] more) => TestGame.FromTheMap(step, "Basic20Scene", more);

        [Fact]
        public void ATurnsLevelOfThreeRoundsIsWonAndTheTurnsLeftAreCounted()
        {
            // A map start carries a playerScore of 100, which the losing tests expect unchanged at
            // the end.
            var game = FromTheMap(1);
            // Step 1 counts turns: 5 at the start, one fewer for each miss.
            Assert.Contains("text \"5\"", game.Show("turnsLeftText"));
            game.Miss();
            Assert.Contains("text \"4\"", game.Show("turnsLeftText"));
            game.ClearBoard();
            Assert.Contains("text \"29\"", game.Show("p1ScoreText"));
            game.Wait(3);
            // After the first round ends the next round starts with 9 turns.
            Assert.Contains("text \"9\"", game.Show("turnsLeftText"));
            game.ClearBoard();
            game.Wait(3);
            game.ClearBoard();
            Assert.Contains("text \"189\"", game.Show("p1ScoreText"));
            game.Wait(6);
            // In the six seconds after the last clear the score rises from 189 to 389, the
            // counting of the turns left.
            Assert.Contains("text \"389\"", game.Show("p1ScoreText"));
            game.Wait(6);
            Assert.Equal("Scene: TerrainMapScene", game.Scene());
            string prefs = game.Prefs();
            // 489 is the starting 100 plus the level's 389; the win rates step 1 as 1 and opens
            // step 2.
            Assert.Contains("playerScore = 489", prefs);
            Assert.Contains("stepRating1 = 1", prefs);
            Assert.Contains("stepsOpened = 2", prefs);
        }

        [Fact]
        public void ATimeLevelCountsTheSecondsLeftAndLosesWhenTimeRunsOut()
        {
            var game = FromTheMap(13);
            // Time levels show minutes and seconds in turnsLeftText; the check fixes only the
            // leading "0:1" or "0:3", so the exact second may vary.
            game.Wait(0.5f);
            Assert.Contains("text \"0:1", game.Show("turnsLeftText"));
            game.ClearBoard();
            game.Wait(3);
            Assert.Contains("text \"0:3", game.Show("turnsLeftText"));
            game.ClearBoard();
            game.Wait(3);
            game.ClearBoard();
            int matched = Number(game.Show("p1ScoreText"));
            game.Wait(6);
            int counted = Number(game.Show("p1ScoreText"));
            // After the last round the remaining time is added to the score, which must grow by
            // more than 100 in those six seconds.
            Assert.True(counted > matched + 100, counted + " after " + matched);
            game.Wait(6);
            Assert.Equal("Scene: TerrainMapScene", game.Scene());
            Assert.Contains("playerScore = " + (100 + counted), game.Prefs());

            var lost = FromTheMap(13);
            // Twenty idle seconds use up the time.
            lost.Wait(20);
            Assert.Contains("Time is up", TestGame.Log.ToString());
            lost.Wait(4);
            Assert.Equal("Scene: TerrainMapScene", lost.Scene());
            string prefs = lost.Prefs();
            // A loss counts a game, keeps the score at 100 and saves no rating for the step.
            Assert.Contains("gameCounter = 1", prefs);
            Assert.Contains("playerScore = 100", prefs);
            Assert.DoesNotContain("stepRating13", prefs);
        }
    
        [Fact]
        public void RunningOutOfTurnsLoses()
        {
            var game = FromTheMap(1);
            // Five misses spend all five turns of step 1.
            for (int miss = 0; miss < 5; miss++) game.Miss();
            Assert.Contains("text \"0\"", game.Show("turnsLeftText"));
            game.Wait(6);
            Assert.Equal("Scene: TerrainMapScene", game.Scene());
            Assert.Contains("playerScore = 100", game.Prefs());
        }

        [Fact]
        public void AnOwnedBoosterAddsSixTurnsAndTheLastOneGreysTheButton()
        {
            var game = FromTheMap(1, ("playerBoosters", 1));
            // With one booster owned, tapping the active button adds six turns, 5 to 11, spends
            // the saved booster and puts the inactive button in its place.
            Assert.Contains("text \"1\"", game.Show("boosterAmountText"));
            game.Tap("boosterButton");
            Assert.Contains("text \"11\"", game.Show("turnsLeftText"));
            Assert.Contains("text \"0\"", game.Show("boosterAmountText"));
            Assert.Contains("playerBoosters = 0", game.Prefs());
            Assert.StartsWith("Nothing active", game.Show("boosterButton"));
            Assert.StartsWith("inactiveBoosterButton", game.Show("inactiveBoosterButton"));
        }

        [Fact]
        public void TheAdBoosterIsOfferedNearTheLimitAndGivenForAWatchedAd()
        {
            var game = FromTheMap(1);
            // Without boosters the inactive button does not respond until turns run low; after
            // three misses, 2 of the 5 remain and it does.
            Assert.Contains("does not respond", game.Show("inactiveBoosterButton"));
            for (int miss = 0; miss < 3; miss++) game.Miss();
            Assert.DoesNotContain("does not respond", game.Show("inactiveBoosterButton"));
            // Polls at most ten 0.1 s steps, one simulated second, until the ad offer image
            // appears.
            for (int tick = 0; tick < 10 && !game.Show("inactiveBoosterButton").Contains("image getBoosterImage"); tick++) game.Wait(0.1f);
            Assert.Contains("image getBoosterImage", game.Show("inactiveBoosterButton"));
            game.Tap("inactiveBoosterButton");
            Assert.Contains("Ad shown", TestGame.Log.ToString());
            game.Wait(0.5f);
            // The watched ad gives six turns, 2 to 8.
            Assert.Contains("text \"8\"", game.Show("turnsLeftText"));
            game.MatchPair();
            // The pair after three misses scores 10 - 3 = 7, the rule checked in the match-score
            // test.
            Assert.Contains("text \"7\"", game.Show("p1ScoreText"));

            var skipped = FromTheMap(1);
            // With the ad set to report "skipped", the tap gives no turns and 2 remain, yet
            // boosterBonusUsed is still saved as 1.
            skipped.Ad("skipped");
            for (int miss = 0; miss < 3; miss++) skipped.Miss();
            skipped.Tap("inactiveBoosterButton");
            skipped.Wait(0.5f);
            Assert.Contains("text \"2\"", skipped.Show("turnsLeftText"));
            Assert.Contains("boosterBonusUsed = 1", skipped.Prefs());
            skipped.MatchPair();
            Assert.Contains("text \"7\"", skipped.Show("p1ScoreText"));
        }

        [Fact]
        public void TheBonusGemLevelScoresBySpeedAndKeepsTheHighScore()
        {
            // Step 18 is opened by giving 41 opened steps; the bonus bubble shows, and after four
            // seconds the mine board with gem cards.
            var game = FromTheMap(18, ("stepsOpened", 41));
            Assert.StartsWith("bonusBubble", game.Show("bonusBubble"));
            game.Wait(4);
            Assert.StartsWith("mineStuff", game.Show("mineStuff"));
            Assert.Contains(": gem", game.Cards());
            game.MatchPair();
            // A pair made at once must score more than 40 on this level.
            Assert.True(Number(game.Show("p1ScoreText")) > 40);
            game.WinRounds(3);
            // Winning three rounds beats the saved high score, so the new high score sprite shows
            // and the shown bonus score is saved as step18HighScore.
            Assert.Contains("sprite newHighScoreSprite", game.Show("resultBubbleImage"));
            Assert.Contains("step18HighScore = " + Number(game.Show("bonusScoreText")), game.Prefs());

            var idle = FromTheMap(18, ("stepsOpened", 41), ("step18HighScore", 5));
            // 130 idle seconds end the level without beating the saved 5, which is kept.
            idle.Wait(130);
            Assert.Equal("Scene: TerrainMapScene", idle.Scene());
            Assert.Contains("step18HighScore = 5", idle.Prefs());
        }

        [Fact]
        public void AMatchScoresTenLessTheMissesSinceTheLastMatchAndAtLeastOne()
        {
            var game = Tutorial();
            game.Wait(1);
            // Eleven misses before a match give 10 - 11 = -1, which is raised to the floor of 1.
            for (int miss = 0; miss < 11; miss++) game.Miss();
            game.MatchPair();
            Assert.Contains("text \"1\"", game.Show("p1ScoreText"));
        }

        [Fact]
        public void AWinKeepsAHigherSavedRating()
        {
            // A saved rating of 2 must survive a win, which does not lower it.
            var game = Tutorial(("stepRating0", 2));
            game.Wait(1);
            game.ClearBoard();
            game.Wait(30);
            Assert.Equal("Scene: TerrainMapScene", game.Scene());
            Assert.Contains("stepRating0 = 2", game.Prefs());
        }
    }
}
