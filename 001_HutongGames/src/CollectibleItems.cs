/// <summary>
/// The runes hidden in the levels. Each name is the rune's save key (1 once collected), so names
/// must not change. Count is not a rune: it stays last, marks an unset id and is left out of the
/// collected ratio.
/// </summary>
public enum CollectibleItems
{
    Rune1,
    Rune2,
    Rune3,
    Rune4,
    Rune5,
    Rune6,
    Rune7,
    Rune8,
    Count
}
