/*
 * A platform that loops through its waypoints at movingSpeed, pausing waitTime at each one, and
 * carries the player along. positionToGo[0] is the start, and after the last point it heads back
 * to the first. On every frame it moves, it reports its displacement to PlayerMovement, and
 * entering or leaving registers or unregisters it there. It stays still while patrolActive is off,
 * in pause or cinematic state, or with fewer than two points.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class MovingPlatform : InGameObject
{
    public Tile pivote;
    private Vector2 _targetEndPatrol;
    private float currentWaitTime;
    [Header("Moving platform")]
    public float movingSpeed = 1.0f;
    public float waitTime = 1.0f;
    public List<Vector2> positionToGo = new List<Vector2>();
    private int _currentIndex = 1;
    private Vector2 _nextPosition = Vector2.zero;
    public bool patrolActive = true;

    private LevelManager levelManagerRef;

    public float waitMoveFirstTime = 0.5f;

    protected override void Start()
    {
        base.Start();
        pivote.floor = floor;
        //tratamiento de los destinos, si el número de destinos es menor a 2 -> sólo hay posición inicial y no puede moverse
        if (positionToGo.Count >= 2)
        {
            // Start snaps the platform onto the first waypoint, whatever its placed position, and
            // aims it at the second.
            transform.position = positionToGo[0];
            _targetEndPatrol = positionToGo[1];
        }
        else
        {
            Debug.Log("La plataforma movible "+gameObject.name+" tiene que tener al menos 1 destino (el primero es su posición actual) ");
        }
    }

    void Update()
    {
        if (levelManagerRef == null)
        {
            levelManagerRef = LevelManager.Instance;
        }

        // With fewer than two waypoints the target was never set, so the platform stays put.
        if (patrolActive && positionToGo.Count > 1 &&
            levelManagerRef.playerState != LevelManager.PlayerState.PAUSE &&
            levelManagerRef.playerState != LevelManager.PlayerState.CINEMATIC)
        {
            // currentWaitTime starts at 0, so the first move happens on the first frame that runs.
            currentWaitTime -= Time.deltaTime;
            if (currentWaitTime <= 0.0f)
            {
                // The MoveTowards result is stored in a Vector2, which drops z, so assigning it to
                // the position below puts the platform at z 0.
                _nextPosition = Vector3.MoveTowards(transform.position,_targetEndPatrol, movingSpeed * Time.deltaTime);
                // Within 0.02 of the target, it snaps onto it and picks the next point. With three
                // points the index goes 1, then 2, then 3, which equals Count and wraps to 0,
                // giving the loop 0, 1, 2, 0.
                if (Vector3.Distance(_nextPosition, _targetEndPatrol) <= 0.02f)
                {
                    _nextPosition = _targetEndPatrol;
                    _currentIndex += 1;
                    if (_currentIndex == positionToGo.Count)
                    {
                        _currentIndex = 0;
                    }
                    _targetEndPatrol = positionToGo[_currentIndex];
                    currentWaitTime = waitTime;
                }

                //llamar a player movement para decirle que soy su plataforma y pasarme
                //la direccion para saber disminuir o aumentar su velocidad en caso de
                //ir en sentido contrario
                PlayerMovement.Instance.setMovingPlatformDir((Vector3)_nextPosition - transform.position, this);

                // The position changes only after PlayerMovement has received the step measured
                // from the old position.
                transform.position = _nextPosition;
            }
        }
    }

    public void AddNewPositionToGo(Vector3 pos)
    {
        positionToGo.Add(pos);
    }

    /// <summary>
    /// Patrolling is re-enabled waitMoveFirstTime seconds later (0.5 by default). Each entry while
    /// the patrol is off starts another such wait.
    /// </summary>
    IEnumerator waitForToMoveFirstTime()
    {
        yield return new WaitForSeconds(waitMoveFirstTime);
        patrolActive = true;
    }

    public override void OnPlayerEnter()
    {
        base.OnPlayerEnter();
        if (patrolActive == false)
        {
            StartCoroutine(waitForToMoveFirstTime());
        }

        PlayerMovement.Instance.addMovingPlatform(this);
    }

    public override void OnPlayerExit()
    {
        base.OnPlayerExit();
        PlayerMovement.Instance.removeMovingPlatform(this);
    }

    void OnDrawGizmosSelected()
    {
        if (positionToGo.Count >= 2)
        {
            // Draws one segment per waypoint, including the closing one from the last point back
            // to the first, with only the segment leaving the origin in green: three points give
            // 0-1 green, then 1-2 and 2-0 blue.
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
                if(current == positionToGo.Count)
                {
                    current = 0;
                }

                 Gizmos.DrawLine(positionToGo[previous],positionToGo[current]);
            }
        }
    }
}
