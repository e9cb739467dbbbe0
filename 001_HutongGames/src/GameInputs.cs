/// <summary>
/// The logical inputs read through UniversalKey. Each one names an axis or button of the input
/// settings.
/// </summary>
public enum GameInputs
{
    ACTION,
    HORIZONTAL,
    ORB_HORIZONTAL,
    ORB_VERTICAL
}
