/*
 * Reads and writes saved settings and progress through PlayerPrefs under fixed key names, and each
 * getter returns a default when its key has never been written. Booleans are stored as the ints 1
 * and 0. The status of a level, gem or collectible is kept under a prefix joined to its asset's
 * name, so saved state follows the asset name.
 */
using UnityEngine;

/// <summary>
/// What the game keeps between runs, in PlayerPrefs.
/// </summary>
public static class DataManager
{
    /// <summary>
    /// The review prompt shows itself after this many math games, the first time after its own count.
    /// </summary>
    public static int amountOfMathZoneBeforeReview = 5;
    public static int amountOfMathZoneBeforeFirstReview = 3;

    public static string Idioma
    {
        // With nothing saved, the language is "es".
        get { return PlayerPrefs.GetString("Idioma", "es"); }
        set { PlayerPrefs.SetString("Idioma", value); }
    }

    /// <summary>
    /// 0 while no age has been given.
    /// </summary>
    public static int Age
    {
        get { return PlayerPrefs.GetInt("Age"); }
        set { PlayerPrefs.SetInt("Age", value); }
    }

    public static bool TutorialWasStarted
    {
        get { return GetBool("TutorialWasStarted", false); }
        set { SetBool("TutorialWasStarted", value); }
    }

    /// <summary>
    /// The object name of the island whose level was played last.
    /// </summary>
    public static string LastLevelPlayed
    {
        // With nothing saved, this returns the object name "LevelContainer1".
        get { return PlayerPrefs.GetString("LastLevelPlayed", "LevelContainer1"); }
        set { PlayerPrefs.SetString("LastLevelPlayed", value); }
    }

    public static int Coins
    {
        // Coins and spyglasses start at 0 in a fresh save, because GetInt without a default
        // returns 0 for a missing key.
        get { return PlayerPrefs.GetInt("Coins"); }
        set { PlayerPrefs.SetInt("Coins", value); }
    }

    public static int Spyglass
    {
        get { return PlayerPrefs.GetInt("Spyglass"); }
        set { PlayerPrefs.SetInt("Spyglass", value); }
    }

    public static bool ReviewAccepted
    {
        get { return GetBool("ReviewAccepted", false); }
        set { SetBool("ReviewAccepted", value); }
    }

    public static bool FirstTimeQTEManivela
    {
        // Unlike the other flags, this one defaults to true, so it reads true until it is first
        // set.
        get { return GetBool("FirstTimeQTEManivela", true); }
        set { SetBool("FirstTimeQTEManivela", value); }
    }

    public static int timesPlayedMathZoneSinceLastReviewShown
    {
        get { return PlayerPrefs.GetInt("timesPlayedMathZoneSinceLastReviewShown"); }
        set { PlayerPrefs.SetInt("timesPlayedMathZoneSinceLastReviewShown", value); }
    }

    public static bool hasSeenFirstSelfShowingReview
    {
        get { return GetBool("hasSeenFirstSelfShowingReview", false); }
        set { SetBool("hasSeenFirstSelfShowingReview", value); }
    }

    public static bool GetLevelBlockedStatus(string level, bool blockedByDefault)
    {
        // The caller supplies the default; GameManager passes false only for the first level in
        // its list. For a level named "Level1" the key is "LevelBlockedLevel1".
        return GetBool("LevelBlocked" + level, blockedByDefault);
    }

    public static void SetLevelBlockedStatus(string level, bool blocked)
    {
        SetBool("LevelBlocked" + level, blocked);
    }

    public static bool GetLevelPlayableStatus(string level)
    {
        // A level stays unplayable until it is bought, because "LevelPlayable" plus the level name
        // defaults to false.
        return GetBool("LevelPlayable" + level, false);
    }

    public static void SetLevelPlayableStatus(string level, bool playable)
    {
        SetBool("LevelPlayable" + level, playable);
    }

    public static bool GetGemStatus(string gem)
    {
        // The key joins "Gem" to the asset name, so a gem asset "GemA" is stored under "GemGemA".
        return GetBool("Gem" + gem, false);
    }

    public static void SetGemStatus(string gem, bool unlocked)
    {
        SetBool("Gem" + gem, unlocked);
    }

    public static void SetCollectibleStatus(string collectible, bool unlocked)
    {
        // The value is stored under "Collectible" plus the name, as 1 or 0.
        SetBool("Collectible" + collectible, unlocked);
    }

    static bool GetBool(string key, bool defaultValue)
    {
        // Only a stored 1 reads as true, and any other stored int reads as false. A missing key
        // yields the default, passed in as 1 or 0.
        return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
    }

    static void SetBool(string key, bool value)
    {
        // True is written as 1 and false as 0, the form GetBool reads back.
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }
}
