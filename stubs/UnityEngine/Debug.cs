// Stand-in for Unity: Debug logs one line to the console; Debug's lines, Gizmos and GUI draw nothing (GUI.Button answers the mouse).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }

        public static void Log(object message)
        {
            Console.Out.WriteLine(Text(message));
        }

        public static void LogWarning(object message)
        {
            Console.Out.WriteLine("Warning: " + Text(message));
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + Text(message));
        }

        public static void LogError(object message, Object context)
        {
            LogError(message);
        }

        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine("Exception: " + exception);
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f, bool depthTest = true)
        {
        }
    }

    /// <summary>
    /// Editor drawing; nothing is drawn here.
    /// </summary>
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawIcon(Vector3 center, string name)
        {
        }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawRay(Vector3 from, Vector3 direction)
        {
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }
    }

    /// <summary>
    /// Immediate-mode GUI, called from OnGUI; nothing is drawn here.
    /// </summary>
    public static class GUI
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawTexture(Rect position, Texture image)
        {
        }

        /// <summary>
        /// True in the frame mouse button 0 is released inside position (GUI coordinates: origin top left).
        /// </summary>
        public static bool Button(Rect position, string text)
        {
            Vector3 mouse = Input.mousePosition;
            return Input.GetMouseButtonUp(0) && position.Contains(new Vector2(mouse.x, Screen.height - mouse.y));
        }
    }
}
