// Stand-in for the Unity engine (see README.md): values, time, logging, the platform, saved values and plain components.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero
        {
            get { return new Vector3(0f, 0f, 0f); }
        }

        public static Vector3 one
        {
            get { return new Vector3(1f, 1f, 1f); }
        }

        /// <summary> From a to b by t, t clamped to 0..1 </summary>
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public static Vector2 zero
        {
            get { return new Vector2(); }
        }
    }

    public struct Quaternion
    {
        public float w;

        public static Quaternion identity
        {
            get { return new Quaternion { w = 1f }; }
        }
    }

    public struct Color
    {
        public float r;
        public float b;
        public float a;

        public static Color blue
        {
            get { return new Color { b = 1f, a = 1f }; }
        }

        public static Color red
        {
            get { return new Color { r = 1f, a = 1f }; }
        }
    }

    public static class Mathf
    {
        public static float Floor(float f)
        {
            return (float)Math.Floor(f);
        }
    }

    public static class Time
    {
        /// <summary> Game time, for InvokeRepeating </summary>
        internal static float s_time;

        public static float deltaTime { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Out.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    public enum RuntimePlatform
    {
        OSXPlayer,
        WindowsPlayer,
        LinuxPlayer
    }

    public static class Application
    {
        public static RuntimePlatform platform
        {
            get
            {
                if (OperatingSystem.IsWindows())
                {
                    return RuntimePlatform.WindowsPlayer;
                }
                return OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
            }
        }

        public static bool isPlaying
        {
            get { return true; }
        }
    }

    /// <summary> Saved values, kept in memory for the life of the process </summary>
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, string> s_values = new Dictionary<string, string>();

        public static void SetString(string key, string value)
        {
            s_values[key] = value;
        }

        public static string GetString(string key)
        {
            return s_values.TryGetValue(key, out string value) ? value : string.Empty;
        }

        public static bool HasKey(string key)
        {
            return s_values.ContainsKey(key);
        }

        public static void Save()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    /// <summary> Editor drawing: draws nothing here </summary>
    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Shader : Object
    {
        /// <summary> Shaders declared by the host part </summary>
        internal static readonly List<Shader> s_shaders = new List<Shader>();

        public static Shader Find(string name)
        {
            return s_shaders.FirstOrDefault(shader => shader.name == name);
        }
    }

    public class Material : Object
    {
        public Shader shader { get; set; }
    }

    public class Renderer : Component
    {
        [SerializeField]
        private Material[] m_materials;

        public Material[] sharedMaterials
        {
            get { return m_materials; }
        }
    }

    public class Collider : Component
    {
    }

    public class Collider2D : Component
    {
    }

    public class Animator : Component
    {
    }
}
