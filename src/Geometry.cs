using UnityEngine;

/// <summary>
/// The board's measures on screen and the drawing order of what stands on it.
/// </summary>
public static class Geometry
{
    /// <summary>
    /// A tile block's height on screen; one floor is half of it.
    /// </summary>
    public const float TileThickness = 1f;
    public const float TileHorizontalDiagonal = 2f;
    public const float TileVerticalDiagonal = 1f;
    /// <summary>
    /// Puts what stands on a tile in front of the tile itself.
    /// </summary>
    public const int SortingOffset = 5;

    /// <summary>
    /// Lower on screen draws in front, and at the same spot a higher floor draws in front.
    /// </summary>
    public static int CalculateGroundSorting(float y, int floor, float offset)
    {
        return Mathf.RoundToInt(-(y + offset) * 100f) + floor * 100;
    }
}
