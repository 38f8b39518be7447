using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The game's progress over the saved data, and the way from the menu into a level or a math game.
/// </summary>
public class GameManager : MonoBehaviour
{
    static GameManager s_gameManager = null;
    public static GameManager Instance
    {
        get { return s_gameManager; }
    }

    public ListOfAllLevelSO listOfAllLevel;
    [HideInInspector]
    public bool isInInitialGameFlowTutorial = false;
    [HideInInspector]
    public bool showGiveGemCinematic = false;

    void Awake()
    {
        s_gameManager = this;
    }

    void OnDestroy()
    {
        s_gameManager = null;
    }

    /// <summary>
    /// In a fresh save only the first level is open.
    /// </summary>
    public bool IsLevelBlocked(LevelSO level)
    {
        return DataManager.GetLevelBlockedStatus(level.name, level != listOfAllLevel.levelsList[0]);
    }

    /// <summary>
    /// A level is playable once its island has been bought.
    /// </summary>
    public bool IsLevelPlayable(LevelSO level)
    {
        return DataManager.GetLevelPlayableStatus(level.name);
    }

    public bool IsGemUnlocked(GemSO gem)
    {
        return DataManager.GetGemStatus(gem.name);
    }

    public void UnlockLevel(LevelSO level)
    {
        DataManager.SetLevelBlockedStatus(level.name, false);
    }

    public int getCurrentCoins()
    {
        return DataManager.Coins;
    }

    public int getCurrentSpyglass()
    {
        return DataManager.Spyglass;
    }

    public void addSpyglass(int amount)
    {
        DataManager.Spyglass += amount;
        if (MenuUIManager.Instance)
        {
            MenuUIManager.Instance.updateSpyglassText();
        }
    }

    /// <summary>
    /// The level's scene has the name of its LevelSO.
    /// </summary>
    public void GoToLevel(LevelContainer levelContainer)
    {
        DataManager.LastLevelPlayed = levelContainer.name;
        SceneManager.LoadScene(levelContainer.level.name);
    }

    /// <summary>
    /// The math game's scene has the name of its button.
    /// </summary>
    public void GoToMathPuzzle(MathGameFromMenu mathGame)
    {
        SceneManager.LoadScene(mathGame.name);
    }
}
