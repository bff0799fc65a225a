// Stand-in for UnityEngine's runtime services: Time, Application, Screen, Resources, Debug,
// SceneManagement.SceneManager, the inspector attributes, and the blank art types (Shader, Material, Sprite, Texture).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>Frame time: a fixed 1/60 s per frame, scaled by timeScale.</summary>
    public static class Time
    {
        internal const double FrameSeconds = 1.0 / 60.0;
        internal static double s_time, s_realtime;

        public static float deltaTime { get; private set; }
        public static float time { get { return (float)s_time; } }
        public static float realtimeSinceStartup { get { return (float)s_realtime; } }
        public static float timeScale { get; set; } = 1f;

        /// <summary>
        /// Each call counts as one frame. deltaTime is always 1/60 s times timeScale, and
        /// realtimeSinceStartup gains exactly 1/60 s. In Unity both follow the wall clock, so frame
        /// lengths vary there.
        /// </summary>
        internal static void Advance()
        {
            deltaTime = (float)(FrameSeconds * timeScale);
            s_time += deltaTime;
            s_realtime += FrameSeconds;
        }

        internal static void Reset()
        {
            s_time = s_realtime = 0;
            deltaTime = 0f;
            timeScale = 1f;
        }
    }

    /// <summary>The running application.</summary>
    public static class Application
    {
        public static bool runInBackground { get; set; }

        /// <summary>GAME_DATA_PATH, else "savedata" in the current folder; created when read.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Directory.GetCurrentDirectory(), "savedata");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void Quit()
        {
            Engine.quitRequested = true;
            Engine.SendApplicationQuit();
        }
    }

    /// <summary>A screen mode.</summary>
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    /// <summary>The game window: its size is what SetResolution last asked for.</summary>
    public static class Screen
    {
        public static int width { get; private set; } = 640;
        public static int height { get; private set; } = 400;
        /// <summary>
        /// This stub always reports 1920 by 1080, while Unity reports the display's current mode.
        /// </summary>
        public static Resolution currentResolution { get { return new Resolution { width = 1920, height = 1080 }; } }

        /// <summary>
        /// The fullscreen argument is ignored here, while Unity switches the window's mode with it.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    /// <summary>Assets by path: prefabs carry the game's script of the same name, sounds are blank clips.</summary>
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        /// <summary>
        /// For an Object or GameObject path with no asset behind it, this stub still builds a blank
        /// prefab, while Unity's Resources.Load returns null.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = path + "|" + (systemTypeInstance == typeof(GameObject) ? typeof(Object) : systemTypeInstance).FullName;
            if (!s_cache.TryGetValue(key, out Object asset))
                s_cache[key] = asset = Make(path, systemTypeInstance);
            return asset;
        }

        static Object Make(string path, Type type)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(AudioClip) || path.StartsWith("Audio/"))
                return new AudioClip { name = path };
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
                if (!File.Exists(file)) return null;
                Object data = (Object)System.Text.Json.JsonSerializer.Deserialize(File.ReadAllText(file), type,
                    new System.Text.Json.JsonSerializerOptions { IncludeFields = true });
                data.name = name;
                return data;
            }
            if (type != typeof(Object) && type != typeof(GameObject)) return null;
            GameObject prefab = new GameObject(name, false);
            Type script = FindScript(name);
            if (script != null) prefab.AddComponent(script);
            if (path.StartsWith("Fonts/")) prefab.AddComponent(typeof(UIFont));
            if (Engine.prepare != null)
                foreach (Component c in prefab.m_components.ToArray()) Engine.prepare(c);
            return prefab;
        }

        /// <summary>The game's Component class of that name (global namespace), if any.</summary>
        static Type FindScript(string name)
        {
            foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = assembly.GetType(name, false);
                if (t != null && t.Namespace == null && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract) return t;
            }
            return null;
        }
    }

    /// <summary>Log lines go to standard error (the rendered text goes to Engine.output).</summary>
    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine("[log] " + message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("[warning] " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("[error] " + message); }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    /// <summary>AddComponent adds the required components first, as Unity does.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    /// <summary>Shader property names to ids.</summary>
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, int> s_ids = new Dictionary<string, int>();

        public static int PropertyToID(string name)
        {
            if (!s_ids.TryGetValue(name, out int id)) s_ids[name] = id = s_ids.Count + 1;
            return id;
        }
    }

    /// <summary>Per-renderer shader values, kept.</summary>
    public sealed class MaterialPropertyBlock
    {
        internal readonly Dictionary<int, object> m_values = new Dictionary<int, object>();
        public void SetFloat(int nameID, float value) { m_values[nameID] = value; }
        public void SetTexture(int nameID, Texture value) { m_values[nameID] = value; }
    }

    public class Material : Object { }
    public class Sprite : Object { }
    public class Texture : Object { }
    public class Texture2D : Texture { }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Scene loads: recorded here, done by Engine.Step at the end of the frame.</summary>
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) { Engine.LoadScene(sceneBuildIndex); }
    }
}

namespace UnityEngine.UI
{
    /// <summary>Gives the namespace UnityEngine.UI a home (the game only names it in using lines).</summary>
    internal static class NamespacePlaceholder { }
}
