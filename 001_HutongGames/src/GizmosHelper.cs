using UnityEngine;

/// <summary>
/// Debug drawing for per-frame code, where Gizmos cannot be used: lines go through Debug.DrawLine
/// and show in the scene view only.
/// </summary>
public static class GizmosHelper
{
    /// <summary>
    /// Half the length of each arm of a cross.
    /// </summary>
    private const float CrossSize = 0.1f;

    /// <summary>
    /// Draws a cross at position, kept for duration seconds (0 draws it for one frame).
    /// </summary>
    public static void DrawCross(Vector3 position, Color color, float duration)
    {
        Debug.DrawLine(position + Vector3.up * CrossSize, position + Vector3.down * CrossSize, color, duration);
        Debug.DrawLine(position + Vector3.left * CrossSize, position + Vector3.right * CrossSize, color, duration);
    }
}
