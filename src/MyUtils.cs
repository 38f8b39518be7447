/*
 * Turns the direction between two points into degrees, from 0 up to 360, and sorts such an angle
 * into one of four 90 degree quadrants, where each bound belongs to the higher quadrant.
 */
using UnityEngine;

public static class MyUtils
{
    public enum CompassDirections { N, NE, E, SE, S, SW, W, NW }
    public enum CartesiansQuadrants { FIRST, SECOND, THIRD, FOURTH }

    /// <summary>
    /// Degrees of the direction from one point to the other, counter-clockwise from +x, 0 up to 360.
    /// </summary>
    public static float CalculateAngle(Vector2 from, Vector2 to)
    {
        float angle = Mathf.Atan2(to.y - from.y, to.x - from.x) * Mathf.Rad2Deg;
        // Atan2 gives -180 to 180, so a direction straight down, -90, becomes 270.
        if (angle < 0f)
        {
            angle += 360f;
        }
        return angle;
    }

    public static CartesiansQuadrants CalculateAngleQuadrant(float angle)
    {
        if (angle < 90f)
        {
            return CartesiansQuadrants.FIRST;
        }
        if (angle < 180f)
        {
            return CartesiansQuadrants.SECOND;
        }
        if (angle < 270f)
        {
            return CartesiansQuadrants.THIRD;
        }
        return CartesiansQuadrants.FOURTH;
    }
}
