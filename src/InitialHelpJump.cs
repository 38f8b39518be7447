/*
 * A tutorial trigger that, on entry, leaves the player's entered objects and, during the initial
 * tutorial, shows the jump hint and turns jumping on. It switches off its activation range object
 * in every case.
 */
using UnityEngine;

public class InitialHelpJump : InGameObject {
    [Header("InitialHelpJump")]
    public GameObject activationRangeGO;

    public override void OnPlayerEnter()
    {
        base.OnPlayerEnter();
        if (PlayerMovement.Instance.ObjectsEntered.Contains(this))
        {
            PlayerMovement.Instance.ObjectsEntered.Remove(this);
        }

        if (GameManager.Instance.isInInitialGameFlowTutorial)
        {
            //mostrar help JUMP
            if (InitialHelp.Instance)
                InitialHelp.Instance.ShowHelp(InitialHelp.HelpClip.Jump);
            //habilitar el saltar
            if (InputManager.Instance)
                InputManager.Instance.JumpEnabled = true;
        }

        activationRangeGO.SetActive(false);
    }
}
