/*
 * Static state shared by both characters: who was controlled before a block, whether input is
 * paused for switching, and the son's distance-death check.
 */
using UnityEngine;

public partial class PlatformerController : MonoBehaviour
{
    protected static PlatformerController controlledBeforeBlock = null;

    private static bool switching;

    public static bool mTalsaniaDangerZone = true;
}
