/*
 * Checks the terrain map that the loading scene opens for a returning player. It covers saved
 * score and boosters, step states, page arrows, music and settings, ad chests, timed ad breaks,
 * links, the screen-size check and which page is shown. Every test except the screen-size one
 * starts through Map, which fails early if the saved preferences did not route to TerrainMapScene.
 * After that the tests only tap and wait. Ad results are steered with Ad, and network state with
 * Net.
 */
using Xunit;

namespace Game.Tests
{
    public class MapTests
    {
        static GamePlayer.Player Map(params (string, object)[] prefs)
        {
            // Waits one second so the loading scene has time to move on before the scene name is
            // checked.
            var game = TestGame.Start("LoadingScene", prefs);
            game.Wait(1);
            Assert.Equal("Scene: TerrainMapScene", game.Scene());
            return game;
        }

        /// <summary>
        /// A player who has seen the fly-by, standing on step 13 with 120 points, 2 boosters and
        /// rating 1 saved for step 12.
        /// </summary>
        static readonly (string, object)[] Returning = { ("playerStep", 13), ("stepsOpened", 13), ("flyby", 1), ("playerScore", 120), ("playerBoosters", 2), ("stepRating12", 1) };

        [Fact]
        public void TheMapOpensOnTheSavedProgress()
        {
            var game = Map(Returning);
            Assert.Contains("text \"120\"", game.Show("playerScoreText"));
            Assert.Contains("text \"2\"", game.Show("playerBoosterText"));
            Assert.Contains("open=true rating=1", game.Show("Step12"));
            Assert.Contains("open=true", game.Show("Step13"));
            Assert.Contains("open=false", game.Show("Step15"));
            Assert.StartsWith("Nothing active", game.Show("page0"));
            // Step 13 puts the player at x 12.00.
            Assert.Contains("player at (12.00, 0.00, 0.00)", game.Show("player"));

            // Without the flyby preference, waitText covers the map and the score stays hidden.
            // About 14 seconds in, both are done and flyby = 1 is saved so the fly-by does not
            // play again.
            var first = Map(("playerStep", 1), ("stepsOpened", 1));
            first.Wait(2);
            Assert.StartsWith("waitText", first.Show("waitText"));
            Assert.StartsWith("Nothing active", first.Show("playerScoreText"));
            first.Wait(12);
            Assert.StartsWith("Nothing active", first.Show("waitText"));
            Assert.Contains("open=true", first.Show("Step1"));
            Assert.Contains("flyby = 1", first.Prefs());
        }

        [Fact]
        public void AnOpenStepWalksThereAndLoadsItsLevel()
        {
            var game = Map(Returning);
            // Step15 lies beyond stepsOpened 13, so it ignores the tap.
            Assert.Contains("does not respond", game.Tap("Step15"));
            game.Tap("Step13");
            game.Wait(3);
            string prefs = game.Prefs();
            foreach (string saved in new[] { "playerStep = 14", "special = 1", "theme = 1", "iterations = 3", "numberOfCards2 = 20", "restrictions0 = 15" })
                Assert.Contains(saved, prefs);
            Assert.Equal("Scene: Basic20Scene", game.Scene());

            var early = Map(("playerStep", 20), ("stepsOpened", 20), ("flyby", 1));
            early.Tap("Step18");
            // Step18 is behind the saved progress of 20. It only shows extraBubble for under 6
            // seconds and loads nothing.
            Assert.StartsWith("extraBubble", early.Show("extraBubble"));
            early.Wait(6);
            Assert.StartsWith("Nothing active", early.Show("extraBubble"));
            Assert.Equal("Scene: TerrainMapScene", early.Scene());
        }

        [Fact]
        public void TheArrowsTurnThePagesAndTheRightOneHidesBeforeALockedPage()
        {
            var game = Map(Returning);
            game.Tap("leftButton");
            Assert.StartsWith("page0", game.Show("page0"));
            Assert.StartsWith("rightButton", game.Show("rightButton"));
            game.Tap("rightButton");
            Assert.StartsWith("page1", game.Show("page1"));
            // With stepsOpened 13, page1 holds the last open step. The right arrow is hidden
            // there, because page2 starts at step 21 (see ThePageShownHoldsThePlayerStep).
            Assert.StartsWith("Nothing active", game.Show("rightButton"));
        }

        [Fact]
        public void TheMusicAndTheConfigWindowToggle()
        {
            var game = Map(Returning);
            game.Tap("configButton");
            Assert.Contains("Open=true", game.Show("configWindow"));
            game.Tap("musicButton");
            Assert.Contains("\"OFF\"", game.Show("musicText"));
            // Turning the music off saves mapMusic = 1 and stops the map music at once. Turning it
            // back on needs up to 1.5 seconds before it is playing again.
            Assert.Contains("mapMusic = 1", game.Prefs());
            Assert.DoesNotContain("playing", game.Show("mapMusic"));
            game.Tap("musicButton");
            game.Wait(1.5f);
            Assert.Contains("\"ON\"", game.Show("musicText"));
            Assert.Contains("playing", game.Show("mapMusic"));
            game.Tap("configButton");
            Assert.Contains("Open=false", game.Show("configWindow"));
        }

        /// <summary>
        /// Step 9 is an ad chest, one step behind the player, with 2 boosters to start from and
        /// adintro2 already set.
        /// </summary>
        static readonly (string, object)[] AtTheChest = { ("playerStep", 10), ("stepsOpened", 10), ("flyby", 1), ("playerBoosters", 2), ("adintro2", 1) };

        [Fact]
        public void AnAdChestGivesABoosterWhenTheAdIsWatched()
        {
            var game = Map(AtTheChest);
            game.Tap("Step9");
            game.Wait(6);
            Assert.Contains("Ad shown", TestGame.Log.ToString());
            Assert.Contains("show=true", game.Show("booster"));
            // A watched ad raises the saved boosters from 2 to 3. The on-screen count only shows 3
            // after the booster animation, 8 seconds later.
            Assert.Contains("playerBoosters = 3", game.Prefs());
            game.Wait(8);
            Assert.Contains("text \"3\"", game.Show("playerBoosterText"));
            Assert.Equal("Scene: TerrainMapScene", game.Scene());

            var skipped = Map(AtTheChest);
            // A skipped ad shows failBubble and leaves the boosters at 2.
            skipped.Ad("skipped");
            skipped.Tap("Step9");
            skipped.Wait(9);
            Assert.StartsWith("failBubble", skipped.Show("failBubble"));
            Assert.Contains("playerBoosters = 2", skipped.Prefs());

            var offline = Map(AtTheChest);
            offline.Net(false);
            offline.Wait(0.1f);
            // The chest's spinner follows the network state both ways. Offline, a tap shows
            // adBubble2 and no ad is played.
            Assert.Contains("ChestSpinner disabled", offline.Show("chest9"));
            offline.Net(true);
            offline.Wait(0.1f);
            Assert.DoesNotContain("disabled", offline.Show("chest9"));
            Assert.DoesNotContain("does not respond", offline.Show("Step9"));
            offline.Net(false);
            offline.Tap("Step9");
            offline.Wait(2);
            Assert.StartsWith("adBubble2", offline.Show("adBubble2"));
            // This only holds because the log read here has none of the earlier games' ad lines in
            // it.
            Assert.DoesNotContain("Ad shown", TestGame.Log.ToString());
        }

        [Fact]
        public void AfterThreeGamesATimedAdBreakPlays()
        {
            var game = Map(("playerStep", 10), ("stepsOpened", 10), ("flyby", 1), ("gameCounter", 3));
            // A saved gameCounter of 3 shows the ad-break bubble as soon as the map opens. The ad
            // plays within 3.5 seconds, and the counter is reset to 0.
            Assert.StartsWith("adBreakBubble", game.Show("adBreakBubble"));
            game.Wait(3.5f);
            Assert.Contains("Ad shown", TestGame.Log.ToString());
            Assert.Contains("gameCounter = 0", game.Prefs());
        }

        [Fact]
        public void ThePrivacyAndWebLinksPrintTheirAddresses()
        {
            var game = Map(Returning);
            game.Tap("configButton");
            game.Tap("privacyButton");
            game.Tap("webButton");
            Assert.Contains("OpenURL: http://game-site.example/p/privacy-policy.html", TestGame.Log.ToString());
            // Carriage returns are removed, and a newline is needed right after the bare site
            // address, so the privacy link logged before it cannot satisfy this check.
            Assert.Contains("OpenURL: http://game-site.example\n", TestGame.Log.ToString().Replace("\r", ""));
        }

        [Fact]
        public void AnUnlistedScreenSizeShowsTheResolutionError()
        {
            var game = TestGame.Start("LoadingScene", Returning);
            // The size is set before the first Wait, so the loading scene reads it. The error
            // lists height before width.
            game.Screen(1000, 700);
            game.Wait(1);
            Assert.Contains("Resolution error: H:700 W:1000", game.Show("errorlogtext"));
        }

        [Fact]
        public void TheStepsOpenUpToTheNextPlayableOneAndTheAdStepsBehindIt()
        {
            var game = Map(("playerStep", 8), ("stepsOpened", 8), ("flyby", 1));
            Assert.Contains("open=true", game.Show("Step7"));
            // Step9 is shown as a plain button, while the next page opens Step12 but keeps Step13
            // closed, even though stepsOpened is only 8.
            Assert.EndsWith("button", game.Show("Step9"));
            game.Tap("rightButton");
            Assert.Contains("open=true", game.Show("Step12"));
            Assert.Contains("open=false", game.Show("Step13"));
        }

        [Fact]
        public void ThePageShownHoldsThePlayerStep()
        {
            // The pairs put page boundaries between steps 10 and 11, 20 and 21, and 30 and 31.
            // stepsOpened 41 keeps every page unlocked, so only playerStep picks the page.
            foreach (var (step, page) in new[] { (10, "page0"), (11, "page1"), (21, "page2"), (31, "page3") })
            {
                var game = Map(("playerStep", step), ("stepsOpened", 41), ("flyby", 1));
                Assert.StartsWith(page, game.Show(page));
            }
        }
    }
}
