/*
 * Static logging helpers: the format overload builds the text with string.Format and hands it to
 * the message overload, and both log extension methods forward their arguments to the format
 * overload.
 */
using UnityEngine;

public static class Log
{
    public static void Print(MonoBehaviour owner, string format, params object[] o)
    {
        Print(owner, string.Format(format,o));
    }

    public static void Print(MonoBehaviour owner, string message)
    {
    }

    private static void LogMessage(string msg,params object[] o)
    {
    }

    public static void log(this MonoBehaviour owner, string message,params object[] args)
    {
        Print(owner, message, args);
    }
    public static void log(this Zombie owner, string message,params object[] args)
    {
        Print(owner, message, args);
    }
}
