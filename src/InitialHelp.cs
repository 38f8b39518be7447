/*
 * A single overlay that stays centred on the main camera, plays a tutorial help clip on request
 * and keeps a hand pivot beside the control or object the clip refers to. ShowHelp picks the clip
 * and the transform to follow; the move help first waits until a LevelManager exists and the game
 * has started. LateUpdate then places the overlay and the hand every frame.
 */
using System.Collections;
using UnityEngine;


[RequireComponent(typeof(Animator))]
public class InitialHelp : MonoBehaviour {

    public enum HelpClip { Move, Jump, Break, OldMan }

    public Transform handPivot;
    Vector3 handOffset = new Vector3(1.2f, -1.2f, 0f);
    Vector3 handPosition;
    Transform handFollow;

    Animator _anim;
    Transform _tCamera;
    Vector3 _position = Vector3.zero;

    #region The Singleton
    static InitialHelp s_initialHelp = null;
    public static InitialHelp Instance
    {
        get
        {
            return s_initialHelp;
        }
    }
    #endregion
    void Awake()
    {
        // The first instance registers itself, and any later one destroys its own GameObject.
        if (s_initialHelp == null)
        {
            s_initialHelp = this;
            _anim = GetComponent<Animator>();
            _tCamera = Camera.main.transform;
        }
        else
            Destroy(gameObject);
    }

    void OnDestroy()
    {
        if (s_initialHelp == this)
            s_initialHelp = null;
    }


    public void ShowHelp(HelpClip _clipRequested)
    {
        if (_clipRequested == HelpClip.Jump)
        {
            _anim.Play("HelpJump");
            if (InputManager.Instance)
                handFollow = InputManager.Instance.jumpButton;
        }
        else if (_clipRequested == HelpClip.Break)
        {
            _anim.Play("HelpBreak");
            // The hand points at the first InitialHelpBreak found in the scene. If none exists,
            // handFollow keeps whatever it followed before.
            InitialHelpBreak helpBreak = FindObjectOfType<InitialHelpBreak>();
            if (helpBreak)
                handFollow = helpBreak.transform;
        }
        else if (_clipRequested == HelpClip.OldMan)
        {
            _anim.Play("HelpFindOldMan");
            handFollow = null;
        }
        else if (_clipRequested == HelpClip.Move)
            StartCoroutine(ShowMoveHelp());
    }
    /// <summary>
    /// This only returns the animator to Idle; handFollow is left as it is.
    /// </summary>
    public void Skip()
    {
        _anim.Play("Idle");
    }

    IEnumerator ShowMoveHelp()
    {
        do
        {
            yield return null;
        } while (!LevelManager.Instance || !LevelManager.Instance.gameStarted);

        if (InputManager.Instance)
            handFollow = InputManager.Instance.pad;

        _anim.Play("HelpMove");
    }


    void LateUpdate()
    {
        // This runs after every Update of the frame, so it reads the camera's final position.
        _position = _tCamera.position;
        _position.z = 0;
        transform.position = _position;

        // Placing hand
        if (handFollow != null)
        {
            // The hand sits 1.2 right and 1.2 down from its target with z 0, so a target at
            // (4,-2,5) puts it at (5.2,-3.2,0).
            handPosition = handFollow.position + handOffset;
            handPosition.z = 0;
            handPivot.position = handPosition;
        }
    }

}
