/*
 * Builds the "Son" configuration element as a list of named script sections, each holding an
 * ordered list of typed attributes with values. StartVariables fills the inherited scripts list by
 * calling one builder per section. Each skill builder takes a component and reads its current
 * fields when that component is non-null; otherwise it uses literal defaults. Every builder called
 * there gets null or takes no argument, so the list holds only literal defaults. Section order in
 * scripts and attribute order within each section follow the order of the Add calls.
 */
using UnityEngine;
using System;
using Renronex;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Only the constructor and StartVariables touch inherited state; the builders are private helpers
/// that return new ScriptElement objects and change nothing on this instance.
/// </summary>
public class SonElement : ConfigElement 
{
	public SonElement()
	{
		// Sets the inherited name; the sections themselves are not created here but in
		// StartVariables.
		name = "Son";
	}

	/// <summary>
	/// Assigns a new list to scripts on every call, so calling it again drops any sections
	/// previously held. It then rebuilds all nine in the same order: platformer controller, move,
	/// walk run, jump, health, die, follow, hoist, animation.
	/// </summary>
	protected override void StartVariables()
	{
		scripts = new List<ScriptElement>();
		// Null sends this builder, and each of the others given null below, to its literal default
		// branch rather than reading a component.
		scripts.Add(GetPlatformerController(null));
		scripts.Add(GetMoveSkill(null));
		scripts.Add(GetWalkRunSkill(null));
		scripts.Add(GetJumpSkill(null));
		// GetHealth takes no component, so its values are the same on every call.
		scripts.Add(GetHealth());
		scripts.Add(GetDieSkill(null));
		scripts.Add(GetFollowSkill(null));
		scripts.Add(GetHoistSkill(null));
		// The animation section is added last, so it is the final entry in scripts.
		scripts.Add(GetAnimations());
	}
	/// <summary>
	/// Builds the "Platformer controller" section: three attributes typed bool, Vector2 and float.
	/// </summary>
	ScriptElement GetPlatformerController(PlatformerController pc)
	{
		// A fresh ScriptElement is made per call, so callers never share a section object between
		// calls.
		ScriptElement platformerController = new ScriptElement();

		platformerController.name = "Platformer controller";

		List<ConfigAttribute> platformerController_atts = new List<ConfigAttribute>();
		// With a controller, the values are read from canControl, characterBounds and
		// characterDepth at the moment of the call.
		if (pc != null)
		{
			// Each ConfigAttribute here receives the same text, "Can control" and so on, for both
			// of its string arguments.
			platformerController_atts.Add(new ConfigAttribute(pc.canControl, typeof(bool), "Can control", "Can control", true));
			platformerController_atts.Add(new ConfigAttribute(pc.characterBounds, typeof(Vector2), "Character bounds", "Character bounds", true));
			platformerController_atts.Add(new ConfigAttribute(pc.characterDepth, typeof(float), "Character depth", "Character depth", true));

		}
		else
		{
			// Defaults: control disabled, bounds Vector2.one, that is (1, 1), and depth 0.
			platformerController_atts.Add(new ConfigAttribute(false, typeof(bool), "Can control", "Can control", true));
			platformerController_atts.Add(new ConfigAttribute(Vector2.one, typeof(Vector2), "Character bounds", "Character bounds", true));
			platformerController_atts.Add(new ConfigAttribute(0.0f, typeof(float), "Character depth", "Character depth", true));
		}
		// The attribute list is attached whole after filling, so the section holds exactly the
		// entries of whichever branch ran.
		platformerController.attributes = platformerController_atts;

		return platformerController;
	}

	/// <summary>
	/// Builds the "Move skill" section. With a component, values come from its own fields and from
	/// members of its nested groups gradualAccel, slope, slide, gravityData and jump, in that
	/// order, so reordering the Add calls reorders the section.
	/// </summary>
	ScriptElement GetMoveSkill(MoveSkill ms)
	{
		ScriptElement moveSkill = new ScriptElement();
		moveSkill.name = "Move skill";

		List<ConfigAttribute> moveSkill_atts = new List<ConfigAttribute>();

		// When ms is given, every entry but the last reads a value from ms; when ms is null, each
		// value is a literal.
		if (ms != null)
		{
			moveSkill_atts.Add(new ConfigAttribute(ms.boostDelay, typeof(float), "Boost delay", "Boost delay", true));
			moveSkill_atts.Add(new ConfigAttribute(ms.FootSoundVolume, typeof(float), "Foot sound volume", "Foot sound volume", true));
			// Low and high run speed, the time to reach high speed, stop acceleration and
			// overspeed reduction all come from ms.gradualAccel.
			moveSkill_atts.Add(new ConfigAttribute(ms.gradualAccel.lowRunSpeed, typeof(float), "Low run speed", "Low run speed", true));
			moveSkill_atts.Add(new ConfigAttribute(ms.gradualAccel.highRunSpeed, typeof(float), "High run speed", "High run speed", true));
			moveSkill_atts.Add(new ConfigAttribute(ms.gradualAccel.highRunSpeedTime, typeof(float), "High run speed time", "High run speed time", true));
			moveSkill_atts.Add(new ConfigAttribute(ms.gradualAccel.stopAcceleration, typeof(float), "Stop acceleration", "Stop acceleration", true));
			moveSkill_atts.Add(new ConfigAttribute(ms.gradualAccel.overspeedReduce, typeof(float), "Overspeed reduce", "Overspeed reduce", true));
			// Slope entries come from ms.slope: up and down modifiers, max speed and height
			// correction.
			moveSkill_atts.Add(new ConfigAttribute(ms.slope.slopeModifierUp, typeof(float), "Slope modifier up", "Slope modifier up", true));
			moveSkill_atts.Add(new ConfigAttribute(ms.slope.slopeModifierDown, typeof(float), "Slope modifier down", "Slope modifier down", true));
			moveSkill_atts.Add(new ConfigAttribute(ms.slope.slopeMaxSpeed, typeof(float), "Slope max speed", "Slope max speed", true));
			moveSkill_atts.Add(new ConfigAttribute(ms.slope.slopeHeightCorrection, typeof(float), "Slope height correction", "Slope height correction", true));
			// Slide entries come from ms.slide, including the slide sound object reference.
			moveSkill_atts.Add(new ConfigAttribute(ms.slide.speedSlideModifier, typeof(float), "Speed slide modifier", "Speed slide modifier", true));
			moveSkill_atts.Add(new ConfigAttribute(ms.slide.speedAntiSlideModifier, typeof(float), "Speed anti slide modifier", "Speed anti slide modifier", true));
			moveSkill_atts.Add(new ConfigAttribute(ms.slide.topSlideSpeed, typeof(float), "Top slide Speed", "Top slide Speed", true));
			// The slide sound is stored under the base type UnityEngine.Object, so any Unity asset
			// reference fits this slot.
			moveSkill_atts.Add(new ConfigAttribute(ms.slide.slideSound, typeof(UnityEngine.Object), "Slide sound", "Slide sound", true));
			// Gravity, max fall speed and the two smoothing values come from ms.gravityData.
			moveSkill_atts.Add(new ConfigAttribute(ms.gravityData.gravity, typeof(float), "Gravity", "Gravity", true));
			moveSkill_atts.Add(new ConfigAttribute(ms.gravityData.maxFallSpeed, typeof(float), "Max fall speed", "Max fall speed", true));
			moveSkill_atts.Add(new ConfigAttribute(ms.gravityData.speedSmoothing, typeof(float), "Speed smoothing", "Speed smoothing", true));
			moveSkill_atts.Add(new ConfigAttribute(ms.gravityData.rotationSmoothing, typeof(float), "Rotation smoothing", "Rotation smoothing", true));
			moveSkill_atts.Add(new ConfigAttribute(ms.boostDelay, typeof(float), "Boost delay", "Boost delay", true));
			// Can jump is the only bool in this section; every other entry that is not an object
			// reference is a float.
			moveSkill_atts.Add(new ConfigAttribute(ms.jump.canJump, typeof(bool), "Can jump", "Can jump", true));
			// The remaining jump entries come from ms.jump: heights, force, jump button limit,
			// gravity reducers with their increments, and mid-air jump time.
			moveSkill_atts.Add(new ConfigAttribute(ms.jump.jumpHeight, typeof(float), "Jump height", "Jump height", true));
			moveSkill_atts.Add(new ConfigAttribute(ms.jump.jumpForce, typeof(float), "Jump force", "Jump force", true));
			moveSkill_atts.Add(new ConfigAttribute(ms.jump.maxJumpButton, typeof(float), "Max jump button", "Max jump button", true));
			moveSkill_atts.Add(new ConfigAttribute(ms.jump.minJumpHeight, typeof(float), "Min jump height", "Min jump height", true));
			moveSkill_atts.Add(new ConfigAttribute(ms.jump.gravityReducerUp, typeof(float), "Gravity reducer up", "Gravity reducer up", true));
			moveSkill_atts.Add(new ConfigAttribute(ms.jump.gravityReducerDown, typeof(float), "Gravity reducer down", "Gravity reducer down", true));
			moveSkill_atts.Add(new ConfigAttribute(ms.jump.reductionIncrementUp, typeof(float), "Reduction increment up", "Reduction increment up", true));
			moveSkill_atts.Add(new ConfigAttribute(ms.jump.reductionIncrementDown, typeof(float), "Reduction increment down", "Reduction increment down", true));
			moveSkill_atts.Add(new ConfigAttribute(ms.jump.midAirJumpTime, typeof(float), "Mid air jump time", "Mid air jump time", true));
			// This entry is the literal 0.2 even when a component is given, matching the default
			// branch's 0.2.
			moveSkill_atts.Add(new ConfigAttribute(.2f, typeof(float), "Min hang time to fall", "Min hang time to fall", true));

		}
		else
		{
			// In the default branch, the first entry, Boost delay, is 0 and foot sound volume is
			// 0.5. Most speed, modifier, gravity and jump values are 1.0, and sound slots are
			// null.
			moveSkill_atts.Add(new ConfigAttribute(.0f, typeof(float), "Boost delay", "Boost delay", true));
			moveSkill_atts.Add(new ConfigAttribute(.5f, typeof(float), "Foot sound volume", "Foot sound volume", true));
			// A null value carries no runtime type, which is why each entry names its type
			// explicitly; here the run and walk sound slots are declared UnityEngine.Object.
			moveSkill_atts.Add(new ConfigAttribute(null, typeof(UnityEngine.Object), "Run sound left", "Foot sound volume", true));
			moveSkill_atts.Add(new ConfigAttribute(null, typeof(UnityEngine.Object), "Run sound right", "Foot sound volume", true));
			moveSkill_atts.Add(new ConfigAttribute(null, typeof(UnityEngine.Object), "Walk sound left", "Foot sound volume", true));
			moveSkill_atts.Add(new ConfigAttribute(null, typeof(UnityEngine.Object), "Walk sound right", "Foot sound volume", true));
			// Low run speed 0.5 sits below high run speed 1 in the defaults.
			moveSkill_atts.Add(new ConfigAttribute(0.5f, typeof(float), "Low run speed", "Low run speed", true));
			moveSkill_atts.Add(new ConfigAttribute(1f, typeof(float), "High run speed", "High run speed", true));
			moveSkill_atts.Add(new ConfigAttribute(1.0f, typeof(float), "High run speed time", "High run speed time", true));
			moveSkill_atts.Add(new ConfigAttribute(1.0f, typeof(float), "Stop acceleration", "Stop acceleration", true));
			moveSkill_atts.Add(new ConfigAttribute(1.0f, typeof(float), "Overspeed reduce", "Overspeed reduce", true));
			// The slope, slide, gravity and smoothing defaults are all 1.0.
			moveSkill_atts.Add(new ConfigAttribute(1.0f, typeof(float), "Slope modifier up", "Slope modifier up", true));
			moveSkill_atts.Add(new ConfigAttribute(1.0f, typeof(float), "Slope modifier down", "Slope modifier down", true));
			moveSkill_atts.Add(new ConfigAttribute(1.0f, typeof(float), "Slope max speed", "Slope max speed", true));
			moveSkill_atts.Add(new ConfigAttribute(1.0f, typeof(float), "Slope height correction", "Slope height correction", true));
			moveSkill_atts.Add(new ConfigAttribute(1.0f, typeof(float), "Speed slide modifier", "Speed slide modifier", true));
			moveSkill_atts.Add(new ConfigAttribute(1.0f, typeof(float), "Speed anti slide modifier", "Speed anti slide modifier", true));
			moveSkill_atts.Add(new ConfigAttribute(1.0f, typeof(float), "Top slide Speed", "Top slide Speed", true));
			// The slide sound default is null, like every other object slot in this branch.
			moveSkill_atts.Add(new ConfigAttribute(null, typeof(UnityEngine.Object), "Slide sound", "Slide sound", true));
			moveSkill_atts.Add(new ConfigAttribute(1.0f, typeof(float), "Gravity", "Gravity", true));
			moveSkill_atts.Add(new ConfigAttribute(1.0f, typeof(float), "Max fall speed", "Max fall speed", true));
			moveSkill_atts.Add(new ConfigAttribute(1.0f, typeof(float), "Speed smoothing", "Speed smoothing", true));
			moveSkill_atts.Add(new ConfigAttribute(1.0f, typeof(float), "Rotation smoothing", "Rotation smoothing", true));
			moveSkill_atts.Add(new ConfigAttribute(1.0f, typeof(float), "Boost delay", "Boost delay", true));
			// Jumping is disabled by default, although the jump tuning values that follow still
			// get defaults of 1.0.
			moveSkill_atts.Add(new ConfigAttribute(false, typeof(bool), "Can jump", "Can jump", true));
			moveSkill_atts.Add(new ConfigAttribute(1.0f, typeof(float), "Jump height", "Jump height", true));
			moveSkill_atts.Add(new ConfigAttribute(1.0f, typeof(float), "Jump force", "Jump force", true));
			moveSkill_atts.Add(new ConfigAttribute(1.0f, typeof(float), "Max jump button", "Max jump button", true));
			moveSkill_atts.Add(new ConfigAttribute(1.0f, typeof(float), "Min jump height", "Min jump height", true));
			moveSkill_atts.Add(new ConfigAttribute(1.0f, typeof(float), "Gravity reducer up", "Gravity reducer up", true));
			moveSkill_atts.Add(new ConfigAttribute(1.0f, typeof(float), "Gravity reducer down", "Gravity reducer down", true));
			moveSkill_atts.Add(new ConfigAttribute(1.0f, typeof(float), "Reduction increment up", "Reduction increment up", true));
			moveSkill_atts.Add(new ConfigAttribute(1.0f, typeof(float), "Reduction increment down", "Reduction increment down", true));
			moveSkill_atts.Add(new ConfigAttribute(1.0f, typeof(float), "Mid air jump time", "Mid air jump time", true));
			moveSkill_atts.Add(new ConfigAttribute(.2f, typeof(float), "Min hang time to fall", "Min hang time to fall", true));
		}
		// The section gets the list only after every entry is added; that same list object becomes
		// its attributes.
		moveSkill.attributes = moveSkill_atts;

		return moveSkill;
	}

	/// <summary>
	/// Builds the "Die skill" section with nine attributes: three object references typed
	/// UnityEngine.Object (dead replacement, particles from pullable, copy transforms root) and six
	/// floats.
	/// </summary>
	ScriptElement GetDieSkill(DieSkill ds)
	{
		ScriptElement dieSkill = new ScriptElement();
		dieSkill.name = "Die skill";

		List<ConfigAttribute> dieSkill_atts = new List<ConfigAttribute>();

		// A non-null ds switches all nine entries to values read from it.
		if (ds != null)
		{
			// Each value is read from the matching DieSkill field, including m_AfterReviveWaitTime
			// for the last entry.
			dieSkill_atts.Add(new ConfigAttribute(ds.deadReplacement, typeof(UnityEngine.Object), "Dead replacement", "Dead replacement", true));
			dieSkill_atts.Add(new ConfigAttribute(ds.waitForParticles, typeof(float), "Wait for particles", "Wait for particles", true));
			dieSkill_atts.Add(new ConfigAttribute(ds.maxVelocity, typeof(float), "Max velocity", "Max velocity", true));
			dieSkill_atts.Add(new ConfigAttribute(ds.maxMass, typeof(float), "Max mass", "Max mass", true));
			dieSkill_atts.Add(new ConfigAttribute(ds.particlesFromPullable, typeof(UnityEngine.Object), "Particles from pullable", "Particles from pullable", true));
			dieSkill_atts.Add(new ConfigAttribute(ds.particlesTimeFromPullable, typeof(float), "Particles time from pullable", "Foot time sound volume", true));
			dieSkill_atts.Add(new ConfigAttribute(ds.waitFromPullable, typeof(float), "Wait from pullable", "Wait from pullable", true));
			dieSkill_atts.Add(new ConfigAttribute(ds.copyTransformsRoot, typeof(UnityEngine.Object), "Copy transforms root", "Copy transforms root", true));
			dieSkill_atts.Add(new ConfigAttribute(ds.m_AfterReviveWaitTime, typeof(float), "After revive wait time", "After revive wait time", true));
		}
		else
		{
			// Defaults: object slots are null; particle wait, velocity and mass limits and the
			// after-revive wait are 1; both pullable timings are 0.1.
			dieSkill_atts.Add(new ConfigAttribute(null, typeof(UnityEngine.Object), "Dead replacement", "Dead replacement", true));
			dieSkill_atts.Add(new ConfigAttribute(1.0f, typeof(float), "Wait for particles", "Wait for particles", true));
			dieSkill_atts.Add(new ConfigAttribute(1f, typeof(float), "Max velocity", "Max velocity", true));
			dieSkill_atts.Add(new ConfigAttribute(1f, typeof(float), "Max mass", "Max mass", true));
			dieSkill_atts.Add(new ConfigAttribute(null, typeof(UnityEngine.Object), "Particles from pullable", "Particles from pullable", true));
			dieSkill_atts.Add(new ConfigAttribute(.1f, typeof(float), "Particles time from pullable", "Foot time sound volume", true));
			dieSkill_atts.Add(new ConfigAttribute(.1f, typeof(float), "Wait from pullable", "Wait from pullable", true));
			dieSkill_atts.Add(new ConfigAttribute(null, typeof(UnityEngine.Object), "Copy transforms root", "Copy transforms root", true));
			dieSkill_atts.Add(new ConfigAttribute(1f, typeof(float), "After revive wait time", "After revive wait time", true));
		}
		dieSkill.attributes = dieSkill_atts;
		return dieSkill;
	}

	/// <summary>
	/// Builds the "Follow skill" section of twelve float attributes. The component branch reads
	/// them from FollowSkill fields, including currentRatio, whose value at call time is what gets
	/// stored.
	/// </summary>
	ScriptElement GetFollowSkill(FollowSkill fs)
	{
		ScriptElement followSkill = new ScriptElement();
		followSkill.name = "Follow skill";

		List<ConfigAttribute> followSkill_atts = new List<ConfigAttribute>();

		// The branch is chosen only by whether fs is null; no field of fs is checked.
		if (fs != null)
		{
			followSkill_atts.Add(new ConfigAttribute(fs.minHoistDistance, typeof(float), "Min hoist distance", "Min hoist distance", true));
			followSkill_atts.Add(new ConfigAttribute(fs.minDistance, typeof(float), "Min distance", "Min distance", true));
			followSkill_atts.Add(new ConfigAttribute(fs.rangeMinDistance, typeof(float), "Range min distance", "Range min distance", true));
			followSkill_atts.Add(new ConfigAttribute(fs.runDistance, typeof(float), "Run distance", "Run distance", true));
			followSkill_atts.Add(new ConfigAttribute(fs.rangeRunDistance, typeof(float), "Range run distance", "Range run distance", true));
			followSkill_atts.Add(new ConfigAttribute(fs.timeMoveAway, typeof(float), "Time move away", "Time move away", true));
			followSkill_atts.Add(new ConfigAttribute(fs.timeMoveAwayRange, typeof(float), "Time move away range", "Time move away range", true));
			followSkill_atts.Add(new ConfigAttribute(fs.startMoveMinTime, typeof(float), "Start move min time", "Start move min time", true));
			followSkill_atts.Add(new ConfigAttribute(fs.startMoveMaxTime, typeof(float), "Start move max time", "Start move max time", true));
			followSkill_atts.Add(new ConfigAttribute(fs.timeToTurn, typeof(float), "Time to turn", "Time to turn", true));
			followSkill_atts.Add(new ConfigAttribute(fs.currentRatio, typeof(float), "Current ratio", "Current ratio", true));
			followSkill_atts.Add(new ConfigAttribute(fs.runSpeedPercentage, typeof(float), "Run speed percentage", "Run speed percentage", true));
		}
		else
		{
			// Defaults are all 1, so start move min time equals start move max time, and each
			// range entry equals its base distance or time.
			followSkill_atts.Add(new ConfigAttribute(1.0f, typeof(float), "Min hoist distance", "Min hoist distance", true));
			followSkill_atts.Add(new ConfigAttribute(1.0f, typeof(float), "Min distance", "Min distance", true));
			followSkill_atts.Add(new ConfigAttribute(1.0f, typeof(float), "Range min distance", "Range min distance", true));
			followSkill_atts.Add(new ConfigAttribute(1f, typeof(float), "Run distance", "Run distance", true));
			followSkill_atts.Add(new ConfigAttribute(1f, typeof(float), "Range run distance", "Range run distance", true));
			followSkill_atts.Add(new ConfigAttribute(1f, typeof(float), "Time move away", "Time move away", true));
			followSkill_atts.Add(new ConfigAttribute(1f, typeof(float), "Time move away range", "Time move away range", true));
			followSkill_atts.Add(new ConfigAttribute(1f, typeof(float), "Start move min time", "Start move min time", true));
			followSkill_atts.Add(new ConfigAttribute(1f, typeof(float), "Start move max time", "Start move max time", true));
			followSkill_atts.Add(new ConfigAttribute(1f, typeof(float), "Time to turn", "Time to turn", true));
			followSkill_atts.Add(new ConfigAttribute(1f, typeof(float), "Current ratio", "Current ratio", true));
			followSkill_atts.Add(new ConfigAttribute(1f, typeof(float), "Run speed percentage", "Run speed percentage", true));
		}
		followSkill.attributes = followSkill_atts;

		return followSkill;
	}

	/// <summary>
	/// Builds the "Hoist skill" section of 21 attributes: three bools for position correction, one
	/// Vector3 hoist target position, and 17 floats.
	/// </summary>
	ScriptElement GetHoistSkill(HoistSkill hs)
	{
		ScriptElement hoistSkill = new ScriptElement();
		hoistSkill.name = "Hoist skill";

		List<ConfigAttribute> hoistSkill_atts = new List<ConfigAttribute>();

		if (hs != null)
		{
			hoistSkill_atts.Add(new ConfigAttribute(hs.HorizontalOffsetHigh, typeof(float), "Horizontal offset high", "Horizontal offset high", true));
			hoistSkill_atts.Add(new ConfigAttribute(hs.VerticalOffsetHigh, typeof(float), "Vertical offset high", "Vertical offset high", true));
			hoistSkill_atts.Add(new ConfigAttribute(hs.ForcedJumpOffset, typeof(float), "Forced jump offset", "Forced jump offset", true));
			hoistSkill_atts.Add(new ConfigAttribute(hs.CorrectHorizontalPositionHigh, typeof(bool), "Correct horizontal position high", "Correct horizontal position high", true));
			hoistSkill_atts.Add(new ConfigAttribute(hs.CorrectHorizontalPositionLow, typeof(bool), "Correct horizontal position low", "Correct horizontal position low", true));
			hoistSkill_atts.Add(new ConfigAttribute(hs.CorrectVerticalPositionHigh, typeof(bool), "Correct vertical position high", "Correct vertical position high", true));
			// Final position offsets are stored as separate X, Y and Z floats for the high and low
			// cases, while the hoist target position is kept as a single Vector3.
			hoistSkill_atts.Add(new ConfigAttribute(hs.FinalPositionOffsetHighX, typeof(float), "Final position offset high X", "Final position offset high X", true));
			hoistSkill_atts.Add(new ConfigAttribute(hs.FinalPositionOffsetHighY, typeof(float), "Final position offset high Y", "Final position offset high Y", true));
			hoistSkill_atts.Add(new ConfigAttribute(hs.FinalPositionOffsetHighZ, typeof(float), "Final position offset high Z", "Final position offset high Z", true));
			hoistSkill_atts.Add(new ConfigAttribute(hs.FinalPositionOffsetLowX, typeof(float), "Final position offset low X", "Final position offset low X", true));
			hoistSkill_atts.Add(new ConfigAttribute(hs.FinalPositionOffsetLowY, typeof(float), "Final position offset low Y", "Final position offset low Y", true));
			hoistSkill_atts.Add(new ConfigAttribute(hs.FinalPositionOffsetLowZ, typeof(float), "Final position offset low Z", "Final position offset low Z", true));
			hoistSkill_atts.Add(new ConfigAttribute(hs.HandHeightOffset, typeof(float), "Hand height offset", "Hand height offset", true));
			hoistSkill_atts.Add(new ConfigAttribute(hs.MoveInterpolationDurationHigh, typeof(float), "Move interpolation duration high", "Move interpolation duration high", true));
			hoistSkill_atts.Add(new ConfigAttribute(hs.MoveInterpolationDurationLow, typeof(float), "Move interpolation duration low", "Move interpolation duration low", true));
			hoistSkill_atts.Add(new ConfigAttribute(hs.ShoulderHeight, typeof(float), "Shoulder height", "Shoulder height", true));
			hoistSkill_atts.Add(new ConfigAttribute(hs.automaticHoistTime, typeof(float), "Automatic hoist time", "Automatic hoist time", true));
			hoistSkill_atts.Add(new ConfigAttribute(hs.mediumHoistMax, typeof(float), "Medium hoist max", "Medium hoist max", true));
			hoistSkill_atts.Add(new ConfigAttribute(hs.hoistTargetPosition, typeof(Vector3), "Hoist target position", "Hoist target position", true));
			hoistSkill_atts.Add(new ConfigAttribute(hs.hoistTime, typeof(float), "Hoist time", "Hoist time", true));
			hoistSkill_atts.Add(new ConfigAttribute(hs.ShoulderSpan, typeof(float), "Shoulder span", "Shoulder span", true));
		}
		else
		{
			// Defaults: the three correction flags are false; offsets, durations and times are 1;
			// the target position is Vector3.one; the shoulder span is 0.3.
			hoistSkill_atts.Add(new ConfigAttribute(1.0f, typeof(float), "Horizontal offset high", "Horizontal offset high", true));
			hoistSkill_atts.Add(new ConfigAttribute(1.0f, typeof(float), "Vertical offset high", "Vertical offset high", true));
			hoistSkill_atts.Add(new ConfigAttribute(1.0f, typeof(float), "Forced jump offset", "Forced jump offset", true));
			hoistSkill_atts.Add(new ConfigAttribute(false, typeof(bool), "Correct horizontal position high", "Correct horizontal position high", true));
			hoistSkill_atts.Add(new ConfigAttribute(false, typeof(bool), "Correct horizontal position low", "Correct horizontal position low", true));
			hoistSkill_atts.Add(new ConfigAttribute(false, typeof(bool), "Correct vertical position high", "Correct vertical position high", true));
			hoistSkill_atts.Add(new ConfigAttribute(1f, typeof(float), "Final position offset high X", "Final position offset high X", true));
			hoistSkill_atts.Add(new ConfigAttribute(1f, typeof(float), "Final position offset high Y", "Final position offset high Y", true));
			hoistSkill_atts.Add(new ConfigAttribute(1f, typeof(float), "Final position offset high Z", "Final position offset high Z", true));
			hoistSkill_atts.Add(new ConfigAttribute(1f, typeof(float), "Final position offset low X", "Final position offset low X", true));
			hoistSkill_atts.Add(new ConfigAttribute(1f, typeof(float), "Final position offset low Y", "Final position offset low Y", true));
			hoistSkill_atts.Add(new ConfigAttribute(1f, typeof(float), "Final position offset low Z", "Final position offset low Z", true));
			hoistSkill_atts.Add(new ConfigAttribute(1f, typeof(float), "Hand height offset", "Hand height offset", true));
			hoistSkill_atts.Add(new ConfigAttribute(1f, typeof(float), "Move interpolation duration high", "Move interpolation duration high", true));
			hoistSkill_atts.Add(new ConfigAttribute(1f, typeof(float), "Move interpolation duration low", "Move interpolation duration low", true));
			hoistSkill_atts.Add(new ConfigAttribute(1f, typeof(float), "Shoulder height", "Shoulder height", true));
			hoistSkill_atts.Add(new ConfigAttribute(1f, typeof(float), "Automatic hoist time", "Automatic hoist time", true));
			hoistSkill_atts.Add(new ConfigAttribute(1f, typeof(float), "Medium hoist max", "Medium hoist max", true));
			// Vector3.one is (1, 1, 1).
			hoistSkill_atts.Add(new ConfigAttribute(Vector3.one, typeof(Vector3), "Hoist target position", "Hoist target position", true));
			hoistSkill_atts.Add(new ConfigAttribute(1f, typeof(float), "Hoist time", "Hoist time", true));
			hoistSkill_atts.Add(new ConfigAttribute(.3f, typeof(float), "Shoulder span", "Shoulder span", true));
		}

		hoistSkill.attributes = hoistSkill_atts;

		return hoistSkill;
	}
	/// <summary>
	/// Builds the "Walk run skill" section with three in-air floats: acceleration, deceleration and
	/// friction.
	/// </summary>
	ScriptElement GetWalkRunSkill(WalkRun wr)
	{
		ScriptElement walkRunSkill = new ScriptElement();
		walkRunSkill.name = "Walk run skill";

		List<ConfigAttribute> walkRunSkill_atts = new List<ConfigAttribute>();

		// As in the other builders that take a component, a non-null component switches every
		// entry to a read of its current value.
		if (wr != null)
		{
			walkRunSkill_atts.Add(new ConfigAttribute(wr.inAirAcceleration, typeof(float), "In air acceleration", "In air acceleration", true));
			walkRunSkill_atts.Add(new ConfigAttribute(wr.inAirDeceleration, typeof(float), "In air deceleration", "In air deceleration", true));
			walkRunSkill_atts.Add(new ConfigAttribute(wr.inAirFriction, typeof(float), "In air friction", "In air friction", true));
		}
		else
		{
			// Defaults: acceleration and deceleration 1, friction 0.3.
			walkRunSkill_atts.Add(new ConfigAttribute(1.0f, typeof(float), "In air acceleration", "In air acceleration", true));
			walkRunSkill_atts.Add(new ConfigAttribute(1.0f, typeof(float), "In air deceleration", "In air deceleration", true));
			walkRunSkill_atts.Add(new ConfigAttribute(.3f, typeof(float), "In air friction", "In air friction", true));
		}
		walkRunSkill.attributes = walkRunSkill_atts;

		return walkRunSkill;
	}
	/// <summary>
	/// Whatever is passed as js, the "Jump skill" section always holds maximum speed increase 9 and
	/// wall increased jump 1.2.
	/// </summary>
	ScriptElement GetJumpSkill(JumpSkill js)
	{
		ScriptElement jumpSkill = new ScriptElement();
		jumpSkill.name = "Jump skill";

		List<ConfigAttribute> jumpSkill_atts = new List<ConfigAttribute>();

		jumpSkill_atts.Add(new ConfigAttribute(9f, typeof(float), "Maximum speed increase", "Maximum speed increase", true));
		jumpSkill_atts.Add(new ConfigAttribute(1.2f, typeof(float), "Wall increased jump", "Wall increased jump", true));

		jumpSkill.attributes = jumpSkill_atts;

		return jumpSkill;
	}
	/// <summary>
	/// Builds the "Health skill" section with fixed values on every call: harmful height 10 and
	/// killer height 30, so the killer threshold is three times the harmful one.
	/// </summary>
	ScriptElement GetHealth()
	{
		ScriptElement healthSkill = new ScriptElement();
		healthSkill.name = "Health skill";

		List<ConfigAttribute> healthSkill_atts = new List<ConfigAttribute>();

		healthSkill_atts.Add(new ConfigAttribute(10f, typeof(float), "Harmful height", "Harmful height", true));
		healthSkill_atts.Add(new ConfigAttribute(30f, typeof(float), "Killer height", "Killer height", true));

		healthSkill.attributes = healthSkill_atts;

		return healthSkill;
	}
	/// <summary>
	/// Despite the local names, this builds the "Animation" section with four fixed attributes:
	/// minimum roll height 2.5, idle transition time 8, second idle off and a 0.2 hang time for
	/// fall animation.
	/// </summary>
	ScriptElement GetAnimations()
	{
		ScriptElement healthSkill = new ScriptElement();
		healthSkill.name = "Animation";

		List<ConfigAttribute> healthSkill_atts = new List<ConfigAttribute>();

		healthSkill_atts.Add(new ConfigAttribute(2.5f, typeof(float), "Minimum roll height", "Minimum roll height", true));
		healthSkill_atts.Add(new ConfigAttribute(8f, typeof(float), "Idle transition time", "Idle transition time", true));
		// Second idle active is the only bool in the animation section.
		healthSkill_atts.Add(new ConfigAttribute(false, typeof(bool), "Second idle active", "Second idle active", true));
		// This 0.2 matches the Min hang time to fall entry of the move section, but each is a
		// separate literal, so changing one leaves the other as it is.
		healthSkill_atts.Add(new ConfigAttribute(.2f, typeof(float), "Hang time for fall animation", "Hang time for fall animation", true));
  
		healthSkill.attributes = healthSkill_atts;

		return healthSkill;
	}
}
