// Stand-in for the Unity engine's value types and services (vectors, colour, Mathf, Random, Debug,
// PlayerPrefs, Input and the inspector's attributes): only what the game's scripts, the start and
// the tests call.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        static float Length(Vector3 v) => MathF.Sqrt(v.x * v.x + v.y * v.y + v.z * v.z);
        // As in the engine, vectors closer than 1e-5 are equal.
        public static bool operator ==(Vector3 a, Vector3 b) => Length(a - b) < 1e-5f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object o) => o is Vector3 v && this == v;
        public override int GetHashCode() => (x, y, z).GetHashCode();

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 d = target - current;
            float length = Length(d);
            if (length <= maxDistanceDelta || length == 0)
                return target;
            float k = maxDistanceDelta / length;
            return new Vector3(current.x + d.x * k, current.y + d.y * k, current.z + d.z * k);
        }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public struct Color
    {
        public float r, g, b, a;
    }

    public static class Mathf
    {
        public static int FloorToInt(float f) => (int)Math.Floor(f);
    }

    public static class Random
    {
        static System.Random source = new System.Random();

        /// <summary>Seeds the sequence, so that a run of rolls can be repeated.</summary>
        public static void InitState(int seed) => source = new System.Random(seed);

        /// <summary>A whole number from min up to max, max excluded.</summary>
        public static int RandomRange(int min, int max) => source.Next(min, max);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    /// <summary>The player's stored values, kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        static readonly SortedDictionary<string, object> values = new SortedDictionary<string, object>(StringComparer.Ordinal);

        public static IEnumerable<KeyValuePair<string, object>> All => values;
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static string GetString(string key) => values.TryGetValue(key, out var v) && v is string s ? s : "";
        public static void SetString(string key, string value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
    }

    /// <summary>What the player does, as the start sets it for one frame.</summary>
    public static class Input
    {
        static KeyCode? key;
        static TouchPhase? phase;

        public static bool GetKeyDown(KeyCode k) => key == k;
        public static int touchCount => phase == null ? 0 : 1;
        public static Touch GetTouch(int index) => new Touch { phase = phase.Value };

        public static void Press(KeyCode k) => key = k;
        public static void SetTouch(TouchPhase p) => phase = p;
        internal static void Clear() => (key, phase) = (null, null);
    }

    public enum KeyCode { Space }
    public enum TouchPhase { Began, Ended }

    public struct Touch
    {
        public TouchPhase phase;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }
}
