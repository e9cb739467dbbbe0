using UnityEngine;

/// <summary>
/// Debug helpers used while tuning levels.
/// </summary>
public static class Tests
{
    /// <summary>
    /// Draws a cross with arms of the given half-size that stays on screen for duration seconds.
    /// </summary>
    public static void DrawStillCross(Vector3 position, float size, float duration, Color color)
    {
        Debug.DrawLine(position + Vector3.up * size, position + Vector3.down * size, color, duration);
        Debug.DrawLine(position + Vector3.left * size, position + Vector3.right * size, color, duration);
    }
}
