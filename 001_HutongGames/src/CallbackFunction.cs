using UnityEngine;

/// <summary>
/// One step of a camera coroutine, called each frame with its packed parameters (x, y, speed);
/// returns true when it is done.
/// </summary>
public delegate bool CallbackFunction(Vector3 parameters);
