using UnityEngine;

/// <summary>
/// A fountain tile: the player enters and leaves it through its child "ActivationRange"; standing on
/// the tile hurts, as PlayerMovement finds when it looks for ground.
/// </summary>
public class TileFountain : InGameObject
{
}
