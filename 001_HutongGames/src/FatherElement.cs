/*
 * Builds the default configuration for the element named "Father" as a list of named groups of
 * settings. StartVariables replaces the inherited scripts list with twelve ScriptElement groups,
 * added in a fixed order. Each Get method creates one ScriptElement, gives it a display name, and
 * fills a List<ConfigAttribute>. Each entry carries a value, an explicit type, two label strings
 * and a flag. Most builders take a component and branch: with a component they read its current
 * fields, and with null they fall back to hard-coded defaults. StartVariables passes null or no
 * argument to every builder, so the stored groups hold only the hard-coded values.
 */
using Renronex;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Derives from ConfigElement, which supplies the name and scripts members that are assigned below
/// without being declared here.
/// </summary>
public class FatherElement : ConfigElement
{
    /// <summary>
    /// Only the display name is set here; the attribute groups do not exist on this object until
    /// StartVariables runs.
    /// </summary>
    public FatherElement()
    {
        // Label for the whole element, kept separate from the names given to the individual groups
        // below.
        this.name = "Father";
    }

    /// <summary>
    /// Assigns a brand-new list on every call, so calling this twice gives the same twelve groups
    /// rather than twenty-four. The order of the Add calls is the order in which the groups sit in
    /// scripts, so inserting a group shifts the index of every group after it.
    /// </summary>
    protected override void StartVariables()
    {
        // Replacing the list rather than clearing it means any reference to the previous list held
        // elsewhere keeps its old contents.
        this.scripts = new List<ScriptElement>();

        // Passing null makes each component-taking builder run its else branch, so this group gets
        // false, (1,1) and 0 rather than values from a live controller.
        this.scripts.Add(GetPlatformerController(null));
        // With null, the Move skill group is filled entirely from the literal defaults in the
        // second branch of GetMoveSkill.
        this.scripts.Add(GetMoveSkill(null));
        this.scripts.Add(GetWalkRunSkill(null));
        // GetJumpSkill builds the same two fixed entries whatever argument it gets, so this null
        // has no effect on its output.
        this.scripts.Add(GetJumpSkill(null));
        // GetHealth, GetAnimations and GetCeilingClimb take no argument and always return fixed
        // literals, so no live component can change these three groups.
        this.scripts.Add(GetHealth());
        this.scripts.Add(GetClimbSkill(null));
        this.scripts.Add(GetDieSkill(null));
        // The Follow skill defaults are all 1, so every entry in this group starts equal.
        this.scripts.Add(GetFollowSkill(null));
        this.scripts.Add(GetHoistSkill(null));
        this.scripts.Add(GetPunchSkill(null));
        // The Animation group's hang time of 0.2 matches the "Min hang time to fall" added by the
        // Move skill builder. The two are separate entries, so changing one does not change the
        // other.
        this.scripts.Add(GetAnimations());
        // Added last, so it is the final entry of scripts.
        this.scripts.Add(GetCeilingClimb());
    }

    /// <summary>
    /// Builds the three-entry "Platformer controller" group. Both branches add the same labels in
    /// the same order: "Can control", "Character bounds" and "Character depth". The only difference
    /// is where the values come from.
    /// </summary>
    ScriptElement GetPlatformerController(PlatformerController pc)
    {
        ScriptElement scriptElem = new ScriptElement();

        scriptElem.name = "Platformer controller";
        List<ConfigAttribute> attrs = new List<ConfigAttribute>();

        // Chooses the value source. A non-null controller supplies its current field values, and
        // null selects the constants in the else branch.
        if (pc != null)
        {
            // The same text is passed as both label strings. The type argument is given explicitly
            // rather than taken from the value.
            attrs.Add(new ConfigAttribute(pc.canControl, typeof(bool), "Can control", "Can control", true));
            attrs.Add(new ConfigAttribute(pc.characterBounds, typeof(Vector2), "Character bounds", "Character bounds", true));
            attrs.Add(new ConfigAttribute(pc.characterDepth, typeof(float), "Character depth", "Character depth", true));
        }
        else
        {
            // Default for the null case. With the call in StartVariables, this is the value
            // stored, so control starts off.
            attrs.Add(new ConfigAttribute(false, typeof(bool), "Can control", "Can control", true));
            // Vector2.one is (1, 1), so the default bounds are one unit wide and one unit high.
            attrs.Add(new ConfigAttribute(Vector2.one, typeof(Vector2), "Character bounds", "Character bounds", true));
            // The f suffix keeps the literal a float, so it agrees with typeof(float). A bare 0
            // would be an int.
            attrs.Add(new ConfigAttribute(0f, typeof(float), "Character depth", "Character depth", true));
        }

        scriptElem.attributes = attrs;
        return scriptElem;
    }

    /// <summary>
    /// Flattens the move component's nested settings into one list of entries. The sub-objects it
    /// reads are gradualAccel, slope, slide, gravityData and jump. Their names do not appear in the
    /// labels, so entries from different sub-objects sit side by side with only their label text to
    /// tell them apart.
    /// </summary>
    ScriptElement GetMoveSkill(MoveSkill ms)
    {
        ScriptElement scriptElem = new ScriptElement();

        scriptElem.name = "Move skill";
        List<ConfigAttribute> attrs = new List<ConfigAttribute>();

        // A non-null component selects the branch that reads live values. Null selects the literal
        // defaults, which is what StartVariables uses.
        if (ms != null)
        {
            // The first two values are read directly off the component. The entries that follow
            // are read from its sub-objects.
            attrs.Add(new ConfigAttribute(ms.boostDelay, typeof(float), "Boost delay", "Boost delay", true));
            attrs.Add(new ConfigAttribute(ms.FootSoundVolume, typeof(float), "Foot sound volume", "Foot sound volume", true));

            // Five acceleration values read from the component's gradualAccel member, in the order
            // low speed, high speed, high speed time, stop, overspeed.
            attrs.Add(new ConfigAttribute(ms.gradualAccel.lowRunSpeed, typeof(float), "Low run speed", "Low run speed", true));
            attrs.Add(new ConfigAttribute(ms.gradualAccel.highRunSpeed, typeof(float), "High run speed", "High run speed", true));
            attrs.Add(new ConfigAttribute(ms.gradualAccel.highRunSpeedTime, typeof(float), "High run speed time", "High run speed time", true));
            attrs.Add(new ConfigAttribute(ms.gradualAccel.stopAcceleration, typeof(float), "Stop acceleration", "Stop acceleration", true));
            attrs.Add(new ConfigAttribute(ms.gradualAccel.overspeedReduce, typeof(float), "Overspeed reduce", "Overspeed reduce", true));

            // Four slope values from the slope member: modifier up, modifier down, max speed and
            // height correction.
            attrs.Add(new ConfigAttribute(ms.slope.slopeModifierUp, typeof(float), "Slope modifier up", "Slope modifier up", true));
            attrs.Add(new ConfigAttribute(ms.slope.slopeModifierDown, typeof(float), "Slope modifier down", "Slope modifier down", true));
            attrs.Add(new ConfigAttribute(ms.slope.slopeMaxSpeed, typeof(float), "Slope max speed", "Slope max speed", true));
            attrs.Add(new ConfigAttribute(ms.slope.slopeHeightCorrection, typeof(float), "Slope height correction", "Slope height correction", true));

            // Three speed values from the slide member, followed by its sound reference.
            attrs.Add(new ConfigAttribute(ms.slide.speedSlideModifier, typeof(float), "Speed slide modifier", "Speed slide modifier", true));
            attrs.Add(new ConfigAttribute(ms.slide.speedAntiSlideModifier, typeof(float), "Speed anti slide modifier", "Speed anti slide modifier", true));
            attrs.Add(new ConfigAttribute(ms.slide.topSlideSpeed, typeof(float), "Top slide Speed", "Top slide Speed", true));
            // The sound is stored under typeof(UnityEngine.Object), so the entry is typed as an
            // engine object rather than a float or bool.
            attrs.Add(new ConfigAttribute(ms.slide.slideSound, typeof(UnityEngine.Object), "Slide sound", "Slide sound", true));

            // Four values from gravityData: gravity, max fall speed, speed smoothing and rotation
            // smoothing.
            attrs.Add(new ConfigAttribute(ms.gravityData.gravity, typeof(float), "Gravity", "Gravity", true));
            attrs.Add(new ConfigAttribute(ms.gravityData.maxFallSpeed, typeof(float), "Max fall speed", "Max fall speed", true));
            attrs.Add(new ConfigAttribute(ms.gravityData.speedSmoothing, typeof(float), "Speed smoothing", "Speed smoothing", true));
            attrs.Add(new ConfigAttribute(ms.gravityData.rotationSmoothing, typeof(float), "Rotation smoothing", "Rotation smoothing", true));

            // Ten values from the jump member. "Can jump" is the only bool among them.
            attrs.Add(new ConfigAttribute(ms.jump.canJump, typeof(bool), "Can jump", "Can jump", true));
            attrs.Add(new ConfigAttribute(ms.jump.jumpHeight, typeof(float), "Jump height", "Jump height", true));
            attrs.Add(new ConfigAttribute(ms.jump.jumpForce, typeof(float), "Jump force", "Jump force", true));
            attrs.Add(new ConfigAttribute(ms.jump.maxJumpButton, typeof(float), "Max jump button", "Max jump button", true));
            attrs.Add(new ConfigAttribute(ms.jump.minJumpHeight, typeof(float), "Min jump height", "Min jump height", true));
            attrs.Add(new ConfigAttribute(ms.jump.gravityReducerUp, typeof(float), "Gravity reducer up", "Gravity reducer up", true));
            attrs.Add(new ConfigAttribute(ms.jump.gravityReducerDown, typeof(float), "Gravity reducer down", "Gravity reducer down", true));
            attrs.Add(new ConfigAttribute(ms.jump.reductionIncrementUp, typeof(float), "Reduction increment up", "Reduction increment up", true));
            attrs.Add(new ConfigAttribute(ms.jump.reductionIncrementDown, typeof(float), "Reduction increment down", "Reduction increment down", true));
            attrs.Add(new ConfigAttribute(ms.jump.midAirJumpTime, typeof(float), "Mid air jump time", "Mid air jump time", true));

            // Hard-coded at 0.2 even when a component is given, so this entry never reflects the
            // component. The else branch uses the same 0.2.
            attrs.Add(new ConfigAttribute(0.2f, typeof(float), "Min hang time to fall", "Min hang time to fall", true));
        }
        else
        {
            // Defaults used when no component is passed. Most entries here are 1, with a few
            // exceptions such as 0 for the first delay and 0.5 for the foot sound volume and the
            // low run speed.
            attrs.Add(new ConfigAttribute(0f, typeof(float), "Boost delay", "Boost delay", true));
            attrs.Add(new ConfigAttribute(0.5f, typeof(float), "Foot sound volume", "Foot sound volume", true));
            // A null value has no runtime type, so the explicit typeof(UnityEngine.Object) is the
            // only type information these sound entries carry.
            attrs.Add(new ConfigAttribute(null, typeof(UnityEngine.Object), "Run sound left", "Foot sound volume", true));
            attrs.Add(new ConfigAttribute(null, typeof(UnityEngine.Object), "Run sound right", "Foot sound volume", true));
            attrs.Add(new ConfigAttribute(null, typeof(UnityEngine.Object), "Walk sound left", "Foot sound volume", true));
            attrs.Add(new ConfigAttribute(null, typeof(UnityEngine.Object), "Walk sound right", "Foot sound volume", true));
            // With a default low run speed of 0.5 and high run speed of 1, the low speed starts at
            // half the high one.
            attrs.Add(new ConfigAttribute(0.5f, typeof(float), "Low run speed", "Low run speed", true));
            attrs.Add(new ConfigAttribute(1f, typeof(float), "High run speed", "High run speed", true));
            attrs.Add(new ConfigAttribute(1f, typeof(float), "High run speed time", "High run speed time", true));
            attrs.Add(new ConfigAttribute(1f, typeof(float), "Stop acceleration", "Stop acceleration", true));
            attrs.Add(new ConfigAttribute(1f, typeof(float), "Overspeed reduce", "Overspeed reduce", true));

            // The slope defaults are all 1.
            attrs.Add(new ConfigAttribute(1f, typeof(float), "Slope modifier up", "Slope modifier up", true));
            attrs.Add(new ConfigAttribute(1f, typeof(float), "Slope modifier down", "Slope modifier down", true));
            attrs.Add(new ConfigAttribute(1f, typeof(float), "Slope max speed", "Slope max speed", true));
            attrs.Add(new ConfigAttribute(1f, typeof(float), "Slope height correction", "Slope height correction", true));

            // The slide defaults are 1 for the three speed values and null for the sound
            // reference.
            attrs.Add(new ConfigAttribute(1f, typeof(float), "Speed slide modifier", "Speed slide modifier", true));
            attrs.Add(new ConfigAttribute(1f, typeof(float), "Speed anti slide modifier", "Speed anti slide modifier", true));
            attrs.Add(new ConfigAttribute(1f, typeof(float), "Top slide Speed", "Top slide Speed", true));
            attrs.Add(new ConfigAttribute(null, typeof(UnityEngine.Object), "Slide sound", "Slide sound", true));

            // The gravity defaults are all 1, so gravity and max fall speed start equal.
            attrs.Add(new ConfigAttribute(1f, typeof(float), "Gravity", "Gravity", true));
            attrs.Add(new ConfigAttribute(1f, typeof(float), "Max fall speed", "Max fall speed", true));
            attrs.Add(new ConfigAttribute(1f, typeof(float), "Speed smoothing", "Speed smoothing", true));
            attrs.Add(new ConfigAttribute(1f, typeof(float), "Rotation smoothing", "Rotation smoothing", true));

            attrs.Add(new ConfigAttribute(1f, typeof(float), "Boost delay", "Boost delay", true));
            // The jump block starts disabled with false, while its numeric entries all default to
            // 1.
            attrs.Add(new ConfigAttribute(false, typeof(bool), "Can jump", "Can jump", true));
            attrs.Add(new ConfigAttribute(1f, typeof(float), "Jump height", "Jump height", true));
            attrs.Add(new ConfigAttribute(1f, typeof(float), "Jump force", "Jump force", true));
            attrs.Add(new ConfigAttribute(1f, typeof(float), "Max jump button", "Max jump button", true));
            attrs.Add(new ConfigAttribute(1f, typeof(float), "Min jump height", "Min jump height", true));
            attrs.Add(new ConfigAttribute(1f, typeof(float), "Gravity reducer up", "Gravity reducer up", true));
            attrs.Add(new ConfigAttribute(1f, typeof(float), "Gravity reducer down", "Gravity reducer down", true));
            attrs.Add(new ConfigAttribute(1f, typeof(float), "Reduction increment up", "Reduction increment up", true));
            attrs.Add(new ConfigAttribute(1f, typeof(float), "Reduction increment down", "Reduction increment down", true));
            attrs.Add(new ConfigAttribute(1f, typeof(float), "Mid air jump time", "Mid air jump time", true));

            // Same fixed 0.2 as the component branch, so this entry is identical whichever branch
            // runs.
            attrs.Add(new ConfigAttribute(0.2f, typeof(float), "Min hang time to fall", "Min hang time to fall", true));
        }

        // The list is built locally and attached only at the end. The returned element therefore
        // gets all entries at once.
        scriptElem.attributes = attrs;
        return scriptElem;
    }

    /// <summary>
    /// Builds the "Die skill" group of nine entries. Both branches use the same labels in the same
    /// order. Object references are typed as UnityEngine.Object, and the remaining values are
    /// floats.
    /// </summary>
    ScriptElement GetDieSkill(DieSkill ds)
    {
        ScriptElement scriptElem = new ScriptElement();

        scriptElem.name = "Die skill";
        List<ConfigAttribute> attrs = new List<ConfigAttribute>();

        // A non-null component supplies its current references and timings. Null selects the
        // defaults below.
        if (ds != null)
        {
            // Reference entries such as this one pass the component's field with
            // typeof(UnityEngine.Object), whatever the field's own declared type.
            attrs.Add(new ConfigAttribute(ds.deadReplacement, typeof(UnityEngine.Object), "Dead replacement", "Dead replacement", true));
            attrs.Add(new ConfigAttribute(ds.waitForParticles, typeof(float), "Wait for particles", "Wait for particles", true));
            attrs.Add(new ConfigAttribute(ds.maxVelocity, typeof(float), "Max velocity", "Max velocity", true));
            attrs.Add(new ConfigAttribute(ds.maxMass, typeof(float), "Max mass", "Max mass", true));

            // The three "pullable" entries are a particle reference followed by two timings.
            attrs.Add(new ConfigAttribute(ds.particlesFromPullable, typeof(UnityEngine.Object), "Particles from pullable", "Particles from pullable", true));
            attrs.Add(new ConfigAttribute(ds.particlesTimeFromPullable, typeof(float), "Particles time from pullable", "Foot time sound volume", true));
            attrs.Add(new ConfigAttribute(ds.waitFromPullable, typeof(float), "Wait from pullable", "Wait from pullable", true));

            // Another object reference, kept as UnityEngine.Object like the other references in
            // this group.
            attrs.Add(new ConfigAttribute(ds.copyTransformsRoot, typeof(UnityEngine.Object), "Copy transforms root", "Copy transforms root", true));

            // Reads m_AfterReviveWaitTime, the only field in this group with that prefix. It is
            // stored as the last entry.
            attrs.Add(new ConfigAttribute(ds.m_AfterReviveWaitTime, typeof(float), "After revive wait time", "After revive wait time", true));
        }
        else
        {
            // Default branch. References are null, the first three numbers are 1, and the pullable
            // timings are 0.1.
            attrs.Add(new ConfigAttribute(null, typeof(UnityEngine.Object), "Dead replacement", "Dead replacement", true));
            attrs.Add(new ConfigAttribute(1f, typeof(float), "Wait for particles", "Wait for particles", true));
            attrs.Add(new ConfigAttribute(1f, typeof(float), "Max velocity", "Max velocity", true));
            attrs.Add(new ConfigAttribute(1f, typeof(float), "Max mass", "Max mass", true));

            attrs.Add(new ConfigAttribute(null, typeof(UnityEngine.Object), "Particles from pullable", "Particles from pullable", true));
            // Both pullable timings default to 0.1, a tenth of the other timing defaults in this
            // group.
            attrs.Add(new ConfigAttribute(0.1f, typeof(float), "Particles time from pullable", "Foot time sound volume", true));
            attrs.Add(new ConfigAttribute(0.1f, typeof(float), "Wait from pullable", "Wait from pullable", true));

            attrs.Add(new ConfigAttribute(null, typeof(UnityEngine.Object), "Copy transforms root", "Copy transforms root", true));

            // The revive wait defaults to 1, like the other non-pullable timings.
            attrs.Add(new ConfigAttribute(1f, typeof(float), "After revive wait time", "After revive wait time", true));
        }

        scriptElem.attributes = attrs;
        return scriptElem;
    }

    /// <summary>
    /// Builds the twelve-entry "Follow skill" group. It has distance thresholds, their ranges, move
    /// timing, a turn time and two ratio values. The labels and order are the same in both
    /// branches.
    /// </summary>
    ScriptElement GetFollowSkill(FollowSkill fs)
    {
        ScriptElement scriptElem = new ScriptElement();

        scriptElem.name = "Follow skill";
        List<ConfigAttribute> attrs = new List<ConfigAttribute>();

        // A non-null component supplies current distances and timings. Null gives every entry the
        // value 1.
        if (fs != null)
        {
            // Four distances are read in sequence. Hoist distance comes first, then the minimum
            // distance and its range, then the run distance.
            attrs.Add(new ConfigAttribute(fs.minHoistDistance, typeof(float), "Min hoist distance", "Min hoist distance", true));
            attrs.Add(new ConfigAttribute(fs.minDistance, typeof(float), "Min distance", "Min distance", true));
            attrs.Add(new ConfigAttribute(fs.rangeMinDistance, typeof(float), "Range min distance", "Range min distance", true));
            attrs.Add(new ConfigAttribute(fs.runDistance, typeof(float), "Run distance", "Run distance", true));

            attrs.Add(new ConfigAttribute(fs.rangeRunDistance, typeof(float), "Range run distance", "Range run distance", true));
            // The away-move time, its range and a min/max pair of start times.
            attrs.Add(new ConfigAttribute(fs.timeMoveAway, typeof(float), "Time move away", "Time move away", true));
            attrs.Add(new ConfigAttribute(fs.timeMoveAwayRange, typeof(float), "Time move away range", "Time move away range", true));
            attrs.Add(new ConfigAttribute(fs.startMoveMinTime, typeof(float), "Start move min time", "Start move min time", true));
            attrs.Add(new ConfigAttribute(fs.startMoveMaxTime, typeof(float), "Start move max time", "Start move max time", true));
            attrs.Add(new ConfigAttribute(fs.timeToTurn, typeof(float), "Time to turn", "Time to turn", true));

            // currentRatio is read from the component like the other fields and stored under the
            // label "Current ratio".
            attrs.Add(new ConfigAttribute(fs.currentRatio, typeof(float), "Current ratio", "Current ratio", true));
            attrs.Add(new ConfigAttribute(fs.runSpeedPercentage, typeof(float), "Run speed percentage", "Run speed percentage", true));
        }
        else
        {
            // With every default at 1, "Start move min time" and "Start move max time" are equal,
            // so the default min/max pair spans zero.
            attrs.Add(new ConfigAttribute(1f, typeof(float), "Min hoist distance", "Min hoist distance", true));
            attrs.Add(new ConfigAttribute(1f, typeof(float), "Min distance", "Min distance", true));
            attrs.Add(new ConfigAttribute(1f, typeof(float), "Range min distance", "Range min distance", true));
            attrs.Add(new ConfigAttribute(1f, typeof(float), "Run distance", "Run distance", true));

            attrs.Add(new ConfigAttribute(1f, typeof(float), "Range run distance", "Range run distance", true));
            attrs.Add(new ConfigAttribute(1f, typeof(float), "Time move away", "Time move away", true));
            attrs.Add(new ConfigAttribute(1f, typeof(float), "Time move away range", "Time move away range", true));
            attrs.Add(new ConfigAttribute(1f, typeof(float), "Start move min time", "Start move min time", true));
            attrs.Add(new ConfigAttribute(1f, typeof(float), "Start move max time", "Start move max time", true));
            attrs.Add(new ConfigAttribute(1f, typeof(float), "Time to turn", "Time to turn", true));

            attrs.Add(new ConfigAttribute(1f, typeof(float), "Current ratio", "Current ratio", true));
            attrs.Add(new ConfigAttribute(1f, typeof(float), "Run speed percentage", "Run speed percentage", true));
        }

        scriptElem.attributes = attrs;
        return scriptElem;
    }

    /// <summary>
    /// Builds the 21-entry "Hoist skill" group. Both branches add the same labels in the same
    /// order: offsets, three correction flags, two sets of final offsets, hand and shoulder values,
    /// timing, a target position and shoulder span.
    /// </summary>
    ScriptElement GetHoistSkill(HoistSkill hs)
    {
        ScriptElement scriptElem = new ScriptElement();

        scriptElem.name = "Hoist skill";
        List<ConfigAttribute> attrs = new List<ConfigAttribute>();

        // A non-null component supplies live values. Null selects defaults of 1, false,
        // Vector3.one or 0.1.
        if (hs != null)
        {
            attrs.Add(new ConfigAttribute(hs.HorizontalOffsetHigh, typeof(float), "Horizontal offset high", "Horizontal offset high", true));
            attrs.Add(new ConfigAttribute(hs.VerticalOffsetHigh, typeof(float), "Vertical offset high", "Vertical offset high", true));
            attrs.Add(new ConfigAttribute(hs.ForcedJumpOffset, typeof(float), "Forced jump offset", "Forced jump offset", true));
            // The three correction settings are the only bool entries in this group.
            attrs.Add(new ConfigAttribute(hs.CorrectHorizontalPositionHigh, typeof(bool), "Correct horizontal position high", "Correct horizontal position high", true));
            attrs.Add(new ConfigAttribute(hs.CorrectHorizontalPositionLow, typeof(bool), "Correct horizontal position low", "Correct horizontal position low", true));
            attrs.Add(new ConfigAttribute(hs.CorrectVerticalPositionHigh, typeof(bool), "Correct vertical position high", "Correct vertical position high", true));

            // The high and low final offsets are stored as separate X, Y and Z float entries,
            // three per set. The hoist target position further down is a single Vector3 entry.
            attrs.Add(new ConfigAttribute(hs.FinalPositionOffsetHighX, typeof(float), "Final position offset high X", "Final position offset high X", true));
            attrs.Add(new ConfigAttribute(hs.FinalPositionOffsetHighY, typeof(float), "Final position offset high Y", "Final position offset high Y", true));
            attrs.Add(new ConfigAttribute(hs.FinalPositionOffsetHighZ, typeof(float), "Final position offset high Z", "Final position offset high Z", true));

            attrs.Add(new ConfigAttribute(hs.FinalPositionOffsetLowX, typeof(float), "Final position offset low X", "Final position offset low X", true));
            attrs.Add(new ConfigAttribute(hs.FinalPositionOffsetLowY, typeof(float), "Final position offset low Y", "Final position offset low Y", true));
            attrs.Add(new ConfigAttribute(hs.FinalPositionOffsetLowZ, typeof(float), "Final position offset low Z", "Final position offset low Z", true));

            attrs.Add(new ConfigAttribute(hs.HandHeightOffset, typeof(float), "Hand height offset", "Hand height offset", true));
            attrs.Add(new ConfigAttribute(hs.MoveInterpolationDurationHigh, typeof(float), "Move interpolation duration high", "Move interpolation duration high", true));
            attrs.Add(new ConfigAttribute(hs.MoveInterpolationDurationLow, typeof(float), "Move interpolation duration low", "Move interpolation duration low", true));
            attrs.Add(new ConfigAttribute(hs.ShoulderHeight, typeof(float), "Shoulder height", "Shoulder height", true));

            attrs.Add(new ConfigAttribute(hs.automaticHoistTime, typeof(float), "Automatic hoist time", "Automatic hoist time", true));
            attrs.Add(new ConfigAttribute(hs.mediumHoistMax, typeof(float), "Medium hoist max", "Medium hoist max", true));
            // The hoist target position is a single entry typed Vector3, unlike the per-axis
            // offsets above.
            attrs.Add(new ConfigAttribute(hs.hoistTargetPosition, typeof(Vector3), "Hoist target position", "Hoist target position", true));
            attrs.Add(new ConfigAttribute(hs.hoistTime, typeof(float), "Hoist time", "Hoist time", true));

            // Shoulder span is read last, after the timing values.
            attrs.Add(new ConfigAttribute(hs.ShoulderSpan, typeof(float), "Shoulder span", "Shoulder span", true));
        }
        else
        {
            // Defaults. Every float is 1 except shoulder span, and every bool is false.
            attrs.Add(new ConfigAttribute(1f, typeof(float), "Horizontal offset high", "Horizontal offset high", true));
            attrs.Add(new ConfigAttribute(1f, typeof(float), "Vertical offset high", "Vertical offset high", true));
            attrs.Add(new ConfigAttribute(1f, typeof(float), "Forced jump offset", "Forced jump offset", true));
            attrs.Add(new ConfigAttribute(false, typeof(bool), "Correct horizontal position high", "Correct horizontal position high", true));
            attrs.Add(new ConfigAttribute(false, typeof(bool), "Correct horizontal position low", "Correct horizontal position low", true));
            attrs.Add(new ConfigAttribute(false, typeof(bool), "Correct vertical position high", "Correct vertical position high", true));

            attrs.Add(new ConfigAttribute(1f, typeof(float), "Final position offset high X", "Final position offset high X", true));
            attrs.Add(new ConfigAttribute(1f, typeof(float), "Final position offset high Y", "Final position offset high Y", true));
            attrs.Add(new ConfigAttribute(1f, typeof(float), "Final position offset high Z", "Final position offset high Z", true));

            attrs.Add(new ConfigAttribute(1f, typeof(float), "Final position offset low X", "Final position offset low X", true));
            attrs.Add(new ConfigAttribute(1f, typeof(float), "Final position offset low Y", "Final position offset low Y", true));
            attrs.Add(new ConfigAttribute(1f, typeof(float), "Final position offset low Z", "Final position offset low Z", true));

            attrs.Add(new ConfigAttribute(1f, typeof(float), "Hand height offset", "Hand height offset", true));
            attrs.Add(new ConfigAttribute(1f, typeof(float), "Move interpolation duration high", "Move interpolation duration high", true));
            attrs.Add(new ConfigAttribute(1f, typeof(float), "Move interpolation duration low", "Move interpolation duration low", true));
            attrs.Add(new ConfigAttribute(1f, typeof(float), "Shoulder height", "Shoulder height", true));

            attrs.Add(new ConfigAttribute(1f, typeof(float), "Automatic hoist time", "Automatic hoist time", true));
            attrs.Add(new ConfigAttribute(1f, typeof(float), "Medium hoist max", "Medium hoist max", true));
            // Vector3.one is (1, 1, 1), so the default target position has 1 on each axis.
            attrs.Add(new ConfigAttribute(Vector3.one, typeof(Vector3), "Hoist target position", "Hoist target position", true));
            attrs.Add(new ConfigAttribute(1f, typeof(float), "Hoist time", "Hoist time", true));

            // Shoulder span defaults to 0.1, the only float default in this group that is not 1.
            attrs.Add(new ConfigAttribute(0.1f, typeof(float), "Shoulder span", "Shoulder span", true));
        }

        scriptElem.attributes = attrs;
        return scriptElem;
    }

    /// <summary>
    /// Builds the nine-entry "Punch skill" group. Numeric values come first, then three effect and
    /// sound references, then the radius and forward time. Both branches keep this order.
    /// </summary>
    ScriptElement GetPunchSkill(PunchSkill ps)
    {
        ScriptElement scriptElem = new ScriptElement();

        scriptElem.name = "Punch skill";
        List<ConfigAttribute> attrs = new List<ConfigAttribute>();

        // A non-null component supplies live values. Null gives 1 for the numbers and null for the
        // references.
        if (ps != null)
        {
            attrs.Add(new ConfigAttribute(ps.damage, typeof(float), "Damage", "Damage", true));
            attrs.Add(new ConfigAttribute(ps.timeBetweenPunch, typeof(float), "Time between punch", "Time between punch", true));
            // The height limits are stored as two separate entries, min then max.
            attrs.Add(new ConfigAttribute(ps.punchMinHeight, typeof(float), "Punch min height", "Punch min height", true));
            attrs.Add(new ConfigAttribute(ps.punchMaxHeight, typeof(float), "Punch max height", "Punch max height", true));

            // The two particle references and the sound are typed UnityEngine.Object.
            attrs.Add(new ConfigAttribute(ps.sparkParticle, typeof(UnityEngine.Object), "Spark particle", "Spark particle", true));
            attrs.Add(new ConfigAttribute(ps.powerPunchParticles, typeof(UnityEngine.Object), "Power punch particles", "Power punch particles", true));
            attrs.Add(new ConfigAttribute(ps.punchSound, typeof(UnityEngine.Object), "Punch sound", "Punch sound", true));
            attrs.Add(new ConfigAttribute(ps.punchSphereRadius, typeof(float), "Punch sphere radius", "Punch sphere radius", true));
            attrs.Add(new ConfigAttribute(ps.propelForwardTime, typeof(float), "Propel forward time", "Propel forward time", true));
        }
        else
        {
            // Default damage and time between punches are both 1.
            attrs.Add(new ConfigAttribute(1f, typeof(float), "Damage", "Damage", true));
            attrs.Add(new ConfigAttribute(1f, typeof(float), "Time between punch", "Time between punch", true));
            // Min and max height both default to 1, so the default height window has zero width.
            attrs.Add(new ConfigAttribute(1f, typeof(float), "Punch min height", "Punch min height", true));
            attrs.Add(new ConfigAttribute(1f, typeof(float), "Punch max height", "Punch max height", true));

            // The null references rely on the explicit UnityEngine.Object type argument for their
            // type.
            attrs.Add(new ConfigAttribute(null, typeof(UnityEngine.Object), "Spark particle", "Spark particle", true));
            attrs.Add(new ConfigAttribute(null, typeof(UnityEngine.Object), "Power punch particles", "Power punch particles", true));
            attrs.Add(new ConfigAttribute(null, typeof(UnityEngine.Object), "Punch sound", "Punch sound", true));
            attrs.Add(new ConfigAttribute(1f, typeof(float), "Punch sphere radius", "Punch sphere radius", true));
            attrs.Add(new ConfigAttribute(1f, typeof(float), "Propel forward time", "Propel forward time", true));
        }

        scriptElem.attributes = attrs;

        return scriptElem;
    }

    /// <summary>
    /// Builds the "Climb skill" group. It holds climbing speeds and step sizes for up and down,
    /// offsets, jump-away values, camera values, particle and sound references with left and right
    /// Vector3 offsets, the fall speed, two ice pick references and a fixed hook time.
    /// </summary>
    ScriptElement GetClimbSkill(ClimbSkill cs)
    {
        ScriptElement scriptElem = new ScriptElement();

        scriptElem.name = "Climb skill";
        List<ConfigAttribute> attrs = new List<ConfigAttribute>();

        // A non-null component supplies its current values. Null selects the defaults below.
        if (cs != null)
        {
            // Upward speed and step come first, then their downward counterparts, then the button
            // delay and ground offset.
            attrs.Add(new ConfigAttribute(cs.ClimbingSpeed, typeof(float), "Climbing speed", "Climbing speed", true));
            attrs.Add(new ConfigAttribute(cs.ClimbStepSize, typeof(float), "Climb step size", "Climb step size", true));
            attrs.Add(new ConfigAttribute(cs.ClimbingSpeedDown, typeof(float), "Climbing speed down", "Climbing speed down", true));
            attrs.Add(new ConfigAttribute(cs.ClimbStepSizeDown, typeof(float), "Climb step size down", "Climb step size down", true));
            attrs.Add(new ConfigAttribute(cs.ClimbButtonDelay, typeof(float), "Climb button delay", "Climb button delay", true));
            attrs.Add(new ConfigAttribute(cs.ClimbGroundOffset, typeof(float), "Climb ground offset", "Climb ground offset", true));

            attrs.Add(new ConfigAttribute(cs.HorizontalOffset, typeof(float), "Horizontal offset", "Horizontal offset", true));
            attrs.Add(new ConfigAttribute(cs.JumpAwaySpeed, typeof(float), "Jump away speed", "Jump away speed", true));
            // The jump-away velocity is a Vector3 entry, stored right after the scalar jump-away
            // speed.
            attrs.Add(new ConfigAttribute(cs.JumpAwayVelocity, typeof(Vector3), "Jump away velocity", "Jump away velocity", true));

            attrs.Add(new ConfigAttribute(cs.cameraSpeed, typeof(float), "Camera speed", "Camera speed", true));
            attrs.Add(new ConfigAttribute(cs.xOffset, typeof(float), "XOffset", "XOffset", true));

            attrs.Add(new ConfigAttribute(cs.climbingParticles, typeof(UnityEngine.Object), "Climbing particles", "Climbing particles", true));

            // The left and right particle offsets are separate Vector3 entries.
            attrs.Add(new ConfigAttribute(cs.particlesOffsetLeft, typeof(Vector3), "Particles offset left", "Particles offset left", true));
            attrs.Add(new ConfigAttribute(cs.particlesOffsetRight, typeof(Vector3), "Particles offset right", "Particles offset right", true));

            attrs.Add(new ConfigAttribute(cs.climbDownParticles, typeof(UnityEngine.Object), "Climb down particles", "Climb down particles", true));
            attrs.Add(new ConfigAttribute(cs.climbDownSound, typeof(UnityEngine.Object), "Climb down sound", "Climb down sound", true));

            // The climb-down particles also have separate left and right Vector3 offsets.
            attrs.Add(new ConfigAttribute(cs.climbDownParticlesOffsetLeft, typeof(Vector3), "Climb down particles offset left", "Climb down particles offset left", true));
            attrs.Add(new ConfigAttribute(cs.climbDownParticlesOffsetRight, typeof(Vector3), "Climb down particles offset right", "Climb down particles offset right", true));

            attrs.Add(new ConfigAttribute(cs.IndicateClimbParticle, typeof(UnityEngine.Object), "Indicate climb particle", "Indicate climb particle", true));

            attrs.Add(new ConfigAttribute(cs.fallHorizontalSpeed, typeof(float), "Fall horizontal speed", "Fall horizontal speed", true));

            attrs.Add(new ConfigAttribute(cs.icePickLeft, typeof(UnityEngine.Object), "Ice pick left", "Ice pick left", true));
            attrs.Add(new ConfigAttribute(cs.icePickRight, typeof(UnityEngine.Object), "Ice pick right", "Ice pick right", true));

            // Fixed at 0.8 rather than read from the component. The else branch uses the same
            // value.
            attrs.Add(new ConfigAttribute(0.8f, typeof(float), "Climb fail hook time", "Climb fail hook time", true));
        }
        else
        {
            // Defaults. Numbers are 1, Vector3 offsets are Vector3.one, references are null, and
            // the single bool is false.
            attrs.Add(new ConfigAttribute(1f, typeof(float), "Climbing speed", "Climbing speed", true));
            attrs.Add(new ConfigAttribute(1f, typeof(float), "Climb step size", "Climb step size", true));
            attrs.Add(new ConfigAttribute(1f, typeof(float), "Climbing speed down", "Climbing speed down", true));
            attrs.Add(new ConfigAttribute(1f, typeof(float), "Climb step size down", "Climb step size down", true));
            attrs.Add(new ConfigAttribute(1f, typeof(float), "Climb button delay", "Climb button delay", true));
            attrs.Add(new ConfigAttribute(1f, typeof(float), "Climb ground offset", "Climb ground offset", true));

            attrs.Add(new ConfigAttribute(1f, typeof(float), "Horizontal offset", "Horizontal offset", true));
            attrs.Add(new ConfigAttribute(1f, typeof(float), "Jump away speed", "Jump away speed", true));
            // The default jump-away velocity is (1, 1, 1).
            attrs.Add(new ConfigAttribute(Vector3.one, typeof(Vector3), "Jump away velocity", "Jump away velocity", true));

            attrs.Add(new ConfigAttribute(1f, typeof(float), "Camera speed", "Camera speed", true));
            attrs.Add(new ConfigAttribute(1f, typeof(float), "XOffset", "XOffset", true));

            attrs.Add(new ConfigAttribute(null, typeof(UnityEngine.Object), "Climbing particles", "Climbing particles", true));
            attrs.Add(new ConfigAttribute(null, typeof(UnityEngine.Object), "Climbing sound", "Climbing sound", true));

            attrs.Add(new ConfigAttribute(Vector3.one, typeof(Vector3), "Particles offset left", "Particles offset left", true));
            attrs.Add(new ConfigAttribute(Vector3.one, typeof(Vector3), "Particles offset right", "Particles offset right", true));

            attrs.Add(new ConfigAttribute(null, typeof(UnityEngine.Object), "Climb down particles", "Climb down particles", true));
            attrs.Add(new ConfigAttribute(null, typeof(UnityEngine.Object), "Climb down sound", "Climb down sound", true));

            attrs.Add(new ConfigAttribute(Vector3.one, typeof(Vector3), "Climb down particles offset left", "Climb down particles offset left", true));
            attrs.Add(new ConfigAttribute(Vector3.one, typeof(Vector3), "Climb down particles offset right", "Climb down particles offset right", true));

            attrs.Add(new ConfigAttribute(null, typeof(UnityEngine.Object), "Indicate climb particle", "Indicate climb particle", true));

            // This bool entry is added only in the default branch, between the climb particle
            // reference and the fall speed.
            attrs.Add(new ConfigAttribute(false, typeof(bool), "Got picks", "Got picks", true));
            attrs.Add(new ConfigAttribute(1f, typeof(float), "Fall horizontal speed", "Fall horizontal speed", true));

            attrs.Add(new ConfigAttribute(null, typeof(UnityEngine.Object), "Ice pick left", "Ice pick left", true));
            attrs.Add(new ConfigAttribute(null, typeof(UnityEngine.Object), "Ice pick right", "Ice pick right", true));

            // Same 0.8 as the component branch, so this hook time does not depend on which branch
            // runs.
            attrs.Add(new ConfigAttribute(0.8f, typeof(float), "Climb fail hook time", "Climb fail hook time", true));
        }

        scriptElem.attributes = attrs;

        return scriptElem;
    }

    /// <summary>
    /// Builds the three-entry "Walk run skill" group of in-air acceleration, deceleration and
    /// friction. Both branches use the same labels and order.
    /// </summary>
    ScriptElement GetWalkRunSkill(WalkRun wr)
    {
        ScriptElement scriptElem = new ScriptElement();

        scriptElem.name = "Walk run skill";
        List<ConfigAttribute> attrs = new List<ConfigAttribute>();

        // A non-null component supplies its three in-air values. Null uses 8, 12 and 0.3.
        if (wr != null)
        {
            attrs.Add(new ConfigAttribute(wr.inAirAcceleration, typeof(float), "In air acceleration", "In air acceleration", true));
            attrs.Add(new ConfigAttribute(wr.inAirDeceleration, typeof(float), "In air deceleration", "In air deceleration", true));
            attrs.Add(new ConfigAttribute(wr.inAirFriction, typeof(float), "In air friction", "In air friction", true));
        }
        else
        {
            // The default deceleration of 12 is 1.5 times the default acceleration of 8.
            attrs.Add(new ConfigAttribute(8f, typeof(float), "In air acceleration", "In air acceleration", true));
            attrs.Add(new ConfigAttribute(12f, typeof(float), "In air deceleration", "In air deceleration", true));
            // In-air friction defaults to 0.3, below either in-air speed value.
            attrs.Add(new ConfigAttribute(0.3f, typeof(float), "In air friction", "In air friction", true));
        }

        scriptElem.attributes = attrs;

        return scriptElem;
    }

    /// <summary>
    /// Builds the two-entry "Jump skill" group. There is no branch, so the entries are the same
    /// literals whether or not a component is passed.
    /// </summary>
    ScriptElement GetJumpSkill(JumpSkill js)
    {
        ScriptElement scriptElem = new ScriptElement();

        scriptElem.name = "Jump skill";
        List<ConfigAttribute> attrs = new List<ConfigAttribute>();

        // The maximum speed increase is fixed at 9 and the wall-increased jump at 1.2.
        attrs.Add(new ConfigAttribute(9f, typeof(float), "Maximum speed increase", "Maximum speed increase", true));
        attrs.Add(new ConfigAttribute(1.2f, typeof(float), "Wall increased jump", "Wall increased jump", true));

        scriptElem.attributes = attrs;

        return scriptElem;
    }

    /// <summary>
    /// Builds the two-entry "Health skill" group from fixed literals.
    /// </summary>
    ScriptElement GetHealth()
    {
        ScriptElement scriptElem = new ScriptElement();

        scriptElem.name = "Health skill";
        List<ConfigAttribute> attrs = new List<ConfigAttribute>();

        // The harmful height is 10 and the killer height is 30, three times as large. The two are
        // separate entries, so editing one leaves the other unchanged.
        attrs.Add(new ConfigAttribute(10f, typeof(float), "Harmful height", "Harmful height", true));
        attrs.Add(new ConfigAttribute(30f, typeof(float), "Killer height", "Killer height", true));

        scriptElem.attributes = attrs;

        return scriptElem;
    }

    /// <summary>
    /// Builds the three-entry "Animation" group from fixed literals.
    /// </summary>
    ScriptElement GetAnimations()
    {
        ScriptElement scriptElem = new ScriptElement();

        scriptElem.name = "Animation";
        List<ConfigAttribute> attrs = new List<ConfigAttribute>();

        // Minimum roll height is 2.5, and the idle transition time is 8.
        attrs.Add(new ConfigAttribute(2.5f, typeof(float), "Minimum roll height", "Minimum roll height", true));
        attrs.Add(new ConfigAttribute(8f, typeof(float), "Idle transition time", "Idle transition time", true));
        // A hang time of 0.2. The same number is used for "Min hang time to fall" in the Move
        // skill group.
        attrs.Add(new ConfigAttribute(0.2f, typeof(float), "Hang time for fall animation", "Hang time for fall animation", true));

        scriptElem.attributes = attrs;

        return scriptElem;
    }

    /// <summary>
    /// Builds the five-entry "Ceiling climb" group from fixed literals: a min/max connection
    /// distance pair, an offset, a speed and a step duration.
    /// </summary>
    ScriptElement GetCeilingClimb()
    {
        ScriptElement scriptElem = new ScriptElement();

        scriptElem.name = "Ceiling climb";
        List<ConfigAttribute> attrs = new List<ConfigAttribute>();

        // The min of 1 and max of 1.2 leave a connection window 0.2 wide.
        attrs.Add(new ConfigAttribute(1f, typeof(float), "Min distance to connect", "Min distance to connect", true));
        attrs.Add(new ConfigAttribute(1.2f, typeof(float), "Max distance to connect", "Max distance to connect", true));
        // The connected offset of 0.8 is smaller than the minimum connection distance of 1.
        attrs.Add(new ConfigAttribute(0.8f, typeof(float), "Connected offset", "Connected offset", true));
        // Advance speed and step duration are both 1.5 but are separate entries, so changing one
        // does not change the other.
        attrs.Add(new ConfigAttribute(1.5f, typeof(float), "Advance speed", "Advance speed", true));
        attrs.Add(new ConfigAttribute(1.5f, typeof(float), "Step duration", "Step duration", true));

        scriptElem.attributes = attrs;

        return scriptElem;
    }
}
