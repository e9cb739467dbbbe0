// Stand-in for PlayMaker: the attributes and enums that describe actions in PlayMaker's editor (kept, not read).
using System;

namespace HutongGames.PlayMaker
{
    /// <summary>
    /// This enum and UIHint below have only a few members here, while PlayMaker's have many more,
    /// so an action naming another category or hint does not compile against this stub.
    /// </summary>
    public enum ActionCategory
    {
        Device,
        GUI,
        Material,
        SendMessage
    }

    public enum UIHint
    {
        FsmFloat,
        FsmGameObject,
        FsmString,
        FsmVector3
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActionCategoryAttribute : Attribute
    {
        public ActionCategoryAttribute(string category)
        {
            Category = category;
        }

        public ActionCategoryAttribute(ActionCategory category)
        {
            Category = category.ToString();
        }

        public string Category { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string text)
        {
            Text = text;
        }

        public string Text { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class UIHintAttribute : Attribute
    {
        public UIHintAttribute(UIHint hint)
        {
            Hint = hint;
        }

        public UIHint Hint { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RequiredFieldAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HasFloatSliderAttribute : Attribute
    {
        public HasFloatSliderAttribute(float minValue, float maxValue)
        {
            MinValue = minValue;
            MaxValue = maxValue;
        }

        public float MinValue { get; private set; }
        public float MaxValue { get; private set; }
    }
}
