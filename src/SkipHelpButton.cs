/*
 * Pressing this button returns the help overlay to its idle clip, if an overlay exists.
 */
using UnityEngine;

public class SkipHelpButton : ButtonParent {
    public override void ButtonPressed()
    {
        if(InitialHelp.Instance)
        InitialHelp.Instance.Skip();
    }
}
