// Shared start for the tests: a fresh data folder and a fresh boot, one test at a time.
using System;
using System.IO;
using System.Linq;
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
            Environment.SetEnvironmentVariable("PLAYER_REMOTE_CONFIG", null);
            Environment.SetEnvironmentVariable("PLAYER_LANGUAGE", null);
            if (Directory.Exists(data)) Directory.Delete(data, true);
            Directory.CreateDirectory(data);
            Engine.rethrow = true;
            Host.Boot(1);
        }

        protected static string DataFolder => data;

        /// <summary>Serves these remote-config values from the next start on.</summary>
        protected static void RemoteConfig(string json)
        {
            var file = Path.Combine(data, "remote.json");
            File.WriteAllText(file, json);
            Environment.SetEnvironmentVariable("PLAYER_REMOTE_CONFIG", file);
        }

        /// <summary>The program stops and starts again with the same saves.</summary>
        protected static void Restart()
        {
            Host.Execute("quit");
            Host.Boot(2);
        }

        /// <summary>
        /// Opens a mode whose saved progress is the given board (row, col, value) and slot blocks
        /// (prefab number, values), the way a game is resumed.
        /// </summary>
        protected static void Play(bool rotate, int score, (int r, int c, int v)[] cells, params (int type, int[] values)[] slots)
        {
            PlayerPrefs.SetInt(CanvasHome.key_first_open, 1);
            PlayerPrefs.SetInt(CanvasHome.key_first_open_rotate, 1);
            var state = new GameState { isPlaying = true, currentScore = score };
            foreach (var (r, c, v) in cells)
                state.singleBlockStates.Add(new GameState.SingleBlockState(BlockType.TypeSingle, new Vector2(r, c), v));
            for (int i = 0; i < slots.Length; i++)
                state.blockStates.Add(new GameState.BlockState((BlockType)slots[i].type, Vector2.zero, slots[i].values.ToList(), 0, i));
            var data = ProgressData.GetProgressData();
            if (rotate) data.progressRotate = state; else data.progressNormal = state;
            ProgressData.SaveGame();
            Tap(rotate ? "ButtonPlayRotate" : "ButtonPlay");
            Host.Wait(0.5f);
        }

        protected static GameObject Slot(int index) => BoardLogic.instance.CurrentBlocks.Single(b => b.GetComponent<BlockBehavior>().index == index);

        /// <summary>Drags the block of a slot so that its first cell lands on cell (r, c).</summary>
        protected static void Place(int slot, int r, int c)
        {
            var block = Slot(slot).transform;
            // In the slot the block is drawn at 0.6; dragged, its cells are one unit apart.
            var offset = (block.GetChild(0).position - block.position) / 0.6f;
            Host.Drag(block.position.x, block.position.y, c - 2.5f - offset.x, 2.5f - r - offset.y);
        }

        protected static int Cell(int r, int c)
        {
            var cell = BoardLogic.instance.GridTransforms[r, c];
            return cell.childCount > 0 ? cell.GetChild(0).GetComponent<SingleBlock>().value : -1;
        }

        protected static GameObject Find(string name) => Engine.Roots.SelectMany(Engine.Walk).LastOrDefault(g => g.activeInHierarchy && g.name == name);

        protected static string Tap(string name)
        {
            var result = Host.Tap(name);
            Assert.Equal("", result);
            return result;
        }
    }
}
