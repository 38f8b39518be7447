using UnityEngine;

/// <summary>
/// A coin of the "coins" pool, dropped on the board; the player picks it up by walking over it.
/// </summary>
public class Coin : InGameObject
{
    public void PlaceCoin(int coinFloor)
    {
        floor = coinFloor;
        IsActive = false;
    }

    public override void OnPlayerEnter()
    {
        base.OnPlayerEnter();
        MusicManager.PlayEffect("coin");
        LevelManager.Instance.coinsGathered++;
        // Back to the pool.
        gameObject.SetActive(false);
    }
}
