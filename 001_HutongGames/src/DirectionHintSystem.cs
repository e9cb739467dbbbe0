/*
 * A MonoBehaviour that declares no fields and no methods.
 */
using UnityEngine;

public class DirectionHintSystem : MonoBehaviour
{
}
