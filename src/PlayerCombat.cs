using System.Collections;
using UnityEngine;

/// <summary>
/// The player's attacks, health and hurts: a hurt knocks the player back, and with no health left, or in
/// the water, the player dies and comes back on the last solid ground.
/// </summary>
public class PlayerCombat : MonoBehaviour
{
    public int maxHealth = 5;
    public int health;
    public float knockBackSpeed = 4f;
    public float knockBackTime = 0.3f;
    public float dyingTime = 1f;

    Animator _animator;

    void Awake()
    {
        health = maxHealth;
        _animator = GetComponentInChildren<Animator>();
    }

    /// <summary>
    /// Turns the player toward the target, to the nearest of the 8 directions, and starts the attack.
    /// </summary>
    public void playAttackAnim(GameObject target)
    {
        float angle = MyUtils.CalculateAngle(transform.position, target.transform.position);
        // North is 90 degrees, and the compass goes clockwise in 45 degree steps.
        int compass = (Mathf.RoundToInt((90f - angle) / 45f) % 8 + 8) % 8;
        PlayerMovement.Instance.MakePlayerFaceDirection(InputManager.Instance.getDireccionPadFromCompassDirection((MyUtils.CompassDirections)compass));
        _animator.SetTrigger("Atacar");
    }

    /// <summary>
    /// Ignored while the player is already hurt or dying.
    /// </summary>
    public void PlayerTakesDamage(int amount, bool withoutKnockBack)
    {
        LevelManager.PlayerState state = LevelManager.Instance.playerState;
        if (state == LevelManager.PlayerState.TAKING_DAMAGE || state == LevelManager.PlayerState.DYING)
        {
            return;
        }

        health -= amount;
        if (health <= 0)
        {
            StartCoroutine(Die());
        }
        else
        {
            StartCoroutine(TakeDamage(withoutKnockBack));
        }
    }

    IEnumerator TakeDamage(bool withoutKnockBack)
    {
        LevelManager.Instance.playerState = LevelManager.PlayerState.TAKING_DAMAGE;
        _animator.SetTrigger("Golpeado");
        if (!withoutKnockBack)
        {
            PlayerMovement.Instance.MoveBackwards(knockBackSpeed, knockBackTime);
        }
        yield return new WaitForSeconds(knockBackTime);
        LevelManager.Instance.playerState = LevelManager.PlayerState.ON_LAND;
    }

    public void PlayerFellToWater()
    {
        StartCoroutine(Die());
    }

    IEnumerator Die()
    {
        LevelManager.Instance.playerState = LevelManager.PlayerState.DYING;
        _animator.SetTrigger("Morir");
        yield return new WaitForSeconds(dyingTime);
        health = maxHealth;
        PlayerMovement.Instance.RespawnAtLastSaveGround();
    }
}
