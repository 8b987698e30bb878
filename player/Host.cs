// The engine's part: boots the program at its boot scene, runs frames, turns commands into input
// and prints the screen as text. No game rules live here.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    /// <summary>
    /// Drives the program from outside: Boot starts a fresh run, Execute turns one text command
    /// into pointer, key or app-lifecycle calls, and Show prints the active objects as text.
    /// Commands move time forward through Frames, which steps the engine once per frame.
    /// </summary>
    public static class Host
    {
        /// <summary>
        /// Holds the values of the game assembly's settable static fields, taken once on the first
        /// Boot and written back on every Boot. For reference-type fields it holds the same object
        /// reference, not a copy.
        /// </summary>
        static Dictionary<FieldInfo, object> initialStatics;

        /// <summary>Starts the program as a fresh process would: Load, then frames until Home.</summary>
        public static void Boot(int? seed = null)
        {
            // Statics are restored before anything else, so the scenes built below start from
            // first-run values.
            ResetStatics();
            Engine.Reset();
            // With a seed, the same commands give the same random sequence across runs; without
            // one, no seed is set here.
            if (seed.HasValue) UnityEngine.Random.InitState(seed.Value);
            // Must come before LoadScene, because loading "Load" looks up its builder by name in
            // Engine.scenes, which Register fills.
            Scenes.Register();
            UnityEngine.SceneManagement.SceneManager.LoadScene("Load");
            // Two frames run before the foreground message, so the Load scene's objects exist and
            // have stepped when it arrives.
            Frames(2);
            // The app comes to the foreground once it has started, as a device tells it.
            Engine.Broadcast("OnApplicationPause", false);
            // Steps until Home is the active scene, capped at 600 frames so Boot always returns;
            // hitting the cap raises no error.
            for (int i = 0; i < 600 && Engine.activeScene != "Home"; i++) Engine.Step();
            // Three more frames let Home's objects run before the first Show.
            Frames(3);
        }

        // The scripts' static fields go back to their first values, as in a new process.
        static void ResetStatics()
        {
            // Open generic types are skipped because their static fields cannot be read without
            // type arguments.
            var types = typeof(CanvasGame).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters).ToList();
            // The snapshot is taken only once, so values changed by an earlier run never enter it.
            if (initialStatics == null)
            {
                initialStatics = new Dictionary<FieldInfo, object>();
                foreach (var t in types)
                {
                    // Each class constructor runs first, so the snapshot holds initialized values.
                    RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                    // Consts cannot be set at all, and readonly statics are left as their
                    // constructors made them.
                    foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                        if (!f.IsLiteral && !f.IsInitOnly) initialStatics[f] = f.GetValue(null);
                }
            }
            // Every captured field is written back, including on the first Boot, where it rewrites
            // the values just read.
            foreach (var kv in initialStatics) kv.Key.SetValue(null, kv.Value);
        }

        public static void Frames(int n)
        {
            for (int i = 0; i < n; i++) Engine.Step();
        }

        /// <summary>
        /// Rounds up to whole frames: if Time.frameDuration were 0.1, Wait(0.25) gives ceil(2.5) =
        /// 3 frames, so a wait never runs shorter than asked.
        /// </summary>
        public static void Wait(float seconds) => Frames((int)Math.Ceiling(seconds / Time.frameDuration));

        /// <summary>
        /// Commands give world coordinates at z = 0, and the main camera turns them into the screen
        /// positions Input.SetPointer takes. This needs the MainCamera-tagged camera that each
        /// scene builder creates.
        /// </summary>
        static Vector3 Screen(float x, float y) => Camera.main.WorldToScreenPoint(new Vector3(x, y, 0));

        /// <summary>
        /// The pointer goes down at the start, moves in 10 equal steps of one frame each, then
        /// lifts at the end: 12 frames in all. From (0,0) to (2,-1), the first step is at
        /// (0.2,-0.1).
        /// </summary>
        public static void Drag(float x1, float y1, float x2, float y2)
        {
            Input.SetPointer(true, Screen(x1, y1));
            Frames(1);
            const int steps = 10;
            for (int i = 1; i <= steps; i++)
            {
                Input.SetPointer(true, Screen(x1 + (x2 - x1) * i / steps, y1 + (y2 - y1) * i / steps));
                Frames(1);
            }
            Input.SetPointer(false, Screen(x2, y2));
            Frames(1);
        }

        /// <summary>
        /// A tap with no movement: the pointer is down for one frame and up at the same spot on the
        /// next.
        /// </summary>
        public static void Press(float x, float y)
        {
            Input.SetPointer(true, Screen(x, y));
            Frames(1);
            Input.SetPointer(false, Screen(x, y));
            Frames(1);
        }

        /// <summary>Clicks the active button, or tutorial button, of that name; the last made wins.</summary>
        public static string Tap(string name)
        {
            // Matches the exact name or the name with "(Clone)", so instantiated prefabs can be
            // tapped by their prefab name. Only objects active in the hierarchy count.
            var objects = Engine.Roots.SelectMany(Engine.Walk).Where(g => g.activeInHierarchy && (g.name == name || g.name == name + "(Clone)")).ToList();
            // When several objects match, the last one in walk order that has a Button is clicked.
            var button = objects.Select(g => g.GetComponent<Button>()).LastOrDefault(b => b != null);
            string result;
            // A Button that refuses the click still runs three frames and reports why.
            // ButtonTutorial objects have no Button, so they are driven through OnTap instead.
            if (button != null)
                result = button.Click() ? "" : "button " + name + " is not interactable";
            else if (objects.Select(g => g.GetComponent<ButtonTutorial>()).LastOrDefault(b => b != null) is ButtonTutorial tutorial)
            {
                tutorial.OnTap();
                result = "";
            }
            else return "no active button named " + name;
            // Only a tap that found something runs three frames; an unknown name returns at once
            // without stepping.
            Frames(3);
            return result;
        }

        /// <summary>
        /// Uses the invariant culture so "1.5" parses the same under any system locale; malformed
        /// numbers throw.
        /// </summary>
        static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        public static string Execute(string line)
        {
            // w[0] is read without a check, so the line must hold at least one word. drag, press
            // and wait index their arguments directly and throw if any are missing.
            var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (w[0])
            {
                // Names may contain spaces because the remaining words are joined back together:
                // "tap Button Ok" looks for "Button Ok".
                case "tap": return Tap(string.Join(" ", w.Skip(1)));
                case "drag": Drag(F(w[1]), F(w[2]), F(w[3]), F(w[4])); return "";
                case "press": Press(F(w[1]), F(w[2])); return "";
                // Any key command presses Escape, whatever words follow it.
                case "key": Input.PressKey(KeyCode.Escape); Frames(1); return "";
                case "wait": Wait(F(w[1])); return "";
                // Pause only broadcasts and runs no frame, while resume runs one frame after
                // unpausing.
                case "pause": Engine.Broadcast("OnApplicationPause", true); return "paused";
                case "resume": Engine.Broadcast("OnApplicationPause", false); Frames(1); return "resumed";
                case "quit":
                    // Mirrors an app being closed: the pause message, then the quit message, then
                    // PlayerPrefs saved, with no frames in between.
                    Engine.Broadcast("OnApplicationPause", true);
                    Engine.Broadcast("OnApplicationQuit");
                    PlayerPrefs.Save();
                    return "quit";
                case "show": return Show();
                default: return "unknown command: " + w[0];
            }
        }

        /// <summary>
        /// Prints x and y only, with up to two decimals in the invariant culture; for example (1.5,
        /// -2).
        /// </summary>
        static string P(Vector3 v) => string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##})", v.x, v.y);

        /// <summary>What the player would see: the scene, texts, buttons, board, blocks and panels.</summary>
        public static string Show()
        {
            var sb = new StringBuilder();
            sb.AppendLine("scene: " + Engine.activeScene);
            // One snapshot of the active objects, in walk order, feeds every section below.
            var live = Engine.Roots.SelectMany(Engine.Walk).Where(g => g.activeInHierarchy).ToList();
            // A CanvasGame is listed while its panelBgr is active, or always when it has none.
            var panels = live.Where(g => g.GetComponent<CanvasGame>() is CanvasGame c && (c.panelBgr == null || c.panelBgr.activeInHierarchy))
                .Select(g => g.name.Replace("(Clone)", "")).ToList();
            if (panels.Count > 0) sb.AppendLine("panels: " + string.Join(", ", panels));
            foreach (var g in live)
            {
                // Texts under Counter or RowColCounter objects are left out of this list.
                if (g.transform.parent != null && (g.transform.parent.GetComponent<Counter>() != null || g.transform.parent.GetComponent<RowColCounter>() != null)) continue;
                string text = null;
                // Each object gives at most one text, checked in the order Text, TextMesh,
                // TMP_Text. Disabled Text and TMP_Text are skipped, but TextMesh has no enabled
                // check. Line breaks print as " / ".
                if (g.GetComponent<Text>() is Text t && t.enabled) text = t.text;
                else if (g.GetComponent<TextMesh>() is TextMesh m) text = m.text;
                else if (g.GetComponent<TMP_Text>() is TMP_Text p && p.enabled) text = p.text;
                if (!string.IsNullOrEmpty(text)) sb.AppendLine("  " + g.name + ": " + text.Replace("\n", " / "));
            }
            // Each button prints its name, then its sprite name in brackets when that differs,
            // then (off) when not interactable; for example ButtonPlay[play](off).
            var buttons = live.Select(g => g.GetComponent<Button>()).Where(b => b != null)
                .Select(b => b.name + (b.image != null && b.image.sprite != null && b.image.sprite.name != b.name ? "[" + b.image.sprite.name + "]" : "") + (b.interactable ? "" : "(off)"));
            // Tutorial buttons have no Button component, so their names are appended after the
            // real buttons, matching what Tap accepts.
            var tutorialButtons = live.Where(g => g.GetComponent<ButtonTutorial>() != null).Select(g => g.name.Replace("(Clone)", ""));
            sb.AppendLine("buttons: " + string.Join(" ", buttons.Concat(tutorialButtons)));
            // The guide hand and the rotate hints, where they are.
            foreach (var g in live.Where(g => g.name == "Hand(Clone)" || g.GetComponent<HintRotate>() != null))
                sb.AppendLine((g.GetComponent<HintRotate>() != null ? "rotate hint" : "hand") + " at " + P(g.transform.position));
            // Both boards print when both instances exist; the tutorial board prints only once its
            // molds are built.
            if (BoardLogic.instance) ShowBoard(sb, BoardLogic.instance);
            if (Board.instance && Board.instance.cellsMold != null) ShowTutorialBoard(sb, Board.instance);
            return sb.ToString().TrimEnd();
        }

        static void ShowTutorialBoard(StringBuilder sb, Board board)
        {
            var molds = board.cellsMold;
            sb.AppendLine("board (top row first; each cell: value or . with its world position on the left)");
            // molds[i][j] is column i and row j, so counting j down prints the top row first.
            // Every column is read to the length of molds[0].
            for (int j = molds[0].Count - 1; j >= 0; j--)
            {
                // A cell shows its value when a block fills it, the mold value in parentheses when
                // only that is set, or a dot otherwise, each padded to 3 characters: "  5", "(3)",
                // "  .".
                var cells = molds.Select(col => col[j]).Select(m => m.IsFilledByCell ? m.value.ToString().PadLeft(3) : m.value > 0 ? ("(" + m.value + ")").PadLeft(3) : "  .");
                // Each line is labelled with the row's world y and the x of its leftmost cell.
                sb.AppendLine($"  y={molds[0][j].transform.position.y:0.##} x={molds[0][j].transform.position.x:0.##}: {string.Concat(cells)}");
            }
            var spawn = SpawnManager.instance;
            // Only spawned shapes not yet placed on the board are listed; null or destroyed slots
            // are skipped.
            foreach (var shape in new[] { spawn.Shape1, spawn.Shape2, spawn.Shape3 }.Where(s => s && !s.filledOnBoard))
                sb.AppendLine($"shape {shape.index}: at {P(shape.transform.position)}: {string.Join(" ", shape.cells.Where(c => c).Select(c => c.value + "@" + P(c.transform.position)))}");
        }

        static void ShowBoard(StringBuilder sb, BoardLogic board)
        {
            // Nothing prints until the grid transforms exist.
            if (board.GridTransforms == null) return;
            int rows = board.GridTransforms.GetLength(0), cols = board.GridTransforms.GetLength(1);
            // Missing or destroyed counters print as "?" so the columns stay aligned.
            var columns = board.listColumnCounter.Select(c => c ? c.textNumber.text.PadLeft(3) : "  ?");
            sb.AppendLine("board (row: cells | row sum; column sums on top; cell (r,c) is at x = c - 2.5, y = 2.5 - r)");
            sb.AppendLine("      " + string.Concat(columns));
            for (int i = 0; i < rows; i++)
            {
                var cells = Enumerable.Range(0, cols).Select(j =>
                {
                    var cell = board.GridTransforms[i, j];
                    // A cell with a child holds a placed block and shows that block's value;
                    // otherwise any mold value shows in parentheses as a preview.
                    var preview = cell.GetComponent<CellMold>().value;
                    if (cell.childCount > 0) return cell.GetChild(0).GetComponent<SingleBlock>().value.ToString().PadLeft(3);
                    return preview > 0 ? ("(" + preview + ")").PadLeft(3) : "  .";
                });
                // A row sum is "?" when listRowCounter is shorter than the grid or its entry is
                // gone.
                var sum = i < board.listRowCounter.Count && board.listRowCounter[i] ? board.listRowCounter[i].textNumber.text : "?";
                sb.AppendLine($"  {i}:  {string.Concat(cells)}  | {sum}");
            }
            foreach (var block in board.CurrentBlocks.Where(b => b))
            {
                var bb = block.GetComponent<BlockBehavior>();
                var cells = block.GetComponentsInChildren<SingleBlock>().Select(s => s.value + "@" + P(s.transform.position));
                // Prints the slot index, prefab name, position and z rotation rounded to whole
                // degrees, then each cell's value with its world position.
                sb.AppendLine($"slot {bb.index}: {block.name.Replace("(Clone)", "")} at {P(block.transform.position)} turned {Mathf.RoundToInt(block.transform.eulerAngles.z)}: {string.Join(" ", cells)}");
            }
        }
    }
}
