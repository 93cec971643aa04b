/*
 * Extends damage interception with a direction to block, chosen from the Direction enum below.
 */
using UnityEngine;

public interface IDirectionalDamageInterceptor : IDamageInterceptor
{
    public void EnableDamageIntercept(float interceptPercentage, Direction interceptDirection);
}

public enum Direction
{
    None,
    Front,
    Back,
    Up,
    Down,
    FrontUp,
    FrontDown,
    BackUp,
    BackDown,
    All
}
