/*
 * Checks the story scenes between levels. Each test uses Story to start the loading scene with a
 * saved levelName and intro number, so the chosen scene opens within half a second. The test then
 * waits through the scene or taps its skip button and checks which scene follows. Skips confirms
 * that skipping lands on the same scene as the story's natural end. The ending scene also opens
 * every step and offers an exit back to the map.
 */
using Xunit;

namespace Game.Tests
{
    public class StoryTests
    {
        static GamePlayer.Player Story(string scene, int intro, params (string, object)[] more)
        {
            // Player at step 8 with 7 steps opened and the fly-by seen. levelName picks the scene,
            // and intro picks its part. Extra pairs from the caller follow these.
            var prefs = new System.Collections.Generic.List<(string, object)> { ("playerStep", 8), ("stepsOpened", 7), ("levelName", scene), ("intro", intro), ("flyby", 1) };
            prefs.AddRange(more);
            var game = TestGame.Start("LoadingScene", prefs.ToArray());
            game.Wait(0.5f);
            Assert.Equal("Scene: " + scene, game.Scene());
            return game;
        }

        /// <summary>The story's skip button jumps to the scene that its end loads.</summary>
        static void Skips(string scene, int intro, string button, string next)
        {
            var game = Story(scene, intro);
            game.Tap(button);
            game.Wait(0.5f);
            Assert.Equal("Scene: " + next, game.Scene());
        }

        [Fact]
        public void TheOpeningStoryPlaysAndHandsOverToTheTutorial()
        {
            var game = TestGame.Start();
            game.Wait(2);
            Assert.Equal("Scene: StartStoryScene", game.Scene());
            // The skip button is hidden at the start of the opening story.
            Assert.StartsWith("Nothing active", game.Show("skipButton"));
            Assert.StartsWith("firstScreen0", game.Show("firstScreen0"));
            game.Wait(33);
            Assert.Contains("image musicON", game.Show("musicButton"));
            game.Tap("musicButton");
            Assert.Contains("mapMusic = 1", game.Prefs());
            // The music button saves mapMusic 1 when turned off and 0 when turned back on,
            // swapping its image each time.
            Assert.Contains("image musicOFF", game.Show("musicButton"));
            game.Tap("musicButton");
            Assert.Contains("mapMusic = 0", game.Prefs());
            game.Wait(10);
            Assert.True(TestGame.Position(game.Show("familyCar")).x > 1f);
            game.Wait(40);
            // About 85 seconds in, the story loads the first level with numberOfCards0 = 4.
            Assert.Equal("Scene: Basic20Scene", game.Scene());
            Assert.Contains("numberOfCards0 = 4", game.Prefs());

            Skips("StartStoryScene", 0, "skipButton", "Basic20Scene");
        }

        [Fact]
        public void TheLambIntroGoesOnToShufflingAndTheOutroBackToTheMap()
        {
            // Intro 1 plays the lamb intro and moves on to Shuffling after 36 seconds.
            var intro = Story("LambsScene", 1);
            Assert.StartsWith("lambIntro", intro.Show("lambIntro"));
            intro.Wait(36);
            Assert.Equal("Scene: Shuffling", intro.Scene());

            // Intro 0 plays the outro. It shows lBubble, sets the lion's viiva flag and returns to
            // the map with stepsOpened raised from 7 to 8.
            var outro = Story("LambsScene", 0);
            outro.Wait(5);
            Assert.StartsWith("lBubble", outro.Show("lBubble"));
            Assert.Contains("viiva=true", outro.Show("lion"));
            outro.Wait(7);
            Assert.Equal("Scene: TerrainMapScene", outro.Scene());
            Assert.Contains("stepsOpened = 8", outro.Prefs());

            Skips("LambsScene", 1, "introSkipButton", "Shuffling");
            Skips("LambsScene", 0, "outroSkipButton", "TerrainMapScene");
        }

        [Fact]
        public void TheDumpsterIntrosGoOnToShufflingAndSliding()
        {
            // Intro 1 leads to Shuffling after 23 seconds. Intro 2 shows the brake light and moves
            // the trash can to x 3 by 5.25 seconds, then loads Sliding about 6 seconds later.
            var wizard = Story("Dumpster", 1);
            wizard.Wait(23);
            Assert.Equal("Scene: Shuffling", wizard.Scene());
            var junkyard = Story("Dumpster", 2);
            junkyard.Wait(5.25f);
            Assert.StartsWith("brakeLight0", junkyard.Show("brakeLight0"));
            Assert.Contains("trashCan at (3.00, 0.00", junkyard.Show("trashCan"));
            junkyard.Wait(6);
            Assert.Equal("Scene: Sliding", junkyard.Scene());

            Skips("Dumpster", 1, "wizardSkipButton", "Shuffling");
            Skips("Dumpster", 2, "junkyardSkipButton", "Sliding");
        }

        [Fact]
        public void TheCrossroadAndTheSnowBlowTruckGoOnToTheirLevels()
        {
            // The crossroad shows its question mark and loads PickCard within 5 seconds. The truck
            // scene loads Sliding within 2.5 seconds.
            var crossroad = Story("CrossroadScene", 0);
            crossroad.Wait(2);
            Assert.StartsWith("questionMark", crossroad.Show("questionMark"));
            crossroad.Wait(3);
            Assert.Equal("Scene: PickCard", crossroad.Scene());
            var truck = Story("SnowBlowScene", 0);
            truck.Wait(2.5f);
            Assert.Equal("Scene: Sliding", truck.Scene());

            Skips("CrossroadScene", 0, "skipButton", "PickCard");
            Skips("SnowBlowScene", 0, "skipButton", "Sliding");
        }

        [Fact]
        public void TheEndingOpensEveryStepAndItsExitReturnsToTheMap()
        {
            var game = Story("EndScene", 0, ("playerStep", 41));
            // Reaching the ending with playerStep 41 saves stepsOpened 41. The exit button appears
            // with the credits after 30 seconds.
            Assert.Contains("stepsOpened = 41", game.Prefs());
            Assert.StartsWith("Nothing active", game.Show("exitButton"));
            game.Wait(30);
            Assert.Contains("show=true", game.Show("credits"));
            Assert.StartsWith("exitButton", game.Show("exitButton"));
            game.Tap("exitButton");
            game.Wait(0.5f);
            Assert.Equal("Scene: TerrainMapScene", game.Scene());
        }
    }
}
