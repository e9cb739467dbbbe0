// Stand-in for PlayMaker: the variable types an action's fields hold (a value, set in place or from a plain value).
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public class FsmFloat
    {
        public float Value { get; set; }

        public static implicit operator FsmFloat(float value)
        {
            return new FsmFloat { Value = value };
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }

    /// <summary>
    /// This type has no implicit conversion from int, and FsmVector3 below has none from Vector3,
    /// unlike PlayMaker's, so such fields must be built as new FsmInt { Value = ... }.
    /// </summary>
    public class FsmInt
    {
        public int Value { get; set; }

        public override string ToString()
        {
            return Value.ToString();
        }
    }

    public class FsmBool
    {
        public bool Value { get; set; }

        public static implicit operator FsmBool(bool value)
        {
            return new FsmBool { Value = value };
        }

        public override string ToString()
        {
            return Value.ToString();
        }
    }

    public class FsmString
    {
        public string Value { get; set; }

        public static implicit operator FsmString(string value)
        {
            return new FsmString { Value = value };
        }

        public override string ToString()
        {
            return Value;
        }
    }

    public class FsmGameObject
    {
        public GameObject Value { get; set; }

        public static implicit operator FsmGameObject(GameObject value)
        {
            return new FsmGameObject { Value = value };
        }
    }

    public class FsmVector3
    {
        public Vector3 Value { get; set; }

        public override string ToString()
        {
            return Value.ToString();
        }
    }

    /// <summary>An event by name; a state's transitions say which state each event leads to.</summary>
    public class FsmEvent
    {
        public FsmEvent(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
