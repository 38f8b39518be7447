using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Holds what the player is doing in the level and starts the level: the player is placed on the spawn
/// tile and the input is switched on.
/// </summary>
public class LevelManager : MonoBehaviour
{
    public enum PlayerState { ON_LAND, PAUSE, CINEMATIC, TAKING_DAMAGE, DYING, EMBARKING, DISEMBARKING, ATTACKING, ON_BOAT }

    static LevelManager s_levelManager = null;
    public static LevelManager Instance
    {
        get { return s_levelManager; }
    }

    // Paused until the level has started.
    public PlayerState playerState = PlayerState.PAUSE;
    public bool gameStarted = false;
    public GameObject LastSpawnPointGO;
    public int coinsGathered = 0;

    [Header("Cinematic")]
    public float cameraSpeed = 8f;

    void Awake()
    {
        s_levelManager = this;
    }

    void OnDestroy()
    {
        s_levelManager = null;
    }

    void Start()
    {
        StartCoroutine(StartLevel());
    }

    IEnumerator StartLevel()
    {
        // One frame first, so the player and the input have run their own Start.
        yield return null;
        PlayerMovement.Instance.RespawnAtLastSaveGround();
        playerState = PlayerState.ON_LAND;
        gameStarted = true;
        InputManager.Instance.ActivateInput();
    }

    /// <summary>
    /// The camera glides to a point, the callback runs there, and after the given seconds the camera
    /// glides back; the player stays in CINEMATIC meanwhile.
    /// </summary>
    public void moveCameraToAndBackAgain(Vector2 from, Vector2 to, Action callback, float seconds)
    {
        StartCoroutine(CameraToAndBackAgain(from, to, callback, seconds));
    }

    IEnumerator CameraToAndBackAgain(Vector2 from, Vector2 to, Action callback, float seconds)
    {
        playerState = PlayerState.CINEMATIC;
        Transform cameraTransform = Camera.main.transform;
        yield return GlideCamera(cameraTransform, to);
        callback();
        yield return new WaitForSeconds(seconds);
        yield return GlideCamera(cameraTransform, from);
        playerState = PlayerState.ON_LAND;
    }

    IEnumerator GlideCamera(Transform cameraTransform, Vector2 target)
    {
        Vector3 destination = new Vector3(target.x, target.y, cameraTransform.position.z);
        while (cameraTransform.position != destination)
        {
            cameraTransform.position = Vector3.MoveTowards(cameraTransform.position, destination, cameraSpeed * Time.deltaTime);
            yield return null;
        }
    }
}
