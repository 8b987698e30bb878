// Shared start for the tests: a fresh data folder and a fresh boot, one test at a time.
using System;
using System.IO;
using Player;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public abstract class Game
    {
        static readonly string data = Path.Combine(Path.GetTempPath(), "player-tests-" + Environment.ProcessId);

        static Game()
        {
            Environment.SetEnvironmentVariable("PLAYER_DATA_DIR", data);
        }

        /// <summary>A first run: no saves, a seeded Random, boot to Home.</summary>
        protected Game()
        {
            if (Directory.Exists(data)) Directory.Delete(data, true);
            Directory.CreateDirectory(data);
            Engine.rethrow = true;
            Host.Boot(1);
        }

        /// <summary>The program stops and starts again with the same saves.</summary>
        protected static void Restart()
        {
            Host.Execute("quit");
            Host.Boot(2);
        }

        protected static string Tap(string name)
        {
            var result = Host.Tap(name);
            Assert.Equal("", result);
            return result;
        }
    }
}
