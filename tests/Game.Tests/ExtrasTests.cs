/*
 * Drives the running game through a test harness to check the smaller scenes: the older map, the
 * page switcher, the level menu, the trailer, the on-screen log and an idle zoo animal. Each test
 * starts a scene with chosen saved preferences and advances game time with Wait. It taps objects
 * by name, then checks the text that Show, Scene and Prefs return and the log read from TestGame
 * itself. A Show result starting with "Nothing active" marks a hidden object, and a Tap result
 * containing "does not respond" marks a button that ignores the tap.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    public class ExtrasTests
    {
        [Fact]
        public void TheOlderMapTurnsPagesWalksToLevelsStoriesAndRewardedAds()
        {
            // With playerStep 15 the map opens on the page holding Step19, not Step7. One left tap
            // turns back to the page with Step7, and only one page is shown at a time. Tapping
            // Step1 walks there and loads Basic20Scene, saving restrictions2 = 19 for it.
            var game = TestGame.Start("MapScene", ("playerStep", 15), ("stepsOpened", 16));
            game.Wait(1);
            Assert.StartsWith("Step19", game.Show("Step19"));
            Assert.StartsWith("Nothing active", game.Show("Step7"));
            game.Tap("leftButton");
            Assert.StartsWith("Step7", game.Show("Step7"));
            Assert.StartsWith("Nothing active", game.Show("Step19"));
            Assert.StartsWith("Nothing active", game.Show("page1"));
            game.Tap("Step1");
            game.Wait(4);
            Assert.Equal("Scene: Basic20Scene", game.Scene());
            Assert.Contains("restrictions2 = 19", game.Prefs());

            // Tapping Step2 before the walk to Step1 is over must leave the game on the map
            // instead of loading a level.
            var changed = TestGame.Start("MapScene", ("playerStep", 0), ("stepsOpened", 8));
            changed.Wait(1);
            changed.Tap("Step1");
            changed.Tap("Step2");
            changed.Wait(4);
            Assert.Equal("Scene: MapScene", changed.Scene());

            // Step5 leads into a story first, with NextScene 14 saved for the story to pass on.
            var story = TestGame.Start("MapScene", ("playerStep", 4), ("stepsOpened", 8));
            story.Wait(1);
            story.Tap("Step5");
            story.Wait(1);
            Assert.Equal("Scene: CrossroadScene", story.Scene());
            Assert.Contains("NextScene = 14", story.Prefs());

            // Step7 is a chest step labelled Ready. Tapping it plays a rewarded ad, records
            // adSuccess = 1 and names TreasureBoxScene in the log.
            var chest = TestGame.Start("MapScene", ("playerStep", 6), ("stepsOpened", 8));
            chest.Wait(1);
            Assert.Contains("text \"Ready\"", chest.Show("chestLabel7"));
            chest.Tap("Step7");
            chest.Wait(1);
            Assert.Contains("Ad shown", TestGame.Log.ToString());
            Assert.Contains("adSuccess = 1", chest.Prefs());
            Assert.Contains("'TreasureBoxScene'", TestGame.Log.ToString());
        }

        [Fact]
        public void TheOlderMapHandsOnTheSlidingLevelsData()
        {
            // A saved NextScene of 10 sends the map straight on to Sliding within a second, and
            // both level values handed on are reset to 0.
            var game = TestGame.Start("MapScene", ("playerStep", 10), ("stepsOpened", 20), ("NextScene", 10));
            game.Wait(1);
            Assert.Equal("Scene: Sliding", game.Scene());
            Assert.Contains("specialities2 = 0", game.Prefs());
            Assert.Contains("restrictions2 = 0", game.Prefs());
        }

        [Fact]
        public void ThePageSwitcherShowsOnePageAndRefusesToLeaveTheEnds()
        {
            var game = TestGame.Start("MapPageController");
            // The switcher begins on its first page, so left is refused there. Three right taps
            // (page 1 to 3) reach page3, the last one, where right is refused too.
            Assert.Contains("does not respond", game.Tap("leftButton"));
            for (int page = 1; page < 4; page++) game.Tap("rightButton");
            Assert.StartsWith("page3", game.Show("page3"));
            Assert.StartsWith("Nothing active", game.Show("page2"));
            Assert.Contains("does not respond", game.Tap("rightButton"));
            game.Tap("leftButton");
            Assert.StartsWith("page2", game.Show("page2"));
            Assert.StartsWith("Nothing active", game.Show("page3"));
        }

        [Fact]
        public void TheLevelMenuLoadsTheBasicAndShufflingLevels()
        {
            var game = TestGame.Start("LevelOpener");
            game.Tap("Basic20");
            game.Wait(0.1f);
            Assert.Equal("Scene: Basic20Scene", game.Scene());
            // Load reopens the menu so that the second button is tapped from the same starting
            // point as the first.
            game.Load("LevelOpener");
            game.Tap("ShufflingDiamond14");
            game.Wait(0.1f);
            Assert.Equal("Scene: Shuffling", game.Scene());
        }

        [Fact]
        public void TheTrailerShowsItsBubbles()
        {
            var game = TestGame.Start("TrailerController");
            // One second in, only the first bubble's animation has started. By three seconds the
            // boy's wow animation has played and the bubble object is visible.
            game.Wait(1);
            Assert.Contains("start=true", game.Show("bubbleAanim"));
            Assert.StartsWith("Nothing active", game.Show("bubble"));
            game.Wait(2);
            Assert.Contains("wow=true", game.Show("boyAnim"));
            Assert.StartsWith("bubble", game.Show("bubble"));
        }

        [Fact]
        public void TheOnScreenLogShowsTheNewestLinesFirstAndKeepsItsLength()
        {
            var game = TestGame.Start("LoadingScene", ("playerStep", 3), ("stepsOpened", 3), ("flyby", 1));
            game.Wait(3);
            // TrimEnd drops the final newline so that logged[^1] is the newest non-empty line.
            string[] logged = TestGame.Log.ToString().TrimEnd().Split('\n');
            // The shown text area escapes newlines as a literal backslash-n, so they are turned
            // back into real newlines before comparing.
            string area = Regex.Match(game.Show("ConsoleToGUI"), "text area \"(.*)\"$").Groups[1].Value.Replace("\\n", "\n");
            // Newest first: if the log ends with lines A then B, the area must begin with
            // "B\nA\n".
            Assert.StartsWith(logged[^1] + "\n" + logged[^2] + "\n", area);
            // The area is expected to be cut to a length between 4000 and 5000 characters however
            // much has been logged.
            Assert.InRange(area.Length, 4000, 5000);
        }

        [Fact]
        public void AnIdleAnimalPlaysNowAndThen()
        {
            var game = TestGame.FromTheMap(34, "ZooScene", ("stepsOpened", 35));
            // Polls in 0.1 second steps for up to 6 seconds, because the idle animation starts at
            // an unfixed moment. The animation then has to end within 2.1 seconds.
            for (int tick = 0; tick < 60 && !game.Show("crocodile").Contains("move=true"); tick++) game.Wait(0.1f);
            Assert.Contains("move=true", game.Show("crocodile"));
            game.Wait(2.1f);
            Assert.Contains("move=false", game.Show("crocodile"));
        }
    }
}
