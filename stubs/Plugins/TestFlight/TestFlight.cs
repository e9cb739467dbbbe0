// Stand-in for the TestFlight SDK: TakeOff and Log write to the console (there is no TestFlight service here).
using System;

public static class TestFlight
{
    public static void TakeOff(string token)
    {
        Console.WriteLine("TestFlight: take off");
    }

    /// <summary>Writes the formatted message as a line on the console.</summary>
    public static void Log(string format, params object[] args)
    {
        Console.WriteLine("TestFlight: " + (args == null || args.Length == 0 ? format : string.Format(format, args)));
    }
}
