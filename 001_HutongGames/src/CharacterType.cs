/// <summary>
/// Which character a trigger or an action is meant for. Controlled is the one the player moves
/// now; FatherControlled and SonControlled match that character only while it is controlled.
/// </summary>
public enum CharacterType
{
    Controlled,
    Any,
    Enemy,
    Father,
    Son,
    FatherControlled,
    SonControlled
}
