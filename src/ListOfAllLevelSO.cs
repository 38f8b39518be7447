using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every level of the game, the first one first.
/// </summary>
public class ListOfAllLevelSO : ScriptableObject
{
    public List<LevelSO> levelsList = new List<LevelSO>();
}
