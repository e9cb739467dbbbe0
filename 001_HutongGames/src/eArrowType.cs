/// <summary>
/// The direction arrow the HUD shows. None comes first so that the default value means no arrow.
/// </summary>
public enum eArrowType
{
    None,
    /// <summary>The continuous arrow, shown while a direction is held.</summary>
    Big,
    /// <summary>The tap arrow, flashed once.</summary>
    Small
}
