/*
 * A breakable container that works once when activated: it hides its blocking tile, plays its
 * break animation and the player's attack, hides its controls and removes itself from the player's
 * entered objects. Later, animSpawnContent scatters pooled coins around it and destroys the barrel
 * two seconds after that.
 */
using UnityEngine;

public class Barrel : InteractuableObject
{
    [Header("Barrel")]
    public int numberOfCoins;
    bool alreadyBroken;
    public static GameObject coinPrefab;
    Vector3 newCoinPos;
    Vector2 randomPosVector;

    public Tile passableZoneTile;
    public int passableZoneFloorOffset = 2;

    protected override void Start()
    {
        base.Start();
        // The blocking tile sits passableZoneFloorOffset floors above the barrel, so floor 1 with
        // the default offset of 2 gives the tile floor 3.
        passableZoneTile.floor = floor + passableZoneFloorOffset;
    }

    public override void Activate(InteractuableObject activator = null)
    {
        // Because of alreadyBroken, every activation after the first does nothing.
        if (!alreadyBroken)
        {
            passableZoneTile.gameObject.SetActive(false);
            highlightHalo.SetActive(false);
            GetComponent<Animator>().Play("DestroyBarrel");
            PlayerMovement.Instance.GetComponent<PlayerCombat>().playAttackAnim(this.gameObject);

            alreadyBroken = true;
            ActivationRange.SetActive(false);
            pressablePart.SetActive(false);

            if (PlayerMovement.Instance.ObjectsEntered.Contains(this))
            {
                PlayerMovement.Instance.ObjectsEntered.Remove(this);
            }
        }
    }

    public void animSoundBreak()
    {
        MusicManager.PlayEffect("break wood");
    }

    public void animSpawnContent()
    {
        if (coinPrefab == null)
        {
            // The prefab is static, so it is loaded once and shared by every barrel.
            coinPrefab = (GameObject)Resources.Load("InGameObjects/Pickable/Coin", typeof(GameObject));
        }

        for (int i = 0; i < numberOfCoins; i++)
        {
            // Each coin lands within 0.8 of a point one unit above the barrel, at z -2: a barrel
            // at (3,5,0) with a circle sample of (0.5,-0.25) puts the coin at (3.4,5.8,-2).
            randomPosVector = Random.insideUnitCircle * 0.8f;
            newCoinPos = transform.position+Vector3.up;
            newCoinPos.x += randomPosVector.x;
            newCoinPos.y += randomPosVector.y;
            newCoinPos.z = -2;

            GameObject go = ObjectPool.Pools["coins"].GetGameObject(newCoinPos);
            if (go != null)
            {
                go.GetComponent<Coin>().PlaceCoin(floor);
            }
        }
        Destroy(gameObject, 2f);
    }
}
