/*
 * Boots the game, then feeds each console line to one CommandRunner until a quit or the end of
 * input.
 */
using System;

namespace PoolPartyPanic.Host
{
    public static class Program
    {
        public static void Main()
        {
            Game.Boot();
            CommandRunner runner = new CommandRunner();
            string line;
            while (!runner.Quit && (line = Console.ReadLine()) != null)
            {
                // Echoes piped commands so the output reads as a transcript.
                if (Console.IsInputRedirected)
                {
                    Console.WriteLine("> " + line);
                }
                runner.Run(line);
            }
        }
    }
}
