// Stand-in for the rest of the Unity engine that the scripts call: logging, the application and
// the phone, gizmos, coroutine waits, enums and attributes, and JsonUtility (System.Text.Json).
using System;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>The player log is standard error.</summary>
    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogException(Exception exception) => Console.Error.WriteLine(exception);
    }

    public static class Application
    {
        /// <summary>Set by the host.</summary>
        public static string persistentDataPath;
        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
    }

    public static class Handheld
    {
        public static void Vibrate() => Console.WriteLine("The phone vibrates");
    }

    /// <summary>Editor drawing; there is no editor here.</summary>
    public static class Gizmos
    {
        public static Color color;
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public struct Color
    {
        public float r, g, b, a;
        public static Color red => new Color { r = 1, a = 1 };
    }

    public class WaitForSeconds
    {
        public readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public enum Space { World, Self }

    public enum ForceMode { Force, Impulse }

    public enum HumanBodyBones { Hips }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }
}
