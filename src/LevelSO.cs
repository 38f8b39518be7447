using UnityEngine;

/// <summary>
/// A level: its scene has this asset's name.
/// </summary>
public class LevelSO : ScriptableObject
{
    public enum Sea { Sea1, Sea2, Sea3, Sea4, Sea5 }

    public GemSO gemForThisLevel;
    public CollectibleSO collectibleForThisLevel;
    public Sea sea;
}
