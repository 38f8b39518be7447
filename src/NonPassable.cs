using UnityEngine;

/// <summary>
/// Something the player cannot walk through on its floor, such as a rock.
/// </summary>
public class NonPassable : MonoBehaviour
{
    public int floor;
}
