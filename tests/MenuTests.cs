// The menu's jobs, each through the scripts as the example's menu scene joins them, then the
// rules they rest on. Every test starts from an empty save, sets what it needs, and loads the scene.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for every test, so this runs before each one. Clearing
    /// SceneManager.loaded matters as much as the save: tests compare it with exact arrays such as
    /// { "MathGameTutorial" }, and a name left by an earlier test would break those equalities.
    /// </summary>
    public MenuTests()
    {
        PlayerPrefs.DeleteAll();
        SceneManager.loaded.Clear();
    }

    // No script may throw along the way.
    public void Dispose() { Assert.Equal(0, Engine.Errors); }

    /// <summary>
    /// Tests set DataManager values first and call this last, so the scene starts from them;
    /// CurrencyHudAndGiveMoney shows coins stored before the load already on the HUD.
    /// </summary>
    static void Load()
    {
        Engine.LoadScene(MenuScene.Build);
        Engine.Run(2);
    }

    /// <summary>A player who gave the age in an earlier run; the levels given are open.</summary>
    static void Returning(int spyglasses = 0, params string[] openLevels)
    {
        // With both set, the scene opens on the main menu instead of the age screen an empty save
        // gets; the 7 is what the settings' age field shows later.
        DataManager.TutorialWasStarted = true;
        DataManager.Age = 7;
        DataManager.Spyglass = spyglasses;
        // Because spyglasses comes before the params array, a caller naming levels must also pass
        // a spyglass count, as Returning(0, "Level2") does.
        foreach (string level in openLevels)
            DataManager.SetLevelBlockedStatus(level, false);
        Load();
    }

    static GameObject Find(string name) { return Program.Find(name); }
    /// <summary>
    /// activeInHierarchy is false when any parent is inactive, so a child of a closed panel counts
    /// as hidden even with its own flag on; the tutorial test reads activeSelf on PriceIsland1
    /// where only the object's own flag matters.
    /// </summary>
    static bool Active(string name) { return Find(name).activeInHierarchy; }
    static string Text(string name) { return Find(name).GetComponent<Text>().text; }
    /// <summary>
    /// The ?. gives null for an Image with no sprite instead of throwing on .name.
    /// </summary>
    static string Sprite(string name) { return Find(name).GetComponent<Image>().sprite?.name; }
    static string State(string name) { return Find(name).GetComponent<Animator>().state; }
    /// <summary>
    /// The map's content panel is what moves when the map scrolls; the first-open check and
    /// ScrollTargetAndDeadZone read its x here.
    /// </summary>
    static float MapX { get { return MenuUIManager.Instance.contentPanel.anchoredPosition.x; } }
    static void Frames(int n) { Engine.Run(n); }

    /// <summary>
    /// The default of one run shows a click's immediate effects; callers pass 20 or 30 where a fade
    /// or a move must finish first, as after ResetYes or the second island click.
    /// </summary>
    static void Click(string name, int frames = 1)
    {
        Program.Click(Find(name));
        Engine.Run(frames);
    }

    /// <summary>
    /// Each press costs two steps, one with the axis held at value and one back at zero, so
    /// Right(3) feeds 1, 0, 1, 0, 1, 0 over six steps and leaves the axis at rest.
    /// </summary>
    static void Arrow(string axis, float value, int times = 1)
    {
        for (int i = 0; i < times; i++)
        {
            Input.FeedAxis(axis, value);
            Engine.Step();
            Input.FeedAxis(axis, 0f);
            Engine.Step();
        }
    }

    /// <summary>
    /// Positive Horizontal is right and positive Vertical is up; the cursor tests depend on these
    /// signs.
    /// </summary>
    static void Right(int times = 1) { Arrow("Horizontal", 1f, times); }
    static void Left(int times = 1) { Arrow("Horizontal", -1f, times); }
    static void Up(int times = 1) { Arrow("Vertical", 1f, times); }
    static void Down(int times = 1) { Arrow("Vertical", -1f, times); }

    /// <summary>
    /// Unlike Arrow, this feeds the button for a single step with no release step after it; Escape
    /// below does the same with the key.
    /// </summary>
    static void Jump()
    {
        Input.FeedButton("Jump");
        Engine.Step();
    }

    static void Escape()
    {
        Input.FeedKey(KeyCode.Escape);
        Engine.Step();
    }

    /// <summary>What the console printed while the action ran.</summary>
    static string Output(Action action)
    {
        TextWriter console = Console.Out;
        var writer = new StringWriter();
        Console.SetOut(writer);
        try { action(); }
        finally { Console.SetOut(console); }
        return writer.ToString();
    }

    /// <summary>
    /// First throws InvalidOperationException when no level in listOfAllLevel has that name, so a
    /// misspelt level fails the test instead of reading as open; Playable goes through DataManager
    /// by name alone.
    /// </summary>
    static bool Blocked(string level) { return GameManager.Instance.IsLevelBlocked(GameManager.Instance.listOfAllLevel.levelsList.First(l => l.name == level)); }
    static bool Playable(string level) { return DataManager.GetLevelPlayableStatus(level); }

    /// <summary>Taps on the Gems tab, each after the given number of frames.</summary>
    static void Taps(string gaps)
    {
        // Split treats ',' and '|' alike, so the bars only group gaps for the reader: "30|30,10"
        // means a tap after 30 runs, then after 30, then after 10.
        foreach (string gap in gaps.Split(',', '|'))
        {
            Frames(int.Parse(gap));
            // While the popup's Gems tab is not shown, the tap goes to the main menu's Gems
            // button, so a code can start from the main menu.
            Program.Click(Find(Active("TabGems") ? "TabGems" : "ButtonGems"));
        }
    }

    /// <summary>
    /// Five groups of 1, 2, 3, 5 and 8 taps, 19 in all; each group opens after a 30-run gap and its
    /// later taps follow 10 runs apart. TapCodeTiming varies exactly these gaps.
    /// </summary>
    const string TapCode = "30|30,10|30,10,10|30,10,10,10,10|30,10,10,10,10,10,10,10";

    /// <summary>
    /// Runs the menu's return-from-puzzle cinematic with the spyglasses won, then waits 150 runs by
    /// default; the tutorial return passes 90 to catch the delivery mid-flight.
    /// </summary>
    static void PuzzleDone(string game, int spyglasses, int frames = 150)
    {
        MenuUIManager.Instance.finishedPuzzleMenuCinematic(game, spyglasses);
        Frames(frames);
    }

    // ---------------------------------------------------------------- the jobs

    [Fact]
    public void FirstRunAsksTheAgeThenStartsTheTutorialPuzzle()
    {
        Load();
        // An empty save opens on the age screen with no back button and an empty field.
        Assert.True(Active("AgeScreen"));
        Assert.False(Active("AgeBack"));
        Assert.Equal("", Text("AgeInput"));
        // Accepting an empty field does nothing: the screen stays and no scene is loaded.
        Click("AgeAccept");
        Assert.True(Active("AgeScreen"));
        Assert.Empty(SceneManager.loaded);

        // One digit is enough: accepting "8" stores the age, shows it, hides the screen, loads the
        // tutorial puzzle and marks the tutorial started.
        Click("AgeDigit8");
        Click("AgeAccept");
        Assert.Equal(8, DataManager.Age);
        Assert.Equal("8", Text("AgeValue"));
        Assert.False(Active("AgeScreen"));
        Assert.Equal(new[] { "MathGameTutorial" }, SceneManager.loaded);
        Assert.True(DataManager.TutorialWasStarted);
        // While BlockMenuInput is up, an arrow press does not bring up the cursor.
        Assert.True(Active("BlockMenuInput"));
        Right();
        Assert.False(Active("Cursor"));
    }

    [Fact]
    public void TabsOpenTheirPanelsAndClosingHidesThem()
    {
        Returning(0, "Level2");
        Click("ButtonToSail");
        Assert.True(Active("PopUp"));
        // Opening the popup plays FadeIn on the menu animator and hides the main buttons under it.
        Assert.Equal("FadeIn", MenuUIManager.Instance.menuUIAnimator.state);
        Assert.False(Active("StageButtons"));
        // The first time, the map opens at the furthest open island.
        Assert.Equal(-280f, MapX);
        // Each pair names a tab, looked up as "Tab" + name, and its panel. After each click
        // exactly one panel is active and only its tab is white; the rest take colorDesactivado,
        // compared as strings. The array's order is also the tab row's order, as the cursor wrap
        // tests bear out.
        var panels = new[] { ("Ship", "MapPanel"), ("MathZone", "MathZonePanel"), ("Album", "AlbumPanel"), ("Gems", "GemsPanel"), ("Settings", "SettingsPanel"), ("BraraFen", "BraraFenPanel") };
        foreach (var (tab, panel) in panels)
        {
            Click("Tab" + tab);
            foreach (var (other, otherPanel) in panels)
            {
                Assert.Equal(other == tab, Active(otherPanel));
                Assert.Equal(other == tab ? Color.white.ToString() : MenuUIManager.Instance.colorDesactivado.ToString(), Find("Tab" + other).GetComponent<Image>().color.ToString());
            }
        }
        // The gems content is a clone instantiated under GemsPanel.
        Assert.Equal(Find("GemsPanel").transform, Find("PanelGemas(Clone)").transform.parent);
        // An unknown panel name is printed to the console, and the next assertion shows the call
        // also leaves every panel hidden, BraraFen's included.
        Assert.Contains("No se encunetra un panel con el nombre Nowhere", Output(() => MenuUIManager.Instance.ButtonOpenPopUp("Nowhere")));
        Assert.DoesNotContain(panels, p => Active(p.Item2));

        // Closing is animated: the popup is still active right after the click and gone 20 runs
        // later, when the main buttons return.
        Click("ButtonClosePopUp");
        Assert.True(Active("PopUp"));
        Frames(20);
        Assert.False(Active("PopUp"));
        Assert.True(Active("StageButtons"));
    }

    [Fact]
    public void GemsTabTapCodePaysOutAndOpensEveryLevel()
    {
        // From an empty save, the full code sets both coins and spyglasses to 1000 and opens both
        // locked levels.
        Returning();
        Taps(TapCode);
        Assert.Equal(1000, DataManager.Coins);
        Assert.Equal(1000, DataManager.Spyglass);
        Assert.False(Blocked("Level2") || Blocked("Level3"));
        // The popup then closes without another click.
        Frames(20);
        Assert.False(Active("PopUp"));
    }

    [Fact]
    public void SettingsAgeLanguageSoundCreditsAndReset()
    {
        // Coins are set before the load so the reset further down has something to zero.
        DataManager.Coins = 40;
        Returning(9);
        Click("ButtonAlbum");
        Click("TabSettings");
        // Reopened from settings, the age screen has a back button and shows the stored 7; back
        // leaves without changing it.
        Click("ButtonAge");
        Assert.True(Active("AgeBack"));
        Assert.Equal("7", Text("AgeInput"));
        Click("AgeBack");
        Assert.False(Active("AgeScreen"));

        Click("ButtonLanguage");
        // The 20 runs let the change finish; the choice is stored as "en", both flag buttons
        // switch sprite, and texts in other panels, the album's included, change language.
        Click("LanguageEn", 20);
        Assert.Equal("en", DataManager.Idioma);
        Assert.Equal("flag_en", Sprite("ButtonFlag"));
        Assert.Equal("flag_en", Sprite("ButtonLanguage"));
        Assert.Equal("Settings", Text("SettingsTitle"));
        Assert.False(Active("LanguagePanel"));
        Click("TabAlbum");
        Assert.Equal("Shell", Text("ShellName"));

        Click("TabSettings");
        // effects.played counts clips the effects source has played; with sound off, opening and
        // closing the credits must add none.
        AudioSource effects = MusicManager.Instance.effectsSource;
        Click("ButtonSound");
        Assert.False(MusicManager.Instance.Music);
        Assert.Equal("soundOff", Sprite("ButtonSound"));
        int played = effects.played.Count;
        Click("ButtonCredits");
        Assert.True(Active("CreditsPanel"));
        Click("ButtonCloseCredits");
        Assert.False(Active("CreditsPanel"));
        Assert.Equal(played, effects.played.Count);
        Click("ButtonSound");
        Assert.Equal("soundOn", Sprite("ButtonSound"));

        // Confirming the reset zeroes both HUD counters, closes the popup and returns to the
        // first-run age screen, again with no back button.
        Click("ButtonResetGame");
        Click("ResetYes", 20);
        Assert.Equal("0", Text("CoinsText"));
        Assert.Equal("0", Text("SpyglassesText"));
        Assert.False(Active("PopUp"));
        Assert.True(Active("AgeScreen"));
        Assert.False(Active("AgeBack"));
    }

    [Fact]
    public void ReviewPromptShowsItselfAfterEnoughMathGames()
    {
        Returning();
        // The prompt stays hidden on the first two math-zone returns and shows on the third.
        PuzzleDone("MathGameSums", 0);
        PuzzleDone("MathGameSums", 0);
        Assert.False(Active("ReviewScreen"));
        PuzzleDone("MathGameSums", 4);
        Assert.True(Active("ReviewScreen"));
        // The cinematic waits on the prompt before the spyglasses fly.
        Assert.Equal(0, DataManager.Spyglass);
        // Escape fades the prompt out; only after it is gone do the 4 spyglasses reach the save.
        Escape();
        Assert.Equal("FadeOut", State("ReviewScreen"));
        Frames(150);
        Assert.False(Active("ReviewScreen"));
        Assert.Equal(4, DataManager.Spyglass);

        // After a prompt, four more returns pass without it and the fifth shows it again.
        for (int i = 0; i < 4; i++)
            PuzzleDone("MathGameSums", 0);
        Assert.False(Active("ReviewScreen"));
        PuzzleDone("MathGameSums", 0);
        Assert.True(Active("ReviewScreen"));
        // Accepting prints the store URL through Application.OpenURL, hides the prompt and records
        // the acceptance, which AnAcceptedReviewNeverShowsItself relies on.
        Assert.Contains("Application.OpenURL market://details?id=", Output(() => Click("ReviewYes")));
        Assert.False(Active("ReviewScreen"));
        Assert.True(DataManager.ReviewAccepted);
    }

    [Fact]
    public void FullVersionPanelOpensAndCloses()
    {
        Returning();
        Click("ButtonConfig");
        Click("ButtonFullVersion");
        Assert.True(Active("FullVersionPanel"));
        // The buy button leaves the panel open; only the close button hides it.
        Click("PurchaseBuy");
        Assert.True(Active("FullVersionPanel"));
        Click("PurchaseClose");
        Assert.False(Active("FullVersionPanel"));
    }

    [Fact]
    public void LinksOpenEachGamesPageWithAnAnalyticsEvent()
    {
        Returning();
        Click("ButtonBraraFen");
        // Each link prints an analytics event and the page it opens; only Monster's event is
        // checked, the other links only for a fragment of their page.
        string monster = Output(() => Click("LinkMonster"));
        Assert.Contains("Analytics link_pressed link=Monster", monster);
        Assert.Contains("monsternumbers", monster);
        Assert.Contains("DinoTim", Output(() => Click("LinkDino")));
        Assert.Contains("BuddySchool", Output(() => Click("LinkBuddy")));
        Assert.Contains("store/apps/developer?id=", Output(() => Click("LinkMore")));
    }

    [Fact]
    public void CollectibleOpensItsZoom()
    {
        Returning();
        Click("ButtonAlbum");
        // The shell's zoom fills the name and type lines and leaves the two-line name empty; its
        // placard takes the color of the album placard's SpriteRenderer.
        Click("Shell");
        Assert.True(Active("CollectibleZoom"));
        Assert.Equal(("Concha", "Molusco", ""), (Text("ZoomName"), Text("ZoomType"), Text("ZoomTwoLineName")));
        Assert.Equal("shell", Sprite("ZoomImage"));
        Assert.Equal(Find("ShellPlacard").GetComponent<SpriteRenderer>().color.ToString(), Find("ZoomPlacard").GetComponent<Image>().color.ToString());
        Click("ButtonCloseZoom");
        Assert.False(Active("CollectibleZoom"));

        // The anchor uses only the two-line name, leaving name and type empty.
        Click("Anchor");
        Assert.Equal(("", "", "Ancla"), (Text("ZoomName"), Text("ZoomType"), Text("ZoomTwoLineName")));
        Click("ButtonCloseZoom");
        // On the next album page the compass opens a zoom whose image is disabled.
        Click("AlbumNext");
        Click("Compass");
        Assert.False(Find("ZoomImage").GetComponent<Image>().enabled);
    }

    [Fact]
    public void IslandIsBoughtThenTakesThePlayerToItsLevel()
    {
        Returning(12);
        Click("ButtonToSail");
        // Island 2 is still locked, and the count below shows this click spent nothing; island 1
        // then costs 5 of the 12 spyglasses, leaving 7.
        Click("LevelContainer2");
        Click("LevelContainer1");
        Assert.Equal(7, DataManager.Spyglass);
        Assert.Equal("7", Text("SpyglassesText"));
        // The purchase plays Buy on the price tag and blocks input until the unlock ends within
        // 180 runs, with route, name and closed chest shown and the price hidden.
        Assert.Equal("Buy", State("PriceIsland1"));
        Assert.True(Active("BlockMenuInput"));
        Frames(180);
        Assert.True(MenuUIManager.Instance.unlockIslandFX.isPlaying);
        Assert.True(Active("RouteToIsland1Step3"));
        Assert.Equal("cofreCerrado", State("ChestIsland1"));
        Assert.True(Active("NameIsland1"));
        Assert.False(Active("PriceIsland1"));
        Assert.False(Active("BlockMenuInput"));
        Assert.Empty(SceneManager.loaded);

        // Buying alone loads nothing; the second click loads Level1, stores the container's name
        // as last played, brings the camera over 2 units nearer the island and blocks input again.
        Vector3 camera = Camera.main.transform.position;
        Click("LevelContainer1", 30);
        Assert.Equal(new[] { "Level1" }, SceneManager.loaded);
        Assert.Equal("LevelContainer1", DataManager.LastLevelPlayed);
        Assert.True(Vector3.Distance(Camera.main.transform.position, Find("LevelContainer1").transform.position) < Vector3.Distance(camera, Find("LevelContainer1").transform.position) - 2f);
        Assert.True(Active("BlockMenuInput"));
    }

    [Fact]
    public void BackFromALevelCountsCoinsFliesTheGemAndClearsFog()
    {
        // Level1 is marked playable as though bought, and the flag asks for the gem flight. The
        // waits add up: map at run 1, coin delivery by 81, 25 coins and opening chest by 131, gem
        // image by 201, its landing on the Gems tab by 241, fog clearing and Level2 open by 331,
        // price tag and free input by 431.
        DataManager.SetLevelPlayableStatus("Level1", true);
        Returning();
        GameManager.Instance.showGiveGemCinematic = true;
        MenuUIManager.Instance.finishedLevelMenuCinematic("LevelContainer1", 25);
        Frames(1);
        Assert.True(Active("MapPanel"));
        Assert.Equal("cofreCerrado", State("ChestIsland1"));
        Frames(80);
        Assert.Contains(Engine.Objects, o => o.name == "CoinForDelivery(Clone)" && o.activeSelf);
        Frames(50);
        Assert.Equal("25", Text("CoinsText"));
        Assert.Equal(25, DataManager.Coins);
        Assert.Equal("abrirCofre", State("ChestIsland1"));
        Frames(70);
        Assert.True(Find("GemForCinematic").GetComponent<Image>().enabled);
        Assert.Equal("gemLevel1", Sprite("GemForCinematic"));
        Frames(40);
        Assert.False(Find("GemForCinematic").GetComponent<Image>().enabled);
        Assert.Equal(Find("TabGems").transform.position, Find("GemForCinematic").transform.position);
        Assert.Equal("Highlight", State("TabGems"));
        Assert.False(GameManager.Instance.showGiveGemCinematic);
        Frames(90);
        Assert.Equal("Disipar", State("FogIsland2"));
        Assert.False(Blocked("Level2"));
        Frames(100);
        Assert.False(Active("FogIsland2"));
        Assert.True(Active("PriceIsland2"));
        // Only the next island opens: Level3 stays blocked.
        Assert.True(Blocked("Level3"));
        Assert.False(Active("BlockMenuInput"));
    }

    [Fact]
    public void BackFromTheTutorialPuzzleCountsSpyglassesAndStartsTheMenuTutorial()
    {
        Load();
        Click("AgeDigit6");
        Click("AgeAccept");
        PuzzleDone("MathGameTutorial", 5, 90);
        Assert.True(Active("MathZonePanel"));
        // After 90 runs the spyglass delivery is still in flight; 40 later the HUD shows 5.
        Assert.Contains(Engine.Objects, o => o.name == "SpyglassForDelivery(Clone)" && o.activeSelf);
        Frames(40);
        Assert.Equal("5", Text("SpyglassesText"));
        // During the menu tutorial the Ship tab is hidden and the first price tag's own flag is
        // off; tapping the math zone tab moves the tutorial to IslandTap and shows the Ship tab.
        Assert.True(Active("Tutorial"));
        Assert.False(Active("TabShip"));
        Assert.False(Find("PriceIsland1").activeSelf);
        Click("TabMathZone");
        Assert.Equal("IslandTap", State("Tutorial"));
        Assert.True(Active("TabShip"));
    }

    [Fact]
    public void ArrowsJumpAndEscapeDriveTheMenu()
    {
        Returning(5);
        // Right then Jump opens the math zone; in the tab row Left alone switches panel, no Jump
        // needed.
        Right();
        Jump();
        Assert.True(Active("MathZonePanel"));
        Left();
        Assert.True(Active("MapPanel"));
        // Down from the tab row reaches the first island, and Jump buys it with 5 spyglasses, the
        // price the purchase test paid.
        Down();
        Jump();
        Assert.True(Playable("Level1"));
        Frames(180);
        // Escape closes the popup; a second Escape on the main menu prints Application.Quit.
        Escape();
        Frames(20);
        Assert.False(Active("PopUp"));
        Assert.Contains("Application.Quit", Output(Escape));

        Input.FeedButton("Action");
        Engine.Step();
        Assert.True(Active("Cursor"));
        Jump();
        Input.FeedButton("Action");
        Engine.Step();
        Frames(20);
        Assert.False(Active("PopUp"));
    }

    [Fact]
    public void KeysDriveTheMenuTutorial()
    {
        Returning();
        // After this return the Tutorial object is active, and Jump, Right and Escape do not close
        // it; Down then Jump load the tutorial puzzle.
        PuzzleDone("MathGameSums", 5, 200);
        Jump();
        Right();
        Escape();
        Assert.True(Active("Tutorial"));
        Down();
        Jump();
        Assert.Equal(new[] { "MathGameTutorial" }, SceneManager.loaded);
    }

    [Fact]
    public void CurrencyHudAndGiveMoney()
    {
        DataManager.Coins = 30;
        Returning(4);
        Assert.Equal(("30", "4"), (Text("CoinsText"), Text("SpyglassesText")));
        // Give money adds 50 spyglasses: 4 becomes 54.
        Click("ButtonGiveMoney");
        Assert.Equal(54, DataManager.Spyglass);
        Assert.Equal("54", Text("SpyglassesText"));
    }

    // ---------------------------------------------------------------- the rules

    [Theory]
    [InlineData("0", "")]
    [InlineData("123", "12")]
    [InlineData("12D", "")]
    public void AgeFieldTakesTwoDigitsWithoutALeadingZero(string keys, string field)
    {
        Load();
        // 'D' stands for the delete key. The rows show the rules: "0" alone is refused, a third
        // digit is dropped so "123" gives "12", and delete empties the whole field, so "12D" gives
        // "".
        foreach (char key in keys)
            Click(key == 'D' ? "AgeDelete" : "AgeDigit" + key);
        Assert.Equal(field, Text("AgeInput"));
    }

    [Theory]
    [InlineData("310|30,10|30,10,10|30,10,10,10,10|30,10,10,10,10,10,10,10", true)]
    [InlineData("30|30,10|30,10,30|30,10,10,10,10|30,10,10,10,10,10,10,10", false)]
    [InlineData("30|10,10|30,10,10|30,10,10,10,10|30,10,10,10,10,10,10,10", false)]
    public void TapCodeTiming(string gaps, bool paysOut)
    {
        // A gap over 5 s counts as the first group; a slow tap within a group, or a quick one
        // opening it, starts the code over.
        Returning();
        // The first row opens with 310 runs instead of 30 and still pays; the second has a 30-run
        // gap inside the third group; the third opens the second group after only 10 runs.
        Taps(gaps);
        // Nothing else here adds coins, so 0 means the code did not fire.
        Assert.Equal(paysOut ? 1000 : 0, DataManager.Coins);
    }

    [Fact]
    public void AnAcceptedReviewNeverShowsItself()
    {
        // Two returns is the count at which the third showed the prompt in
        // ReviewPromptShowsItselfAfterEnoughMathGames, so only the accepted flag keeps it hidden
        // here.
        DataManager.timesPlayedMathZoneSinceLastReviewShown = 2;
        DataManager.ReviewAccepted = true;
        Returning();
        PuzzleDone("MathGameSums", 0);
        Assert.False(Active("ReviewScreen"));
    }

    [Fact]
    public void ResetBlocksEveryLevelButTheFirstWhichIsOpenAndNotBought()
    {
        DataManager.Coins = 80;
        DataManager.LastLevelPlayed = "LevelContainer3";
        DataManager.FirstTimeQTEManivela = false;
        foreach (string level in new[] { "Level1", "Level2", "Level3" })
        {
            DataManager.SetLevelPlayableStatus(level, true);
            DataManager.SetGemStatus("Gem" + level, true);
        }
        DataManager.SetCollectibleStatus("shell", true);
        Returning(30, "Level2", "Level3");
        Click("ButtonConfig");
        Click("ButtonResetGame");
        Click("ResetYes");
        Assert.Equal((0, 0), (DataManager.Coins, DataManager.Spyglass));
        // Level1 stays open yet is no longer playable: open is not the same as bought.
        Assert.False(Blocked("Level1"));
        Assert.True(Blocked("Level2") && Blocked("Level3"));
        Assert.False(Playable("Level1") || Playable("Level2") || Playable("Level3"));
        Assert.False(DataManager.GetGemStatus("GemLevel1") || DataManager.GetGemStatus("GemLevel3"));
        // GetInt falls back to 1 for a missing key, so this passes only when the reset stored 0
        // under it.
        Assert.Equal(0, PlayerPrefs.GetInt("Collectibleshell", 1));
        Assert.Equal("LevelContainer1", DataManager.LastLevelPlayed);
        Assert.False(DataManager.TutorialWasStarted);
        Assert.True(DataManager.FirstTimeQTEManivela);
        Assert.True(GameManager.Instance.isInInitialGameFlowTutorial);
    }

    [Theory]
    // The panel moves so the island lands 420 units right of the view's origin, never past -4, and
    // not at all for less than 40 units.
    [InlineData(0f, "LevelContainer1", false, 0f)]
    [InlineData(-50f, "LevelContainer1", false, -4f)]
    [InlineData(-250f, "LevelContainer2", false, -250f)]
    [InlineData(0f, "LevelContainer3", true, -780f)]
    public void ScrollTargetAndDeadZone(float from, string island, bool smooth, float to)
    {
        Returning();
        Click("ButtonToSail");
        MenuUIManager menu = MenuUIManager.Instance;
        menu.contentPanel.anchoredPosition = new Vector2(from, 0f);
        menu.moveScrollTo((RectTransform)Find(island).transform, menu.contentPanel, smooth);
        // Only a smooth move leaves scrollInProgress set; an immediate one is done when the call
        // returns, and both are done within 60 runs.
        Assert.Equal(smooth, menu.scrollInProgress);
        Frames(60);
        Assert.False(menu.scrollInProgress);
        // The final x may sit up to scrollSpeed / 60 below the target, never above it.
        Assert.InRange(MapX, to - menu.scrollSpeed / 60f, to);
    }

    [Fact]
    public void CursorWrapsTabsAndMainButtons()
    {
        Returning();
        Left();
        Jump();
        // Main wraps from its first button to its last, the flag, which opens the language menu.
        Assert.True(Active("SettingsPanel"));
        // The language panel opens one run after the settings panel shows.
        Frames(1);
        Assert.True(Active("LanguagePanel"));
        Escape();
        // Up from the top of the settings' column goes to the tab row, which wraps both ways.
        Up();
        // Left twice from Settings passes Gems to Album; Right four times runs Gems, Settings,
        // BraraFen and wraps to the map; Left from Ship wraps to BraraFen.
        Left(2);
        Assert.True(Active("AlbumPanel"));
        Right(4);
        Assert.True(Active("MapPanel"));
        Left();
        Assert.True(Active("BraraFenPanel"));
    }

    [Fact]
    public void CursorClampsInIslandsMathAndAlbum()
    {
        Returning(20, "Level3");
        // The cursor goes down to the first island and two steps right to the third, where Jump
        // buys it from the 20 spyglasses; 200 runs let the unlock finish.
        Click("ButtonToSail");
        Down();
        Right(2);
        Jump();
        Assert.True(Playable("Level3"));
        Frames(200);
        Up();
        Right();
        Down(2);
        Right(2);
        Jump();
        Assert.Equal(new[] { "MathGameSums" }, SceneManager.loaded);

        Click("TabAlbum");
        // Down twice and Right go past page 1's last column onto page 2; each Jump on an item
        // opens its zoom and the next Jump closes it.
        Down(2);
        Right();
        Assert.True(Active("AlbumPage2"));
        Right();
        Jump();
        Assert.Equal("Botella", Text("ZoomTwoLineName"));
        Jump();
        // Back to the first page on the same row, then clamped at its first column.
        Left();
        Assert.True(Active("AlbumPage1"));
        Jump();
        Assert.Equal("Ancla", Text("ZoomTwoLineName"));
        Jump();
        Left();
        Jump();
        Assert.Equal("Concha", Text("ZoomName"));
    }

    [Fact]
    public void CursorInSettingsLanguageAndPurchase()
    {
        Returning();
        Click("ButtonConfig");
        Down();
        Right();
        Down();
        Jump();
        // Column two's bottom is the reset button.
        Assert.True(Active("ResetScreen"));
        Right(2);
        Left(2);
        // After two steps right and two left, Jump closes the reset screen without a reset.
        Jump();
        Assert.False(Active("ResetScreen"));
        Left();
        Jump();
        Down(2);
        Right();
        Jump();
        Assert.Equal("en", DataManager.Idioma);
        Frames(20);
        // Up and Right reach the full version button; inside its panel Left and Jump hit buy,
        // which leaves it open, and Right and Jump close it.
        Up();
        Right();
        Jump();
        Assert.True(Active("FullVersionPanel"));
        Left();
        Jump();
        Assert.True(Active("FullVersionPanel"));
        Right();
        Jump();
        Assert.False(Active("FullVersionPanel"));
    }

    [Fact]
    public void AgeKeypadByRowsAndColumns()
    {
        // Rows: back, delete, digits 1 to 5, digits 6 to 0, accept; the columns wrap.
        Load();
        // Left from the starting position gives 5, Down keeps the column and gives 0, and Up twice
        // reaches delete, which empties the field.
        Left();
        Jump();
        Assert.Equal("5", Text("AgeInput"));
        Down();
        Jump();
        Assert.Equal("50", Text("AgeInput"));
        Up(2);
        Jump();
        Assert.Equal("", Text("AgeInput"));
        Down();
        Right();
        Jump();
        Assert.Equal("1", Text("AgeInput"));
        // In the first run the rows wrap past the hidden back button, both ways.
        Up(2);
        Down();
        Jump();
        Assert.Equal("", Text("AgeInput"));
        Down();
        Jump();
        // Up twice from the digits wraps to accept again, and a single 1 is enough to store the
        // age and load the tutorial puzzle.
        Up(2);
        Jump();
        Assert.Equal(1, DataManager.Age);
        Assert.Equal(new[] { "MathGameTutorial" }, SceneManager.loaded);
    }
}
