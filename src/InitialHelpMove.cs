/*
 * A tutorial trigger that drops out of the player's entered objects, requests the move hint during
 * the initial tutorial, and then switches off its activation range object.
 */
using UnityEngine;

public class InitialHelpMove : InGameObject
{
    [Header("InitialHelpMove")]
    public GameObject activationRangeGO;
    public override void OnPlayerEnter()
    {
        base.OnPlayerEnter();
        if (PlayerMovement.Instance.ObjectsEntered.Contains(this))
        {
            PlayerMovement.Instance.ObjectsEntered.Remove(this);
        }

        if (GameManager.Instance.isInInitialGameFlowTutorial && InitialHelp.Instance)
        {
            //mostrar help MOVE
            InitialHelp.Instance.ShowHelp(InitialHelp.HelpClip.Move);
        }
        activationRangeGO.SetActive(false);
    }
}
