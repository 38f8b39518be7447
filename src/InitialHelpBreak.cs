/*
 * A breakable tutorial box that works once when activated: it hides its blocking tile, plays
 * DestroyBox with the player's attack and leaves the player's entered objects. animSpawnContent
 * scatters pooled coins and destroys the box two seconds later. Entering it during the initial
 * tutorial also requests the break hint, whose hand goes to the first InitialHelpBreak in the
 * scene.
 */
using System.Collections.Generic;
using UnityEngine;

public class InitialHelpBreak : InteractuableObject
{
    [Header("InitialHelpBreak")]
    public int numberOfCoins;
    bool alreadyBroken;
    Vector3 newCoinPos;
    Vector2 randomPosVector;

    public Tile passableZoneTile;
    public int passableZoneFloorOffset = 3;

    protected override void Start()
    {
        base.Start();
        // With floor 0 and the default offset of 3, the tile is on floor 3.
        passableZoneTile.floor = floor + passableZoneFloorOffset;
    }

    public override void Activate(InteractuableObject activator = null)
    {
        if (!alreadyBroken)
        {
            passableZoneTile.gameObject.SetActive(false);
            highlightHalo.SetActive(false);
            GetComponent<Animator>().Play("DestroyBox");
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
        //gold coins
        for (int i = 0; i < numberOfCoins; i++)
        {
            // Coins land within 0.8 of the point one unit above the box, at z -2; when the pool
            // returns null, that coin is skipped.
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

    public override void OnPlayerEnter()
    {
        // The base logic runs first, so the pressable part shows only while the player is on land.
        base.OnPlayerEnter();
        if (GameManager.Instance.isInInitialGameFlowTutorial && InitialHelp.Instance)
        {
            InitialHelp.Instance.ShowHelp(InitialHelp.HelpClip.Break);
        }
    }
}
