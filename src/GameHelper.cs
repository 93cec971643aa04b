/*
 * Extension methods that report whether a point lies to the right of, or level with, a position,
 * judged by the sign of the x difference.
 */
using UnityEngine;

public static class GameHelper
{

    public static bool IsFacingRight(this Vector2 thisObjectPosition, Vector2 facingDirection)
    {
        Vector2 directionTowardsSomething = facingDirection - thisObjectPosition;

        // From (2, 0) toward (5, 1) the difference in x is 3, so the result is true. An equal x
        // also counts as facing right.
        return directionTowardsSomething.x >= 0;
    }

    public static bool IsFacingRight(this Vector3 thisObjectPosition, Vector3 facingDirection)
    {
        // The Vector3 difference is converted to a Vector2, dropping z.
        Vector2 directionTowardsSomething = facingDirection - thisObjectPosition;

        return directionTowardsSomething.x >= 0;
    }
}
