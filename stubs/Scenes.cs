// Stand-in for UnityEngine.SceneManagement: scenes are built by the host's registry
// (Engine.scenes); a load takes effect at the end of the frame, an asynchronous one after a few
// frames, once its activation is allowed.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        static readonly List<AsyncOperation> loading = new List<AsyncOperation>();
        static readonly Dictionary<AsyncOperation, string> targets = new Dictionary<AsyncOperation, string>();

        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };
        public static void LoadScene(string name) => Engine.sceneToLoad = name;

        public static AsyncOperation LoadSceneAsync(string name)
        {
            var op = new AsyncOperation();
            loading.Add(op);
            targets[op] = name;
            return op;
        }

        /// <summary>Called once a frame: loading reaches 0.9, then the scene activates when allowed.</summary>
        internal static void Progress()
        {
            foreach (var op in loading.ToArray())
            {
                if (op.progress < 0.9f) { op.progress = op.progress < 0.45f ? 0.45f : 0.9f; continue; }
                if (!op.allowSceneActivation) continue;
                loading.Remove(op);
                Engine.sceneToLoad = targets[op];
                targets.Remove(op);
                op.progress = 1f;
                op.isDone = true;
            }
        }

        internal static void Reset() { loading.Clear(); targets.Clear(); }
    }
}
