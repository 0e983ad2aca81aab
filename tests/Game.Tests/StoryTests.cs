using Xunit;

namespace Game.Tests
{
    public class StoryTests
    {
        static GamePlayer.Player Story(string scene, int intro, params (string, object)[] more)
        {
            var prefs = new System.Collections.Generic.List<(string, object)> { ("playerStep", 8), ("stepsOpened", 7), ("levelName", scene), ("intro", intro), ("flyby", 1) };
            prefs.AddRange(more);
            var game = TestGame.Start("LoadingScene", prefs.ToArray());
            game.Wait(0.5f);
            Assert.Equal("Scene: " + scene, game.Scene());
            return game;
        }

        [Fact]
        public void TheOpeningStoryPlaysAndHandsOverToTheTutorial()
        {
            var game = TestGame.Start();
            game.Wait(2);
            Assert.Equal("Scene: StartStoryScene", game.Scene());
            Assert.StartsWith("Nothing active", game.Show("skipButton"));
            Assert.StartsWith("firstScreen0", game.Show("firstScreen0"));
            game.Wait(33);
            Assert.Contains("image musicON", game.Show("musicButton"));
            game.Tap("musicButton");
            Assert.Contains("mapMusic = 1", game.Prefs());
            Assert.Contains("image musicOFF", game.Show("musicButton"));
            game.Tap("musicButton");
            Assert.Contains("mapMusic = 0", game.Prefs());
            game.Wait(10);
            Assert.True(TestGame.Position(game.Show("familyCar")).x > 1f);
            game.Wait(40);
            Assert.Equal("Scene: Basic20Scene", game.Scene());
            Assert.Contains("numberOfCards0 = 4", game.Prefs());

            var skipped = Story("StartStoryScene", 0);
            skipped.Tap("skipButton");
            skipped.Wait(0.5f);
            Assert.Equal("Scene: Basic20Scene", skipped.Scene());
        }

        [Fact]
        public void TheLambIntroGoesOnToShufflingAndTheOutroBackToTheMap()
        {
            var intro = Story("LambsScene", 1);
            Assert.StartsWith("lambIntro", intro.Show("lambIntro"));
            intro.Wait(36);
            Assert.Equal("Scene: Shuffling", intro.Scene());

            var outro = Story("LambsScene", 0);
            outro.Wait(12);
            Assert.Equal("Scene: TerrainMapScene", outro.Scene());
            Assert.Contains("stepsOpened = 8", outro.Prefs());

            var skipIntro = Story("LambsScene", 1);
            skipIntro.Tap("introSkipButton");
            skipIntro.Wait(0.5f);
            Assert.Equal("Scene: Shuffling", skipIntro.Scene());
            var skipOutro = Story("LambsScene", 0);
            skipOutro.Tap("outroSkipButton");
            skipOutro.Wait(0.5f);
            Assert.Equal("Scene: TerrainMapScene", skipOutro.Scene());
        }

        [Fact]
        public void TheDumpsterIntrosGoOnToShufflingAndSliding()
        {
            var wizard = Story("Dumpster", 1);
            wizard.Wait(23);
            Assert.Equal("Scene: Shuffling", wizard.Scene());
            var junkyard = Story("Dumpster", 2);
            junkyard.Wait(7);
            Assert.Equal("Scene: Sliding", junkyard.Scene());

            var skipWizard = Story("Dumpster", 1);
            skipWizard.Tap("wizardSkipButton");
            skipWizard.Wait(0.5f);
            Assert.Equal("Scene: Shuffling", skipWizard.Scene());
            var skipJunkyard = Story("Dumpster", 2);
            skipJunkyard.Tap("junkyardSkipButton");
            skipJunkyard.Wait(0.5f);
            Assert.Equal("Scene: Sliding", skipJunkyard.Scene());
        }

        [Fact]
        public void TheCrossroadAndTheSnowBlowTruckGoOnToTheirLevels()
        {
            var crossroad = Story("CrossroadScene", 0);
            crossroad.Wait(2);
            Assert.StartsWith("questionMark", crossroad.Show("questionMark"));
            crossroad.Wait(3);
            Assert.Equal("Scene: PickCard", crossroad.Scene());
            var truck = Story("SnowBlowScene", 0);
            truck.Wait(2.5f);
            Assert.Equal("Scene: Sliding", truck.Scene());

            var skipCrossroad = Story("CrossroadScene", 0);
            skipCrossroad.Tap("skipButton");
            skipCrossroad.Wait(0.5f);
            Assert.Equal("Scene: PickCard", skipCrossroad.Scene());
            var skipTruck = Story("SnowBlowScene", 0);
            skipTruck.Tap("skipButton");
            skipTruck.Wait(0.5f);
            Assert.Equal("Scene: Sliding", skipTruck.Scene());
        }

        [Fact]
        public void TheEndingOpensEveryStepAndItsExitReturnsToTheMap()
        {
            var game = Story("EndScene", 0, ("playerStep", 41));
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
