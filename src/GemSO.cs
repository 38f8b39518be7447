using UnityEngine;

/// <summary>
/// The gem a level gives; its state is saved under this asset's name.
/// </summary>
public class GemSO : ScriptableObject
{
    public Sprite gemSprite;
}
