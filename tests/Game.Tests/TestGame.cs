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

        /// <summary>The cards still in play, read from the player's `cards`: number and animal.</summary>
        public static List<(int number, string item)> Board(this Player game) =>
            game.Cards().Split('\n').Select(line => Regex.Match(line, @"^card (\d+): (\S+) (up|down)( column \d+ row \d+)?$"))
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
    }
}
