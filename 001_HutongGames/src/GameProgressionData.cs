/*
 * Plain snapshot of the four milestone flags and the completed-level list, copied by
 * GameProgression.GetData and SetData.
 */
using System.Collections.Generic;

public class GameProgressionData
{
    public bool TrinityReached;

    public bool RavenReached;

    public bool BearReached;

    public bool NarwalReached;

    public List<object> LevelsCompleted;
}
