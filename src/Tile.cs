using UnityEngine;

/// <summary>
/// One tile of the board: its top face is the collider the player stands on, on the given floor.
/// </summary>
public class Tile : MonoBehaviour
{
    public enum TileType { Solid, Breakable, Fountain }

    public int floor;
    public TileType type = TileType.Solid;
}
