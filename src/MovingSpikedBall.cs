/*
 * A patrolling hazard, animated as a parrot, that loops through its waypoints and hurts the player
 * on contact. While patrolling, it moves a fixed step toward the current target; near that target
 * it advances to the next point, sets the wait and plays the flight clip for the new heading. When
 * the patrol is off, paused or has fewer than two points, and facePlayer is set, it turns its clip
 * toward the player instead. A hit stops the patrol for half a second and adds that time to a lag
 * that shortens the next wait.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class MovingSpikedBall : InGameObject
{
    //related to parrot
    public GameObject hitParticles;

    private Vector2 _targetEndPatrol;
    private Vector2 _currentStartPatrol;
    public bool facePlayer;

    private Vector3 platformDirection;

    [Header("Parrot")]
    public float movingSpeed = 1.0f;
    public float waitTime = 1.0f;
    public List<Vector2> positionToGo = new List<Vector2>();
    private int _currentIndex = 1;
    private Vector2 _nextPosition = Vector2.zero;
    public bool patrolActive = true;
    private float currentWaitTime;
    private float currentWaitLag;
    private bool previousPatrolState;

    private FaceDirection currentFacing = FaceDirection.Nan;
    private Vector3 facingDirection = Vector3.zero;

    private LevelManager levelManagerRef;

    public enum FaceDirection { NO, NE, SO, SE, Nan};

    protected override void Start()
    {
        base.Start();
        //tratamiento de los destinos, si el número de destinos es menor a 2 -> sólo hay posición inicial y no puede moverse
        if (positionToGo.Count >= 2)
        {
            // It is moved onto the first point and aimed at the second only when there are two or
            // more points; otherwise it stays where it was placed.
            transform.position = positionToGo[0];
            _currentStartPatrol = positionToGo[0];
            _targetEndPatrol = positionToGo[1];
        }
    }

    void Update()
    {
        if (levelManagerRef == null)
        {
            levelManagerRef = LevelManager.Instance;
        }

        // Only PAUSE stops it here; a cinematic state does not.
        if (patrolActive && positionToGo.Count > 1 &&
          levelManagerRef.playerState != LevelManager.PlayerState.PAUSE)
        {
            currentWaitTime -= Time.deltaTime;
            if (currentWaitTime <= 0.0f)
            {
                // The step is the unit direction times movingSpeed times deltaTime, and the
                // direction's z stays 0. At speed 1 and 0.016 s per frame it moves 0.016, well
                // inside the 0.2 switch radius.
                platformDirection.x = _targetEndPatrol.x - transform.position.x;
                platformDirection.y = _targetEndPatrol.y - transform.position.y;
                platformDirection.Normalize();
                transform.position += movingSpeed * Time.deltaTime * platformDirection;

                // It turns once within 0.2 of the target without snapping onto it, so each leg
                // starts from wherever that frame left it.
                if (Vector3.Distance(transform.position, _targetEndPatrol) <= 0.2f)
                {
                    changeToNextDestination();
                }

            }
        }
        else if (facePlayer)
        {
            // Facing uses the direction from the ball to the player, reduced to the quadrant of
            // its angle.
            facingDirection.x = PlayerMovement.Instance.transform.position.x - transform.position.x;
            facingDirection.y = PlayerMovement.Instance.transform.position.y - transform.position.y;
            facingDirection.Normalize();

            MyUtils.CartesiansQuadrants direction = MyUtils.CalculateAngleQuadrant(MyUtils.CalculateAngle(Vector3.zero, facingDirection));

            // currentFacing stops the same clip from being restarted at time 0 every frame. It
            // starts as Nan, so the first check always plays a clip.
            if (direction == MyUtils.CartesiansQuadrants.FIRST && currentFacing != FaceDirection.NE)
            {
                currentFacing = FaceDirection.NE;
                _anim.Play("ParrotFlyNoreste", -1, 0);
            }
            else if (direction == MyUtils.CartesiansQuadrants.SECOND && currentFacing != FaceDirection.NO)
            {
                currentFacing = FaceDirection.NO;
                _anim.Play("ParrotFlyNoroeste", -1, 0);
            }
            else if (direction == MyUtils.CartesiansQuadrants.THIRD && currentFacing != FaceDirection.SO)
            {
                currentFacing = FaceDirection.SO;
                _anim.Play("ParrotFlySuroeste", -1, 0);
            }
            else if (direction == MyUtils.CartesiansQuadrants.FOURTH && currentFacing != FaceDirection.SE)
            {
                currentFacing = FaceDirection.SE;
                _anim.Play("ParrotFlySureste", -1, 0);
            }
        }
    }

    private void changeToNextDestination()
    {
        //el número de destinos tiene que ser mayor a 1, si es uno
        if (positionToGo.Count <= 1)
            return;

        _currentIndex += 1;
        if (_currentIndex == positionToGo.Count)
        {
            _currentIndex = 0;
        }

        _targetEndPatrol = positionToGo[_currentIndex];
        // Lag from hits is subtracted from the next wait. With waitTime 1 and a lag of 0.5, it
        // waits 0.5 and clears the lag. With a lag of 1.5 the wait would be -0.5, so it waits 0
        // and carries 0.5 on to the following point.
        currentWaitTime = waitTime - currentWaitLag;

        //esto es por si se acumula mucho tiempo de espera porque el player está en medio
        //y necesita ir recortándose más tiempo al siguiente tramo
        if (currentWaitTime < 0.0f)
        {
            currentWaitLag = -currentWaitTime;
            currentWaitTime = 0.0f;
        }
        else
        {
            currentWaitLag = 0.0f;
        }

        //play animation depending of the direction
        playCorrespondingAnimation();
    }

    private void playCorrespondingAnimation()
    {
        // The heading is measured from the current position, not from the previous waypoint, to
        // the new target.
        Vector3 direction = Vector3.zero;
        direction.x = _targetEndPatrol.x - transform.position.x;
        direction.y = _targetEndPatrol.y - transform.position.y;
        direction.Normalize();

        MyUtils.CartesiansQuadrants quadrant = MyUtils.CalculateAngleQuadrant(MyUtils.CalculateAngle(Vector3.zero, direction));
        if (quadrant == MyUtils.CartesiansQuadrants.FIRST)
        {
            _anim.Play("ParrotFlyNoreste", -1, 0);
            return;
        }

        if (quadrant == MyUtils.CartesiansQuadrants.SECOND)
        {
            _anim.Play("ParrotFlyNoroeste", -1, 0);
            return;
        }

        if (quadrant == MyUtils.CartesiansQuadrants.THIRD)
        {
            _anim.Play("ParrotFlySuroeste", -1, 0);
            return;
        }

        if (quadrant == MyUtils.CartesiansQuadrants.FOURTH)
        {
            _anim.Play("ParrotFlySureste", -1, 0);
            return;
        }
    }

    //añade una posición al moving platform
    public void AddNewPositionToGo(Vector3 pos)
    {
        positionToGo.Add(pos);
    }

    public override void OnPlayerEnter()
    {
        // A player standing on land is not hurt, only one off the ground, such as jumping.
        if (PlayerMovement.Instance.transform.position == PlayerMovement.Instance.groundedPosition)
            return;
        // This is reached only when the player's position differs from groundedPosition by more
        // than the small tolerance of Unity's Vector3 ==. Because the base call comes after that
        // check, a grounded player never marks the ball active or sees its bubble.
        base.OnPlayerEnter();
        StartCoroutine(playerHit());
        MusicManager.PlayEffect("parrot attack");
        MusicManager.PlayEffect("pain");
        PlayerMovement.Instance.GetComponent<PlayerCombat>().PlayerTakesDamage(1, false);
    }

    private IEnumerator playerHit()
    {
        // Restores the patrol flag from before the hit, and before the first of overlapping hits,
        // so a hazard that was not patrolling stays stopped after the hit.
        if (!hitParticles.activeSelf)
            previousPatrolState = patrolActive;
        patrolActive = false;
        hitParticles.SetActive(true);
        // Adding 0.5 per hit matches the half-second stop, so the patrol makes up the lost time at
        // the next waypoint it reaches.
        currentWaitLag += 0.5f;
        yield return new WaitForSeconds(.5f);
        hitParticles.SetActive(false);
        patrolActive = previousPatrolState;
    }

    void OnDrawGizmosSelected()
    {
        if (positionToGo.Count >= 2)
        {
            // Draws the closed loop of waypoints, from the last back to the first, with the
            // segment leaving the origin in green.
            for (int previous = 0; previous < positionToGo.Count; previous++)
            {
                //first one is the origin
                if (previous == 0)
                {
                    Gizmos.color = Color.green;
                }
                else
                {
                    Gizmos.color = Color.blue;
                }

                int current = previous + 1;
                if (current == positionToGo.Count)
                {
                    current = 0;
                }

                Gizmos.DrawLine(positionToGo[previous], positionToGo[current]);
            }
        }
    }
}
