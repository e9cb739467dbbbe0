/*
 * Holds the renderer and colour that FrozenTiming restores once its wait ends.
 */
using UnityEngine;

public partial class PlatformerController : MonoBehaviour {

    private Color previousColor = Color.white;

    private SkinnedMeshRenderer rendererObject;
}
