// The menu scene, laid out from the game's classes as the editor would: the menu's manager with every
// field it reads, three islands, two math games, an album of two pages, two languages, the overlays,
// the pools of the return cinematics, and every button wired to its handler. The canvas is scaled by
// 0.01, so the UI is laid out in pixels and sits a few world units around the camera.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// Every object here comes from one static Build call. The helpers below each create one repeated
/// kind of element and return the component that Build wires into the manager.
/// </summary>
public static class MenuScene
{
    /// <summary>
    /// The order of steps matters in three places. The level assets are made first because the gem
    /// album reads each level's gem sprite. The map's content panel is set before any Island call
    /// because Island parents both the island and its route on ui.contentPanel. The ui local is
    /// assigned before any button is made because the click lambdas capture it.
    /// </summary>
    public static void Build()
    {
        Make("MainCamera", null, 0f, 0f).Add<Camera>().transform.localPosition = new Vector3(0f, 0f, -10f);
        Sound("menu", "GUI tab", "GUI back", "GUI advance", "GUI unlock island", "GUI draw path", "GUI get gem", "coin", "GUI get spyglass");

        // The three levels, their gems and collectibles; a level's scene has its asset's name.
        LevelSO level1 = Level("Level1", LevelSO.Sea.Sea1, "shell");
        LevelSO level2 = Level("Level2", LevelSO.Sea.Sea3, "anchor");
        LevelSO level3 = Level("Level3", LevelSO.Sea.Sea5, "map");
        ListOfAllLevelSO allLevels = Asset<ListOfAllLevelSO>("AllLevels");
        // The list order level1, level2, level3 matches the island numbers used on the map below.
        allLevels.levelsList.AddRange(new[] { level1, level2, level3 });
        Make("GameManager").Add<GameManager>().listOfAllLevel = allLevels;
        Make("TranslationManager").Add<TranslationManager>();

        // What the return cinematics fly to the HUD.
        GameObject coinTemplate = Make("CoinForDelivery");
        coinTemplate.Add<SpriteRenderer>().sprite = Art("coin");
        Pool("coinsForDelivery", coinTemplate, 20);
        GameObject spyglassTemplate = Make("SpyglassForDelivery");
        spyglassTemplate.Add<SpriteRenderer>().sprite = Art("spyglass");
        Pool("spyglassesForDelivery", spyglassTemplate, 20);

        // The gem album, made the first time the Gems tab opens; kept under an inactive holder.
        GameObject prefabs = Make("Prefabs");
        prefabs.SetActive(false);
        // The gem slots sit 200 pixels apart around the panel's centre: -200, 0 and 200. Each
        // reads the gem sprite that Level gave its level.
        GameObject gemPanelPrefab = MakeUI("PanelGemas", prefabs.transform);
        Picture("GemSlot1", gemPanelPrefab.transform, -200f, 0f, level1.gemForThisLevel.gemSprite);
        Picture("GemSlot2", gemPanelPrefab.transform, 0f, 0f, level2.gemForThisLevel.gemSprite);
        Picture("GemSlot3", gemPanelPrefab.transform, 200f, 0f, level3.gemForThisLevel.gemSprite);

        // The canvas is the manager's object, with the popup's animator: its FadeOut ends by hiding
        // the popup.
        GameObject canvas = MakeUI("MenuUIManager");
        // At this scale, a button placed at x = -400 pixels sits 4 world units left of the canvas
        // origin, and the top row at y = 420 sits 4.2 units up.
        canvas.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
        MenuUIManager ui = canvas.Add<MenuUIManager>();
        ui.menuUIAnimator = canvas.Animated(Clip("FadeIn", 0.25f), Clip("FadeOut", 0.25f, (0.25f, "animMainPopUpGone")));
        // A mid grey at half intensity on each channel; alpha takes the constructor's default of
        // 1.
        ui.colorDesactivado = new Color(0.5f, 0.5f, 0.5f);
        ui.scrollSpeed = 2000f;
        ui.PanelGemasPrefab = gemPanelPrefab;
        Transform root = canvas.transform;

        // Main screen.
        GameObject stage = MakeUI("StageButtons", root);
        ui.botonesStage = stage;
        // Each main button passes the same string that the popup's matching tab passes (see
        // tabNames), so opening from either place gives the manager the same argument.
        Button toSail = UIButton("ButtonToSail", stage.transform, -400f, -300f, () => ui.ButtonOpenPopUp("Ship"));
        ui.ToSailAnimator = toSail.gameObject.Animated();
        Button spyglassButton = UIButton("ButtonSpyglass", stage.transform, -200f, -300f, () => ui.ButtonOpenPopUp("MathZone"));
        ui.SpyGlassButtonAnimator = spyglassButton.gameObject.Animated();
        Button albumButton = UIButton("ButtonAlbum", stage.transform, 0f, -300f, () => ui.ButtonOpenPopUp("Album"));
        Button gemsButton = UIButton("ButtonGems", stage.transform, 200f, -300f, () => ui.ButtonOpenPopUp("Gems"));
        Button braraFenButton = UIButton("ButtonBraraFen", stage.transform, 400f, -300f, () => ui.ButtonOpenPopUp("BraraFen"));
        ui.buttonConfig = UIButton("ButtonConfig", root, 700f, 420f, () => ui.ButtonOpenPopUp("Settings"));
        // The flag opens the settings with the language menu over them.
        ui.selectedLangSpriteButton = UIButton("ButtonFlag", root, 560f, 420f, () => ui.ButtonOpenPopUp("Settings"));
        // UnityEvent listeners run in the order they were added, so the Settings popup is opened
        // before the language menu is opened over it.
        ui.selectedLangSpriteButton.onClick.AddListener(ui.openLanguageMenu);
        // GetComponent finds the Image that UIButton added before the Button.
        ui.selectedLangSprite = ui.selectedLangSpriteButton.GetComponent<Image>();
        // This button is left out of mainButtons and mainTabIndex.
        UIButton("ButtonGiveMoney", root, 0f, 420f, ui.PHGiveMoneyButtonPressed);
        ui.mainButtons = new[] { toSail, spyglassButton, albumButton, gemsButton, braraFenButton, ui.buttonConfig, ui.selectedLangSpriteButton };
        // ConvertAll keeps the order, so mainButtonsTransform[i] is the transform of
        // mainButtons[i].
        ui.mainButtonsTransform = Array.ConvertAll(ui.mainButtons, b => b.transform);
        // Each entry is parallel to mainButtons and gives an index into tabNames. For example,
        // braraFenButton at position 4 maps to 5 ("BraraFen"), while both the config and flag
        // buttons map to 4 ("Settings"), matching the popups they open.
        ui.mainTabIndex = new[] { 0, 1, 2, 3, 5, 4, 4 };

        // Currency.
        ui.coinHUDPosition = Picture("CoinHUD", root, -700f, 420f, Art("coin")).transform;
        ui.coinsAmountText = Label("CoinsText", root, -620f, 420f);
        ui.spyglassesHUDPosition = Picture("SpyglassesHUD", root, -450f, 420f, Art("spyglass")).transform;
        ui.spyglassesAmountText = Label("SpyglassesText", root, -370f, 420f);

        // The popup: the tab row, the close button and the six panels.
        GameObject popUp = MakeUI("PopUp", root);
        // The six panels are children of the popup, so they stay hidden with it, whatever their
        // own active state.
        popUp.SetActive(false);
        ui.popUpPanel = popUp;
        string[] tabNames = { "Ship", "MathZone", "Album", "Gems", "Settings", "BraraFen" };
        var tabs = new Button[tabNames.Length];
        for (int i = 0; i < tabNames.Length; i++)
        {
            // Copying into a loop-local variable gives each lambda its own value. A lambda that
            // captured i would see 6 after the loop ends, and tabNames[6] would throw when
            // clicked.
            string tab = tabNames[i];
            // The tabs run from x = -500 for i = 0 to 500 for i = 5, in steps of 200.
            tabs[i] = UIButton("Tab" + tab, popUp.transform, -500f + 200f * i, 380f, () => ui.ButtonOpenPopUp(tab));
            tabs[i].gameObject.Animated();
        }
        ui.tabButtons = tabs;
        // Every tab field below indexes tabs in the tabNames order: 0 Ship, 1 MathZone, 2 Album, 3
        // Gems, 4 Settings, 5 BraraFen.
        ui.levelSelectorTabImage = tabs[0].GetComponent<Image>();
        ui.mathZoneTabImage = tabs[1].GetComponent<Image>();
        ui.collectiblesTabImage = tabs[2].GetComponent<Image>();
        ui.gemCollectionTabImage = tabs[3].GetComponent<Image>();
        ui.settingsTabImage = tabs[4].GetComponent<Image>();
        ui.braraFenTabImage = tabs[5].GetComponent<Image>();
        // These look up the animator that the loop's Animated call put on each tab.
        ui.levelSelectorTabAnimator = tabs[0].GetComponent<Animator>();
        ui.mathZoneTabAnimator = tabs[1].GetComponent<Animator>();
        ui.collectiblesTabAnimator = tabs[2].GetComponent<Animator>();
        ui.gemCollectionTabAnimator = tabs[3].GetComponent<Animator>();
        ui.settingsTabAnimator = tabs[4].GetComponent<Animator>();
        ui.braraFenTabAnimator = tabs[5].GetComponent<Animator>();
        // The close button sits at x = 720, to the right of the last tab at 500.
        UIButton("ButtonClosePopUp", popUp.transform, 720f, 380f, ui.ButtonClosePopUp);

        // Map: three islands in a scroll view. The first is bought for 5 spyglasses, each bought
        // island draws its route, and a finished level clears the fog of the next.
        ui.levelSelectorPanel = MakeUI("MapPanel", popUp.transform);
        ui.scrollRect = MakeUI("MapView", ui.levelSelectorPanel.transform, -600f, 0f).Add<ScrollRect>();
        // The cast holds only if MakeUI gives the object a RectTransform; otherwise it throws
        // InvalidCastException.
        ui.contentPanel = (RectTransform)MakeUI("MapContent", ui.scrollRect.transform).transform;
        // The islands step right across the content (x 300, 700, 1200) and alternate up and down
        // (y ±150). Their prices rise 5, 10, 15.
        LevelContainer island1 = Island(ui, 1, level1, 300f, 150f, 5);
        LevelContainer island2 = Island(ui, 2, level2, 700f, -150f, 10);
        LevelContainer island3 = Island(ui, 3, level3, 1200f, 150f, 15);
        island1.islandsToUnlock = new[] { island2 };
        island2.islandsToUnlock = new[] { island3 };
        // This is an empty array rather than null, so code looping over the last island's unlocks
        // runs zero times.
        island3.islandsToUnlock = new LevelContainer[0];
        // These are the Buttons that Island added, in island order.
        ui.islandButtons = new[] { island1.GetComponent<Button>(), island2.GetComponent<Button>(), island3.GetComponent<Button>() };
        ui.level1Container = island1;
        ui.level1tutorial = level1;
        ui.FirstLevelPrice = island1.priceGO;
        // Because the effect is parented on the scroll content, it moves with the map as it
        // scrolls.
        ui.unlockIslandFX = MakeUI("UnlockIslandFX", ui.contentPanel).AddComponent<ParticleSystem>();

        // Math zone: the tutorial's math game and one more; a math game's scene has its button's name.
        ui.mathZonePanel = MakeUI("MathZonePanel", popUp.transform);
        // Unlike the map's view, this one gets no ScrollRect.
        GameObject mathView = MakeUI("MathView", ui.mathZonePanel.transform, -600f, 0f);
        ui.mathContentPanel = (RectTransform)MakeUI("MathContent", mathView.transform).transform;
        MathGameFromMenu mathTutorial = MathGame("MathGameTutorial", ui.mathContentPanel, 300f, 100f);
        MathGameFromMenu mathSums = MathGame("MathGameSums", ui.mathContentPanel, 300f, -100f);
        ui.matestutorial = mathTutorial;
        ui.tutorialMathButton = mathTutorial.GetComponent<Button>();
        // The tutorial's button comes first, followed by the sums game.
        ui.mathButtons = new[] { ui.tutorialMathButton, mathSums.GetComponent<Button>() };

        // Album: three collectibles on the first page, two on the second; the arrows turn the page.
        ui.collectiblePanel = MakeUI("AlbumPanel", popUp.transform);
        GameObject page1 = MakeUI("AlbumPage1", ui.collectiblePanel.transform);
        GameObject page2 = MakeUI("AlbumPage2", ui.collectiblePanel.transform);
        // Only page one shows at start; the arrows below switch between the pages.
        page2.SetActive(false);
        ui.collectibleButtonsPage0 = new[]
        {
            Collectible("Shell", page1.transform, -300f, 100f, "shell", "shell_type", true, new Color(1f, 0.8f, 0.6f)),
            Collectible("Anchor", page1.transform, -300f, 0f, "anchor", null, true, new Color(0.6f, 0.6f, 0.7f)),
            Collectible("Map", page1.transform, -300f, -100f, "map", null, true, new Color(0.9f, 0.8f, 0.5f)),
        };
        ui.collectibleButtonsPage1 = new[]
        {
            // Not found yet: its picture is off, so the zoom shows no image.
            Collectible("Compass", page2.transform, -300f, 100f, "compass", "compass_type", false, new Color(0.7f, 0.9f, 1f)),
            Collectible("Bottle", page2.transform, -300f, 0f, "bottle", null, true, new Color(0.6f, 1f, 0.7f)),
        };
        // Each arrow both hides one page and shows the other, so repeated presses keep the same
        // page shown. Pressing Next while page two is open leaves it open.
        ui.arrowNext = UIButton("AlbumNext", ui.collectiblePanel.transform, 600f, 0f, () => { page1.SetActive(false); page2.SetActive(true); });
        ui.arrowPrevious = UIButton("AlbumPrevious", ui.collectiblePanel.transform, -600f, 0f, () => { page2.SetActive(false); page1.SetActive(true); });

        // Gems.
        ui.gemCollectionPanel = MakeUI("GemsPanel", popUp.transform);
        ui.gemContentPanel = (RectTransform)MakeUI("GemContent", ui.gemCollectionPanel.transform).transform;
        // This starts as an empty array, not null.
        ui.gemTranfroms = new Transform[0];

        // Settings: two columns of config buttons, the cursor starting on the second one's top.
        ui.settingsPanel = MakeUI("SettingsPanel", popUp.transform);
        Transform settings = ui.settingsPanel.transform;
        Translated("SettingsTitle", settings, 0f, 250f, "settings");
        // The left column holds four buttons at x = -300 (y 150, 50, -50, -150) and the right
        // column two at x = 300 (y 150, 50). In configButtons, fullVersionButton is at index 4.
        Button ageButton = UIButton("ButtonAge", settings, -300f, 150f, ui.ButtonOpenAgeScreen);
        ui.yearOfBirthText = Label("AgeValue", settings, -150f, 150f);
        Button languageButton = UIButton("ButtonLanguage", settings, -300f, 50f, ui.openLanguageMenu);
        // This is the settings panel's own language image, separate from the flag's
        // selectedLangSprite.
        ui.settinsSelectedLangSprite = languageButton.GetComponent<Image>();
        Button soundButton = UIButton("ButtonSound", settings, -300f, -50f, ui.ButtonAudioToggle);
        ui.audioImage = soundButton.GetComponent<Image>();
        ui.audioOn = Art("soundOn");
        ui.audioOff = Art("soundOff");
        Button creditsButton = UIButton("ButtonCredits", settings, -300f, -150f, ui.ButtonOpenCredits);
        Button fullVersionButton = UIButton("ButtonFullVersion", settings, 300f, 150f, ui.ButtonOpenFullVersion);
        Button resetButton = UIButton("ButtonResetGame", settings, 300f, 50f, ui.ButtonOpenResetGameScreen);
        ui.configButtons = new[] { ageButton, languageButton, soundButton, creditsButton, fullVersionButton, resetButton };

        // The developer's other games.
        ui.braraFenPanel = MakeUI("BraraFenPanel", popUp.transform);
        Transform links = ui.braraFenPanel.transform;
        // The links sit 300 pixels apart (-450, -150, 150, 450). Only their transforms are stored.
        ui.braraFenButtons = new[]
        {
            UIButton("LinkMonster", links, -450f, 0f, () => ui.goToBraraFen("Monster")).transform,
            UIButton("LinkDino", links, -150f, 0f, () => ui.goToBraraFen("Dino")).transform,
            UIButton("LinkBuddy", links, 150f, 0f, () => ui.goToBraraFen("Buddy")).transform,
            UIButton("LinkMore", links, 450f, 0f, () => ui.goToBraraFen("More")).transform,
        };

        // The age screen: back and delete on top, the digits in two rows of five, accept below.
        GameObject ageScreen = MakeUI("AgeScreen", root);
        // The age screen is parented on the canvas root, not the popup, so showing it does not
        // depend on the popup's state.
        ageScreen.SetActive(false);
        ui.AgeScreenGO = ageScreen;
        Translated("AgeQuestion", ageScreen.transform, 0f, 350f, "age_question");
        Button ageBack = UIButton("AgeBack", ageScreen.transform, -600f, 400f, ui.ButtonOpenCloseAgeScreen);
        ui.AgeScreenBackButtonGO = ageBack.gameObject;
        ui.AgeInputField = Label("AgeInput", ageScreen.transform, 0f, 250f);
        // The 13 buttons are laid out as follows: index 0 is back, 1 is delete, 2 to 11 are the
        // digits in creation order, and 12 is accept.
        var ageButtons = new Button[13];
        ageButtons[0] = ageBack;
        ageButtons[1] = UIButton("AgeDelete", ageScreen.transform, 300f, 250f, ui.RemoveNumberFromAge);
        for (int i = 0; i < 10; i++)
        {
            // The digits wrap to 0 at the end: i = 0 gives 1, i = 8 gives 9, and i = 9 gives 0.
            // The top row reads 1 to 5 and the bottom row 6 to 9 then 0. The local copy gives each
            // lambda its own digit.
            int digit = (i + 1) % 10;
            // Here i % 5 picks the column, e.g. i = 9 gives x = -400 + 800 = 400. The first five
            // buttons go in the row at y = 100 and the rest at -50.
            ageButtons[2 + i] = UIButton("AgeDigit" + digit, ageScreen.transform, -400f + 200f * (i % 5), i < 5 ? 100f : -50f, () => ui.AddNumberToAge(digit));
        }
        ageButtons[12] = UIButton("AgeAccept", ageScreen.transform, 0f, -250f, ui.ButtonPressendAcceptYearOfBirth);
        ui.ageButtons = ageButtons;

        // Reset, review, full version and credits, each over the rest.
        ui.ResetGameGO = MakeUI("ResetScreen", root);
        ui.ResetGameGO.SetActive(false);
        Translated("ResetQuestion", ui.ResetGameGO.transform, 0f, 100f, "reset_question");
        // The order is No first, then Yes.
        ui.resetButtons = new[]
        {
            UIButton("ResetNo", ui.ResetGameGO.transform, -200f, -100f, ui.ButtonCloseResetGameScreen),
            UIButton("ResetYes", ui.ResetGameGO.transform, 200f, -100f, ui.ButtonResetGameYes),
        };

        ui.ReviewScreenGO = MakeUI("ReviewScreen", root);
        ui.ReviewScreenGO.SetActive(false);
        // FadeIn carries no event here, unlike the language menu, so its fade-in does not switch
        // the screen on. The FadeOut event at 0.25 s fires at the clip's end.
        ui.ReviewScreenGO.Animated(Clip("FadeIn", 0.25f), Clip("FadeOut", 0.25f, (0.25f, "animPanelGone")));
        // The panel is the screen itself, so the fade-out's end deactivates the very object whose
        // animator played it.
        ui.ReviewScreenGO.Add<PanelFade>().panel = ui.ReviewScreenGO;
        Translated("ReviewQuestion", ui.ReviewScreenGO.transform, 0f, 100f, "review_question");
        ui.reviewButtons = new[]
        {
            UIButton("ReviewYes", ui.ReviewScreenGO.transform, -200f, -100f, ui.ButtonYesToReview),
            UIButton("ReviewClose", ui.ReviewScreenGO.transform, 200f, -100f, ui.ButtonCloseReviewScreen),
        };

        ui.FullVersionPanel = MakeUI("FullVersionPanel", root);
        ui.FullVersionPanel.SetActive(false);
        Button restore = UIButton("PurchaseRestore", ui.FullVersionPanel.transform, 0f, -100f, ui.ButtonRestoreFullVersion);
        // Restoring a purchase is for the other store: hidden here, and the cursor skips it.
        restore.gameObject.SetActive(false);
        // The hidden restore button keeps its place at index 1, between Buy and Close.
        ui.purchaseButtons = new[]
        {
            UIButton("PurchaseBuy", ui.FullVersionPanel.transform, -300f, -100f, ui.ButtonBuyFullVersion),
            restore,
            UIButton("PurchaseClose", ui.FullVersionPanel.transform, 300f, -100f, ui.ButtonCloseFullVersion),
        };

        ui.creditsPanel = MakeUI("CreditsPanel", root);
        ui.creditsPanel.SetActive(false);
        UIButton("ButtonCloseCredits", ui.creditsPanel.transform, 0f, -300f, ui.ButtonCloseCredits);

        // The language menu: its FadeIn shows the flags and its FadeOut hides them.
        GameObject languageMenu = MakeUI("LanguageMenu", root);
        GameObject languagePanel = MakeUI("LanguagePanel", languageMenu.transform);
        // The language menu object, which carries the animator, stays active so its clips can play
        // and fire their events. Only the child panel is switched on and off.
        languagePanel.SetActive(false);
        // The show event is at time 0, the start of FadeIn; the hide event is at 0.25 s, the end
        // of FadeOut.
        ui.languageMenuAnimator = languageMenu.Animated(Clip("FadeIn", 0.25f, (0f, "animPanelShown")), Clip("FadeOut", 0.25f, (0.25f, "animPanelGone")));
        languageMenu.Add<PanelFade>().panel = languagePanel;
        Sprite flagEs = Art("flag_es"), flagEn = Art("flag_en");
        // These map each language code to the same sprite used on its flag button below.
        ui.Banderas = new[] { new MenuUIManager.Bandera { Idioma = "es", Boton = flagEs }, new MenuUIManager.Bandera { Idioma = "en", Boton = flagEn } };
        Button languageEs = UIButton("LanguageEs", languagePanel.transform, 0f, 100f, () => ui.ButtonChangeLanguage("es"));
        // This replaces the sprite UIButton set from the button's name with the flag art.
        languageEs.GetComponent<Image>().sprite = flagEs;
        Button languageEn = UIButton("LanguageEn", languagePanel.transform, 0f, -100f, () => ui.ButtonChangeLanguage("en"));
        languageEn.GetComponent<Image>().sprite = flagEn;
        // The order es, en matches Banderas.
        ui.languageButtons = new[] { languageEs, languageEn };

        // The collectible zoom.
        ui.zoomScreenGO = MakeUI("CollectibleZoom", root);
        ui.zoomScreenGO.SetActive(false);
        Transform zoom = ui.zoomScreenGO.transform;
        ui.collectiblePlacard = Picture("ZoomPlacard", zoom, 0f, -200f, Art("placard"));
        // This starts with no sprite.
        ui.collectibleImage = Picture("ZoomImage", zoom, 0f, 50f, null);
        ui.collectibleName = Label("ZoomName", zoom, 0f, -180f);
        ui.collectibleType = Label("ZoomType", zoom, 0f, -220f);
        // The two-line name sits at -200, between the single name at -180 and the type at -220,
        // centred on the placard's height.
        ui.collectibleTwoLineName = Label("ZoomTwoLineName", zoom, 0f, -200f);
        UIButton("ButtonCloseZoom", zoom, 600f, 350f, ui.buttonCloseCollectilbleZoom);

        // The menu tutorial's overlay, the flying gem, the input blocker and the cursor.
        GameObject tutorial = MakeUI("Tutorial", root);
        tutorial.SetActive(false);
        ui.tutorialAnimator = tutorial.Animated();
        GameObject gem = MakeUI("GemForCinematic", root);
        // The Image is disabled, so the gem is not drawn at start.
        gem.Add<Image>().enabled = false;
        ui.gemForCinematic = gem;
        ui.gemForCinematicFX = MakeUI("GemForCinematicFX", gem.transform).AddComponent<ParticleSystem>();
        // The emission module is a struct returned by a property, so it must be held in a local
        // before its enabled flag can be set. Setting it through the copy still changes the
        // particle system.
        ParticleSystem.EmissionModule trail = ui.gemForCinematicFX.emission;
        trail.enabled = false;
        ui.blockMenuInputGO = MakeUI("BlockMenuInput", root);
        // A UI Image is a raycast target by default, so the blocker catches pointer input while it
        // is active.
        ui.blockMenuInputGO.Add<Image>();
        ui.blockMenuInputGO.SetActive(false);
        ui.cursor = MakeUI("Cursor", root);
        ui.cursor.Add<SpriteRenderer>().sprite = Art("cursor");
        ui.cursor.SetActive(false);
    }

    /// <summary>
    /// Names follow from the level name. For example, "Level1" gives the gem asset "GemLevel1" and
    /// its sprite "gemLevel1". The collectible is looked up by the key passed in, such as "shell".
    /// </summary>
    static LevelSO Level(string name, LevelSO.Sea sea, string collectible)
    {
        LevelSO level = Asset<LevelSO>(name);
        level.sea = sea;
        level.gemForThisLevel = Asset<GemSO>("Gem" + name);
        level.gemForThisLevel.gemSprite = Art("gem" + name);
        level.collectibleForThisLevel = Asset<CollectibleSO>(collectible);
        return level;
    }

    /// <summary>An island with its price, chest, fog, name and route; pressing it is its ButtonPressed.</summary>
    static LevelContainer Island(MenuUIManager ui, int number, LevelSO level, float x, float y, int price)
    {
        GameObject go = MakeUI("LevelContainer" + number, ui.contentPanel, x, y);
        go.Add<Image>().sprite = Art("island");
        LevelContainer island = go.Add<LevelContainer>();
        // The LevelContainer is added before the Button, so its ButtonPressed method can be bound
        // as the click listener.
        go.Add<Button>().onClick.AddListener(island.ButtonPressed);
        island.level = level;
        island.price = price;
        // The label shows the price as text, e.g. "5" for the first island.
        island.priceGO = Label("PriceIsland" + number, go.transform, 0f, -60f, price.ToString()).gameObject;
        island.precioAnimator = island.priceGO.Animated();
        island.chestAnimator = Picture("ChestIsland" + number, go.transform, 40f, 0f, Art("chest")).gameObject.Animated();
        island.nieblaAnimator = Picture("FogIsland" + number, go.transform, 0f, 0f, Art("fog")).gameObject.Animated();
        island.levelName = Translated("NameIsland" + number, go.transform, 0f, -60f, "island" + number);
        // The route's dots lead from the map's left edge or from the island before, and show one by one.
        MapRoute route = MakeUI("RouteToIsland" + number, ui.contentPanel).Add<MapRoute>();
        route.steps = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            // The values of t are 0.25, 0.5 and 0.75, placing the dots on the line from (x - 400,
            // 0) to the island. For island 2 at (700, -150) they fall at (400, -37.5), (500, -75)
            // and (600, -112.5).
            float t = (i + 1) / 4f;
            route.steps[i] = Picture("RouteToIsland" + number + "Step" + (i + 1), route.transform, x - 400f * (1f - t), y * t, Art("dot")).gameObject;
            route.steps[i].SetActive(false);
        }
        island.mapRouteScript = route;
        return island;
    }

    /// <summary>
    /// The button art, like the game's object, uses the name passed in.
    /// </summary>
    static MathGameFromMenu MathGame(string name, Transform parent, float x, float y)
    {
        GameObject go = MakeUI(name, parent, x, y);
        go.Add<Image>().sprite = Art(name);
        MathGameFromMenu game = go.Add<MathGameFromMenu>();
        go.Add<Button>().onClick.AddListener(game.ButtonPressed);
        return game;
    }

    /// <summary>
    /// The CollectibleContainer and CollectibleButton share one object. When found is false, the
    /// picture renderer is disabled. When typeKey is null, collectibleType stays unset. Name,
    /// placard and type stack at y -30, -40 and -50 under the button.
    /// </summary>
    static CollectibleButton Collectible(string name, Transform page, float x, float y, string nameKey, string typeKey, bool found, Color placard)
    {
        GameObject go = MakeUI(name, page, x, y);
        CollectibleContainer container = go.Add<CollectibleContainer>();
        CollectibleButton button = go.Add<CollectibleButton>();
        go.Add<Button>().onClick.AddListener(button.ButtonPressed);
        container.collectibleSpriteRenderer = MakeUI(name + "Picture", go.transform).AddComponent<SpriteRenderer>();
        container.collectibleSpriteRenderer.sprite = Art(nameKey);
        container.collectibleSpriteRenderer.enabled = found;
        container.placardSprite = MakeUI(name + "Placard", go.transform, 0f, -40f).AddComponent<SpriteRenderer>();
        container.placardSprite.color = placard;
        container.collectibleName = Translated(name + "Name", go.transform, 0f, -30f, nameKey).GetComponent<TranslatedText>();
        if (typeKey != null)
            container.collectibleType = Translated(name + "Type", go.transform, 0f, -50f, typeKey).GetComponent<TranslatedText>();
        return button;
    }

    /// <summary>
    /// The sprite key is the button's own name, e.g. "ButtonToSail". Callers that call
    /// GetComponent&lt;Image&gt; on the result find the Image added here.
    /// </summary>
    static Button UIButton(string name, Transform parent, float x, float y, UnityAction onClick)
    {
        GameObject go = MakeUI(name, parent, x, y);
        go.Add<Image>().sprite = Art(name);
        Button button = go.Add<Button>();
        button.onClick.AddListener(onClick);
        return button;
    }

    /// <summary>
    /// The text defaults to empty; Translated relies on this and supplies only a key.
    /// </summary>
    static Text Label(string name, Transform parent, float x, float y, string text = "")
    {
        Text label = MakeUI(name, parent, x, y).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// This returns the Text rather than the TranslatedText, so Collectible calls GetComponent to
    /// reach the key holder.
    /// </summary>
    static Text Translated(string name, Transform parent, float x, float y, string key)
    {
        Text label = Label(name, parent, x, y);
        label.gameObject.Add<TranslatedText>().key = key;
        return label;
    }

    /// <summary>
    /// The sprite may be null, as it is for the zoom image.
    /// </summary>
    static Image Picture(string name, Transform parent, float x, float y, Sprite sprite)
    {
        Image image = MakeUI(name, parent, x, y).AddComponent<Image>();
        image.sprite = sprite;
        return image;
    }
}

/// <summary>
/// Stands in for the part of a fade clip that switches its panel on and off: the clips' events call
/// these at the fade-in's start and the fade-out's end.
/// </summary>
public class PanelFade : MonoBehaviour
{
    /// <summary>
    /// The panel can be the component's own object (the review screen) or a child of it (the
    /// language panel).
    /// </summary>
    public GameObject panel;

    /// <summary>
    /// Animation events find this method by its name, which matches the event names given to Clip,
    /// and Unity calls it even though it is private.
    /// </summary>
    void animPanelShown()
    {
        panel.SetActive(true);
    }

    void animPanelGone()
    {
        panel.SetActive(false);
    }
}
