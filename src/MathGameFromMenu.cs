using UnityEngine;

/// <summary>
/// A math game's button in the menu's math zone.
/// </summary>
public class MathGameFromMenu : ButtonParent
{
    public override void ButtonPressed()
    {
        MenuUIManager.Instance.tutorialPressedGoToMathGame = true;
        GameManager.Instance.GoToMathPuzzle(this);
    }
}
