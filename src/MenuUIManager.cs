/*
 * Runs the main menu: a popup with six tabbed sections, modal screens for age entry, reset,
 * review, language, credits and purchase, and coroutine cinematics shown on return from a level or
 * math puzzle. Screen-changing methods write menuZone, and Update reads it each frame to route
 * back, press and stick input to the matching button array and to move a cursor toward the
 * selected button. Long sequences keep blockMenuInputGO active while they run. They wait on
 * boolean flags such as scrollInProgress, coinCinematicInProgress and reviewScreenIsOpen, which
 * the coroutines they start clear when done. Persistent values are read from and written to
 * DataManager, and level, gem and currency states come from GameManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuUIManager : MonoBehaviour
{
    /// <summary>
    /// Instantiated once, the first time the Gems tab opens, as a child of gemCollectionPanel. The
    /// instance is kept in instanciaPanelGemas so later openings reuse it.
    /// </summary>
    public GameObject PanelGemasPrefab;
    private GameObject instanciaPanelGemas;
    public GameObject popUpPanel;
    /// <summary>
    /// deselectAllTabs applies this to every tab image. The tab being opened is then set back to
    /// white.
    /// </summary>
    public Color colorDesactivado;
    /// <summary>
    /// Hidden, together with buttonConfig and the language flag button, while the popup is open
    /// (see toogleButtonsWithOpenPopUp).
    /// </summary>
    public GameObject botonesStage;
    public Button buttonConfig;
    /// <summary>
    /// Its active state is the menu input lock. isMenuInputBlocked reads activeSelf, and
    /// toogleBlockMenuInput sets it.
    /// </summary>
    public GameObject blockMenuInputGO;

    /// <summary>
    /// Assigned in Awake and cleared in OnDestroy. Instance is null before the first Awake and
    /// after destruction. A second component overwrites it, because Awake assigns without checking.
    /// </summary>
    private static MenuUIManager s_menuUIManager = null;

    public static MenuUIManager Instance
    {
        get
        {
            return s_menuUIManager;

        }
    }

    /// <summary>
    /// Awake runs before any Start, so other components can reach Instance from their own Start.
    /// </summary>
    void Awake()
    {
        s_menuUIManager = this;
    }

    /// <summary>
    /// Shows the stored age through cambiarFechaNacimientoUI. A value of 0 shows a dash.
    /// </summary>
    public Text yearOfBirthText;
    /// <summary>
    /// The math puzzle cinematic sets this and waits until ButtonYesToReview or
    /// ButtonCloseReviewScreen clears it.
    /// </summary>
    public bool reviewScreenIsOpen = false;
    [Header("Age & Tutorial")]
    public GameObject AgeScreenGO;
    public GameObject AgeScreenBackButtonGO;
    /// <summary>
    /// Holds the digits typed on the age keypad. AddNumberToAge keeps it to at most two characters.
    /// </summary>
    public Text AgeInputField;
    /// <summary>
    /// Hidden when the menu tutorial starts.
    /// </summary>
    public GameObject FirstLevelPrice;
    public LevelContainer level1Container;
    public Button tutorialMathButton;
    /// <summary>
    /// The puzzle launched after an age is accepted during the initial game flow.
    /// </summary>
    public MathGameFromMenu matestutorial;
    /// <summary>
    /// While this level is not playable, opening any tab sets tutorialPressedGoToMathZone. A
    /// finished puzzle with 5 or more spyglasses then starts the menu tutorial.
    /// </summary>
    public LevelSO level1tutorial;

    [Header("Animators")]
    public Animator ToSailAnimator;
    public Animator SpyGlassButtonAnimator;
    public Animator menuUIAnimator;
    public Animator languageMenuAnimator;
    /// <summary>
    /// Set by the level-finish cinematic before it starts moveGemToHud, which clears it at the end
    /// of the flight.
    /// </summary>
    bool gemCinematicInProgress;

    [Header("Currency")]
    public Text coinsAmountText;
    public Text spyglassesAmountText;
    public Transform coinHUDPosition;
    public Transform spyglassesHUDPosition;
    /// <summary>
    /// The adding flags keep the spawn and sound loops running, and the count-up coroutines clear
    /// them when their timer runs out. The cinematic flags are what the finish cinematics wait on,
    /// and they are cleared at the same moment.
    /// </summary>
    private bool addingCoinsInProgress = false;
    private bool coinCinematicInProgress = false;
    private bool addingSpyglassesInProgress = false;
    private bool spyglassesCinematicInProgress = false;

    [Header("Tabs Images")]
    public Image levelSelectorTabImage;
    public Image collectiblesTabImage;
    public Image mathZoneTabImage;
    public Image gemCollectionTabImage;
    public Image settingsTabImage;
    public Image braraFenTabImage;

    [Header("Tabs Animators")]
    public Animator levelSelectorTabAnimator;
    public Animator collectiblesTabAnimator;
    public Animator mathZoneTabAnimator;
    public Animator gemCollectionTabAnimator;
    public Animator settingsTabAnimator;
    public Animator braraFenTabAnimator;

    [Header("Sections")]
    public GameObject levelSelectorPanel;
    public GameObject gemCollectionPanel;
    public GameObject collectiblePanel;
    public GameObject mathZonePanel;
    public GameObject settingsPanel;
    public GameObject braraFenPanel;
    public GameObject ResetGameGO;
    public GameObject ReviewScreenGO;
    public GameObject FullVersionPanel;
    public GameObject creditsPanel;

    //---------------------------BANDERAS-------------------------

    [Header("Banderas")]
    public Image selectedLangSprite;
    public Button selectedLangSpriteButton;
    public Image settinsSelectedLangSprite;
    /// <summary>
    /// Maps a language string to its flag sprite. cambiarBandera uses the first entry whose Idioma
    /// matches.
    /// </summary>
    public Bandera[] Banderas;

    [System.Serializable]
    public struct Bandera
    {
        public string Idioma;
        public Sprite Boton;
    }

    public ScrollRect scrollRect;
    public RectTransform contentPanel;
    public RectTransform mathContentPanel;
    public RectTransform gemContentPanel;
    /// <summary>
    /// Filled lazily by FindObjectsOfType on first use, then cached. Indices into it are not
    /// islandButtons indices; moveCursorToLevel translates between the two.
    /// </summary>
    LevelContainer[] levelContainerList;

    [Header("Gem To Tab Cinematic")]
    public GameObject gemForCinematic;
    public ParticleSystem gemForCinematicFX;
    /// <summary>
    /// Setting enabled through this module toggles emission on gemForCinematicFX.
    /// </summary>
    private ParticleSystem.EmissionModule gemForCinematicEmModule;
    /// <summary>
    /// Progress added per second during the gem flight. At 2, the flight lasts about half a second.
    /// </summary>
    public float gemFlyingSpeed = 2f;
    /// <summary>
    /// Lower bound on the gap between spawned coins or spyglasses. With coinTimeSeconds 1 and 50
    /// coins, 1/50 = 0.02 is raised to 0.07, so about 15 coins fly instead of 50.
    /// </summary>
    public float minWaitNewTrohpyInstance = 0.07f;

    [Header("Unlock Island Cinematic")]
    public ParticleSystem unlockIslandFX;

    /// <summary>
    /// Set by moveScrollTo. It is cleared at once when no movement is needed, or by
    /// moveScrollSmoothly on arrival. Coroutines poll it, and Update ignores left and right input
    /// while it is true.
    /// </summary>
    public bool scrollInProgress;
    /// <summary>
    /// Shared between moveScrollTo and moveScrollSmoothly. newPos is the anchored position the
    /// panel is heading for, and the coroutine reads it every frame.
    /// </summary>
    Vector3 contentPanelPos;
    Vector3 targetPos;
    Vector2 newPos;

    [Header("Collectible Zoom")]
    public GameObject zoomScreenGO;
    public Text collectibleName;
    public Text collectibleTwoLineName;
    public Text collectibleType;
    public Image collectibleImage;
    public Image collectiblePlacard;

    [Header("Audio")]
    public Image audioImage;
    public Sprite audioOn;
    public Sprite audioOff;

    [Header("Tutorial")]
    public Animator tutorialAnimator;
    [HideInInspector]
    public bool tutorialPressedGoToMathZone;
    [HideInInspector]
    public bool tutorialPressedGoToMathGame;

    [Header("Coin - cinematic")]
    public float coinFlyingSpeed = 16;
    /// <summary>
    /// Length of the HUD count-up. It also sets the coin spawn interval together with the coin
    /// count.
    /// </summary>
    public float coinTimeSeconds = 1;

    [Header("Spyglasses - cinematic")]
    public float spyglassesFlyingSpeed = 16;
    public float spyglassesTimeSeconds = 1;

    [Header("LevelSelector")]
    public float zoomToIslandSpeed = 6f;

    [Header("Scroll")]
    public float scrollSpeed = 25f;
    /// <summary>
    /// Only the first Ship opening with input free jumps the map to the furthest unlocked island.
    /// Later openings leave the map where it was.
    /// </summary>
    private bool firstTimeMapOpened = true;

    //---------------------Collectible Zoom---------------------------

    public void openCollectibleZoom(CollectibleContainer collectible)
    {
        // With no type text, the name goes into the two-line field and both single-line fields are
        // blanked. Otherwise name and type fill the single-line fields and the two-line field is
        // blanked.
        if (collectible.collectibleType == null)
        {
            collectibleName.text = "";
            collectibleType.text = "";
            collectibleTwoLineName.text = collectible.collectibleName.Text;
        }
        else
        {
            collectibleName.text = collectible.collectibleName.Text;
            collectibleType.text = collectible.collectibleType.Text;
            collectibleTwoLineName.text = "";
        }

        // The image is disabled when the source renderer is hidden, so a sprite left from an
        // earlier collectible is not shown.
        if (collectible.collectibleSpriteRenderer.enabled)
        {
            collectibleImage.enabled = true;
            collectibleImage.sprite = collectible.collectibleSpriteRenderer.sprite;
        }
        else
        {
            collectibleImage.enabled = false;
        }

        // The placard tint is copied so the zoom matches the card it came from.
        collectiblePlacard.color = collectible.placardSprite.color;
        zoomScreenGO.SetActive(true);
    }

    /// <summary>
    /// Returns navigation to the collectible grid. Update switches to the collectible zone when
    /// Jump opens a zoom.
    /// </summary>
    public void buttonCloseCollectilbleZoom()
    {
        menuZone = MenuZones.collection;
        zoomScreenGO.SetActive(false);
    }

    /// <summary>
    /// Restores the saved flag and age display and starts the menu music. GameManager.Instance must
    /// already exist here.
    /// </summary>
    void Start()
    {
        cambiarBandera(DataManager.Idioma);
        cambiarFechaNacimientoUI(DataManager.Age);
        AgeInputField.text = DataManager.Age.ToString();

        if (MusicManager.Instance)
        {
            MusicManager.Instance.PlayMusic("menu", 0f);
        }

        // Starts the initial flow only if it was never started and is not already running.
        // startGameFlowTutorial sets the GameManager flag, so the flow is not entered twice.
        if (!DataManager.TutorialWasStarted && !GameManager.Instance.isInInitialGameFlowTutorial)
        {
            startGameFlowTutorial();
        }
    }

    /// <summary>
    /// Matches container GameObject names against DataManager.LastLevelPlayed (for example
    /// "LevelContainer1" after a reset). It moves the cursor and jumps the map there with no
    /// animation. With no match, nothing changes.
    /// </summary>
    private void openLastPlayedLevel()
    {
        if (levelContainerList == null)
        {
            levelContainerList = FindObjectsOfType<LevelContainer>();
        }

        for (int i = 0; i < levelContainerList.Length; i++)
        {
            if (levelContainerList[i].name == DataManager.LastLevelPlayed)
            {
                moveCursorToLevel(i);
                moveScrollTo(levelContainerList[i].GetComponent<RectTransform>(), contentPanel, false);
                break;
            }
        }
    }
    /// <summary>
    /// Picks, among containers GameManager reports as not blocked, the one with the largest world
    /// x. Containers at x 100 and 250 that are free and one at x 400 that is blocked give the one
    /// at 250. At least one unblocked container is expected.
    /// </summary>
    public void openInFurthestLevel()
    {
if ( levelContainerList == null )
{
levelContainerList = FindObjectsOfType<LevelContainer>( );
}
// The very low start value lets any real position win the first comparison.
float furthestLevelX = -1E+13f;
int furthestLevelIndex = -1;
for ( int i = 0; i < levelContainerList.Length; i++ )
{
    if ( !GameManager.Instance.IsLevelBlocked( levelContainerList[i].level ) )
    {
        RectTransform currentLevelTransform = levelContainerList[i].GetComponent<RectTransform>( );
        if ( furthestLevelX < currentLevelTransform.position.x )
        {
            furthestLevelX = currentLevelTransform.position.x;
            furthestLevelIndex = i;
        }
    }
}
// The map jumps without animation, because SmoothMovement is false.
moveCursorToLevel( furthestLevelIndex );
moveScrollTo( levelContainerList[furthestLevelIndex].GetComponent<RectTransform>( ), contentPanel, false );
    }

    /// <summary>
    /// The cached level list and islandButtons are separate arrays, so the island is found by
    /// comparing its LevelContainer component. Null slots are skipped, and with no match the
    /// selection is unchanged.
    /// </summary>
    void moveCursorToLevel(int levelIndex)
    {
        for (int i = 0; i < islandButtons.Length; i++)
        {
            if ((islandButtons[i] != null) && (islandButtons[i].GetComponent<LevelContainer>() == levelContainerList[levelIndex]))

            {
                selectedIsland = i;
                cursorFollows = islandButtons[selectedIsland].transform;
                break;
            }
        }
    }
    /// <summary>
    /// Opens the popup on the named tab. It sets selectedTab to that tab's index in tabButtons:
    /// Ship 0, MathZone 1, Album 2, Gems 3, Settings 4, BraraFen 5. Unknown names only log.
    /// </summary>
    public void ButtonOpenPopUp(string tab)
    {
        // During the menu tutorial the zone stays tutorialmath, so tutorial navigation keeps
        // working. Otherwise navigation moves to the tab row, with the cursor at scale 3 inside
        // the popup (5 on the main screen).
        if (menuZone != MenuZones.tutorialmath)
        {
            menuZone = MenuZones.tabs;
            cursor.transform.localScale = new Vector3(3, 3, 1);
        }
        // This flag is what releases the first wait in startMenuTutorial.
        if (!GameManager.Instance.IsLevelPlayable(level1tutorial))
        {
            tutorialPressedGoToMathZone = true;
        }

        // Clears every section and greys every tab before the requested one is shown.
        // closeAllPanels re-enables the stage buttons, so they are disabled again only afterwards.
        closeAllPanels();
        deselectAllTabs();
        MusicManager.PlayEffect("GUI tab");
        // The fade runs only when the popup was hidden, so switching between tabs does not replay
        // it.
        if (!popUpPanel.activeSelf)
        {
            popUpPanel.SetActive(true);
            menuUIAnimator.Play("FadeIn", -1, 0);
        }

        toogleButtonsWithOpenPopUp(false);

        if (tab == "Ship")
        {
            selectedTab = 0;
            ToSailAnimator.Play("Pressed", -1, 0);
            levelSelectorPanel.SetActive(true);

            levelSelectorTabImage.color = Color.white;
            levelSelectorTabAnimator.Play("Pressed", -1, 0);

            // A blocked menu means a cinematic is opening the map, so it shows the last played
            // level. Otherwise the map goes to the furthest level once, on the first open.
            if( isMenuInputBlocked() )
            {
                openLastPlayedLevel();
            }
            else if ( firstTimeMapOpened )
            {
                openInFurthestLevel( );
            }

            firstTimeMapOpened = false;
        }
        else if (tab == "Gems")
        {
            selectedTab = 3;
            // The gem panel is created once and kept, not instantiated on every open.
            if (instanciaPanelGemas == null)
            {
                instanciaPanelGemas = Instantiate(PanelGemasPrefab, gemCollectionPanel.transform);
            }


            AnalyticsManager.SendGemSection();
            gemCollectionPanel.SetActive(true);

            gemCollectionTabImage.color = Color.white;
            gemCollectionTabAnimator.Play("Pressed", -1, 0);
            // Each opening of the Gems tab is timed by checkSecretTapSequence.
            checkSecretTapSequence();
        }
        else if (tab == "Album")
        {
            selectedTab = 2;
            AnalyticsManager.SendCollectibleSection();
            collectiblePanel.SetActive(true);


            collectiblesTabImage.color = Color.white;
            collectiblesTabAnimator.Play("Pressed", -1, 0);
        }
        else if (tab == "MathZone")
        {
            selectedTab = 1;
            SpyGlassButtonAnimator.Play("Pressed", -1, 0);
            mathZonePanel.SetActive(true);

            mathZoneTabImage.color = Color.white;
            mathZoneTabAnimator.Play("Pressed", -1, 0);
        }
        else if (tab == "BraraFen")
        {
            selectedTab = 5;
            braraFenPanel.SetActive(true);

            braraFenTabImage.color = Color.white;
            braraFenTabAnimator.Play("Pressed", -1, 0);
        }
        else if (tab == "Settings")
        {
            selectedTab = 4;
            // Settings navigation starts on config button 4.
            selectedConfig = 4;
            
            settingsPanel.SetActive(true);

            settingsTabImage.color = Color.white;
            settingsTabAnimator.Play("Pressed", -1, 0);
        }
        else
        {
            // By this point the panels are closed, the tabs are greyed and the popup is shown,
            // while selectedTab keeps its old value.
            Debug.Log("No se encunetra un panel con el nombre " + tab);
        }
    }

    /// <summary>
    /// Timing state for checkSecretTapSequence: time of the previous Gems opening, the gap since
    /// it, taps needed in the current stage, and taps counted so far.
    /// </summary>
    float tiempoControl = 0.0f;
    float deltaTiempo = 0.0f;
    int tapsRequeridos = 1;
    int cont = 0;

    /// <summary>
    /// Each call is one opening of the Gems tab. A gap over 5 s starts the stage needing 2 taps.
    /// The first tap of a stage needs a gap over 0.4 s and later taps need under 0.4 s; an off-beat
    /// tap falls back to the 1-tap stage. Stages advance 1, 2, 3, 5, 8.
    /// </summary>
    void checkSecretTapSequence()
    {
        // Example: opening at 10.0 s and again at 10.3 s gives a gap of 0.3 s.
        deltaTiempo = Time.timeSinceLevelLoad - tiempoControl;
        tiempoControl = Time.timeSinceLevelLoad;
        // The first call after a scene load measures from 0, so it usually lands here.
        if (deltaTiempo > 5.0f)
        {
            cont = 0;
            tapsRequeridos = 2;
            return;
        }
        else if (cont == 0)
        {
            // Opens a stage: a slow tap counts as 1. With tapsRequeridos 1 this already completes
            // the stage.
            if (deltaTiempo > 0.4f)
            {
                cont++;
            }
            else
            {
                cont = 0; tapsRequeridos = 1;
                return;
            }
        }
        else
        {
            // Inside a stage, every following tap must come within 0.4 s of the previous one.
            if (deltaTiempo < 0.4f)
            {
                cont++;
            }
            else
            {
                cont = 0; tapsRequeridos = 1;
                return;
            }
        }

        // Example: stage 3 needs one slow tap and then two quick ones, reaching cont 3. The stage
        // then moves to 5 and cont starts again from 0.
        if (cont == tapsRequeridos)
        {
            cont = 0;
            if (tapsRequeridos == 1) tapsRequeridos = 2;
            else if (tapsRequeridos == 2) tapsRequeridos = 3;
            else if (tapsRequeridos == 3) tapsRequeridos = 5;
            else if (tapsRequeridos == 5) tapsRequeridos = 8;
            else if (tapsRequeridos == 8)
            {
                // Completing the 8-tap stage adds 1000 coins and 1000 spyglasses, clears the
                // blocked status of every level and closes the popup. The sequence starts over
                // from the 1-tap stage.
                cont = 0;
                tapsRequeridos = 1;
                DataManager.Coins += 1000;
                DataManager.Spyglass += 1000;
                ListOfAllLevelSO game = GameManager.Instance.listOfAllLevel;
                foreach (LevelSO level in game.levelsList)
                {
                    DataManager.SetLevelBlockedStatus(level.name, false);
                }
                ButtonClosePopUp();

            }
        }
    }
    /// <summary>
    /// Only starts the fade-out. Closing the panels and hiding the popup happen in
    /// animMainPopUpGone.
    /// </summary>
    public void ButtonClosePopUp()
    {
        menuZone = MenuZones.main;
        cursor.transform.localScale = new Vector3(5, 5, 1);
        menuUIAnimator.Play("FadeOut", -1, 0);
        MusicManager.PlayEffect("GUI back");
    }
    /// <summary>
    /// Hides every section, re-enables the stage buttons and deactivates the popup.
    /// </summary>
    public void animMainPopUpGone()
    {
        closeAllPanels();
        popUpPanel.SetActive(false);
    }

    /// <summary>
    /// Credits are reached from settings, so closing them returns navigation to the config zone.
    /// </summary>
    public void ButtonOpenCredits()
    {
        menuZone = MenuZones.credits;
        MusicManager.PlayEffect("GUI advance");
        creditsPanel.SetActive(true);
    }
    public void ButtonCloseCredits()
    {
        menuZone = MenuZones.config;
        MusicManager.PlayEffect("GUI back");
        creditsPanel.SetActive(false);
    }

    //---------------------FULL VERSION------------------

    public void ButtonOpenFullVersion()
    {
        // Purchase navigation starts on button 2.
        selectedPurchase = 2;
        menuZone = MenuZones.purchase;
        MusicManager.PlayEffect("GUI advance");
        FullVersionPanel.SetActive(true);
    }

    public void ButtonCloseFullVersion()
    {
        // Returns to the tab row, where the full version panel is opened from.
        menuZone = MenuZones.tabs;
        MusicManager.PlayEffect("GUI back");
        FullVersionPanel.SetActive(false);
    }

    public void ButtonBuyFullVersion()
    {

    }

    public void ButtonRestoreFullVersion()
    {

    }

    //-------------------------REVIEW------------------------

    public void ButtonOpenReviewScreen()
    {
        // Review navigation starts on button 1.
        menuZone = MenuZones.review;
        selectedReview = 1;
        MusicManager.PlayEffect("GUI advance");
        ReviewScreenGO.SetActive(true);
        ReviewScreenGO.GetComponent<Animator>().Play("FadeIn", -1, 0);
    }

    /// <summary>
    /// Hides the screen at once, while ButtonCloseReviewScreen only plays a fade-out. Clearing
    /// reviewScreenIsOpen lets a waiting puzzle cinematic continue.
    /// </summary>
    public void ButtonYesToReview()
    {
        
        menuZone = MenuZones.tabs;
        reviewScreenIsOpen = false;
        MusicManager.PlayEffect("GUI advance");
        ReviewScreenGO.SetActive(false);

        // Once this is set, checkSelfShowingReview never opens the screen again.
        DataManager.ReviewAccepted = true;
        Application.OpenURL("market://details?id=com.BraraFen.MathLandFull");
    }

    /// <summary>
    /// Plays the fade-out and clears reviewScreenIsOpen, which releases a puzzle cinematic parked
    /// on the prompt.
    /// </summary>
    public void ButtonCloseReviewScreen()
    {
        menuZone = MenuZones.tabs;
        reviewScreenIsOpen = false;
        MusicManager.PlayEffect("GUI back");
        ReviewScreenGO.GetComponent<Animator>().Play("FadeOut", -1, 0);
    }

    //-------------------------BIRTH DATE------------------------

    public void ButtonOpenAgeScreen()
    {
        // Keypad navigation restarts at button 0. During the initial flow the field starts empty
        // and the back button is hidden. Update also ignores back input in this zone then, so an
        // age has to be accepted.
        menuZone = MenuZones.age;
        selectedAgeButton = 0;
        MusicManager.PlayEffect("GUI advance");
        AgeScreenGO.SetActive(true);

        if (GameManager.Instance.isInInitialGameFlowTutorial)
        {
            AgeInputField.text = "";
        }
        else
        {
            AgeInputField.text = DataManager.Age.ToString();
        }

        if (GameManager.Instance.isInInitialGameFlowTutorial)
        {
            AgeScreenBackButtonGO.SetActive(false);
        }
        else
        {
            AgeScreenBackButtonGO.SetActive(true);
        }
    }

    /// <summary>
    /// Rejects an empty entry, a non-number or 0 and leaves the screen open. A valid age is saved,
    /// shown in settings and the screen closes.
    /// </summary>
    public void ButtonPressendAcceptYearOfBirth()
    {

        int edad = 0;

        if (!int.TryParse(AgeInputField.text, out edad) || edad == 0)
        {
            return;
        }

        menuZone = MenuZones.config;

        MusicManager.PlayEffect("GUI advance");

        DataManager.Age = edad;

        cambiarFechaNacimientoUI(DataManager.Age);

        AgeScreenGO.SetActive(false);

        // TutorialWasStarted is saved before the tutorial puzzle is launched, so Start won't
        // restart the flow when the menu comes back. Input stays blocked for the finish cinematic.
        if (GameManager.Instance.isInInitialGameFlowTutorial)
        {
            DataManager.TutorialWasStarted = true;
            toogleBlockMenuInput(true);
            GameManager.Instance.GoToMathPuzzle(matestutorial);
        }
    }

    /// <summary>
    /// Appends one digit while the entry has 0 or 1 characters, so at most two digits are kept. ""
    /// plus 7 gives "7", plus 3 gives "73", and further digits are ignored. An entry that parses to
    /// 0 or less, such as "0", is cleared.
    /// </summary>
    public void AddNumberToAge(int numberToAdd)
    {
        if(numberToAdd < 0 || numberToAdd > 9 || AgeInputField.text.Length > 1 )
        {
            return;
        }

        AgeInputField.text +=  numberToAdd.ToString();

        int result = 0;

        if( !int.TryParse(AgeInputField.text, out result) || result <= 0 )
        {
            AgeInputField.text = "";
        }
    }

    /// <summary>
    /// Clears the whole entry. With at most two digits, retyping starts from empty.
    /// </summary>
    public void RemoveNumberFromAge()
    {
        if(AgeInputField.text.Length <= 0)
        {
            return;
        }

        AgeInputField.text = "";
        
    }

    /// <summary>
    /// Closes the age screen without saving and returns to the config zone.
    /// </summary>
    public void ButtonOpenCloseAgeScreen()
    {
        menuZone = MenuZones.config;
        MusicManager.PlayEffect("GUI back");
        AgeScreenGO.SetActive(false);
    }

    //---------------------RESET GAME----------------------

    public void ButtonOpenResetGameScreen()
    {
        
        // Reset navigation starts on button 0.
        menuZone = MenuZones.reset;
        selectedReset = 0;
        MusicManager.PlayEffect("GUI advance");
        ResetGameGO.SetActive(true);
    }

    public void ButtonCloseResetGameScreen()
    {
        menuZone = MenuZones.config;
        MusicManager.PlayEffect("GUI back");
        ResetGameGO.SetActive(false);
    }

    /// <summary>
    /// Wipes progress. Currencies go to 0 and the HUD is refreshed. Every level is marked blocked
    /// and not playable, and every level's gem and collectible are cleared. The first level is then
    /// opened again, the popup closes and the initial flow restarts at the age screen.
    /// </summary>
    public void ButtonResetGameYes()
    {
        MusicManager.PlayEffect("GUI advance");

        DataManager.Coins = 0;
        DataManager.Spyglass = 0;
        updateCoinText();
        updateSpyglassText();

        // Uses the level list from GameManager, so every level in it is reset, including ones not
        // shown on this map.
        ListOfAllLevelSO game = GameManager.Instance.listOfAllLevel;
        foreach (LevelSO level in game.levelsList)
        {
            DataManager.SetLevelBlockedStatus(level.name, true);
        }
        foreach (LevelSO level in game.levelsList)
        {
            DataManager.SetLevelPlayableStatus(level.name, false);
        }
        foreach (LevelSO level in game.levelsList)
        {
            DataManager.SetGemStatus(level.gemForThisLevel.name, false);
        }
        foreach (LevelSO level in game.levelsList)
        {
            DataManager.SetCollectibleStatus(level.collectibleForThisLevel.name, false);
        }

        // Runs after the loops, which had also blocked the first level. It ends up unblocked but
        // not yet playable.
        DataManager.SetLevelPlayableStatus(level1Container.level.name, false);
        DataManager.SetLevelBlockedStatus(level1Container.level.name, false);
        // Lets openLastPlayedLevel find the first container by name.
        DataManager.LastLevelPlayed = "LevelContainer1";

        ResetGameGO.SetActive(false);

        // ButtonClosePopUp sets the zone to main. startGameFlowTutorial then opens the age screen,
        // so the final zone is age.
        ButtonClosePopUp();

        DataManager.TutorialWasStarted = false;

        DataManager.FirstTimeQTEManivela = true;

        startGameFlowTutorial();


    }
    //---------------------------------------------------------------------
    void toogleButtonsWithOpenPopUp(bool status)
    {
        // Disabled while a popup is open and re-enabled by closeAllPanels.
        botonesStage.SetActive(status);
        buttonConfig.interactable = status;
        selectedLangSpriteButton.interactable = status;
    }

    void closeAllPanels()
    {
        // Re-enables the stage buttons first. ButtonOpenPopUp disables them again after calling
        // this.
        toogleButtonsWithOpenPopUp(true);
        levelSelectorPanel.SetActive(false);
        gemCollectionPanel.SetActive(false);
        collectiblePanel.SetActive(false);
        mathZonePanel.SetActive(false);
        braraFenPanel.SetActive(false);
        settingsPanel.SetActive(false);
    }

    /// <summary>
    /// Greys every tab image. The caller then whitens the one being opened.
    /// </summary>
    void deselectAllTabs()
    {
        levelSelectorTabImage.color = colorDesactivado;
        gemCollectionTabImage.color = colorDesactivado;
        collectiblesTabImage.color = colorDesactivado;
        mathZoneTabImage.color = colorDesactivado;
        braraFenTabImage.color = colorDesactivado;
        settingsTabImage.color = colorDesactivado;
    }

    //---------------------------Currency-------------------------

    void OnEnable()
    {
        // OnEnable runs before Start, so the HUD counts and audio sprite are right on the first
        // frame and again whenever the menu is re-enabled.
        updateCoinText();
        updateSpyglassText();
        if (MusicManager.Instance)
        {
            SetAudioOnOffSprite(MusicManager.Instance.Music);
        }
    }

    /// <summary>
    /// Reads the total from GameManager. After a count-up this replaces the rounded value shown
    /// during the animation.
    /// </summary>
    public void updateCoinText()
    {
        coinsAmountText.text = "" + GameManager.Instance.getCurrentCoins();
    }

    /// <summary>
    /// Truncates the animated value: 12.7 shows "12".
    /// </summary>
    public void showCoinText(float number)
    {
        coinsAmountText.text = "" + (int)number;
    }

    public void updateSpyglassText()
    {
        spyglassesAmountText.text = "" + GameManager.Instance.getCurrentSpyglass();
    }

    public void showSpyglassText(float number)
    {
        spyglassesAmountText.text = "" + (int)number;
    }

    // ------------------------------------------------------------

    public void openLanguageMenu()
    {
        // Moves navigation into the language grid and fades the menu in.
        menuZone = MenuZones.language;
        MusicManager.PlayEffect("GUI advance");
        languageMenuAnimator.Play("FadeIn", -1, 0);
    }

    /// <summary>
    /// Returns navigation to the config zone.
    /// </summary>
    public void closeLanguageMenu()
    {
        menuZone = MenuZones.config;
        MusicManager.PlayEffect("GUI back");
        languageMenuAnimator.Play("FadeOut", -1, 0);
    }

    /// <summary>
    /// Applies the translation, saves the choice and updates both flag images before closing the
    /// language menu.
    /// </summary>
    public void ButtonChangeLanguage(string lang)
    {
        MusicManager.PlayEffect("GUI advance");
        TranslationManager.Instance.CambiarIdioma(lang);
        DataManager.Idioma = lang;
        cambiarBandera(lang);
        closeLanguageMenu();
    }

    //--------------------------Birthdate------------------------------

    void cambiarFechaNacimientoUI(int edad)
    {
        // 0 means no age is set and shows a dash.
        if (edad == 0)
        {
            yearOfBirthText.text = "-";
        }
        else
        {
            yearOfBirthText.text = "" + edad;
        }
    }

    //--------------------------Banderas------------------------------

    void cambiarBandera(string idioma)
    {
        // With no matching entry, both flag images keep their sprites.
        foreach (Bandera B in Banderas)
        {
            if (B.Idioma == idioma)
            {
                selectedLangSprite.sprite = B.Boton;
                settinsSelectedLangSprite.sprite = B.Boton;
                break;
            }
        }
    }
   
    /// <summary>
    /// Starts the camera move toward an island. GoToLevel is called at its start.
    /// </summary>
    public void zoomCameraToIsland(LevelContainer levelContainer)
    {
        StartCoroutine(zoomToIslandCorutine(levelContainer));
    }

    private IEnumerator zoomToIslandCorutine(LevelContainer levelContainer)
    {
        Transform cameraTransform = Camera.main.transform;

        Vector3 target = levelContainer.GetComponent<RectTransform>().position;

        // Input is blocked before the level is requested. This coroutine does not unblock it.
        toogleBlockMenuInput(true);

        // GoToLevel is called before the camera starts moving, not after it arrives.
        GameManager.Instance.GoToLevel(levelContainer);

        // Moves in 3D toward the container's world position until within 0.5 units, at
        // zoomToIslandSpeed units per second.
        while (Vector3.Distance(cameraTransform.position, target) > 0.5f)
        {
            cameraTransform.position = Vector3.MoveTowards(cameraTransform.position, target, zoomToIslandSpeed * Time.deltaTime);
            yield return null;
        }
    }

    /// <summary>
    /// Marks the initial flow as running, shows no age and opens the age screen.
    /// ButtonOpenAgeScreen reads the flag to blank the field and hide the back button.
    /// </summary>
    private void startGameFlowTutorial()
    {
        Debug.Log("start game tutorial");
        GameManager.Instance.isInInitialGameFlowTutorial = true;
        cambiarFechaNacimientoUI(0);
        ButtonOpenAgeScreen();

    }
    //--------------------------Audio------------------------------

    public void ButtonAudioToggle()
    {
        // Without a MusicManager, neither the setting nor the sprite changes.
        if (MusicManager.Instance)
        {
            bool newState = !MusicManager.Instance.Music;
            MusicManager.Instance.Music = newState;
            SetAudioOnOffSprite(newState);
        }
    }

    /// <summary>
    /// Shows the on or the off sprite to match the music state.
    /// </summary>
    void SetAudioOnOffSprite(bool newState)
    {
        if (newState)
        {
            audioImage.sprite = audioOn;
        }
        else
        {
            audioImage.sprite = audioOff;
        }
    }

    /// <summary>
    /// Logs the press, then opens one of three store pages chosen by the string. Any other string
    /// opens a developer listing.
    /// </summary>
    public void goToBraraFen(string game)
    {
        MusicManager.PlayEffect("GUI advance");
        AnalyticsManager.SendLinkPressed(game);

        if (game == "Monster")
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.garsalix.monsternumbers");
        }
        else if (game == "Dino")
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.BraraFen.DinoTim");
        }
        else if (game == "Buddy")
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.BraraFen.BuddySchool");
        }
        else
        {
            Application.OpenURL("https://play.google.com/store/apps/developer?id=BraraFen.+The+best+educational+apps+for+kids");
        }
    }

    /// <summary>
    /// Adds 50 spyglasses through GameManager.
    /// </summary>
    public void PHGiveMoneyButtonPressed()
    {
        GameManager.Instance.addSpyglass(50);
    }

    #region Cinematics


    /// <summary>
    /// Blocks input for the whole unlock sequence. The coroutine unblocks it before the route
    /// starts drawing.
    /// </summary>
    public void showIslandBoughtAnimation(LevelContainer levelContainer)
    {
        MusicManager.PlayEffect("GUI unlock island");
        toogleBlockMenuInput(true);
        StartCoroutine(removePriceAndStartRoute(levelContainer));
    }

    /// <summary>
    /// Scrolls to the bought island, plays the price animation with a particle burst and draws the
    /// route or routes. It then shows the closed chest, the refreshed UI and the island name.
    /// </summary>
    IEnumerator removePriceAndStartRoute(LevelContainer levelContainer)
    {
        // Later steps are placed on the island, so the coroutine waits for the smooth scroll to
        // end.
        moveScrollTo(levelContainer.GetComponent<RectTransform>(), contentPanel, true);
        while (scrollInProgress)
        {
            yield return null;
        }

        // Parents the burst under the price and zeroes its local position, so it plays on the
        // price.
        unlockIslandFX.transform.parent = levelContainer.priceGO.transform;
        unlockIslandFX.transform.localPosition = Vector3.zero;

        // The waits of 1.4 s and 0.5 s set the timing between the price animation, the burst and
        // the route.
        levelContainer.precioAnimator.Play("Buy", -1, 0);
        yield return new WaitForSeconds(1.4f);

        unlockIslandFX.Play();
        yield return new WaitForSeconds(0.5f);

        MusicManager.PlayEffect("GUI draw path");
        // Input is released before the route animation, so the menu can be used while it draws.
        toogleBlockMenuInput(false);

        // An island with an alternate route starts each route whose previous island's gem is
        // unlocked. If neither gem is unlocked, the normal route is started.
        if (levelContainer.mapRouteScriptAlternate != null)
        {
            bool aRouteHasStarted = false;
            if (GameManager.Instance.IsGemUnlocked(levelContainer.previousIslandNormal.level.gemForThisLevel))
            {
                levelContainer.mapRouteScript.StartAnimation();
                aRouteHasStarted = true;
            }

            if (GameManager.Instance.IsGemUnlocked(levelContainer.previousIslandAlternate.level.gemForThisLevel))
            {
                levelContainer.mapRouteScriptAlternate.StartAnimation();
                aRouteHasStarted = true;
            }

            if (!aRouteHasStarted)
            {
                levelContainer.mapRouteScript.StartAnimation();
            }


            // The loop ends as soon as either route reports it has finished.
            while (!levelContainer.mapRouteScript.routeAnimationEnd() && !levelContainer.mapRouteScriptAlternate.routeAnimationEnd())
            {
                yield return null;
            }
        }
        else
        {
            levelContainer.mapRouteScript.StartAnimation();
            while (!levelContainer.mapRouteScript.routeAnimationEnd())
            {
                yield return null;
            }
        }

        // Shows the closed chest and refreshes the island, which now has its price removed.
        levelContainer.chestAnimator.Play("cofreCerrado", -1, 0);
        levelContainer.updateLevelUI();
        levelContainer.levelName.gameObject.SetActive(true);

    }

    /// <summary>
    /// Called with the level container's GameObject name and the coins won. Input is blocked before
    /// the coroutine starts.
    /// </summary>
    public void finishedLevelMenuCinematic(string levelContainerName, int coinGatheredInLevel)
    {
        toogleBlockMenuInput(true);
        StartCoroutine(StartFinishedLevelMenuCinematic(levelContainerName, coinGatheredInLevel));
    }

    /// <summary>
    /// Same entry point for a finished math puzzle, with its GameObject name and the spyglasses
    /// won.
    /// </summary>
    public void finishedPuzzleMenuCinematic(string mathPuzzleGame, int spyglassGatheredInPuzzle)
    {
        toogleBlockMenuInput(true);
        StartCoroutine(StartFinishedPuzzleMenuCinematic(mathPuzzleGame, spyglassGatheredInPuzzle));
    }

    /// <summary>
    /// Order: open the map on the level, fly the coins, fly the gem, then reveal each island that
    /// is still blocked. Each step waits on its flag.
    /// </summary>
    IEnumerator StartFinishedLevelMenuCinematic(string levelContainerName, int coins)
    {
        // Hidden because Jump and back input are not handled while the menu is blocked.
        cursor.SetActive(false);
        // Input is already blocked, so ButtonOpenPopUp opens the map on the last played level.
        ButtonOpenPopUp("Ship");
        LevelContainer levelContainer = GameObject.Find(levelContainerName).GetComponent<LevelContainer>();

        // The chest is reset to closed so moveGemToHud can play its opening animation.
        if (GameManager.Instance.showGiveGemCinematic)
        {
            levelContainer.chestAnimator.Play("cofreCerrado");
        }
        // This 1 s wait gives the popup time to appear before the scroll starts.
        yield return new WaitForSeconds(1f);

        moveScrollTo(levelContainer.GetComponent<RectTransform>(), contentPanel, true);
        while (scrollInProgress)
        {
            yield return null;
        }

        //animate addingCoins

        if (coins != 0)
        {
            // The flag is set here because startCoinCinematic doesn't set it.
            // addCoinsProgressively clears it.
            coinCinematicInProgress = true;
            startCoinCinematic(levelContainer.gameObject, coins);
            while (coinCinematicInProgress)
            {
                yield return null;
            }
        }

        //animate gem to gemTab
        if (GameManager.Instance.showGiveGemCinematic)
        {
            // The flag is cleared before the flight, so the gem flies only once for this finish.
            GameManager.Instance.showGiveGemCinematic = false;
            gemCinematicInProgress = true;
            startGemCinematic(levelContainer);
            while (gemCinematicInProgress)
            {
                yield return null;
            }
        }

        

        //remove fog to unlocked island
        foreach (LevelContainer island in levelContainer.islandsToUnlock)
        {
            // Islands that are already unlocked are skipped with no wait. Each locked one gets 1
            // s, a scroll, the fog animation and the unlock, then 1.5 s before its UI refresh.
            if (GameManager.Instance.IsLevelBlocked(island.level))
            {
                yield return new WaitForSeconds(1f);
                moveScrollTo(island.GetComponent<RectTransform>(), contentPanel, true);
                while (scrollInProgress)
                {
                    yield return null;
                }

                island.nieblaAnimator.Play("Disipar", -1, 0);
                GameManager.Instance.UnlockLevel(island.level);
                yield return new WaitForSeconds(1.5f);
                island.updateLevelUI();
            }
        }

        // Runs after every step above, so input stays blocked for the whole sequence.
        toogleBlockMenuInput(false);
    }

    /// <summary>
    /// Opens the math zone, scrolls to the puzzle, may park on the review prompt, flies the
    /// spyglasses, then starts the menu tutorial or releases input.
    /// </summary>
    IEnumerator StartFinishedPuzzleMenuCinematic(string mathPuzzleName, int spyglasses)
    {
        cursor.SetActive(false);
        // Opening the math zone here also sets tutorialPressedGoToMathZone while level1tutorial is
        // not playable. startMenuTutorial clears it again.
        ButtonOpenPopUp("MathZone");
        MathGameFromMenu mathGame = GameObject.Find(mathPuzzleName).GetComponent<MathGameFromMenu>();

        yield return new WaitForSeconds(1f);

        moveScrollTo(mathGame.GetComponent<RectTransform>(), mathContentPanel, true);
        while (scrollInProgress)
        {
            yield return null;
        }

        // Counted before the check, so this puzzle counts toward the review threshold.
        DataManager.timesPlayedMathZoneSinceLastReviewShown++;
        if (checkSelfShowingReview())
        {
            // The review buttons clear this flag. Until then the cinematic stays parked here, with
            // the menu's input free so that keys and gamepad can answer the prompt too.
            reviewScreenIsOpen = true;
            toogleBlockMenuInput(false);
            while (reviewScreenIsOpen)
            {
                yield return null;
            }
            toogleBlockMenuInput(true);
        }


        //animate addingSpyglasses
        if (spyglasses != 0)
        {
            spyglassesCinematicInProgress = true;
            startSpyglassCinematic(mathGame.gameObject, spyglasses);
            while (spyglassesCinematicInProgress)
            {
                yield return null;
            }
        }

 
        // Both sides are always evaluated. The menu tutorial starts when the first level is not
        // playable yet and at least 5 spyglasses are saved. startMenuTutorial keeps input blocked.
        if (!GameManager.Instance.IsLevelPlayable(level1tutorial) & DataManager.Spyglass >= 5)
        {
            StartCoroutine(startMenuTutorial());
        }
        else
        {
            toogleBlockMenuInput(false);
        }
    }

    /// <summary>
    /// Public, and it opens the review screen itself when it returns true.
    /// </summary>
    public bool checkSelfShowingReview()
    {
        // Never prompts again once the review was accepted.
        if (DataManager.ReviewAccepted)
        {
            return false;
        }

        int reviewCondition;
        // The first prompt uses its own threshold, and later prompts use the regular one.
        if (DataManager.hasSeenFirstSelfShowingReview)
        {
            reviewCondition = DataManager.amountOfMathZoneBeforeReview;
        }
        else
        {
            reviewCondition = DataManager.amountOfMathZoneBeforeFirstReview;
        }

        // Example: with a first threshold of 3, the third counted puzzle opens the prompt. The
        // counter goes back to 0, so the next prompt comes after amountOfMathZoneBeforeReview
        // more.
        if (DataManager.timesPlayedMathZoneSinceLastReviewShown >= reviewCondition)
        {
            DataManager.timesPlayedMathZoneSinceLastReviewShown = 0;
            if (!DataManager.hasSeenFirstSelfShowingReview)
            {
                DataManager.hasSeenFirstSelfShowingReview = true;
            }
            ButtonOpenReviewScreen();
            return true;
        }


        return false;
    }

    /// <summary>
    /// Runs with the menu blocked for touch while Update still handles tutorialmath navigation. The
    /// first wait ends when the math zone tab is opened, the second when
    /// tutorialPressedGoToMathGame is set.
    /// </summary>
    IEnumerator startMenuTutorial()
    {

        // Input stays blocked during the tutorial. Update lets the tutorialmath zone through
        // anyway.
        toogleBlockMenuInput(true);
        tutorialPressedGoToMathZone = false;
        Debug.Log("tutorialPressedGoToMathZone"+  tutorialPressedGoToMathZone );
        tutorialPressedGoToMathGame = false;
        tutorialAnimator.gameObject.SetActive(true);
        tutorialAnimator.SetTrigger("StartTutorial");
        // Hides the first level's price and the level selector tab while the player is led to the
        // math zone.
        FirstLevelPrice.SetActive(false);
        levelSelectorTabAnimator.gameObject.SetActive(false);
        // Puts navigation into tutorialmath. ButtonOpenPopUp then keeps this zone instead of
        // switching to tabs.
        menuZone = MenuZones.tutorialmath;

        // The cursor starts on tab 0. A right press in this zone opens the math zone tab.
        selectedTab = 0;
        cursorFollows = tabButtons[0].transform;

        // Moves the cursor sprite to the InitialFlowTutorial sorting layer so it draws in the
        // tutorial's layer.
        SpriteRenderer cursorRenderer = cursor.GetComponent<SpriteRenderer>();
        if (cursorRenderer != null)
        {
            cursorRenderer.sortingLayerName = "InitialFlowTutorial";
        }

        // Released by ButtonOpenPopUp, from a touch on the math zone tab or a right press in
        // Update.
        while (!tutorialPressedGoToMathZone)
        {
            yield return null;
        }

        // Restores the level selector tab and plays the IslandTap step. A down press in Update can
        // now select the tutorial math button.
        toogleBlockMenuInput(true);
        levelSelectorTabAnimator.gameObject.SetActive(true);
        tutorialAnimator.Play("IslandTap");
        while (!tutorialPressedGoToMathGame)
        {
            yield return null;
        }
    }


    /// <summary>
    /// Bloquea o desbloquea el input de menu (Agrega o quita un gameobjetc que bloquea los inputs)
    /// </summary>
    public void toogleBlockMenuInput(Boolean status) 
    {
        // The blocker has no count, so one false releases input even if several sequences asked
        // for true.
        blockMenuInputGO.SetActive( status);
    }

    /// <summary>
    /// True while the blocker object is active.
    /// </summary>
    public bool isMenuInputBlocked()
    {
        return blockMenuInputGO.activeSelf;
    }

    /// <summary>
    /// Inicia la animacion de la gema yendo de un cofre a su lugar en el album de gemas
    /// </summary>
    public void startGemCinematic(LevelContainer level)
    {
        // The caller waits on gemCinematicInProgress, which moveGemToHud clears when the flight
        // ends.
        StartCoroutine(moveGemToHud(level));
    }

    /// <summary>
    /// Opens the chest, then flies the level's gem sprite from the chest to the gem tab. The gem
    /// grows and then shrinks on the way, with particle emission on during the flight.
    /// </summary>
    IEnumerator moveGemToHud(LevelContainer levelContainer)
    {
        // The 1 s wait lets the chest open before the gem appears.
        levelContainer.chestAnimator.Play("abrirCofre",-1,0);
        yield return new WaitForSeconds(1f);

        Image cinematicGemImage = gemForCinematic.GetComponent<Image>();
        cinematicGemImage.sprite = levelContainer.level.gemForThisLevel.gemSprite;

        // Sea3 gems are mirrored with a negative x scale and the rotation is reset.
        if(levelContainer.level.sea == LevelSO.Sea.Sea3)
        {
            if(cinematicGemImage.GetComponent<RectTransform>().localRotation.z != 0f)
            {
                cinematicGemImage.GetComponent<RectTransform>().localRotation = Quaternion.identity;
            }
            cinematicGemImage.transform.localScale = new Vector3(-Mathf.Abs(cinematicGemImage.transform.localScale.x),cinematicGemImage.transform.localScale.y,cinematicGemImage.transform.localScale.z);
        }
        else if(levelContainer.level.sea == LevelSO.Sea.Sea5)
        {
            // Sea5 gems are un-mirrored and rotated 303 degrees about z.
            if(cinematicGemImage.transform.localScale.x < 0)
            {
                cinematicGemImage.transform.localScale = new Vector3(cinematicGemImage.transform.localScale.x*-1,cinematicGemImage.transform.localScale.y,cinematicGemImage.transform.localScale.z);
            }
            cinematicGemImage.transform.localRotation = Quaternion.Euler(0,0,303f);
        }
        else
        {
            // Every other sea uses an un-mirrored gem with the rotation reset.
            if(cinematicGemImage.transform.localScale.x < 0)
            {
                cinematicGemImage.transform.localScale = new Vector3(cinematicGemImage.transform.localScale.x*-1,cinematicGemImage.transform.localScale.y,cinematicGemImage.transform.localScale.z);
            }
            if(cinematicGemImage.GetComponent<RectTransform>().localRotation.z != 0)
            {
                cinematicGemImage.GetComponent<RectTransform>().localRotation = Quaternion.identity;
            }
        }
        cinematicGemImage.enabled = true;
        // The module is stored in the field so the same emission can be turned off when the flight
        // ends.
        gemForCinematicEmModule = gemForCinematicFX.emission;
        gemForCinematicEmModule.enabled = true;

        Transform gemTransform = gemForCinematic.transform;
        // The flight starts at the chest's world position and ends at the gem tab image.
        gemTransform.position = levelContainer.chestAnimator.transform.position;

        Vector3 target = gemCollectionTabImage.transform.position;
        Vector3 startPos = gemTransform.position;

        // inverted records a mirrored gem, so the scale steps below move x away from zero and back
        // without flipping it.
        float progress = 0f;
        bool inverted = false;
        Vector3 newScale = gemTransform.localScale;

        // A mirrored gem has negative x scale, so its x step has the opposite sign.
        if(gemTransform.localScale.x<0)
        {
            inverted = true;
        }

        MusicManager.PlayEffect("GUI get gem");

        // With gemFlyingSpeed 2 at 60 fps, progress gains about 1/30 per frame. The flight takes
        // about 30 frames.
        while (progress < 1f)
        {
            if (progress > 1f)
            {
                progress = 1f;
            }

            // Scale changes by 0.01 per frame, not per second. At 60 fps with speed 2 that is
            // about 15 frames growing (+0.15), then about 15 shrinking.
            if(progress<0.5f)
            {
                if(inverted)
                {
                    newScale.x = gemTransform.localScale.x-0.01f;
                }
                else
                {
                    newScale.x = gemTransform.localScale.x+0.01f;
                }
                newScale.y = gemTransform.localScale.y+0.01f;
                newScale.z = gemTransform.localScale.z+0.01f;
            }
            else if(progress>0.5f)
            {
                if(inverted)
                {
                    newScale.x = gemTransform.localScale.x+0.01f;
                }
                else
                {
                    newScale.x = gemTransform.localScale.x-0.01f;
                }
                newScale.y = gemTransform.localScale.y-0.01f;
                newScale.z = gemTransform.localScale.z-0.01f;
            }

            gemTransform.localScale = newScale;
            // Position follows EffectSteps.InverseParabollicStep of progress, lerping from start
            // to target.
            progress += Time.deltaTime * gemFlyingSpeed;

            gemTransform.position = Vector3.Lerp(startPos, target,EffectSteps.InverseParabollicStep(progress));
            yield return null;
        }
        // Highlights the gem tab, hides the gem and stops emission. Clearing the flag releases the
        // waiting cinematic.
        gemCollectionTabAnimator.Play("Highlight", -1, 0);
        cinematicGemImage.enabled = false;
        gemForCinematicEmModule.enabled = false;
        gemCinematicInProgress = false;

    }

    //-----------------------Coins----------------------------

    /// <summary>
    /// INICIAR ANIMACION DE MONEDAS YENDO 
    /// </summary>
    public void startCoinCinematic(GameObject level, int coins)
    {
        // The flag is set before the three coroutines start, so the spawn and sound loops see it
        // true on their first check.
        addingCoinsInProgress = true;
        StartCoroutine(addCoinsProgressively(level, coins));
        StartCoroutine(moveCoinCinematic(level, coins));
        StartCoroutine(addCoinsSound());
    }

    /// <summary>
    /// Inicia la animacion de monedas en un nivel para paquete de monedas obtenido
    /// usada desde el menu final del nivel
    /// </summary>
    IEnumerator moveCoinCinematic(GameObject level, int coins)
    {
        // Spawns pooled coins at the level's position and flies each to the coin HUD until the
        // count-up clears addingCoinsInProgress.
        Vector3 coinsHUDPosition = coinHUDPosition.position;
        // Example: coinTimeSeconds 1 and 10 coins give one coin every 0.1 s, about 10 in all.
        float waitForNewCoin = coinTimeSeconds / coins;

        if (waitForNewCoin < minWaitNewTrohpyInstance)
        {
            waitForNewCoin = minWaitNewTrohpyInstance;
        }

        // A coin is spawned before the first wait, so at least one flies.
        while (addingCoinsInProgress)
        {
            GameObject coinInstance = ObjectPool.Pools["coinsForDelivery"].GetGameObject(level.transform.position);
            StartCoroutine(moveTrophyToHUD(coinInstance.transform, coinsHUDPosition, coinFlyingSpeed));

            yield return new WaitForSeconds(waitForNewCoin);
        }
    }

    //-----------------------Spyglasses----------------------------

    /// <summary>
    /// Inicia la animacion de anteojos para un minijuego matematico
    /// usada desde el menu final del juego matematico
    /// </summary>

    public void startSpyglassCinematic(GameObject level, int spyglasses)
    {
        // The flag is set before the coroutines start, as in startCoinCinematic. The caller sets
        // spyglassesCinematicInProgress itself.
        addingSpyglassesInProgress = true;
        StartCoroutine(addSpyglassesProgressively(level, spyglasses));
        StartCoroutine(moveSpyglassCinematic(level, spyglasses));
        StartCoroutine(addSpyglassesSound());
    }

    /// <summary>
    /// Inicia la animacion de anteojos en un puzzle para paquete de anteojos obtenido
    /// usada desde el menu final del juego matematico
    /// </summary>
    IEnumerator moveSpyglassCinematic(GameObject level, int spyglasses)
    {
        // Spawns pooled spyglasses at the puzzle's position until the count-up clears
        // addingSpyglassesInProgress.
        Vector3 spyglassHUDPosition = spyglassesHUDPosition.position;
        // Example: spyglassesTimeSeconds 1 and 5 spyglasses give one every 0.2 s.
        float waitForNewSpyglass = spyglassesTimeSeconds / spyglasses;

        if (waitForNewSpyglass < minWaitNewTrohpyInstance)
        {
            waitForNewSpyglass = minWaitNewTrohpyInstance;
        }

        // One spyglass is spawned before the first wait.
        while (addingSpyglassesInProgress)
        {
            GameObject spyglassInstance = ObjectPool.Pools["spyglassesForDelivery"].GetGameObject(level.transform.position);
            StartCoroutine(moveTrophyToHUD(spyglassInstance.transform, spyglassHUDPosition, spyglassesFlyingSpeed));

            yield return new WaitForSeconds(waitForNewSpyglass);
        }
    }

    #endregion

    //------------------------Trophies Move to HUD------------------------------------

    //--------------------cinematicShowTrophyDelivery-------------------------------

    

    IEnumerator moveTrophyToHUD(Transform trophy, Vector3 target, float trophyFlyingSpeed)
    {
        // Moves a trophy from its position to target while shrinking it toward 0.2, then
        // deactivates it.
        float progress = 0f;
        Vector3 origin = trophy.position;
        Vector3 initialScale = trophy.localScale;
        Vector3 finalScale = Vector3.one * 0.2f;

        // Example: a distance of 8 at speed 16 gives progressSpeed 2, so the flight takes about
        // 0.5 s.
        float progressSpeed = trophyFlyingSpeed / Vector3.Distance(origin, target); // para que se mantenga relativamente a la misma velocidad para cualquier distancia
        // Random per trophy. Its x offset is scaled by EffectSteps.RoundQuadratic of progress, so
        // trophies spawned together take different paths.
        float deviation = UnityEngine.Random.Range(-1f, 1f);

        // The yield comes first, so the trophy appears at its start position for one frame.
        do
        {
            yield return null;
            progress += progressSpeed * Time.deltaTime;

            if (progress > 1f)
            {
                progress = 1f;
            }

            Vector3 position = Vector3.Lerp(origin, target, progress);
            position.x += EffectSteps.RoundQuadratic(progress) * deviation;
            trophy.position = position;
            trophy.localScale = Vector3.Lerp(initialScale, finalScale, progress);

        } while (progress < 0.99f);

        // The scale is restored before deactivation, so the next time the object is shown it is
        // not still at 0.2.
        trophy.localScale = initialScale;
        trophy.gameObject.SetActive(false);
    }


    //-------------------textAnimation------------------------------

    /// <summary>
    /// Da el sonido a la delivery de monedas
    /// Corutina que da el sonido a cantidad de monedas mientras el trofeo viaja hacia el HUD
    /// </summary>
    IEnumerator addCoinsSound()
    {
        // The do-while plays at least one sound. At 0.15 s per sound, a 1 s count-up gives about
        // 7.
        do
        {
            MusicManager.PlayEffect("coin");
            yield return new WaitForSeconds(0.15f);
        }
        while (addingCoinsInProgress);
    }

    /// <summary>
    ///  aumenta progresivamente los coins graficos del texto HUD
    ///  durante el tiempo en el que se estan moviendo las monedas de los niveles hacia el HUD
    /// </summary>
    IEnumerator addCoinsProgressively(GameObject level, int coins)
    {
        // Animates the HUD count as a float from the current total upward over coinTimeSeconds.
        // The saved total changes only once, at the end.
        float seconds = coinTimeSeconds;
        float currentCoins = GameManager.Instance.getCurrentCoins();
        // Example: 100 coins over 1 s is 100 per second, about 1.67 per frame at 60 fps.
        float coinsPerSecond = coins / seconds;

        while (seconds > 0)
        {
            currentCoins += coinsPerSecond * Time.deltaTime;
            showCoinText(currentCoins);
            seconds -= Time.deltaTime;
            yield return null;
        }

        // The exact total is saved and then shown, replacing the rounded animated value. Both
        // flags are cleared here, which ends the spawn and sound loops and releases the cinematic.
        DataManager.Coins += coins;
        updateCoinText();
        addingCoinsInProgress = false;
        coinCinematicInProgress = false;
    }

    /// <summary>
    /// Da el sonido a la delivery de spyglasses
    /// Corutina que da el sonido a cantidad de spyglasses mientras el trofeo viaja hacia el HUD
    /// </summary>
    IEnumerator addSpyglassesSound()
    {
        // At least one sound plays, then one every 0.15 s while spyglasses are being added.
        do
        {
            MusicManager.PlayEffect("GUI get spyglass");
            yield return new WaitForSeconds(0.15f);
        }
        while (addingSpyglassesInProgress);
    }

    /// <summary>
    ///  aumenta progresivamente los spyglasses graficos del texto HUD
    ///  durante el tiempo en el que se estan moviendo lso spyglasses de los puzzles hacia el HUD
    /// </summary>
    IEnumerator addSpyglassesProgressively(GameObject level, int spyglasses)
    {
        // Same count-up as addCoinsProgressively, using the spyglass counter and
        // spyglassesTimeSeconds.
        float seconds = spyglassesTimeSeconds;
        float currentSpyglasses = GameManager.Instance.getCurrentSpyglass();
        float spyglassesPerSecond = spyglasses / seconds;

        while (seconds > 0)
        {
            currentSpyglasses += spyglassesPerSecond * Time.deltaTime;
            showSpyglassText(currentSpyglasses);
            seconds -= Time.deltaTime;
            yield return null;
        }

        // Saves the exact total, refreshes the HUD and clears both spyglass flags.
        DataManager.Spyglass += spyglasses;
        updateSpyglassText();
        addingSpyglassesInProgress = false;
        spyglassesCinematicInProgress = false;
    }



    //---------------------Scroll---------------------------

    /// <summary>
    /// Mueve el panel (contentPanel) del level selector hacia un target (islaTarget) para que quede visible en el centro del viewport (luego del swipe)
    /// Como el viewport tiene mask, solo la parte del panel dentro de el se terminan viendo los children de el
    /// </summary>
    public void moveScrollTo(RectTransform target, RectTransform panel, bool SmoothMovement = true)
    {
        // Set first, so a caller polling it right after the call waits even when the move is
        // instant.
        scrollInProgress = true;

        contentPanelPos = panel.position;
        targetPos = target.position;
        // The difference in scrollRect local space is how far the panel must move to bring the
        // target to the scrollRect's origin.
        newPos = scrollRect.transform.InverseTransformPoint(contentPanelPos) - scrollRect.transform.InverseTransformPoint(targetPos);
        // The y coordinate is set to the panel's current world y.
        newPos.y = contentPanelPos.y;
        // Adds 420 to x. Example: panel at local 0 and target at local 1000 give -1000 + 420 =
        // -580.
        newPos.x -= -420;

        // x is capped at -4, so the panel never moves right past that point.
        if (newPos.x > -4f)
        {
            newPos.x = -4f;
        }

        // Measured against the current anchored x. In the example, 0 to -580 is 580 units.
        float distance = Mathf.Abs(panel.anchoredPosition.x - newPos.x);

        // Gaps under 40 units are not scrolled at all, and the flag clears immediately.
        if (distance < 40)
        {
            scrollInProgress = false;
        }
        else if (!SmoothMovement)
        {
            // The instant jump used when opening the map on a level.
            panel.anchoredPosition = newPos;
            scrollInProgress = false;
        }
        else
        {
            StartCoroutine(moveScrollSmoothly(panel));
        }
    }

    /// <summary>
    /// Moves the panel toward newPos.x at scrollSpeed until it reaches or passes it, then clears
    /// scrollInProgress. At the default 25 units per second, a 580-unit gap takes about 23 s.
    /// </summary>
    private IEnumerator moveScrollSmoothly(RectTransform panel)
    {
        bool arrived = false;
        bool moveRight = true;
        Vector2 currentPos = panel.anchoredPosition;

        // The direction is chosen once at the start.
        if (panel.anchoredPosition.x - newPos.x <= 0)
        {
            moveRight = true;
        }
        else if (panel.anchoredPosition.x - newPos.x > 0)
        {
            moveRight = false;
        }

        // Movement stops on the first frame at or past the target, so it can overshoot by up to
        // one frame's step. The final position is not snapped.
        while (!arrived)
        {
            if (moveRight)
            {
                if (panel.anchoredPosition.x < newPos.x)
                {
                    currentPos.x += scrollSpeed * Time.deltaTime;
                }
                else
                {
                    arrived = true;
                }
            }
            else
            {
                if (panel.anchoredPosition.x >= newPos.x)
                {
                    currentPos.x -= scrollSpeed * Time.deltaTime;
                }
                else
                {
                    arrived = true;
                }
            }
            // Only x changes. y keeps the value the panel had when the coroutine started.
            panel.anchoredPosition = currentPos;
            yield return null;
        }
        scrollInProgress = false;
    }


    //---------------------Tutorial Highlights---------------------------
    public void highlightMathzoneTab()
    {
        // Restarts the Highlight animation on the math zone tab.
        mathZoneTabAnimator.Play("Highlight", -1, 0);
    }

    //---------------------Menu Input---------------------------

    /// Funcionamiento del input en el menu principal

    // Boolean de si alguna flecha fue presionada
    private bool[] lastPushed = new bool[4];
    /// <summary>
    /// Indices are 0 up, 1 down, 2 right and 3 left. A move fires only on the frame the axis
    /// crosses 0.9, so holding the stick does not repeat it.
    /// </summary>
    private bool[] newPushed = new bool[4];
    /// <summary>
    /// Keyboard and gamepad navigation. It does nothing while input is blocked, but in the menu
    /// tutorial, whose blocker stops touches only. Escape or Action goes back one level, Jump
    /// presses the focused button, and the stick moves the selection.
    /// </summary>
    private void Update()
    {
        // The tutorialmath exception lets stick and keys drive the tutorial while touches stay
        // blocked.
        if (!isMenuInputBlocked() || menuZone == MenuZones.tutorialmath)
        {

            // Cleared every frame and set by any handled input. The cursor section below then
            // re-resolves the selection only on frames with input.
            arrowPushed = false;

            // Back input. Action also makes the cursor visible, and once cursorVisible is true it
            // stays true.
            if (Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("Action"))
            {
                if (Input.GetButtonDown("Action"))
                {
                    cursorVisible = true;
                }


                // Modal screens close one level up. Any other open popup zone closes the whole
                // popup.
                if(menuZone == MenuZones.collectible)
                {
                    buttonCloseCollectilbleZoom();
                }
                else if (menuZone == MenuZones.purchase)
                {
                    ButtonCloseFullVersion();
                    menuZone = MenuZones.tabs;
                }
                else if(menuZone == MenuZones.age)
                {
                    // During the initial flow, back is ignored on the age screen.
                    if(!GameManager.Instance.isInInitialGameFlowTutorial)
                    {
                        ButtonOpenCloseAgeScreen();
                    }
                    
                }
                else if (menuZone == MenuZones.reset)
                {
                    ButtonCloseResetGameScreen();
                }
                else if (menuZone == MenuZones.review)
                {
                    ButtonCloseReviewScreen();
                }
                else if (menuZone == MenuZones.language)
                {
                    closeLanguageMenu();
                }
                else if (menuZone == MenuZones.credits)
                {
                    ButtonCloseCredits();
                }
                else if (menuZone == MenuZones.tutorialmath)
                {
                    // The tutorial can't be backed out of.
                }
                else if (menuZone != MenuZones.main)
                {
                    // Covers tabs, islands, math, collection, gems, config and brarafen.
                    ButtonClosePopUp();
                }
                else
                {
                    // On the main screen, only Escape quits. Action does nothing there.
                    if (Input.GetKeyDown(KeyCode.Escape))
                    {
                        Application.Quit();
                    }
                }
                arrowPushed = true;
            }
            else if (Input.GetButtonDown("Jump"))
            {
                // Jump presses the selected button of the current zone.
                if (menuZone == MenuZones.main)
                {
                    // mainTabIndex maps each main button to the tab it opens, so tab navigation
                    // continues from there.
                    selectedTab = mainTabIndex[selectedMain];
                    mainButtons[selectedMain].onClick.Invoke();
                }
                else if (menuZone == MenuZones.islands)
                {
                    islandButtons[selectedIsland].onClick.Invoke();
                }
                else if (menuZone == MenuZones.math)
                {
                    mathButtons[selectedMath].onClick.Invoke();
                }
                else if (menuZone == MenuZones.collection)
                {
                    // The selected card opens its zoom and the zone becomes collectible, so the
                    // next Jump or back closes it.
                    if (pageCollectible == 0)
                    {
                        collectibleButtonsPage0[selectedCollectible].ButtonPressed();
                        menuZone = MenuZones.collectible;
                    }
                    else
                    {
                        collectibleButtonsPage1[selectedCollectible].ButtonPressed();
                        menuZone = MenuZones.collectible;
                    }
                }
                else if (menuZone == MenuZones.collectible)
                {
                    buttonCloseCollectilbleZoom();
                }
                else if (menuZone == MenuZones.config)
                {
                    configButtons[selectedConfig].onClick.Invoke();
                }
                else if (menuZone == MenuZones.brarafen)
                {
                    // The link entries are Transforms, so the Button is searched among their
                    // children. With no Button, nothing happens.
                    Button button = braraFenButtons[selectedBraraFen].GetComponentInChildren<Button>();
                    if (button != null)
                    {
                        button.onClick.Invoke();
                    }
                }
                else if (menuZone == MenuZones.credits)
                {
                    ButtonCloseCredits();
                }
                else if (menuZone == MenuZones.age)
                {
                    // Rows 0 and 1 are single buttons 0 and 1, rows 2 and 3 form a 5-column digit
                    // grid, and row 4 is button 12.
                    if(selectedAgeRow == 0 || selectedAgeRow == 1)//Borrar
                    {
                        selectedAgeButton = selectedAgeRow;
                    }
                    else if(selectedAgeRow == 4)//Aceptar
                    {
                        selectedAgeButton = 12;
                    }
                    else//Numeros
                    {
                        // Example: row 3, column 2 gives 2 + 5 + 2 = 9. Digits therefore cover
                        // buttons 2 to 11.
                        selectedAgeButton = 2+(selectedAgeRow-2)*5 + selectedAgeColumn;
                        Debug.Log( selectedAgeButton );
                    }
                    ageButtons[selectedAgeButton].onClick.Invoke();
                }
                else if (menuZone == MenuZones.language)
                {
                    languageButtons[selectedLanguage].onClick.Invoke();
                }
                else if (menuZone == MenuZones.reset)
                {
                    resetButtons[selectedReset].onClick.Invoke();
                }
                else if (menuZone == MenuZones.purchase)
                {
                    // Inactive purchase buttons are not pressed.
                    if (purchaseButtons[selectedPurchase].gameObject.activeInHierarchy)
                    {
                        purchaseButtons[selectedPurchase].onClick.Invoke();
                    }
                }
                else if (menuZone == MenuZones.review)
                {
                    reviewButtons[selectedReview].onClick.Invoke();
                }
                else if (menuZone == MenuZones.tutorialmath && mathTutorialButtonSelected)
                {
                    // Only after a down press has moved the cursor onto the tutorial math button.
                    tutorialMathButton.onClick.Invoke();
                }


                arrowPushed = true;
                cursorVisible = true;
            }

            // Vertical above 0.9 counts as up and below -0.9 as down. Horizontal above 0.9 counts
            // as right and below -0.9 as left.
            newPushed[0] = Input.GetAxis("Vertical") > 0.9f;
            newPushed[1] = Input.GetAxis("Vertical") < -0.9f;
            newPushed[2] = Input.GetAxis("Horizontal") > 0.9f;
            newPushed[3] = Input.GetAxis("Horizontal") < -0.9f;
            // Up: in the grids, odd indices are the lower row, so up moves to the partner above.
            if (newPushed[0] && !lastPushed[0])
            {
                // Up does nothing on the tab row or on the main screen.
                if (menuZone == MenuZones.tabs)
                {
                    
                }
                else if (menuZone != MenuZones.main)
                {
                    if (menuZone == MenuZones.islands && selectedIsland % 2 != 0)
                    {
                        selectedIsland--;
                    }
                    else if (menuZone == MenuZones.math && selectedMath % 2 != 0)
                    {
                        selectedMath--;
                    }
                    else if (menuZone == MenuZones.collection && selectedCollectible % 3 != 0)
                    {
                        // Collectibles are laid out three per column, so index % 3 is the row. Up
                        // moves within the column only.
                        selectedCollectible--;
                    }
                    else if (menuZone == MenuZones.config && selectedConfig % 4 != 0)
                    {
                        // Config buttons are laid out four per column.
                        selectedConfig--;
                    }
                    else if (menuZone == MenuZones.age)
                    {
                        // Rows wrap upward: 0 goes to 4.
                        selectedAgeRow = (selectedAgeRow + 4) % 5;

                        // Row 0 is skipped during the initial flow, the same time its back button
                        // is hidden. Example: from row 1, up goes to 4.
                        if (selectedAgeRow == 0 && GameManager.Instance.isInInitialGameFlowTutorial)
                        {
                            selectedAgeRow = 4;
                        }

                    }
                    else if (menuZone == MenuZones.language)
                    {
                        // Language buttons sit two per column, and up moves from the lower to the
                        // upper row.
                        if (selectedLanguage % 2 != 0)
                        {
                            selectedLanguage = Mathf.Max(selectedLanguage - 1, 0);
                        }
                    }
                    else if (menuZone == MenuZones.islands || menuZone == MenuZones.math || menuZone == MenuZones.collection || menuZone == MenuZones.gems || menuZone == MenuZones.config || menuZone == MenuZones.brarafen)
                    {
                        // Up from the top row of a grid goes back to the tab row.
                        menuZone = MenuZones.tabs;
                    }
                }
                arrowPushed = true;
                cursorVisible = true;
            }
            // Down: from the tab row it enters the selected tab's grid. Tab 3 has no grid, so down
            // does nothing there.
            if (newPushed[1] && !lastPushed[1])
            {
                if (menuZone == MenuZones.tabs)
                {
                    if (selectedTab == 0)
                    {
                        menuZone = MenuZones.islands;
                    }
                    else if (selectedTab == 1)
                    {
                        menuZone = MenuZones.math;
                    }
                    else if (selectedTab == 2)
                    {
                        menuZone = MenuZones.collection;
                    }
                    else if (selectedTab == 3)
                    {
                    }
                    else if (selectedTab == 4)
                    {
                        menuZone = MenuZones.config;
                    }
                    else if (selectedTab == 5)
                    {
                        menuZone = MenuZones.brarafen;
                    }
                }
                else if (menuZone != MenuZones.main)
                {
                    // Moves to the lower partner only if it exists and its slot is not null.
                    if (menuZone == MenuZones.islands && selectedIsland % 2 == 0 && selectedIsland + 1 < islandButtons.Length && islandButtons[selectedIsland + 1] != null)
                    {
                        selectedIsland++;
                    }
                    else if (menuZone == MenuZones.math && selectedMath % 2 == 0)
                    {
                        selectedMath++;
                    }
                    else if (menuZone == MenuZones.collection && (selectedCollectible + 1) % 3 != 0)
                    {
                        // Moves down within a column of three.
                        selectedCollectible++;
                    }
                    else if (menuZone == MenuZones.config && (selectedConfig + 1) % 4 != 0)
                    {
                        selectedConfig++;
                    }
                    else if (menuZone == MenuZones.age)
                    {
                        // Rows wrap downward: 4 goes to 0, which becomes 1 during the initial
                        // flow.
                        selectedAgeRow = (selectedAgeRow + 1) % 5;
                        if (selectedAgeRow == 0 && GameManager.Instance.isInInitialGameFlowTutorial)
                        {
                            selectedAgeRow = 1;
                        }
                    }
                    else if (menuZone == MenuZones.language)
                    {
                        if (selectedLanguage % 2 == 0)
                        {
                            selectedLanguage = Mathf.Min(selectedLanguage + 1, languageButtons.Length - 1);
                        }
                    }
                    else if (menuZone == MenuZones.tutorialmath)
                    {
                        // Once the math zone tab is open, down moves the cursor to the tutorial
                        // math button and lets Jump press it.
                        if (tutorialPressedGoToMathZone)
                        {
                            cursorFollows = tutorialMathButton.transform;
                            mathTutorialButtonSelected = true;
                        }

                    }
                }
                arrowPushed = true;
                cursorVisible = true;
            }
            if (newPushed[2] && !lastPushed[2])
            {
                // Ignored while the map scrolls, so the selection can't run ahead of the panel.
                if (!scrollInProgress)
                {
                    if (menuZone == MenuZones.tabs)
                    {
                        // Tab and main indices are not bounded here. The cursor section below
                        // wraps them.
                        selectedTab += 1;
                    }
                    else if (menuZone == MenuZones.main)
                    {
                        selectedMain += 1;
                    }
                    else if (menuZone == MenuZones.islands)
                    {
                        // +2 moves to the next column in the same row. A null slot steps back one,
                        // to the other row.
                        selectedIsland = Mathf.Min(selectedIsland + 2, islandButtons.Length - 1);
                        if (islandButtons[selectedIsland] == null)
                        {
                            selectedIsland--;
                        }
                    }
                    else if (menuZone == MenuZones.math)
                    {
                        selectedMath = Mathf.Min(selectedMath + 2, mathButtons.Length - 1);
                    }
                    else if (menuZone == MenuZones.collection)
                    {
                        // +3 moves to the next column in the same row.
                        selectedCollectible += 3;
                        if (pageCollectible == 0)
                        {
                            // Running off page 0 turns to page 1 and keeps the row. Example: with
                            // 9 cards, index 7 + 3 = 10 becomes page 1, index 1.
                            if (selectedCollectible >= collectibleButtonsPage0.Length)
                            {
                                pageCollectible = 1;
                                arrowNext.onClick.Invoke();
                                selectedCollectible = selectedCollectible % 3;
                            }
                        }
                        else
                        {
                            // Page 1 is clamped to its last card.
                            selectedCollectible = Mathf.Min(selectedCollectible, collectibleButtonsPage1.Length - 1);
                        }
                    }
                    else if (menuZone == MenuZones.gems)
                    {
                    }
                    else if (menuZone == MenuZones.config)
                    {
                        // +4 moves to the next config column, clamped to the last button.
                        selectedConfig = Mathf.Min(selectedConfig + 4, configButtons.Length - 1);
                    }
                    else if (menuZone == MenuZones.brarafen)
                    {
                        selectedBraraFen = Mathf.Min(selectedBraraFen + 1, braraFenButtons.Length - 1);
                    }
                    else if (menuZone == MenuZones.language)
                    {
                        // +2 moves to the next column. One null slot is jumped over.
                        selectedLanguage = Mathf.Min(selectedLanguage + 2, languageButtons.Length - 1);
                        if (languageButtons[selectedLanguage] == null)
                        {
                            selectedLanguage = Mathf.Min(selectedLanguage + 2, languageButtons.Length - 1);
                        }
                    }
                    else if (menuZone == MenuZones.tutorialmath)
                    {
                        // Before the math zone is opened, right opens it and moves the cursor to
                        // its tab.
                        if (!tutorialPressedGoToMathZone)
                        {
                            ButtonOpenPopUp("MathZone");
                            selectedTab = 1;
                            cursorFollows = tabButtons[1].transform;
                        }

                    }
                    else if (menuZone == MenuZones.purchase)
                    {
                        // Steps right and skips button 1 when it is inactive. Example: 0 goes to
                        // 1, which is inactive, so the selection lands on 2.
                        selectedPurchase = Mathf.Min(selectedPurchase + 1, purchaseButtons.Length - 1);
                        if (selectedPurchase == 1 && !purchaseButtons[1].gameObject.activeInHierarchy)
                        {
                            selectedPurchase = 2;
                        }
                    }
                    else if (menuZone == MenuZones.review)
                    {
                        selectedReview = Mathf.Min(selectedReview + 1, reviewButtons.Length - 1);
                    }
                    else if (menuZone == MenuZones.reset)
                    {
                        selectedReset = Mathf.Min(selectedReset + 1, resetButtons.Length - 1);
                    }
                    else if (menuZone == MenuZones.age)
                    {
                        if (selectedAgeRow == 2 || selectedAgeRow == 3)
                        {
                            // Columns wrap on the digit rows only. Example: column 4 goes to 0.
                            selectedAgeColumn = (selectedAgeColumn + 1) % 5;
                        }
                    }

                    arrowPushed = true;
                    cursorVisible = true;
                }
            }
            // Left mirrors right. It is also ignored while scrolling.
            if (newPushed[3] && !lastPushed[3])
            {
                if (!scrollInProgress)
                {
                    if (menuZone == MenuZones.tabs)
                    {
                        selectedTab -= 1;
                    }
                    else if (menuZone == MenuZones.main)
                    {
                        selectedMain -= 1;
                    }
                    else if (menuZone == MenuZones.islands)
                    {
                        // -2 moves to the previous column. A null slot steps down one.
                        selectedIsland = Mathf.Max(0, selectedIsland - 2);
                        if (islandButtons[selectedIsland] == null)
                        {
                            selectedIsland--;
                        }
                    }
                    else if (menuZone == MenuZones.math)
                    {
                        selectedMath = Mathf.Max(0, selectedMath - 2);
                    }
                    else if (menuZone == MenuZones.collection)
                    {
                        // -3 moves to the previous column in the same row.
                        selectedCollectible -= 3;
                        if (pageCollectible == 1)
                        {
                            if (selectedCollectible < 0)
                            {
                                pageCollectible = 0;
                                arrowPrevious.onClick.Invoke();
                                // Going back from page 1 lands on the same row in page 0's last
                                // column. Example: with 9 cards, 1 - 3 = -2 becomes 7.
                                selectedCollectible = collectibleButtonsPage0.Length + selectedCollectible;
                            }
                        }
                        else
                        {
                            selectedCollectible = Mathf.Max(selectedCollectible, 0);
                        }
                    }
                    else if (menuZone == MenuZones.gems)
                    {
                    }
                    else if (menuZone == MenuZones.config)
                    {
                        selectedConfig = Mathf.Max(selectedConfig - 4, 0);
                    }
                    else if (menuZone == MenuZones.brarafen)
                    {
                        selectedBraraFen = Mathf.Max(selectedBraraFen - 1, 0);
                    }
                    else if (menuZone == MenuZones.language)
                    {
                        // -2 moves to the previous column. One null slot is jumped over.
                        selectedLanguage = Mathf.Max(selectedLanguage - 2, 0);

                        if (languageButtons[selectedLanguage] == null)
                        {
                            selectedLanguage = Mathf.Max(selectedLanguage - 2, 0);
                        }
                    }
                    else if (menuZone == MenuZones.purchase)
                    {
                        // Steps left and skips button 1 when it is inactive. Example: 2 goes to 1,
                        // which is inactive, so the selection lands on 0.
                        selectedPurchase = Mathf.Max(selectedPurchase - 1, 0);
                        if (selectedPurchase == 1 && !purchaseButtons[1].gameObject.activeInHierarchy)
                        {
                            selectedPurchase = 0;
                        }
                    }
                    else if (menuZone == MenuZones.review)
                    {
                        selectedReview = Mathf.Max(selectedReview - 1, 0);
                    }
                    else if (menuZone == MenuZones.reset)
                    {
                        selectedReset = Mathf.Max(selectedReset - 1, 0);
                    }
                    else if (menuZone == MenuZones.age)
                    {
                        if (selectedAgeRow == 2 || selectedAgeRow == 3)
                        {
                            // Adding 4 modulo 5 steps left with wrap. Example: column 0 goes to 4.
                            selectedAgeColumn = (selectedAgeColumn + 4) % 5;
                        }
                    }

                    arrowPushed = true;
                    cursorVisible = true;
                }
            }

            // Saves this frame's directions for next frame's edge check.
            lastPushed[0] = newPushed[0];
            lastPushed[1] = newPushed[1];
            lastPushed[2] = newPushed[2];
            lastPushed[3] = newPushed[3];

            // Applied every frame, even without input.
            cursor.SetActive(cursorVisible);
            if (cursorVisible)
            {
                if (arrowPushed)
                {
                    if (menuZone == MenuZones.tabs)
                    {
                        // Wraps both ways. Example: with 6 tabs, -1 becomes 5.
                        selectedTab = (selectedTab + tabButtons.Length) % tabButtons.Length;
                        cursorFollows = tabButtons[selectedTab].transform;
                        // Invoking the tab's click opens its section, so moving along the tab row
                        // switches sections immediately.
                        tabButtons[selectedTab].onClick.Invoke();
                    }
                    else if (menuZone == MenuZones.main)
                    {
                        // Wraps the main index the same way as the tab index.
                        selectedMain = (selectedMain + mainButtons.Length) % mainButtons.Length;
                        cursorFollows = mainButtonsTransform[selectedMain];
                    }
                    else if (menuZone == MenuZones.islands)
                    {
                        // Clamped before use, since the up and down steps above don't bound it.
                        selectedIsland = Mathf.Clamp(selectedIsland, 0, islandButtons.Length - 1);
                        // A smooth scroll keeps the selected island in view as the cursor moves.
                        moveScrollTo(islandButtons[selectedIsland].GetComponent<RectTransform>(), contentPanel);
                        cursorFollows = islandButtons[selectedIsland].transform;
                    }
                    else if (menuZone == MenuZones.math)
                    {
                        selectedMath = Mathf.Clamp(selectedMath, 0, mathButtons.Length - 1);
                        moveScrollTo(mathButtons[selectedMath].GetComponent<RectTransform>(), mathContentPanel);
                        cursorFollows = mathButtons[selectedMath].transform;
                    }
                    else if (menuZone == MenuZones.collection)
                    {
                        // Keeps the page at 0 or 1 and the index inside that page.
                        pageCollectible = Mathf.Clamp(pageCollectible, 0, 1);
                        if (pageCollectible == 0)
                        {
                            selectedCollectible = Mathf.Clamp(selectedCollectible, 0, collectibleButtonsPage0.Length - 1);
                            cursorFollows = collectibleButtonsPage0[selectedCollectible].transform;

                        }
                        else
                        {
                            selectedCollectible = Mathf.Clamp(selectedCollectible, 0, collectibleButtonsPage1.Length - 1);
                            cursorFollows = collectibleButtonsPage1[selectedCollectible].transform;
                        }
                    }
                    else if (menuZone == MenuZones.gems)
                    {
                    }
                    else if (menuZone == MenuZones.config)
                    {
                        selectedConfig = Mathf.Clamp(selectedConfig, 0, configButtons.Length - 1);
                        cursorFollows = configButtons[selectedConfig].transform;
                    }
                    else if (menuZone == MenuZones.brarafen)
                    {
                        selectedBraraFen = Mathf.Clamp(selectedBraraFen, 0, braraFenButtons.Length - 1);
                        // The entry is itself the Transform to follow.
                        cursorFollows = braraFenButtons[selectedBraraFen];
                    }
                    else if (menuZone == MenuZones.language)
                    {
                        // A null language slot falls back to the last button.
                        if (languageButtons[selectedLanguage] == null)
                        {
                            selectedLanguage = languageButtons.Length - 1;
                        }
                        selectedLanguage = Mathf.Clamp(selectedLanguage, 0, languageButtons.Length - 1);
                        cursorFollows = languageButtons[selectedLanguage].transform;
                    }
                    else if (menuZone == MenuZones.purchase)
                    {
                        selectedPurchase = Mathf.Clamp(selectedPurchase, 0, purchaseButtons.Length - 1);
                        cursorFollows = purchaseButtons[selectedPurchase].transform;
                    }
                    else if (menuZone == MenuZones.review)
                    {
                        selectedReview = Mathf.Clamp(selectedReview, 0, reviewButtons.Length - 1);
                        cursorFollows = reviewButtons[selectedReview].transform;
                    }
                    else if (menuZone == MenuZones.reset)
                    {
                        selectedReset = Mathf.Clamp(selectedReset, 0, resetButtons.Length - 1);
                        cursorFollows = resetButtons[selectedReset].transform;
                    }
                    else if (menuZone == MenuZones.age)
                    {
                        // Same row and column mapping as the Jump handler, so the cursor sits on
                        // the button Jump would press.
                        if (selectedAgeRow == 0 || selectedAgeRow == 1)//Borrar
                        {
                            selectedAgeButton = selectedAgeRow;
                        }
                        else if (selectedAgeRow == 4)//Aceptar
                        {
                            selectedAgeButton = 12;
                        }
                        else//Numeros
                        {
                            selectedAgeButton = 2 + (selectedAgeRow - 2) * 5 + selectedAgeColumn;
                            Debug.Log( selectedAgeButton );
                        }
                        cursorFollows = ageButtons[selectedAgeButton].transform;
                    }
                }
                // The cursor glides at 30 units per second, and keeps gliding on frames without
                // input.
                if (cursorFollows != null)
                {
                    cursor.transform.position = Vector3.MoveTowards(cursor.transform.position, cursorFollows.position, 30 * Time.deltaTime);
                }
            }
        }
    }
    /// <summary>
    /// Stops Instance from pointing at a destroyed component.
    /// </summary>
    void OnDestroy()
    {
        s_menuUIManager = null;
    }


    // ------------Input Variables---------
    enum MenuZones
    {
        /// <summary>
        /// The zone decides which button array the stick moves through and what back and Jump do.
        /// </summary>
        main,
        tabs,
        islands,
        math,
        collection,
        gems,
        config,
        brarafen,
        purchase,
        collectible,
        age,
        reset,
        review,
        language,
        credits,
        tutorialmath
    };

    /// <summary>
    /// Starts at main, the first member, so a fresh menu navigates the main buttons.
    /// </summary>
    private MenuZones menuZone;
    /// <summary>
    /// Starting selections: purchase button 2, review button 1, and the first digit row on the age
    /// keypad.
    /// </summary>
    private int selectedPurchase = 2;
    private int selectedReview = 1;
    private int selectedAgeRow = 2;
    private int selectedAgeButton = 2;
    /// <summary>
    /// Order must match the selectedTab values set in ButtonOpenPopUp and read by the down-press
    /// mapping: 0 ship, 1 math, 2 album, 3 gems, 4 settings, 5 links.
    /// </summary>
    [Header("Cursor input")]
    public Button[] tabButtons;
    private int selectedTab;
    /// <summary>
    /// mainButtons, mainButtonsTransform and mainTabIndex are read with the same index and need the
    /// same length.
    /// </summary>
    public Button[] mainButtons;
    public Transform[] mainButtonsTransform;
    public int[] mainTabIndex;
    private int selectedMain;
    /// <summary>
    /// Two rows, with even indices on top and odd below. Null slots are allowed and skipped by
    /// navigation.
    /// </summary>
    public Button[] islandButtons;
    private int selectedIsland;
    public Button[] mathButtons;
    private int selectedMath;
    /// <summary>
    /// Each page is three rows, listed column by column. arrowNext and arrowPrevious are clicked to
    /// change the page shown.
    /// </summary>
    public CollectibleButton[] collectibleButtonsPage0;
    public CollectibleButton[] collectibleButtonsPage1;
    public Button arrowNext;
    public Button arrowPrevious;
    private int selectedCollectible;
    private int pageCollectible;
    public Transform[] gemTranfroms;
    private int selectedGem;
    /// <summary>
    /// Four rows, listed column by column.
    /// </summary>
    public Button[] configButtons;
    private int selectedConfig;
    /// <summary>
    /// Transforms, not Buttons. The Button is found among each entry's children.
    /// </summary>
    public Transform[] braraFenButtons;
    private int selectedBraraFen;
    /// <summary>
    /// Two rows, listed column by column. It may contain null slots.
    /// </summary>
    public Button[] languageButtons;
    private int selectedLanguage;

    //-----Tutorial cinematic---
    private bool mathTutorialButtonSelected = false;

    /// <summary>
    /// Button 1 may be inactive, and navigation skips it.
    /// </summary>
    public Button[] purchaseButtons;
    public Button[] reviewButtons;
    public Button[] resetButtons;
    private int selectedReset;
    /// <summary>
    /// Needs at least 13 entries: 0 and 1, ten digits at 2 to 11, and accept at 12.
    /// </summary>
    public Button[] ageButtons;
    private int selectedAgeColumn;

    /// <summary>
    /// Moved toward cursorFollows every frame while visible. Its scale is 5 on the main screen and
    /// 3 in the popup.
    /// </summary>
    public GameObject cursor;
    /// <summary>
    /// The target the cursor glides to. When null, the cursor stays still.
    /// </summary>
    private Transform cursorFollows;
    /// <summary>
    /// True on frames with handled input, which makes the cursor section re-resolve the selection.
    /// </summary>
    private bool arrowPushed;
    /// <summary>
    /// Set by any navigation input and never cleared here, so the cursor stays visible once shown.
    /// </summary>
    private bool cursorVisible;

}
