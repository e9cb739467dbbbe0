// Stand-in for Unity: small shared types (message options, the engine's exception, the Space of a transform operation).
using System;

namespace UnityEngine
{
    /// <summary>
    /// Whether SendMessage logs an error when no component has the method.
    /// </summary>
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    /// <summary>
    /// The coordinate space Translate and Rotate work in.
    /// </summary>
    public enum Space
    {
        World = 0,
        Self = 1
    }

    /// <summary>
    /// The exception the engine throws for misuse of its API.
    /// </summary>
    public class UnityException : SystemException
    {
        public UnityException(string message) : base(message)
        {
        }
    }
}
