// The level scene, laid out from the game's classes as the editor would. The board is a grid of tiles
// 2 wide and 1 tall; a tile at column x and row y on floor f sits at (x, y + f/2), its top face one
// floor higher. Art is left blank.
using System.Collections.Generic;
using UnityEngine;
using static SceneKit;

public static class LevelScene
{
    static readonly string[] Sounds = { "run", "walk", "jump", "coin", "break wood", "break tile", "parrot attack", "pain" };

    /// <summary>The level in its first-run flow, with the classic (fixed) pad or the floating one.</summary>
    public static void Build(bool classic)
    {
        Screen.width = 2000;
        Screen.height = 1000;
        Screen.dpi = 254f;
        Make("MainCamera", null, 0f, 0f).Add<Camera>().transform.localPosition = new Vector3(0f, 0f, -10f);
        Sound(Sounds);

        GameManager gameManager = Make("GameManager").Add<GameManager>();
        gameManager.isInInitialGameFlowTutorial = true;
        LevelManager levelManager = Make("LevelManager").Add<LevelManager>();

        // The main island: five columns, rows -2 to 1 on floor 0, its north row raised.
        var board = Make("Board").transform;
        GameObject spawn = null;
        foreach (float x in new[] { -4f, -2f, 0f, 2f, 4f })
            for (int y = -2; y <= 1; y++)
            {
                if (x == -4f && y == -2 || x == -2f && y == -2)
                    continue;
                GameObject tile = MakeTile("Tile_" + x + "_" + y, board, x, y, 0);
                if (x == -4f && y == 0)
                    spawn = tile;
            }
        MakeTile("Tile_-4_2", board, -4f, 2, 0);
        MakeTile("High_-2_2", board, -2f, 2, 2);
        MakeTile("High_0_2", board, 0f, 2, 2);
        MakeTile("High_2_2", board, 2f, 2, 2);
        MakeTile("Step", board, 4f, 2, 1);
        levelManager.LastSpawnPointGO = spawn;

        GameObject breakable = MakeTile("Breakable", board, -4f, -2, 0);
        breakable.GetComponent<Tile>().type = Tile.TileType.Breakable;
        breakable.Add<TileBreakable>();

        GameObject fountain = MakeTile("Fountain", board, -2f, -2, 0);
        fountain.GetComponent<Tile>().type = Tile.TileType.Fountain;
        fountain.Add<TileFountain>();
        Make("ActivationRange", fountain.transform, 0f, 0f, FountainLayer).Box(2f, 1f, 0f, 0.5f);

        GameObject rock = Make("Rock", board, 0f, -1f, NonPassableLayer);
        rock.Add<NonPassable>();
        rock.Box(1.4f, 0.7f, 0f, 0.5f);

        // The passage east is closed by the barrier; the islet beyond holds the old man.
        MakeTile("Passage", board, 6f, 0, 0);
        foreach (int y in new[] { -1, 0, 1 })
            MakeTile("Islet_8_" + y, board, 8f, y, 0);

        Barrier barrier = MakeBarrier(6f, 0f);
        Barrel barrel = MakeBreakable<Barrel>("Barrel", "DestroyBarrel", 2f, -1f);
        barrel.numberOfCoins = 3;
        barrel.passableZoneTile = MakeTile("BarrelBlock", board, 2f, -1, 2).GetComponent<Tile>();
        barrel.objectToActivate = barrier;
        InitialHelpBreak helpBox = MakeBreakable<InitialHelpBreak>("HelpBox", "DestroyBox", 0f, 1f);
        helpBox.numberOfCoins = 2;
        helpBox.passableZoneTile = MakeTile("HelpBoxBlock", board, 0f, 1, 3).GetComponent<Tile>();
        helpBox.objectToActivate = barrier;

        MakePlatform(new Vector2(6f, -2f), new Vector2(8f, -2f));
        MakeSpikedBall(new Vector2(2f, 1.5f), new Vector2(4f, 1.5f));

        GameObject range;
        MakeHint<InitialHelpMove>("HelpMoveTrigger", -4f, 0f, out range).activationRangeGO = range;
        MakeHint<InitialHelpJump>("HelpJumpTrigger", -4f, 1f, out range).activationRangeGO = range;
        MakeHint<InitialHelpOldman>("HelpOldManTrigger", 8f, 0f, out range).activationRangeGO = range;

        MakeBoat(-4f, -4.5f);
        MakeInput(classic, MakePlayer());
        MakeHelp();

        GameObject coin = Make("Coin");
        coin.Add<Coin>();
        coin.Add<SpriteRenderer>().sprite = Art("coin");
        Make("CoinRange", coin.transform, 0f, 0f, ObjectsLayer).Circle(0.4f);
        Pool("coins", coin, 10);
    }

    static GameObject MakeTile(string name, Transform parent, float x, float y, int floor)
    {
        GameObject go = Make(name, parent, x, y + floor / 2f, TilesLayer);
        go.Add<Tile>().floor = floor;
        go.Box(2f, 1f, 0f, 0.5f);
        return go;
    }

    static T MakeHint<T>(string name, float x, float y, out GameObject range) where T : InGameObject
    {
        GameObject go = Make(name, null, x, y);
        range = Make(name + "Range", go.transform, 0f, 0f, ObjectsLayer);
        range.Box(2f, 1f, 0f, 0.5f);
        return go.Add<T>();
    }

    /// <summary>The parts every interactable object has: range, pressable part, pivot and halo.</summary>
    static void Interactuable(InteractuableObject target, float range)
    {
        Transform t = target.transform;
        target.ActivationRange = Make(target.name + "Range", t, 0f, 0.5f, ObjectsLayer);
        target.ActivationRange.Circle(range);
        target.pressablePart = Make(target.name + "Pressable", t, 0f, 0.8f, InteractuableLayer);
        target.pressablePart.Circle(0.7f);
        target.pressablePart.SetActive(false);
        target.pivote = Make(target.name + "Pivote", t, 0f, 0.5f);
        target.pivote.Add<SpriteRenderer>().sprite = Art(target.name);
        target.highlightHalo = Make(target.name + "Halo", target.pivote.transform);
        target.highlightHalo.Add<SpriteRenderer>();
        target.highlightHalo.SetActive(false);
        target.bubbleImageType = BubbleImageType.Press;
    }

    /// <summary>A breakable object whose break clip plays the sound and drops the coins.</summary>
    static T MakeBreakable<T>(string name, string clip, float x, float y) where T : InteractuableObject
    {
        GameObject go = Make(name, null, x, y);
        go.Animated(Clip(clip, 1f, (0.2f, "animSoundBreak"), (0.5f, "animSpawnContent")));
        T breakable = go.Add<T>();
        Interactuable(breakable, 1.8f);
        return breakable;
    }

    static Barrier MakeBarrier(float x, float y)
    {
        GameObject go = Make("Barrier", null, x, y);
        Barrier barrier = go.Add<Barrier>();
        barrier.barrierAnimator = go.Animated(Clip("Open", 1f));
        Interactuable(barrier, 2.5f);
        barrier.NonPassable = Make("BarrierBlock", go.transform, 0f, 0f, NonPassableLayer);
        barrier.NonPassable.Add<NonPassable>();
        barrier.NonPassable.Box(2f, 1f, 0f, 0.5f);
        barrier.CameraPointToCinematic = Make("BarrierCameraPoint", go.transform, 0f, 0.5f).transform;
        return barrier;
    }

    static void MakePlatform(Vector2 from, Vector2 to)
    {
        GameObject go = Make("Platform", null, from.x, from.y);
        MovingPlatform platform = go.Add<MovingPlatform>();
        platform.positionToGo = new List<Vector2> { from, to };
        GameObject top = Make("PlatformTile", go.transform, 0f, 0f, TilesLayer);
        platform.pivote = top.Add<Tile>();
        top.Box(2f, 1f, 0f, 0.5f);
        // A little wider than its tile, so a player stepping on is already on board.
        Make("PlatformRange", go.transform, 0f, 0f, ObjectsLayer).Box(2.8f, 1.8f, 0f, 0.5f);
    }

    static void MakeSpikedBall(Vector2 from, Vector2 to)
    {
        GameObject go = Make("SpikedBall", null, from.x, from.y);
        go.Animated();
        go.Add<SpriteRenderer>().sprite = Art("spiked ball");
        MovingSpikedBall ball = go.Add<MovingSpikedBall>();
        ball.positionToGo = new List<Vector2> { from, to };
        ball.facePlayer = true;
        // A jumping player is hit up to two floors above the ball.
        ball.floorMargin = 2;
        ball.hitParticles = Make("HitParticles", go.transform);
        ball.hitParticles.SetActive(false);
        Make("SpikedBallRange", go.transform, 0f, 0f, ObjectsLayer).Circle(0.6f);
    }

    static void MakeBoat(float x, float y)
    {
        GameObject go = Make("Boat", null, x, y);
        go.Add<SpriteRenderer>().sprite = Art("boat");
        Boat boat = go.Add<Boat>();
        GameObject seat = Make("JugadorPosicion", Make("Pivote", go.transform).transform);
        seat.Add<SpriteRenderer>();
        boat.playerPosOnBoat = seat.transform;
    }

    /// <summary>The player, with its direction arrow returned for the input.</summary>
    static Transform MakePlayer()
    {
        GameObject go = Make("Player");
        Transform t = go.transform;
        GameObject sprite = Make("PlayerSprite", t);
        sprite.Add<SpriteRenderer>().sprite = Art("player");
        sprite.Animated();
        GameObject hat = Make("PlayerHat", t, 0f, 0.6f);
        hat.Add<SpriteRenderer>().sortingOrder = 1;
        GameObject shadow = Make("Shadow", t);
        shadow.Add<SpriteRenderer>().sprite = Art("shadow");
        GameObject arrow = Make("DirectionArrow", t);
        arrow.Add<SpriteRenderer>().enabled = false;
        GameObject smoke = Make("Smoke", t);

        PlayerMovement player = go.Add<PlayerMovement>();
        player.tilesMask = Mask(TilesLayer);
        player.tileFountainMask = Mask(FountainLayer);
        player.objectMask = Mask(ObjectsLayer);
        player.nonPassableMask = Mask(NonPassableLayer);
        player._shadow = shadow.transform;
        player.objectiveArrowPos = Make("ObjectiveArrow", t, 0f, 1.5f).transform;
        go.Add<PlayerSorting>()._smokeRenderer = smoke.Add<SpriteRenderer>();
        go.Add<PlayerCombat>();
        return arrow.transform;
    }

    /// <summary>
    /// Both input managers, as the level has them; only the one asked for is enabled and takes the input.
    /// The pad sits low on the left, the jump button low on the right, on the buttons layer.
    /// </summary>
    static void MakeInput(bool classic, Transform directionArrow)
    {
        GameObject go = Make("InputManager");
        InputManager[] managers = { go.Add<InputManagerClassic>(), go.Add<InputManagerFloating>() };
        GameObject pad = Make("Pad", null, -8.5f, -3.5f);
        pad.Add<SpriteRenderer>().sprite = Art("pad");
        GameObject jump = Make("JumpButton", null, 9f, -4f, ButtonsLayer);
        jump.Add<JumpButton>();
        jump.Circle(0.7f);
        // In the first-run flow jump waits for its hint.
        jump.SetActive(false);
        foreach (InputManager manager in managers)
        {
            manager.pad = pad.transform;
            manager.jumpButton = jump.transform;
            manager.directionArrow = directionArrow;
            manager.mascaraBotones = Mask(ButtonsLayer);
            manager.mascaraInteractuable = Mask(InteractuableLayer);
        }
        managers[classic ? 1 : 0].enabled = false;
    }

    /// <summary>The hint overlay with its hand and skip button, and the help bubble.</summary>
    static void MakeHelp()
    {
        GameObject help = Make("InitialHelp");
        help.Animated();
        help.Add<InitialHelp>().handPivot = Make("Hand", help.transform).transform;
        GameObject skip = Make("SkipHelpButton", null, 9f, 4.2f, ButtonsLayer);
        skip.Add<SkipHelpButton>();
        skip.Circle(0.6f);

        GameObject bubble = Make("HelpBubble");
        bubble.Animated();
        HelpBubbleManager bubbles = bubble.Add<HelpBubbleManager>();
        bubbles.bubbleImage = Make("BubbleImage", bubble.transform).Add<SpriteRenderer>();
        bubbles.bubbleSprites = new[] { null, Art("bubble press"), Art("bubble jump"), Art("bubble talk") };
    }
}
