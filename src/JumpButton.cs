using UnityEngine;

/// <summary>
/// The jump button on the level's screen.
/// </summary>
public class JumpButton : ButtonParent
{
    public override void ButtonPressed()
    {
        InputManager.Instance.JumpButtonPressed();
    }
}
