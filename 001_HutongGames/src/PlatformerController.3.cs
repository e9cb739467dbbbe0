using UnityEngine;

public partial class PlatformerController : MonoBehaviour {
}
