using System;

/// <summary>
/// Small helpers shared by the game's classes.
/// </summary>
public static class EvlalixUtils
{
    /// <summary>
    /// The names of an enum's members in declaration order; used as save keys and achievement ids.
    /// </summary>
    public static string[] EnumNames<T>()
    {
        return Enum.GetNames(typeof(T));
    }
}
