using UnityEngine;
using AnimationOrTween;

namespace AnimationOrTween
{
    public enum Trigger
    {
        OnClick = 0,
        OnHover = 1,
        OnPress = 2,
        OnHoverTrue = 3,
        OnHoverFalse = 4,
        OnPressTrue = 5,
        OnPressFalse = 6,
        OnActivate = 7,
        OnActivateTrue = 8,
        OnActivateFalse = 9,
        OnDoubleClick = 10,
        OnSelect = 11,
        OnSelectTrue = 12,
        OnSelectFalse = 13,
    }

    /// <summary>
    /// Type of animations that can be triggered.
    /// </summary>
    public enum Direction
    {
        /// <summary>
        /// The values are signed, so the sign gives the play direction and zero means toggle.
        /// </summary>
        Reverse = -1,
        Toggle = 0,
        Forward = 1,
    }

    /// <summary>
    /// Optional setting that can force an element to become enabled before it animates.
    /// </summary>
    public enum EnableCondition
    {
        DoNothing,
        EnableThenPlay,
        IgnoreDisabledState,
    }

    /// <summary>
    /// What to do after animation happens.
    /// </summary>
    public enum DisableCondition
    {
        /// <summary>
        /// The sign matches the Direction that finished before disabling.
        /// </summary>
        DisableAfterReverse = -1,
        DoNotDisable = 0,
        DisableAfterForward = 1,
    }
}

public enum ArrivalSpeed
{
    /// <summary>
    /// Slower speeds have larger values.
    /// </summary>
    Slow = 3,
    Normal = 2,
    Fast = 1,
}

public enum Looping
{
    NotLooped,
    Looped,
    ReverseLooped,
    NotLoopedReverse,
    RandomSelect,
    Patrol
}
