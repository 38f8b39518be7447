using System.Collections;
using UnityEngine;

/// <summary>
/// A tile that breaks the first time the player stands on it; once its break is over the tile is gone.
/// </summary>
public class TileBreakable : MonoBehaviour
{
    public float breakTime = 0.5f;
    bool _broken = false;

    public void breakTile()
    {
        if (_broken)
        {
            return;
        }
        _broken = true;
        Animator anim = GetComponent<Animator>();
        if (anim)
        {
            anim.Play("Break");
        }
        MusicManager.PlayEffect("break tile");
        StartCoroutine(disappear());
    }

    IEnumerator disappear()
    {
        yield return new WaitForSeconds(breakTime);
        gameObject.SetActive(false);
    }
}
