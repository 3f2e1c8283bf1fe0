using System;

namespace Example
{
    /// <summary>
    /// Starts the game as the Unity player would and plays it from typed commands, one a line,
    /// printing the screen after each.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            GameHost game = GameHost.Start(true);
            Console.WriteLine(game.Screen());

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0)
                    continue;
                if (line == "quit")
                    break;
                Console.WriteLine("> " + line);
                Console.WriteLine(game.Do(line));
            }
        }
    }
}
