// The player's entry point, standing in for the Unity player: `dotnet run --project Game.csproj [-- SCENE]`
// starts at LoadingScene (or SCENE) and reads one command a line until `quit` or the end of input.
using System;

namespace GamePlayer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var player = new Player(Console.Out, args.Length > 0 ? args[0] : "LoadingScene");
            string line;
            while (!player.Quitted && (line = Console.ReadLine()) != null)
                player.Execute(line);
        }
    }
}
