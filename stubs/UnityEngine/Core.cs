// Stand-in for Unity's small static services: Time, Debug, Application, Input, PlayerPrefs, layers, attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            EngineLoop.Output("[log] " + message);
        }
    }

    public enum RuntimePlatform
    {
        OSXPlayer,
        WindowsPlayer,
        IPhonePlayer,
        Android,
        LinuxPlayer
    }

    public enum SystemLanguage
    {
        English,
        Korean
    }

    public enum ThreadPriority
    {
        Low,
        BelowNormal,
        Normal,
        High
    }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static ThreadPriority backgroundLoadingPriority = ThreadPriority.Normal;
        /// <summary>
        /// Unity sets this read-only path to a per-app folder; here it is the working directory and
        /// can be reassigned.
        /// </summary>
        public static string persistentDataPath = ".";

        public static void OpenURL(string url)
        {
            EngineLoop.Output("[open url] " + url);
        }
    }

    public static class Handheld
    {
        public static void Vibrate()
        {
            EngineLoop.Output("[vibrate]");
        }
    }

    public static class QualitySettings
    {
        static int level = 2;

        public static int GetQualityLevel()
        {
            return level;
        }

        /// <summary>
        /// The second argument is ignored, unlike Unity, which uses it to decide whether to apply
        /// costly changes at once.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            level = index;
        }
    }

    public enum KeyCode
    {
        None,
        Escape,
        Space,
        LeftArrow,
        RightArrow,
        UpArrow,
        DownArrow,
        Return
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key)
        {
            return EngineLoop.IsKeyDown(key);
        }
    }

    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Ground", "Enemy", "Mineral", "Wall", "Player" };

        public int value;

        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(names, layerName);
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.value;
        }

        public static implicit operator LayerMask(int value)
        {
            return new LayerMask { value = value };
        }
    }

    // PlayerPrefs, kept in a JSON file: "i:" ints, "f:" floats and "s:" strings.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values = new Dictionary<string, string>();
        static string path;

        internal static void Open(string file)
        {
            path = file;
            values = File.Exists(file)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) ?? new Dictionary<string, string>()
                : new Dictionary<string, string>();
        }

        public static IEnumerable<KeyValuePair<string, string>> All()
        {
            return values;
        }

        static string Get(string key, string type)
        {
            return values.TryGetValue(key, out string v) && v.StartsWith(type) ? v.Substring(2) : null;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string v = Get(key, "i:");
            return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            string v = Get(key, "f:");
            return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key, "s:") ?? defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = "i:" + value.ToString(CultureInfo.InvariantCulture);
        }

        public static void SetFloat(string key, float value)
        {
            values[key] = "f:" + value.ToString("R", CultureInfo.InvariantCulture);
        }

        public static void SetString(string key, string value)
        {
            values[key] = "s:" + value;
        }

        public static bool HasKey(string key)
        {
            return values.ContainsKey(key);
        }

        public static void DeleteAll()
        {
            values.Clear();
        }

        /// <summary>
        /// Nothing reaches the file unless Open set a path and Save is called, unlike Unity, which
        /// also writes PlayerPrefs when the application quits.
        /// </summary>
        public static void Save()
        {
            if (path != null)
            {
                File.WriteAllText(path, JsonSerializer.Serialize(values, new JsonSerializerOptions { WriteIndented = true }));
            }
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            // The new object is named after its type, unlike Unity, where a created instance has
            // an empty name.
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = type.Name;
            return so;
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName;
        public string menuName;
        public int order;
    }
}

namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }
}
