using UnityEngine;

namespace AnimationOrTween
{
/// <summary>
/// Defines which action should be triggered
/// </summary>

public enum Trigger
{
	OnClick,
	OnHover,
	OnPress,
	OnHoverTrue,
	OnHoverFalse,
	OnPressTrue,
	OnPressFalse,
	OnActivate,
	OnActivateTrue,
	OnActivateFalse,
	OnDoubleClick,
	OnSelect,
	OnSelectTrue,
	OnSelectFalse,
}

/// <summary>
/// Defines which direction the animation should play
/// </summary>

public enum Direction
{
	/// <summary>
	/// Values are signs so a direction can multiply a play rate; Toggle is zero and means flip the
	/// current direction.
	/// </summary>
	Reverse = -1,
	Toggle = 0,
	Forward = 1,
}

/// <summary>
/// Defines both what should be done if the target is currently disabled,
/// and if the animation succeeds, what should happen to the target afterwards.
/// </summary>

public enum EnableCondition
{
	DoNothing = 0,
	EnableThenPlay = 1,
}

/// <summary>
/// Defines both what should be done if the target is currently disabled,
/// and if the animation succeeds, what should happen to the target afterwards.
/// </summary>

public enum DisableCondition
{
	/// <summary>
	/// Negative and positive values match the Direction signs of the playback that triggers the
	/// disable.
	/// </summary>
	DisableAfterReverse = -1,
	DoNotDisable = 0,
	DisableAfterForward = 1,
}
}
