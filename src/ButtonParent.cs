using UnityEngine;

/// <summary>
/// Something the player presses: a button on the level's screen, found by the input managers under a
/// tap, or a button of the menu.
/// </summary>
public abstract class ButtonParent : MonoBehaviour
{
    public abstract void ButtonPressed();
}
