/*
 * A tutorial trigger that leaves the player's entered objects, requests the old man hint (which
 * shows no hand) during the initial tutorial, and then switches off its activation range object.
 */
using UnityEngine;

public class InitialHelpOldman : InGameObject {
    [Header("InitialHelpOldman")]
    public GameObject activationRangeGO;
    public override void OnPlayerEnter()
    {
        base.OnPlayerEnter();
        Debug.Log("eo eo eo");
        if (PlayerMovement.Instance.ObjectsEntered.Contains(this))
        {
            PlayerMovement.Instance.ObjectsEntered.Remove(this);
        }

        if (GameManager.Instance.isInInitialGameFlowTutorial && InitialHelp.Instance)
        {
            //mostrar help OldMan
            InitialHelp.Instance.ShowHelp(InitialHelp.HelpClip.OldMan);
        }
        activationRangeGO.SetActive(false);
    }
}
