using System;
using System.IO;
using System.Linq;
using GamePlayer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Starts the player on a PlayerPrefs file of the test's own, with the saved values given.</summary>
    static class TestGame
    {
        public static Player Start(string scene = "LoadingScene", params (string key, object value)[] prefs)
        {
            string path = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId + ".txt");
            File.WriteAllLines(path, prefs.Select(p => p.key + "\t" + (p.value is int ? "int" : "string") + "\t" + p.value));
            Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", path);
            Log = new StringWriter();
            return new Player(Log, scene);
        }

        /// <summary>All that the player printed since the last Start.</summary>
        public static StringWriter Log;
    }
}
