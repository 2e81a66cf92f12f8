// Stand-in for the Unity engine's animator, renderer, audio, input, saved preferences and
// application: only the members the game's scripts and the host call. Not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    public class Animator : Behaviour
    {
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public float speed = 1f;
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
    }

    public class Material
    {
        public Color color;
    }

    public class MeshRenderer : Component
    {
        public Material material = new Material();
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    // The host presses and lifts the screen.
    public static class Input
    {
        public static bool mouseHeld;
        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
    }

    // Kept in a file of "key<TAB>value" lines, so the values survive a restart.
    public static class PlayerPrefs
    {
        public static string file = "PlayerPrefs.txt";

        static Dictionary<string, string> Read() => File.Exists(file)
            ? File.ReadAllLines(file).Select(l => l.Split('\t', 2)).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        static void Write(string key, string value)
        {
            Dictionary<string, string> values = Read();
            values[key] = value;
            File.WriteAllLines(file, values.Select(p => p.Key + "\t" + p.Value));
        }

        public static int GetInt(string key, int defaultValue = 0) => Read().TryGetValue(key, out string v) ? int.Parse(v) : defaultValue;
        public static void SetInt(string key, int value) => Write(key, value.ToString());
        public static string GetString(string key, string defaultValue = "") => Read().TryGetValue(key, out string v) ? v : defaultValue;
        public static void SetString(string key, string value) => Write(key, value);
    }

    public static class Application
    {
        public static bool quitRequested;
        public static void Quit() => quitRequested = true;
        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    // A load takes effect at the next frame: what is not kept is destroyed and the host's builder
    // for that index makes the new scene.
    public static class SceneManager
    {
        public static Action<int> builder;
        internal static int? pending;
        static int active;

        public static void LoadScene(int sceneBuildIndex) => pending = sceneBuildIndex;
        public static Scene GetActiveScene() => new Scene { buildIndex = active };

        internal static void Load()
        {
            if (pending is not int index)
                return;
            pending = null;
            active = index;
            foreach (GameObject go in GameObject.all.Where(g => g.transform.parent == null && !g.kept).ToList())
                Object.DestroyImmediate(go);
            builder(index);
        }
    }
}
