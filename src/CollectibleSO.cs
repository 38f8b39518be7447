using UnityEngine;

/// <summary>
/// The collectible a level gives; its state is saved under this asset's name.
/// </summary>
public class CollectibleSO : ScriptableObject
{
}
