using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The level's jobs, run as the example runs them: the scene from LevelScene, frames of 1/60 s and
/// touches in screen pixels (100 to a board unit, the board's origin at the screen's centre).
/// </summary>
public class LevelTests : IDisposable
{
    /// <summary>
    /// Screen pixels of the classic pad's centre; Steer adds its push to this at 100 pixels per
    /// board unit.
    /// </summary>
    static readonly Vector2 PadCentre = new Vector2(150, 150);
    /// <summary>
    /// ScreenOf(9, -4) gives (9 * 100 + 1000, -4 * 100 + 500) = (1900, 100) in screen pixels.
    /// </summary>
    static readonly Vector2 JumpButton = ScreenOf(9, -4);

    public LevelTests()
    {
        // The classic pad is the default; only the floating-pad test loads the scene again with
        // false.
        Load(true);
    }

    public void Dispose()
    {
        // Runs after every test, so an engine error raised during any step fails that test even
        // when its own asserts passed.
        Assert.Equal(0, Engine.Errors);
    }

    /// <summary>
    /// Clearing the preferences first means hints and other saved values start unset, and the fixed
    /// seed makes random choices the same on each run; frames = 0 lets a test change an object's
    /// settings before any frame has run.
    /// </summary>
    static void Load(bool classic, int frames = 2)
    {
        PlayerPrefs.DeleteAll();
        UnityEngine.Random.InitState(7);
        Engine.LoadScene(() => LevelScene.Build(classic));
        Engine.Run(frames);
    }

    static PlayerMovement Player { get { return PlayerMovement.Instance; } }
    static LevelManager Level { get { return LevelManager.Instance; } }
    static InputManager Pad { get { return InputManager.Instance; } }
    static GameObject Find(string name) { return Program.Find(name); }
    static T Get<T>(string name) { return Find(name).GetComponent<T>(); }
    /// <summary>
    /// For example, ScreenOf(2, -0.2) gives (1200, 480).
    /// </summary>
    static Vector2 ScreenOf(float x, float y) { return new Vector2(x * 100 + 1000, y * 100 + 500); }

    /// <summary>A finger on the classic pad, pushed by (dx, dy) board units, held for the frames.</summary>
    static void Steer(float dx, float dy, int frames, bool lift = true)
    {
        // The touch begins at the pad's centre on a frame of its own before it moves, so the pad
        // sees where it started; Steer(2, 0, ...) then drags it to (350, 150).
        Input.Feed(0, TouchPhase.Began, PadCentre);
        Engine.Step();
        Input.Feed(0, TouchPhase.Moved, PadCentre + new Vector2(dx, dy) * 100);
        Engine.Run(frames);
        // With lift false the finger stays down, so a test can read the pad's direction and
        // running state while it is held.
        if (lift)
        {
            Input.Feed(0, TouchPhase.Ended, PadCentre);
            // Two frames after the release let the pad settle before the next input is fed.
            Engine.Run(2);
        }
    }

    static void Tap(Vector2 screen)
    {
        // Finger 1 keeps a tap apart from the pad's finger 0, so it can be fed while a pad touch
        // is still down.
        Input.Feed(1, TouchPhase.Began, screen);
        Engine.Step();
        Input.Feed(1, TouchPhase.Ended, screen);
        Engine.Step();
    }

    /// <summary>A left mouse click, pressed on one frame and released on the next.</summary>
    static void Click(Vector2 screen)
    {
        Input.FeedMouse(screen, true);
        Engine.Step();
        Input.FeedMouse(screen, false);
        Engine.Step();
    }

    /// <summary>Input switched off, then a cinematic and back: it stays off, and so does its pad.</summary>
    static void AssertInputStaysOffThroughACinematic()
    {
        // The pad object is expected to hide on the step after input is switched off, and to stay
        // hidden after the level goes into a cinematic and back to land.
        Pad.DeactivateInput();
        Engine.Step();
        Assert.False(Find("Pad").activeSelf);
        Level.playerState = LevelManager.PlayerState.CINEMATIC;
        Engine.Step();
        Level.playerState = LevelManager.PlayerState.ON_LAND;
        Engine.Run(2);
        Assert.Equal(InputManager.EstadosInput.INACTIVO, Pad.getInputState());
        Assert.False(Find("Pad").activeSelf);
    }

    static void Place(float x, float y, int floor = 0)
    {
        // The step after Respawn puts the new position into effect before the next input is fed.
        Player.Respawn(new Vector3(x, y), floor);
        Engine.Step();
    }

    /// <summary>Walks north from the spawn onto the jump hint, which shows the jump button.</summary>
    static void EnableJump()
    {
        // Steers north 1.8 units for 15 frames from the spawn; tests that jump call this first and
        // then Place the player where they need.
        Place(-4f, 0.5f);
        Steer(0, 1.8f, 15);
    }

    /// <summary>Runs frames until the condition holds, a few seconds at most.</summary>
    static void RunUntil(Func<bool> condition)
    {
        // 600 frames are 10 s at 1/60 s; it does not fail when the condition never holds, so the
        // asserts after it do the checking.
        for (int i = 0; i < 600 && !condition(); i++)
            Engine.Step();
    }

    /// <summary>A short push on the pad to face that way, then a press on the jump button.</summary>
    static void JumpToward(float dx, float dy)
    {
        Steer(dx, dy, 1);
        Tap(JumpButton);
    }

    /// <summary>
    /// The player counts as airborne while its transform is away from its grounded position.
    /// </summary>
    static bool Airborne { get { return Player.transform.position != Player.groundedPosition; } }

    [Fact]
    public void ClassicPadSteersWhileHeldAndStopsOnLift()
    {
        // A touch that begins 300 pixels, 3 units, to the right of the pad's centre is expected to
        // leave the pad at rest.
        Input.Feed(0, TouchPhase.Began, PadCentre + new Vector2(300, 0));
        Engine.Run(5);
        Assert.Equal(InputManager.DireccionesPad.REPOSO, Pad.DireccionPad);
        Input.Feed(0, TouchPhase.Ended, PadCentre + new Vector2(300, 0));
        Engine.Step();

        Steer(2f, 0f, 20, false);
        Assert.Equal(InputManager.DireccionesPad.E, Pad.DireccionPad);
        Assert.True(Pad.Running);
        Assert.True(Get<SpriteRenderer>("DirectionArrow").enabled);
        // A 2-unit push is expected to stretch the arrow to a scale of 2 on x.
        Assert.Equal(2f, Find("DirectionArrow").transform.localScale.x, 3);
        Assert.InRange(Player.groundedPosition.x, -2.2f, -1.5f);

        Input.Feed(0, TouchPhase.Ended, PadCentre);
        Engine.Run(3);
        // The position is read 3 frames after the release; 20 more frames must leave it unchanged,
        // which shows that walking stops on lift.
        float x = Player.groundedPosition.x;
        Engine.Run(20);
        Assert.Equal(InputManager.DireccionesPad.REPOSO, Pad.DireccionPad);
        Assert.False(Get<SpriteRenderer>("DirectionArrow").enabled);
        Assert.Equal(x, Player.groundedPosition.x);

        AssertInputStaysOffThroughACinematic();
    }

    [Theory]
    [InlineData(23f, InputManager.DireccionesPad.NE)]
    [InlineData(330f, InputManager.DireccionesPad.NO)]
    [InlineData(340f, InputManager.DireccionesPad.N)]
    public void PadDirectionFollowsItsSectors(float degreesClockwiseFromUp, InputManager.DireccionesPad expected)
    {
        // The angle is measured clockwise from up, so sin gives the x push and cos the y push; 23°
        // gives about (0.39, 0.92), a 1-unit push that is expected to walk, not run.
        double radians = degreesClockwiseFromUp * Math.PI / 180.0;
        Steer((float)Math.Sin(radians), (float)Math.Cos(radians), 1, false);
        Assert.Equal(expected, Pad.DireccionPad);
        Assert.False(Pad.Running);
    }

    [Theory]
    [InlineData(0.1f, InputManager.DireccionesPad.REPOSO, false)]
    [InlineData(0.3f, InputManager.DireccionesPad.E, false)]
    public void PadDeflectionGivesRestWalkOrRun(float units, InputManager.DireccionesPad expected, bool running)
    {
        // A 0.1-unit push, 10 pixels, is expected to stay at rest and 0.3 units to walk east; the
        // held 2-unit push above is the case that runs.
        Steer(units, 0f, 1, false);
        Assert.Equal(expected, Pad.DireccionPad);
        Assert.Equal(running, Pad.Running);
    }

    [Fact]
    public void FloatingPadStartsWhereTheDragBeganAndATapPressesOnRelease()
    {
        // Floating pad: the pad's centre is wherever the drag begins.
        Load(false);
        Vector2 start = new Vector2(1000, 500);
        Input.Feed(0, TouchPhase.Began, start);
        Engine.Step();
        // A 15-pixel drag is still at rest; later moves are measured from the start point, not
        // from the previous touch, since (200, 0) from the start reads as east.
        Input.Feed(0, TouchPhase.Moved, start + new Vector2(0, 15));
        Engine.Step();
        Assert.Equal(InputManager.DireccionesPad.REPOSO, Pad.DireccionPad);
        Input.Feed(0, TouchPhase.Moved, start + new Vector2(0, 100));
        Engine.Run(15);
        Assert.Equal(InputManager.DireccionesPad.N, Pad.DireccionPad);
        Input.Feed(0, TouchPhase.Moved, start + new Vector2(200, 0));
        Engine.Step();
        Assert.Equal(InputManager.DireccionesPad.E, Pad.DireccionPad);
        Input.Feed(0, TouchPhase.Ended, start);
        Engine.Run(3);

        // The jump button does nothing while only pressed; the jump comes on the frames after its
        // release.
        Input.Feed(1, TouchPhase.Began, JumpButton);
        Engine.Run(3);
        Assert.False(Airborne);
        Input.Feed(1, TouchPhase.Ended, JumpButton);
        Engine.Run(3);
        Assert.True(Airborne);

        // A mouse release over the barrier is one activation of the two it waits for.
        Place(4.2f, 0.5f);
        Engine.Run(5);
        // ScreenOf(6, 0.8) is (1600, 580) in screen pixels.
        Click(ScreenOf(6f, 0.8f));
        Assert.True(Find("BarrierBlock").activeSelf);

        AssertInputStaysOffThroughACinematic();
    }

    [Fact]
    public void WalkingSlidesAlongAnEdge()
    {
        Place(0.5f, -1.5f);
        // The push is about 1.8 units to the south-east; the south part is expected to be stopped
        // while the east part carries on along the edge, keeping y between -2 and -1.6.
        Steer(1.27f, -1.27f, 20);
        Assert.InRange(Player.groundedPosition.y, -2f, -1.6f);
        Assert.True(Player.groundedPosition.x > 2f);
        Assert.Equal(0, Player.floor);
    }

    [Fact]
    public void WalkingClimbsAOneFloorStepButNotAHigherOne()
    {
        // From x = 4 the walk north climbs to floor 1; from x = 2 the same walk stays on floor 0
        // below y = 2.
        Place(4f, 1.5f);
        Steer(0f, 1.8f, 30);
        Assert.Equal(1, Player.floor);
        Assert.True(Player.groundedPosition.y > 2.5f);

        Place(2f, 1.5f);
        Steer(0f, 1.8f, 30);
        Assert.Equal(0, Player.floor);
        Assert.True(Player.groundedPosition.y < 2f);
    }

    [Fact]
    public void WalkingNeverEntersANonPassable()
    {
        Place(-2f, -0.5f);
        Steer(1.8f, 0f, 1, false);
        float furthest = -2f;
        for (int i = 0; i < 40; i++)
        {
            Engine.Step();
            Vector2 p = Player.groundedPosition;
            // The box |x| < 0.7, -0.85 < y < -0.15 is the non-passable area, checked on each of
            // the 40 frames.
            Assert.False(Math.Abs(p.x) < 0.7f && p.y > -0.85f && p.y < -0.15f);
            furthest = Math.Max(furthest, p.x);
        }
        // This shows the player did walk east, so the check above did not pass just by standing
        // still.
        Assert.True(furthest > -1.6f);
    }

    [Fact]
    public void APlayerOverlappingAnObstacleIsPushedOut()
    {
        // (4, 1.8) overlaps an obstacle; within 10 frames the player is expected below y = 1.6 on
        // floor 0.
        Place(4f, 1.8f);
        Engine.Run(10);
        Assert.True(Player.groundedPosition.y < 1.6f);
        Assert.Equal(0, Player.floor);
    }

    [Fact]
    public void ABreakableTileBreaksUnderThePlayerWhoFallsAndComesBack()
    {
        // The tile is expected to hold for the 20 frames of walking, be gone 40 frames later with
        // the player dying, and then, after 60 frames more, the player should be back on land on
        // floor 0.
        Place(-4f, -0.5f);
        Steer(0f, -1f, 20);
        Assert.True(Find("Breakable").activeSelf);
        Engine.Run(40);
        Assert.False(Find("Breakable").activeSelf);
        Assert.Equal(LevelManager.PlayerState.DYING, Level.playerState);
        Engine.Run(60);
        Assert.Equal(LevelManager.PlayerState.ON_LAND, Level.playerState);
        Assert.Equal(0, Player.floor);
        Assert.InRange(Player.groundedPosition.y, -1f, 0f);
    }

    [Fact]
    public void AFountainTileHurtsAndKnocksThePlayerBack()
    {
        Place(-2f, -0.5f);
        Steer(0f, -1f, 14);
        // Health is read after the first hit and again 30 frames later, so the fountain is
        // expected to hurt only once while it knocks the player north.
        Assert.Equal(2, Player.GetComponent<PlayerCombat>().health);
        Engine.Run(30);
        Assert.Equal(LevelManager.PlayerState.ON_LAND, Level.playerState);
        Assert.True(Player.groundedPosition.y > -1f);
        Assert.Equal(2, Player.GetComponent<PlayerCombat>().health);
    }

    [Fact]
    public void JumpGoesTheLastWayAtRunSpeedAndLandsOnTheTileUnder()
    {
        EnableJump();
        // EnableJump has already shown the jump button, so placing the player back keeps it; a
        // 1-frame 0.5-unit push sets east as the last direction.
        Place(-4f, 0.5f);
        Steer(0.5f, 0f, 1);
        float x = Player.groundedPosition.x;
        Tap(JumpButton);
        Engine.Run(10);
        Assert.True(Player.floor > 0);
        // Only a walking push was given, yet 10 frames into the jump the player is expected 1.3 to
        // 1.8 units east and above floor 0.
        Assert.InRange(Player.groundedPosition.x - x, 1.3f, 1.8f);
        Engine.Run(60);
        Assert.False(Airborne);
        Assert.Equal(0, Player.floor);
        Assert.InRange(Player.groundedPosition.x, 3f, 5f);
    }

    [Fact]
    public void JumpLandsOnAHigherOrALowerFloor()
    {
        EnableJump();
        Place(-4.5f, 2.5f);
        // From (-4.5, 2.5) an east jump is expected to land on floor 2; from (4.8, 3) on floor 1,
        // a south jump lands on floor 0.
        JumpToward(0.5f, 0f);
        Engine.Run(80);
        Assert.False(Airborne);
        Assert.Equal(2, Player.floor);

        Place(4.8f, 3f, 1);
        JumpToward(0f, -0.5f);
        Engine.Run(80);
        Assert.False(Airborne);
        Assert.Equal(0, Player.floor);
    }

    [Fact]
    public void FallingToWaterRespawnsOnTheLastSolidGround()
    {
        EnableJump();
        Place(0.5f, -1.5f);
        // South of (0.5, -1.5) is water; the respawn is expected near x = 0.5, to one decimal
        // place, with y between -2 and -1.
        JumpToward(0f, -0.5f);
        RunUntil(() => Level.playerState != LevelManager.PlayerState.ON_LAND);
        Assert.Equal(LevelManager.PlayerState.DYING, Level.playerState);
        Engine.Run(70);
        Assert.Equal(LevelManager.PlayerState.ON_LAND, Level.playerState);
        Assert.Equal(0, Player.floor);
        Assert.Equal(0.5f, Player.groundedPosition.x, 1);
        Assert.InRange(Player.groundedPosition.y, -2f, -1f);
    }

    [Fact]
    public void AJumpNearTheBoatEmbarksThePlayer()
    {
        EnableJump();
        Place(-4f, -0.5f);
        JumpToward(0f, -0.5f);
        RunUntil(() => Level.playerState != LevelManager.PlayerState.ON_LAND);
        Assert.Equal(LevelManager.PlayerState.EMBARKING, Level.playerState);
        Engine.Run(60);
        Assert.Equal(LevelManager.PlayerState.ON_BOAT, Level.playerState);
        // Once on the boat, the player is expected to sit exactly on the boat's player position
        // and take that marker's sorting order.
        Assert.Equal(Find("JugadorPosicion").transform.position, Player.transform.position);
        Assert.Equal(Get<SpriteRenderer>("JugadorPosicion").sortingOrder, Get<SpriteRenderer>("PlayerSprite").sortingOrder);
    }

    [Fact]
    public void TheShadowLiesOnTheGroundAndTheRenderersKeepTheirOrder()
    {
        EnableJump();
        Place(-4f, 0.5f);
        JumpToward(0.5f, 0f);
        Engine.Run(10);
        Transform shadow = Find("Shadow").transform;
        // The shadow is expected half a unit below the grounded position for each floor, which
        // here puts it at y = 0.5.
        Assert.Equal(Player.groundedPosition.y - Player.floor * 0.5f, shadow.position.y, 3);
        Assert.Equal(0.5f, shadow.position.y, 1);
        // In the air, the shadow is expected to shrink below 0.4 and fade.
        Assert.True(shadow.localScale.x < 0.4f);
        Assert.True(Get<SpriteRenderer>("Shadow").color.a < 1f);

        SpriteRenderer body = Get<SpriteRenderer>("PlayerSprite"), hat = Get<SpriteRenderer>("PlayerHat");
        int before = body.sortingOrder;
        Place(-2f, -0.5f);
        // The fountain's hit is expected to change the body's sorting order while the hat stays
        // exactly one in front of it.
        Steer(0f, -1f, 14);
        Assert.Equal(LevelManager.PlayerState.TAKING_DAMAGE, Level.playerState);
        Assert.NotEqual(before, body.sortingOrder);
        Assert.Equal(1, hat.sortingOrder - body.sortingOrder);

        // On land, lower on the screen draws in front.
        Place(-4f, 0.5f);
        int higher = body.sortingOrder;
        Place(-4f, -0.5f);
        Assert.True(body.sortingOrder > higher);
    }

    [Fact]
    public void AnObjectInReachShowsItselfAndHidesWhenLeft()
    {
        // At (2, 0.5) the barrel is in reach; 20 frames give its fades and animations time to
        // start.
        Place(2f, 0.5f);
        Engine.Run(20);
        Barrel barrel = Get<Barrel>("Barrel");
        Assert.True(barrel.IsActive);
        Assert.Equal("FadeIn", Get<Animator>("HelpBubble").state);
        Assert.Equal("bubble press", Get<SpriteRenderer>("BubbleImage").sprite.name);
        Assert.Contains("PlayerEntered=True", Get<Animator>("Barrel").Parameters);
        Assert.True(Find("BarrelPressable").activeSelf);
        Assert.True(Find("BarrelHalo").activeSelf);
        Assert.NotEqual(1f, Find("BarrelPivote").transform.localScale.x);

        // One step after the player moves away, everything the barrel showed is expected to hide
        // again.
        Place(-4f, 0.5f);
        Engine.Step();
        Assert.False(barrel.IsActive);
        Assert.Equal("FadeOut", Get<Animator>("HelpBubble").state);
        Assert.False(Find("BarrelPressable").activeSelf);
        Assert.False(Find("BarrelHalo").activeSelf);
    }

    [Theory]
    [InlineData("Barrel", 1, 1, false)]
    [InlineData("SpikedBall", 1, 1, true)]
    [InlineData("SpikedBall", 1, 0, false)]
    public void AnObjectMatchesThePlayersFloorWithinItsMargin(string name, int playerFloor, int floorsBelow, bool matches)
    {
        // The same call with the player on floor 1 and one floor below allowed matches the ball
        // but not the barrel, and with no floor below allowed it does not match the ball.
        Assert.Equal(matches, Get<InGameObject>(name).CheckFloor(playerFloor, floorsBelow));
    }

    [Fact]
    public void TappingTheBarrelBreaksItOnceAndItsCoinsArePickedUp()
    {
        Place(2f, 0.5f);
        Engine.Run(5);
        // The tap lands at (1200, 480), just below the barrel.
        Tap(ScreenOf(2f, -0.2f));
        Assert.False(Find("BarrelBlock").activeSelf);
        Assert.Equal("DestroyBarrel", Get<Animator>("Barrel").state);
        Assert.Contains("Atacar=True", Get<Animator>("PlayerSprite").Parameters);
        Assert.False(Find("BarrelPressable").activeSelf);
        Engine.Run(40);
        Coin[] coins = UnityEngine.Object.FindObjectsOfType<Coin>();
        // 40 frames after the break, three coins are expected, all on floor 0.
        Assert.Equal(3, coins.Length);
        Assert.All(coins, c => Assert.Equal(0, c.floor));
        Engine.Run(120);
        // 120 frames more, no object named Barrel is expected to remain.
        Assert.DoesNotContain(Engine.Objects, o => o.name == "Barrel");

        foreach (Coin coin in coins)
        {
            // Place steps once and the loop steps again, so each coin gets two frames to be picked
            // up.
            Place(coin.transform.position.x, coin.transform.position.y);
            Engine.Step();
        }
        Assert.Equal(3, Level.coinsGathered);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<Coin>());
    }

    [Fact]
    public void TheBarrierOpensAfterAsManyActivationsAsPointAtIt()
    {
        Place(4.2f, 0.5f);
        Engine.Run(5);
        Vector2 barrier = ScreenOf(6f, 0.8f);
        // A mouse click and a touch tap on the same point are both expected to count toward
        // opening; the first alone changes nothing.
        Click(barrier);
        Assert.True(Find("BarrierBlock").activeSelf);
        Assert.Equal(LevelManager.PlayerState.ON_LAND, Level.playerState);
        Tap(barrier);
        Assert.False(Find("BarrierBlock").activeSelf);
        Assert.Equal(LevelManager.PlayerState.CINEMATIC, Level.playerState);
        Engine.Run(60);
        // During the cinematic the camera is expected to move to the barrier and keep its z of
        // -10, then go back to the origin when the cinematic ends.
        Assert.Equal(new Vector3(6f, 0.5f, -10f), Camera.main.transform.position);
        Assert.Equal("Open", Get<Animator>("Barrier").state);
        Engine.Run(120);
        Assert.Equal(new Vector3(0f, 0f, -10f), Camera.main.transform.position);
        Assert.Equal(LevelManager.PlayerState.ON_LAND, Level.playerState);
    }

    [Fact]
    public void ThePlatformLoopsWithWaitsAndCarriesThePlayer()
    {
        Place(6f, -1.5f);
        // 125 frames are expected to bring the platform to x = 8 with the player on it, 50 more
        // keep it waiting there, and 70 more carry both back below 7.5.
        Engine.Run(125);
        Transform platform = Find("Platform").transform;
        Assert.Equal(8f, platform.position.x, 2);
        Assert.Equal(8f, Player.groundedPosition.x, 1);
        Engine.Run(50);
        Assert.Equal(8f, platform.position.x, 2);
        Engine.Run(70);
        Assert.True(platform.position.x < 7.5f);
        Assert.True(Player.groundedPosition.x < 7.5f);
    }

    [Fact]
    public void ThePlatformIsNoGroundToComeBackTo()
    {
        Transform platform = Find("Platform").transform;
        EnableJump();
        Place(4.2f, -1.5f);
        // The test waits for a full trip out and back so the platform is at its west end before
        // the player walks east onto it.
        RunUntil(() => platform.position.x > 7.9f);
        RunUntil(() => platform.position.x < 6.05f);
        Steer(1.8f, 0f, 16);
        Engine.Run(100);
        Assert.True(Player.groundedPosition.x > 6.5f);
        JumpToward(0f, -0.5f);
        RunUntil(() => Level.playerState != LevelManager.PlayerState.ON_LAND);
        Engine.Run(70);
        Assert.Equal(LevelManager.PlayerState.ON_LAND, Level.playerState);
        // After falling from the platform, the respawn is expected between x = 4 and 5, off the
        // platform.
        Assert.InRange(Player.groundedPosition.x, 4f, 5f);
    }

    [Fact]
    public void ThePlatformLoopsBackToItsFirstWaypoint()
    {
        // No frame runs before the wait is zeroed and the waypoint (8, -1) added, so the first
        // trip already uses them.
        Load(true, 0);
        MovingPlatform platform = Get<MovingPlatform>("Platform");
        platform.waitTime = 0f;
        platform.AddNewPositionToGo(new Vector3(8f, -1f));
        // y above -1.02 means the platform has reached the added point; 70 frames later it is
        // expected to be heading back, below x = 7.5 and y = -1.5.
        RunUntil(() => platform.transform.position.y > -1.02f);
        Assert.Equal(8f, platform.transform.position.x, 2);
        Engine.Run(70);
        Assert.True(platform.transform.position.x < 7.5f);
        Assert.True(platform.transform.position.y < -1.5f);
    }

    /// <summary>Jumps east into the ball just ahead of the player on its path.</summary>
    static void JumpIntoTheBall()
    {
        EnableJump();
        // From (1.2, 1.5) an east jump meets the ball; 6 frames after the tap are enough for the
        // contact.
        Place(1.2f, 1.5f);
        JumpToward(0.5f, 0f);
        Engine.Run(6);
    }

    [Fact]
    public void TheSpikedBallHurtsAJumpingPlayerOncePerContactAndPauses()
    {
        MovingSpikedBall ball = Get<MovingSpikedBall>("SpikedBall");
        JumpIntoTheBall();
        Assert.Equal(4, Player.GetComponent<PlayerCombat>().health);
        Assert.False(ball.patrolActive);
        Assert.True(Find("HitParticles").activeSelf);
        // The ball is expected to hold its x for 20 frames after the hit and to patrol again
        // within 20 more, with health unchanged afterwards.
        float x = ball.transform.position.x;
        Engine.Run(20);
        Assert.Equal(x, ball.transform.position.x);
        Engine.Run(20);
        Assert.True(ball.patrolActive);
        Assert.False(Find("HitParticles").activeSelf);
        Engine.Run(60);
        Assert.Equal(4, Player.GetComponent<PlayerCombat>().health);

        // Standing in its way does not hurt.
        Place(ball.transform.position.x + 0.5f, 1.5f);
        Engine.Run(60);
        Assert.Equal(4, Player.GetComponent<PlayerCombat>().health);
    }

    [Fact]
    public void ABallTouchedAgainWhileStoppedPatrolsAgain()
    {
        MovingSpikedBall ball = Get<MovingSpikedBall>("SpikedBall");
        JumpIntoTheBall();
        Assert.True(Airborne);
        // The contact is called again by hand while the ball is stopped and the player is still in
        // the air.
        ball.OnPlayerEnter();
        Engine.Run(60);
        Assert.True(ball.patrolActive);
    }

    [Fact]
    public void ABallWithOnePositionStaysWhereItIs()
    {
        Load(true, 0);
        MovingSpikedBall ball = Get<MovingSpikedBall>("SpikedBall");
        // The second waypoint is removed before any frame runs, so the ball is expected never to
        // leave (2, 1.5).
        ball.positionToGo.RemoveAt(1);
        Engine.Run(60);
        Assert.Equal(new Vector3(2f, 1.5f), ball.transform.position);
    }

    [Fact]
    public void AHitShortensTheBallsNextWait()
    {
        MovingSpikedBall ball = Get<MovingSpikedBall>("SpikedBall");
        JumpIntoTheBall();
        Engine.Run(30);
        // After the hit, frames run until the ball reaches x = 3.8; the loop below then counts the
        // frames it stands still.
        for (int i = 0; i < 300 && ball.transform.position.x < 3.8f; i++)
            Engine.Step();
        int still = 0;
        float x = ball.transform.position.x;
        do
        {
            Engine.Step();
            still++;
        } while (ball.transform.position.x == x && still < 100);
        // About 30 frames, half a second at 60 frames a second, is the shortened wait expected
        // after a hit.
        Assert.InRange(still, 25, 35);
    }

    [Fact]
    public void AnIdleBallFacesThePlayer()
    {
        MovingSpikedBall ball = Get<MovingSpikedBall>("SpikedBall");
        // With patrol off, the ball's animator state is expected to follow where the player
        // stands.
        ball.patrolActive = false;
        Place(4f, 1.5f);
        Engine.Step();
        Assert.Equal("ParrotFlyNoreste", Get<Animator>("SpikedBall").state);
        Place(-2f, -0.5f);
        Engine.Step();
        Assert.Equal("ParrotFlySuroeste", Get<Animator>("SpikedBall").state);
    }

    [Fact]
    public void HintsShowOnceFollowTheControlAndSkip()
    {
        Animator help = Get<Animator>("InitialHelp");
        Transform hand = Find("Hand").transform;
        Engine.Run(2);
        Assert.Equal("HelpMove", help.state);
        // Before any move, the move hint is expected with the hand at (-7.3, -4.7) and the jump
        // button hidden.
        Assert.Equal(new Vector3(-7.3f, -4.7f), hand.position);
        Assert.False(Find("JumpButton").activeSelf);

        EnableJump();
        Assert.Equal("HelpJump", help.state);
        Assert.True(Find("JumpButton").activeSelf);
        Assert.Equal(new Vector3(10.2f, -5.2f), hand.position);

        // The tap lands at (1900, 920) and is expected to dismiss the hint; walking onto the jump
        // hint again is not expected to bring it back.
        Tap(ScreenOf(9f, 4.2f));
        Assert.Equal("Idle", help.state);
        Place(-4f, 0.5f);
        EnableJump();
        Assert.Equal("Idle", help.state);

        // Standing at (0.5, 0.5) is expected to show the break hint with the hand at (1.2, -0.2),
        // and standing at (8, 0.5) the next hint.
        Place(0.5f, 0.5f);
        Engine.Step();
        Assert.Equal("HelpBreak", help.state);
        Assert.Equal(new Vector3(1.2f, -0.2f), hand.position);

        Place(8f, 0.5f);
        Engine.Step();
        Assert.Equal("HelpFindOldMan", help.state);
    }
}
