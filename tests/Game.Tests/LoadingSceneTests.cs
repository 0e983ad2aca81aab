/*
 * Checks where the loading scene sends the player, based on the saved progress. A fresh start
 * writes default progress and opens the opening story. A returning player with an empty levelName
 * goes to the terrain map with theme reset to 0. A saved levelName loads that level instead.
 */
using Xunit;

namespace Game.Tests
{
    public class LoadingSceneTests
    {
        [Fact]
        public void StartRoutesThePlayerByTheSavedProgress()
        {
            var fresh = TestGame.Start();
            fresh.Wait(1);
            string prefs = fresh.Prefs();
            foreach (string saved in new[] { "numberOfCards0 = 4", "numberOfAnimals0 = 2", "iterations = 1", "playerStep = 1", "stepsOpened = 1", "theme = 6", "special = 0" })
                Assert.Contains(saved, prefs);
            Assert.Equal("Scene: StartStoryScene", fresh.Scene());

            var returning = TestGame.Start("LoadingScene", ("playerStep", 3), ("theme", 4), ("levelName", ""));
            returning.Wait(1);
            Assert.Contains("theme = 0", returning.Prefs());
            Assert.Equal("Scene: TerrainMapScene", returning.Scene());

            var pending = TestGame.Start("LoadingScene", ("playerStep", 3), ("levelName", "Dropping"));
            pending.Wait(1);
            Assert.Equal("Scene: Dropping", pending.Scene());
        }
    }
}
