using System.Collections;
using UnityEngine;

/// <summary>
/// The boat at the shore: a player who jumps to it is carried to its seat and stays there.
/// </summary>
public class Boat : MonoBehaviour
{
    static Boat s_boat = null;
    public static Boat Instance
    {
        get { return s_boat; }
    }

    public Transform playerPosOnBoat;

    void Awake()
    {
        s_boat = this;
    }

    void OnDestroy()
    {
        s_boat = null;
    }

    public void boatPressed()
    {
        StartCoroutine(embark());
    }

    IEnumerator embark()
    {
        LevelManager.Instance.playerState = LevelManager.PlayerState.EMBARKING;
        Transform player = PlayerMovement.Instance.transform;
        while (player.position != playerPosOnBoat.position)
        {
            player.position = Vector3.MoveTowards(player.position, playerPosOnBoat.position, PlayerMovement.Instance.embarkingSpeed * Time.deltaTime);
            yield return null;
        }
        LevelManager.Instance.playerState = LevelManager.PlayerState.ON_BOAT;
    }
}
