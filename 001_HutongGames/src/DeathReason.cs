/// <summary>
/// Why a character died, as PlatformerController.OnDeath reports it to Analytics.
/// </summary>
public enum DeathReason
{
    Enemy,
    Falling,
    IceBlock,
    DeathTriggers
}
