/*
 * Base for board objects: it holds the floor an object stands on, a type tag and a help bubble,
 * and it reacts to the player entering or leaving. OnPlayerEnter marks the object active, fades in
 * its bubble unless it has none, and fires the animator's PlayerEntered trigger. OnPlayerExit
 * fades the bubble out and clears the flag.
 */
using UnityEngine;

/// <summary>
/// This class is used as a base class for all game objects in the game's board.
/// </summary>
public abstract class InGameObject : MonoBehaviour
{
    [Header("In Game Object")]
    public int floor;
    public int floorMargin;

    public InGameObjectType objectType;
    public bool IsActive;
    [HideInInspector]
    public int objectID;

    [Header("Help bubble")]
    public BubbleImageType bubbleImageType;

    /// <summary>
    /// Set in Start, so any override of Start has to call base.Start. The field stays null when
    /// there is no Animator, and OnPlayerEnter then skips the trigger.
    /// </summary>
    protected Animator _anim;

    public enum InGameObjectType
    {
        DOCK,
        CARNIVOROUSPLANT,
        MINES,
        CANNON,
        CANNON_GROUP,
        PROJECTILE,
        DOOR,
        SWITCH,
        MOVING_PLATFORM,
        CHEST,
        BARRIER,
        KEY,
        CRYSTAL,
        HOUSE,
        CHECKPOINT,
        BOX,
        VASE,
        BARREL,
        COIN,
        COLLECTIBLE,
        BOMBARDMENT_ZONE,
        BOMBARDMENT_DANGER_ZONE,
        MANIVELA,
        THROW_STONE,
        BREAKABLE_WALL,
        USABLE_CANNON,
        ROPE,
        HANDLE,
        DROPPED_CANNONBALL,
        SABIO,
        BOAT,
        AQUATIC_COIN,
        PROJECTILE_STOPPER,
        PALM_TREE,
        MOVING_SPIKED_BALL,
        BOMBARDMENT_POINT,
        SCRUB_BROWN,
        SCRUB_GREEN,
        SCRUB_PURPLE,
        WATER_ROCK1,
        WATER_ROCK2,
        WATER_ROCK3,
        ROOTS,
        STARFISH,
        SHELL1,
        SHELL2,
        VOLCANIC_TREE,
        VOLCAN,
        SHELL3,
        FLOATING_TILE_SHADOW,
        DANGERLAVA,
        VOLCAN2,
        MAP_CENTER,
        HELP_MOVE,
        HELP_BREAK,
        HELP_JUMP,
        HELP_OLDMAN,
        BOAT_BLOCKER
    }

    protected virtual void Start()
    {
        _anim = GetComponent<Animator>();
    }

    /// <summary>
    /// Returns true only when the gap is within floorMargin and the player's floor minus the gap
    /// equals this floor. With floor 2 and margin 1, player floor 3 and gap 1 gives true, while gap
    /// 2 gives false.
    /// </summary>
    public bool CheckFloor(int playerFloor, int floorGap)
    {
        if (floorGap > floorMargin)
        {
            return false;
        }

        if ((playerFloor - floorGap) != floor)
            return false;
        else
            return true;
    }

    public virtual void OnPlayerEnter()
    {
        IsActive = true;
        if (bubbleImageType != BubbleImageType.NoBubble)
        {
            HelpBubbleManager.Instance.fadeInBubble(bubbleImageType);
        }
        if (_anim)
        { 
            _anim.SetTrigger("PlayerEntered");
        }

    }

    public virtual void OnPlayerExit()
    {
        if (bubbleImageType != BubbleImageType.NoBubble)
        {
            HelpBubbleManager.Instance.fadeOutBubble();
        }

        IsActive = false;
    }

}
