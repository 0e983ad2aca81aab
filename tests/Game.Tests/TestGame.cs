using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using GamePlayer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Starts the player on a PlayerPrefs file of the test's own, with the saved values given.</summary>
    static class TestGame
    {
        public static Player Start(string scene = "LoadingScene", params (string key, object value)[] prefs) => Start(7, scene, prefs);

        /// <summary>The same, with the engine's random numbers seeded as given.</summary>
        public static Player Start(int seed, string scene, params (string key, object value)[] prefs)
        {
            string path = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId + ".txt");
            File.WriteAllLines(path, prefs.Select(p => p.key + "\t" + (p.value is int ? "int" : "string") + "\t" + p.value));
            Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", path);
            Log = new StringWriter();
            var game = new Player(Log, scene);
            UnityEngine.Random.InitState(seed);
            return game;
        }

        /// <summary>Starts on the map at the step before a level and chooses that level.</summary>
        public static Player FromTheMap(int step, string scene, params (string, object)[] more) => FromTheMap(7, step, scene, more);

        public static Player FromTheMap(int seed, int step, string scene, params (string, object)[] more)
        {
            var prefs = new List<(string, object)> { ("playerStep", step), ("stepsOpened", step + 1), ("flyby", 1), ("playerScore", 100) };
            prefs.AddRange(more);
            var game = Start(seed, "LoadingScene", prefs.ToArray());
            game.Wait(1);
            game.Tap("Step" + step);
            game.Wait(4);
            Assert.Equal("Scene: " + scene, game.Scene());
            return game;
        }

        /// <summary>Starts a level from the data that the map or a story would have saved for it.</summary>
        public static Player Level(string scene, int special, int theme, int[] cards, int[] animals, int[] restrictions, int[] specialities, int intro = 0,
            params (string, object)[] more)
        {
            var prefs = new List<(string, object)> { ("playerStep", 24), ("stepsOpened", 24), ("playerScore", 100), ("difficulty", 1), ("levelName", scene), ("special", special),
                ("theme", theme), ("iterations", cards.Length), ("intro", intro) };
            for (int i = 0; i < cards.Length; i++)
                prefs.AddRange(new (string, object)[] { ("numberOfCards" + i, cards[i]), ("numberOfAnimals" + i, animals[i]), ("restrictions" + i, restrictions[i]), ("specialities" + i, specialities[i]) });
            prefs.AddRange(more);
            var game = Start("LoadingScene", prefs.ToArray());
            game.Wait(1);
            Assert.Equal("Scene: " + scene, game.Scene());
            return game;
        }

        /// <summary>The position that `show NAME` printed.</summary>
        public static UnityEngine.Vector3 Position(string shown)
        {
            var m = Regex.Match(shown, @" at \(([-\d.]+), ([-\d.]+), ([-\d.]+)\)");
            return new UnityEngine.Vector3(float.Parse(m.Groups[1].Value), float.Parse(m.Groups[2].Value), float.Parse(m.Groups[3].Value));
        }

        public static void Near(string target, string shown) =>
            Assert.True(UnityEngine.Vector3.Distance(Position(target), Position(shown)) < 0.2f, shown + " is not at " + target);

        /// <summary>All that the player printed since the last Start.</summary>
        public static StringWriter Log;

        /// <summary>The cards still in play, read from the player's `cards`: number and animal.</summary>
        public static List<(int number, string item)> Board(this Player game) =>
            game.Cards().Split('\n').Select(line => Regex.Match(line, @"^card (\d+): (\S+) (up|down)( column \d+ row \d+)? at "))
                .Where(m => m.Success).Select(m => (int.Parse(m.Groups[1].Value), m.Groups[2].Value)).ToList();

        /// <summary>Turns two cards of the same animal, as a player reading `cards` would.</summary>
        public static void MatchPair(this Player game)
        {
            var pair = game.Board().GroupBy(c => c.item).First(g => g.Count() > 1).Take(2).ToList();
            game.TapCard(pair[0].number);
            game.TapCard(pair[1].number);
            game.Wait(1.5f);
        }

        public static void Miss(this Player game)
        {
            var board = game.Board();
            var first = board[0];
            game.TapCard(first.number);
            game.TapCard(board.First(c => c.item != first.item).number);
            game.Wait(1.5f);
        }

        public static void ClearBoard(this Player game)
        {
            while (game.Board().GroupBy(c => c.item).Any(g => g.Count() > 1)) game.MatchPair();
        }

        /// <summary>Clears the board of that many rounds, waiting for each next round to be laid out.</summary>
        public static void WinRounds(this Player game, int rounds)
        {
            for (int round = 0; round < rounds; round++)
            {
                game.ClearBoard();
                game.Wait(3);
            }
        }
    }
}
