// The host example: starts at the boot scene, reads one command a line and prints what a player
// would see. See README for the commands.
using System;

namespace Player
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int? seed = null;
            for (int i = 0; i < args.Length - 1; i++)
                if (args[i] == "--seed") seed = int.Parse(args[i + 1]);
            if (Environment.GetEnvironmentVariable("PLAYER_LOG") == "1") UnityEngine.Debug.sink = Console.WriteLine;
            Host.Boot(seed);
            Console.WriteLine(Host.Execute("show"));
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line == "") continue;
                Console.WriteLine("> " + line);
                var output = Host.Execute(line);
                if (output != "") Console.WriteLine(output);
                if (line == "quit") return;
            }
            Host.Execute("quit");
        }
    }
}
