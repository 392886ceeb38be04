// Stand-in for the Unity engine: Time, Input, PlayerPrefs, SceneManager, Application, Debug,
// Resources and the attributes, as plain records that Host drives and reads.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float smoothDeltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }

    public enum KeyCode
    {
        None, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        JoystickButton0, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4,
        JoystickButton5, JoystickButton6, JoystickButton7, JoystickButton8,
        Joystick1Button0, Joystick1Button1, Joystick1Button2, Joystick1Button3, Joystick1Button4,
        Joystick1Button5, Joystick1Button6, Joystick1Button7, Joystick1Button8,
    }

    public static class Input
    {
        /// <summary>
        /// Names are KeyCode member names with case ignored, where Unity takes its own key names
        /// such as "joystick 1 button 0".
        /// </summary>
        internal static KeyCode ToKeyCode(string name) => (KeyCode)Enum.Parse(typeof(KeyCode), name, true);

        // A JoystickButtonN code answers to a press of that button on any joystick, as in Unity.
        static bool Matches(KeyCode asked, Func<KeyCode, bool> pressed)
        {
            if (pressed(asked)) return true;
            int n = asked - KeyCode.JoystickButton0;
            return n >= 0 && n <= 8 && pressed(KeyCode.Joystick1Button0 + n);
        }

        public static bool GetKeyDown(KeyCode key) => Matches(key, Host.down.Contains);
        public static bool GetKeyDown(string name) => GetKeyDown(ToKeyCode(name));
        public static bool GetKey(KeyCode key) => Matches(key, Host.IsHeld);
        public static bool anyKeyDown => Host.down.Count > 0;
        /// <summary>
        /// An axis that was never set gives 0 here, where Unity throws for an axis not set up in
        /// its Input Manager.
        /// </summary>
        public static float GetAxisRaw(string axisName) => Host.axes.TryGetValue(axisName, out var v) ? v : 0f;
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Kept in memory only for the run, where Unity writes prefs to disk.
        /// </summary>
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
        public static bool HasKey(string key) => prefs.ContainsKey(key);
        public static int GetInt(string key) => prefs.TryGetValue(key, out var v) && v is int i ? i : 0;
        public static float GetFloat(string key) => prefs.TryGetValue(key, out var v) && v is float f ? f : 0f;
        public static void SetInt(string key, int value) => prefs[key] = value;
        public static void SetFloat(string key, float value) => prefs[key] = value;
        public static void DeleteAll() => prefs.Clear();
    }

    public static class Application
    {
        public static string persistentDataPath => Host.PersistentDataPath;
        public static void Quit() => Host.QuitAsked = true;
        public static void OpenURL(string url) => Host.OpenedURL = url;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            if (Host.LogToConsole) Console.WriteLine(message);
        }
    }

    public static class Resources
    {
        /// <summary>There are no asset files: a blank placeholder of that type, named after the path.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (systemTypeInstance == typeof(GameObject))
            {
                var model = Host.Prefab(path);
                model.AddComponent<MeshRenderer>();
                return model;
            }
            var blank = (Object)Activator.CreateInstance(systemTypeInstance, true);
            blank.name = path;
            return blank;
        }
    }

    public class SerializeField : Attribute { }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    /// <summary>There are no scene files: a load records the scene asked for, and the host reads it.</summary>
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Host.LoadedScenes.Add(sceneName);
        /// <summary>
        /// The index is ignored and any index gives the active scene, where Unity returns the
        /// loaded scene at that index and throws when it is out of range.
        /// </summary>
        public static Scene GetSceneAt(int index) => new Scene { name = Host.ActiveScene };
    }
}
