/*
 * Serializable data holder pairing a transform with a parent, local position and Euler angles.
 */
using System;
using UnityEngine;

[Serializable]
public class Particles
{
    public Transform transform;
    public Transform parent;
    public Vector3 localPosition = Vector3.zero;
    public Vector3 eulerAngles = Vector3.zero;
}
