/*
 * Moves the player across stacked isometric tile floors. The logical ground point
 * `groundedPosition` and the integer `floor` are the state every helper reads and writes; the
 * drawn position is that point lifted by the jump height. On land, each frame applies gravity and
 * floor changes, then pushes the player out of overlapping blockers, then reads the pad. It tries
 * the requested direction and then its two neighbours, and either steps, starts a one-floor climb
 * coroutine, or stops. Physics2D overlaps and circle casts, filtered by each collider's own floor
 * number, decide ground, obstacles, entered objects, fountain tiles and where the shadow falls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerMovement : MonoBehaviour {
	/// <summary>
	/// Assigned in Awake, so other components can read Instance only after that; a later instance
	/// overwrites it.
	/// </summary>
	static private PlayerMovement s_playerMovement = null;
	static public PlayerMovement Instance { get { return s_playerMovement; } }

	private InputManager _inputManager;
	private LevelManager _levelManager;
	private PlayerSorting _playerSorting;
	private Animator _animator;
	/// <summary>
	/// Captured in Awake so resetPlayerScale can restore it.
	/// </summary>
	Vector3 playerStandardScale;

	[Header("Posicion y sorting")]
	public int floor = 0;
	public LayerMask tilesMask;
	public LayerMask tileFountainMask;
	public LayerMask objectMask;
	public LayerMask nonPassableMask;

	/// <summary>
	/// Diagonal directions use this for both components so they keep unit length before the
	/// vertical squash.
	/// </summary>
	private const float SQRT_OF_ONE_HALF = 0.70710677f;
	/// <summary>
	/// Screen height between two consecutive floors; height offsets are turned into whole floors by
	/// dividing by it.
	/// </summary>
	static private float _floorHeight = Geometry.TileThickness / 2f;
	/// <summary>
	/// Multiplies every vertical direction component so movement follows the flattened tile grid.
	/// </summary>
	private float aspectRatio = Geometry.TileVerticalDiagonal / Geometry.TileHorizontalDiagonal;

	/// <summary>
	/// Index 0 is no movement; 1 to 8 run clockwise from up (1 up, 3 right, 5 down, 7 left).
	/// Indices are compared with the pad direction cast to int, so the order must match
	/// InputManager.
	/// </summary>
	private Vector3[] _directions;

	[Header("Movimiento")]
	[Tooltip("Velocidad a la que va en la dirección actual")]
	private float playerCurrentSpeed;    
	public float playerSpeed = 5.8f;
	public float playerRunningSpeed = 6.5f;
	private Vector2 exactTargetDirection = Vector2.zero;
	private int targetDirection = 1;
	/// <summary>
	/// The direction actually taken this frame after the side-step fallbacks, 0 when every try is
	/// blocked; _animDirection keeps the requested one for the animator.
	/// </summary>
	private int _actualDirection = 1;
	private int _animDirection = 1;
	private int _lastDirection = 1;
	public float embarkingSpeed = 8f;
	public float disembarkingSpeed = 8f;
	/// <summary>
	/// Radius of every circle cast and how far ahead of the ground point obstacles are checked.
	/// </summary>
	public float _marginToEdges = 0.4f;
	private Vector3 _destinationPosition = Vector3.zero;
	/// <summary>
	/// Point beyond the destination that must also have ground under it, so the player stops short
	/// of ledges.
	/// </summary>
	private Vector3 _securityPosition = Vector3.zero;
	[System.NonSerialized]
	public Vector3 groundedPosition = Vector3.zero;
	private Vector3 _advanceVector = Vector3.zero;
	private Vector3 _stepDirection = Vector3.zero;
	private Vector3 _jumpDirection = Vector3.zero;
	public bool onMovingPlatform = false;
	/// <summary>
	/// Written by CheckObstacleAhead: how many floors the tile ahead rises, or a negative value
	/// when a non-passable blocker was hit; a value of 1 makes Update start StepClimb.
	/// </summary>
	private int stepHeight;
	private float _advanceDistance;
	private Collider2D[] _collidersAdvanceFloor;
	private RaycastHit2D[] _hitsDetectObstacles;

	[Header("Objetos")]
	public List<InGameObject> ObjectsEntered = new List<InGameObject>();
	private List<InGameObject> _objectsEnteredThisFrame = new List<InGameObject>();

	[Header("Objetos")]
	public List<TileFountain> FountainTilesEntered = new List<TileFountain>();
	private List<Collider2D> _collidersFountainTilesEntered = new List<Collider2D>();

	[Header("Salto y caida")]
	public float _initialJumpSpeed = 11f;
	public float _gravity = 20f;
	/// <summary>
	/// Height above groundedPosition; while rising it is kept below one floor by moving whole
	/// floors into groundedPosition and floor.
	/// </summary>
	private float _currentVerticalSpeed;
	private float _currentHeightOffset;
	/// <summary>
	/// Stored only while standing on a solid tile off moving platforms; until the first save
	/// _lastSaveChanged stays false and respawn uses the level spawn point.
	/// </summary>
	private Vector3 _lastSavePosition = Vector3.zero;
	public float _jumpTurboFactor = 1.2f;
	/// <summary>
	/// Last non-zero pad direction; jumps and moveBack use it so they still have a direction when
	/// the pad is released.
	/// </summary>
	private int _lastTargetDirection = 1;
	private bool _jumpTurboEnabled;
	private bool _isJumping;
	private bool _lastSaveChanged = false;
	private int _lastSaveFloor;
	private bool _grounded = true;
	/// <summary>
	/// Set by DetectGround only for a regular tile on the current floor, and gates the position
	/// save in Update.
	/// </summary>
	private bool _solidTile = false; // Feo.
	public float _autoJumpableGap = 1.5f;
	private bool _climbing = false;
	public bool _landing = false;
	private bool _walking;
	private bool _running;

	public Transform _shadow;
	public float _shadowScale = 0.4f;
	private Vector3 _shadowPosition;
	private SpriteRenderer _shadowSpriteRenderer;
	private Color _shadowColor;

	[Header("Ayuda")]
	public Transform objectiveArrowPos;

	private Vector2 rejectVector2 = Vector2.zero;
	private Vector3 rejectVector = Vector3.zero;
	/// <summary>
	/// Floors below zero where water begins; reaching it triggers PlayerFellToWater and it bounds
	/// how far down ground, shadow and floor-ahead searches look.
	/// </summary>
	public int waterGapFromZero = 2;

	/// <summary>
	/// Platforms currently carrying the player; only the first one in the list moves it.
	/// </summary>
	List<MovingPlatform> movingPlatformsList = new List<MovingPlatform>();

	// LLAMADA UNICA INICIAL
	private void Awake()
	{
		s_playerMovement = this;

		playerStandardScale = transform.localScale;
		_animator = GetComponentInChildren<Animator>();
		// _shadow must be assigned before Awake runs, since its position, renderer and colour are
		// read here.
		_shadowPosition = _shadow.position;
		_shadowSpriteRenderer = _shadow.GetComponent<SpriteRenderer>();
		_shadowColor = _shadowSpriteRenderer.color;
		_playerSorting = GetComponent<PlayerSorting>();
	}

	private void Start()
	{
		_inputManager = InputManager.Instance;
		_levelManager = LevelManager.Instance;
		// Built here because a field initializer cannot read the instance field aspectRatio.
		_directions = new []{	Vector3.zero,
							Vector3.up * aspectRatio,
							Vector3.up * SQRT_OF_ONE_HALF * aspectRatio + Vector3.right * SQRT_OF_ONE_HALF,
							Vector3.right,
							Vector3.right * SQRT_OF_ONE_HALF + Vector3.down * SQRT_OF_ONE_HALF * aspectRatio,
							Vector3.down * aspectRatio,
							Vector3.down * SQRT_OF_ONE_HALF * aspectRatio + Vector3.left * SQRT_OF_ONE_HALF,
							Vector3.left,
							Vector3.left * SQRT_OF_ONE_HALF + Vector3.up * SQRT_OF_ONE_HALF * aspectRatio};

		// Outside the editor groundedPosition stays zero until Respawn or another writer sets it.
		if (Application.isEditor)
		{
			groundedPosition = transform.position;
		}
	}

	private void OnEnable()
	{
		StartCoroutine(StepSound());
	}

	/// <summary>
	/// Footsteps play every 0.3 s when running and every 0.5 s when walking. Otherwise the flags
	/// are polled every 0.5 s, so the first step can lag up to half a second behind the start of
	/// movement.
	/// </summary>
	IEnumerator StepSound()
	{
		yield return null;
		while (true)
		{
			if (_grounded)
			{
				if (_running)
				{
					MusicManager.PlayEffect("run");
					yield return new WaitForSeconds(0.3f);
				}
				else if (_walking)
				{
					MusicManager.PlayEffect("walk");
					yield return new WaitForSeconds(0.5f);
				}
				else
					yield return new WaitForSeconds(0.5f);
			}
			else
				yield return new WaitForSeconds(0.5f);
		}
	}

	/// <summary>
	/// Only during a jump within 3 units of the boat seat. It cancels vertical motion and turbo and
	/// presses the boat, and returns true so Update does not move the player that frame.
	/// </summary>
	bool DetectJumpOnBoat()
	{
		if (Boat.Instance != null && _isJumping && Vector3.Distance(groundedPosition, Boat.Instance.playerPosOnBoat.position) < 3f)
		{
			_currentVerticalSpeed = 0f;
			_currentHeightOffset = 0f;
			_jumpTurboEnabled = false;
			Boat.Instance.boatPressed(); // Hackeo
			return true;
		}
		return false;
	}

	/// <summary>
	/// Example of the rising case with floor height h: an offset of 2.3h gives floorGap 2, so the
	/// offset becomes 0.3h, groundedPosition.y rises by 2h and floor by 2.
	/// </summary>
	void FreeFall()
	{
		if (!_grounded)
		{
			_currentVerticalSpeed -= _gravity * Time.deltaTime;
			_currentHeightOffset += _currentVerticalSpeed * Time.deltaTime;
			if (_currentHeightOffset > _floorHeight)
			{
				int floorGap = Mathf.FloorToInt(_currentHeightOffset / _floorHeight);
				_currentHeightOffset -= _floorHeight * floorGap;
				groundedPosition.y += _floorHeight * floorGap;
				floor += floorGap;
			}

			if (_currentVerticalSpeed < 0f)
			{
				_animator.SetBool("Cayendo", true);
			}
		}

		// && binds tighter than ||, so this runs when grounded, or when descending with the offset
		// at or below floor level. An offset of -1.4h gives floorGap 1, so up to two probes are
		// made: the current floor, then one lower.
		if (_grounded || _currentHeightOffset < 0.001f && _currentVerticalSpeed < 0f)
		{
			int floorGap = Mathf.FloorToInt(Mathf.Abs(_currentHeightOffset) / _floorHeight);

			// Each failed probe drops one floor and adds h to the offset, so the drawn height is
			// unchanged. Any remaining offset carries into the next frame.
			for (int i = 0; i <= floorGap; i++)
			{
				// Also runs every grounded frame, so walking off an edge starts a fall. With tile
				// activation on, this call can break tiles or deal fountain damage.
				_grounded = DetectGround(groundedPosition);
				if (_grounded)
				{
					_animator.SetBool("Cayendo", false);
					_animator.SetBool("EnSuelo", true);
					_currentVerticalSpeed = 0f;
					_currentHeightOffset = 0f;
					_jumpTurboEnabled = false;
					_isJumping = false;
					break;
				}
				else if (floor <= -waterGapFromZero) // WATER ROCK NON PASSABLE
				{
					// At water level the fall stops without grounding; Update then calls
					// PlayerFellToWater.
					_currentVerticalSpeed = 0f;
					_currentHeightOffset = 0f;
					_jumpTurboEnabled = false;
					break;
				}
				else
				{
					floor--;
					groundedPosition.y -= _floorHeight;
					_currentHeightOffset += _floorHeight;
				}
			}
		}
	}

	private void Update()
	{
		if(_levelManager.playerState == LevelManager.PlayerState.ON_LAND)
		{
			if (!_climbing && !_landing)
			{
				FreeFall();

				// While overlapping a blocker, input is ignored that frame and the player slides
				// at walking speed along the summed push vector.
				if (ObstacleReject() && !_climbing) // Necesario mientras se puedan mover libremente los objetos tileables por encima del jugador
				{
					groundedPosition += rejectVector * playerSpeed * Time.deltaTime;
					_advanceVector = _directions[0];
				}
				else if (_grounded)
				{
					// Guardado de posición y planta cuando tocas un tile sólido
					if (!onMovingPlatform && _solidTile)
					{
						_lastSaveChanged = true;
						_lastSaveFloor = floor;
						_lastSavePosition = groundedPosition;
					}

					// The pad index (0 to 8) picks the fallback directions, while the analog
					// vector, squashed by aspectRatio, is the first direction tried.
					targetDirection = (int)_inputManager.DireccionPad;
					exactTargetDirection = _inputManager.InfoPad.normalized;
					exactTargetDirection.y *= aspectRatio;
					if (targetDirection != 0)
						_lastTargetDirection = targetDirection;

					_actualDirection = targetDirection;
					_animDirection = _actualDirection;
					_stepDirection = exactTargetDirection;

					bool updatePosition = false;
					if (_actualDirection != 0)
					{
						// Jump turbo also forces running speed.
						if (_inputManager.Running || _jumpTurboEnabled)
						{
							playerCurrentSpeed = playerRunningSpeed;
							_animator.SetBool("Corriendo", true);
							_running = true;
							_walking = false;
						}
						else
						{
							playerCurrentSpeed = playerSpeed;
							_animator.SetBool("Corriendo", false);
							_running = false;
							_walking = true;
						}
						CalculateDestination();

						updatePosition = true;
						// When blocked, the next clockwise direction is tried (8 wraps to 1), then
						// the one counter-clockwise of the original. For example, a request of 1
						// tries 2, then 2-2=0 wraps to 8; a request of 8 tries 1, then -1 wraps to
						// 7.
						if (!CheckFloorAhead() || CheckObstacleAhead()) // Si estas parado y pulsas direccion
						{
							_actualDirection = _actualDirection + 1;
							if (_actualDirection > 8)
								_actualDirection = 1;
							_stepDirection = _directions[_actualDirection];
							CalculateDestination();

							if (!CheckFloorAhead() || CheckObstacleAhead()) // Si estas parado y pulsas direccion
							{
								_actualDirection = _actualDirection - 2;
								if (_actualDirection < 1)
									_actualDirection = _actualDirection + 8;
								_stepDirection = _directions[_actualDirection];
								CalculateDestination();

								// All three directions are blocked: no step, turbo cancelled, yet
								// _animDirection keeps the requested direction for the animator.
								if (!CheckFloorAhead() || CheckObstacleAhead()) // Si estas parado y pulsas direccion
								{
									_jumpTurboEnabled = false;
									_stepDirection = Vector3.zero;
									_actualDirection = 0;
									CalculateDestination();
									updatePosition = false;
								}
							}
						}
					}

					if (updatePosition)
					{
						// stepHeight comes from the last CheckObstacleAhead call; a one-floor rise
						// is climbed by the coroutine instead of a plain move.
						if (stepHeight == 1 && _actualDirection != 0)
						{
							StartCoroutine(StepClimb());
						}
						else
						{
							groundedPosition = _destinationPosition;
						}
					}

					// Index 0 is the zero vector, so the advance is cleared after each grounded
					// frame.
					_advanceVector = _directions[0];
				}
				else if (_isJumping)
				{
					// In the air the player moves along the jump direction at running speed times
					// turbo. Passing 0 makes any higher tile a wall, which cancels turbo but not
					// the jump.
					playerCurrentSpeed = playerRunningSpeed;
					_stepDirection = _jumpDirection;
					CalculateDestination();

					if (CheckObstacleAhead(0))
					{
						_jumpTurboEnabled = false;
					}
					else if (!DetectJumpOnBoat())
					{
						groundedPosition = _destinationPosition;
					}
				}

				// Drawn position equals the ground point plus the current jump height.
				transform.position = groundedPosition + Vector3.up * _currentHeightOffset;

				DrawShadow();
			}
			// Objects and fountains are processed even while climbing or landing.
			ProcessObject();
			ProcessTileFountain();

			if (floor <= -waterGapFromZero)           // WATER ROCK NON PASSABLE
			{
				GetComponent<PlayerCombat>().PlayerFellToWater();
			}
			else if (_animDirection != 0)
			{
				_animator.SetBool("Caminando", true);
				_animator.SetFloat("Direccion", _animDirection);
			}
			else
			{
				_animator.SetBool("Caminando", false);
				_walking = false;
				_running = false;
			}

		}
		else
		{
			if (_levelManager && (_levelManager.playerState == LevelManager.PlayerState.EMBARKING ||
				_levelManager.playerState == LevelManager.PlayerState.DISEMBARKING))
			{
				// Another component moves the transform in these states; the ground point follows
				// it so shadow and sorting stay aligned.
				groundedPosition = transform.position;
				_walking = false;
				_running = false;
				DrawShadow();
			}
			else if (_levelManager && _levelManager.playerState == LevelManager.PlayerState.ATTACKING)         
			// esto se ejecuta cuando el player recibe daño en el agua o en el aire
			{
				groundedPosition = transform.position;
				_walking = false;
				_running = false;
				DrawShadow();
			}
			else if (_levelManager && _levelManager.playerState == LevelManager.PlayerState.CINEMATIC)
			{
				_animator.SetBool("Caminando", false);
				_walking = false;
				_running = false;
			}
			else if (_levelManager && _levelManager.playerState == LevelManager.PlayerState.PAUSE)
			{
				_animator.SetBool("Caminando", false);
				_walking = false;
				_running = false;
			}
		}
	}

	/// <summary>
	/// The _climbing flag allows one climb at a time and makes Update skip movement. The player is
	/// raised one floor at once, then glides toward a point one tile diagonal ahead at the current
	/// speed each frame.
	/// </summary>
	IEnumerator StepClimb()
	{
		if (_climbing) yield break;
		_climbing = true;
		Vector3 destination = groundedPosition + Vector3.up * _floorHeight + _stepDirection * Geometry.TileHorizontalDiagonal;
		_currentVerticalSpeed = 0f;
		_currentHeightOffset = 0f;
		groundedPosition += Vector3.up * _floorHeight;
		floor++;
		transform.position = groundedPosition;

		bool goOn;
		do
		{
			yield return null;
			CalculateDestination();

			// Checked relative to the new floor; a blocker ends the climb where the player stands.
			bool stumped = CheckObstacleAhead(0);
			if (stumped)
			{
				break;
			}

			// Within 0.01 the position snaps to the target so the loop ends exactly on it.
			if (Vector3.Distance(groundedPosition, destination) < 0.01f)
			{
				groundedPosition = destination;
				goOn = false;
			}
			else
			{
				groundedPosition = Vector3.MoveTowards(groundedPosition, destination, Time.deltaTime * playerCurrentSpeed);
				goOn = true;
			}
			transform.position = groundedPosition;

			DrawShadow();
		} while (goOn);

		_climbing = false;
	}

	/// <summary>
	/// Example: deltaTime 0.02, speed 6.5 and turbo 1.2 give an advance of 0.156 along
	/// _stepDirection.
	/// </summary>
	void CalculateDestination()
	{
		_advanceDistance = Time.deltaTime * playerCurrentSpeed * (_jumpTurboEnabled ? _jumpTurboFactor : 1f);
		_advanceVector = _stepDirection * _advanceDistance;
		_destinationPosition = groundedPosition + _advanceVector;
		// With a margin of 0.4 the edge probe lies 0.48 beyond the destination.
		_securityPosition = _destinationPosition + _stepDirection * _marginToEdges * 1.2f;
	}

	/// <summary>
	/// Always true in the air. On the ground, it succeeds only if both the destination and the edge
	/// probe find ground on the current floor or a lower one. Each point may find it at a different
	/// depth, and tile activation is off so looking ahead has no side effects.
	/// </summary>
	bool CheckFloorAhead()
	{
		if (!_grounded) // si estás cayendo o saltando
			return true;
		else
		{
			// Example: floor 1 with a water gap of 2 gives 3 levels (1, 0, -1); at or below water
			// level the loop never runs and the result is false.
			int maxGrounds = floor + waterGapFromZero;
			if (maxGrounds > 5) maxGrounds = 5;

			// Optimización
			bool hit1 = false;
			bool hit2 = false;
			for (int i = 0; i < maxGrounds; i++)
			{
				if (!hit1)
					hit1 = DetectGround(_securityPosition, -i, false);

				if (!hit2)
					hit2 = DetectGround(_destinationPosition, -i, false);

				if (hit1 && hit2)
					return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Casts circles from a point one margin ahead at floor offsets -5 to +2. A matching
	/// NonPassable at or below returns true at once, with stepHeight set to its offset minus one.
	/// Matching tiles above set stepHeight to the highest offset found. A tile one floor up gives
	/// 1, which passes with the default limit and triggers a climb; two floors up gives 2 and
	/// blocks.
	/// </summary>
	bool CheckObstacleAhead(int maxStepHeight = 1) // Comprobar entre distancias 1 y _marginToEdges, según altura.
	{
		Vector2 checkedPosition = groundedPosition + _stepDirection.normalized * _marginToEdges;
		Vector2 temp = checkedPosition;
		stepHeight = 0;
		for (int adjustment = -5; adjustment <= 2; adjustment++)
		{
			// Higher floors are drawn higher on screen, so each floor offset shifts the probe by
			// whole floor heights.
			temp.y = checkedPosition.y + adjustment * _floorHeight;
			if (adjustment <= 0)
			{
				RaycastHit2D[] hits = Physics2D.CircleCastAll(temp, _marginToEdges, _stepDirection.normalized, _stepDirection.magnitude * _advanceDistance - _marginToEdges, nonPassableMask);
				foreach (var hit in hits)
				{
					var nonPassable = hit.transform.GetComponent<NonPassable>();

					if (nonPassable != null && nonPassable.floor == floor + adjustment)
					{
						stepHeight = adjustment - 1;
						return true;
					}
				}
			}
			else
			{
				RaycastHit2D[] hits = Physics2D.CircleCastAll(temp, _marginToEdges, _stepDirection.normalized, _stepDirection.magnitude * _advanceDistance - _marginToEdges, tilesMask);
				foreach (var hit in hits)
				{
					// Every collider on tilesMask must carry a Tile component for this lookup.
					int tileFloor = hit.transform.GetComponent<Tile>().floor;
					if (tileFloor == floor + adjustment)
					{
						stepHeight = adjustment;
					}
				}
			}
		}
		return stepHeight > maxStepHeight;                                   // para q no lo chupe por una escalera, saltar a vista
	}

	/// <summary>
	/// Zero-length casts act as overlap tests at floor offsets -5 to +4 around the ground point.
	/// Each blocker on the matching floor adds a unit vector from its contact point toward the
	/// player. The sum is not normalised, so two contacts can push at up to twice walking speed.
	/// </summary>
	bool ObstacleReject()                                  // Si una planta tiene el doble de altura que un tile, y tiene muchos tiles, hay que chequear más plantas
	{
		Vector2 checkedPosition = groundedPosition;
		rejectVector2.x = 0f;
		rejectVector2.y = 0f;
		bool rejected = false;
		for (int adjustment = -5; adjustment <= 4; adjustment++)
		{
			checkedPosition.y = groundedPosition.y + adjustment * _floorHeight;
			if (adjustment <= 0)
			{
				RaycastHit2D[] hits = Physics2D.CircleCastAll(checkedPosition, _marginToEdges, Vector2.zero, 0f, nonPassableMask);
				foreach (var hit in hits)
				{
					var nonPassable = hit.transform.GetComponent<NonPassable>();
					if (nonPassable != null && nonPassable.floor == floor + adjustment)
					{
						rejected = true;
						rejectVector2 += (checkedPosition - hit.point).normalized;
					}
				}
			}
			else
			{
				_hitsDetectObstacles = Physics2D.CircleCastAll(checkedPosition, _marginToEdges, Vector2.zero, 0f, tilesMask);
				foreach (var hit in _hitsDetectObstacles)
				{
					int tileFloor = hit.transform.GetComponent<Tile>().floor;
					if (tileFloor == floor + adjustment)
					{
						rejected = true;
						rejectVector2 += (checkedPosition - hit.point).normalized;
					}
				}
			}
		}
		rejectVector.x = rejectVector2.x;
		rejectVector.y = rejectVector2.y;
		return rejected;
	}

	/// <summary>
	/// Probes the ground point and up to five floors below, passing the floor offset to CheckFloor.
	/// Inactive objects found there get OnPlayerEnter; any tracked object not found this frame gets
	/// OnPlayerExit.
	/// </summary>
	private void ProcessObject() // CUANDO PASAMOS POR DELANTE DE UN OBJETO, LO ACTIVA Y ACTIVA EL SHOW SI ESTÁ EN EL MISMO SUELO ,TMB COMPRUEBA HASTA MAXHEIGHT SUELOS MÁS BAJOS
	{
		Vector3 checkedPosition = groundedPosition;
		int floorOffset = 0;

		_objectsEnteredThisFrame.Clear();

		for (; floorOffset <= 5; floorOffset++)
		{
			List<Collider2D> collidersObjectsEntered = new List<Collider2D>(Physics2D.OverlapPointAll(checkedPosition, objectMask));
			foreach (var coll in collidersObjectsEntered)
			{
				// The trigger collider sits on a child; the object component is on its parent.
				InGameObject objectEntered = coll.transform.parent.GetComponent<InGameObject>();
				if (!_objectsEnteredThisFrame.Contains(objectEntered) && objectEntered.CheckFloor(floor, floorOffset))
				{
					_objectsEnteredThisFrame.Add(objectEntered);
					// An already active object is not entered again but still counts as present
					// this frame.
					if (!objectEntered.IsActive)
					{
						if (!ObjectsEntered.Contains(objectEntered))
							ObjectsEntered.Add(objectEntered);

						objectEntered.OnPlayerEnter();
					}
				}
			}

			checkedPosition.y -= _floorHeight;
		}

		// Chequear si el jugador sale de algún objeto
		foreach (var objectEntered in ObjectsEntered.ToArray())
		{
			if (!_objectsEnteredThisFrame.Contains(objectEntered))
			{
				objectEntered.OnPlayerExit();
				ObjectsEntered.Remove(objectEntered);
			}
		}
	}

	/// <summary>
	/// Forces an exit from every tracked object regardless of position.
	/// </summary>
	public void exitAllCurrentObjectsZone() // por si pasa algo raro
	{
		foreach (var objectEntered in ObjectsEntered.ToArray())
		{
			objectEntered.OnPlayerExit();
			ObjectsEntered.Remove(objectEntered);
		}
	}

	// Fuente
	private void ProcessTileFountain()
	{
		// Unlike objects, fountains are only checked at the ground point on the current floor.
		_collidersFountainTilesEntered = new List<Collider2D>(Physics2D.OverlapPointAll(groundedPosition, tileFountainMask));
		if (_collidersFountainTilesEntered.Count != 0)
		{
			foreach (var coll in _collidersFountainTilesEntered)
			{
				var tileFountain = coll.transform.parent.GetComponent<TileFountain>();
				if (tileFountain.floor == floor && !tileFountain.IsActive)
				{
					FountainTilesEntered.Add(tileFountain);
					tileFountain.OnPlayerEnter();
				}
			}
		}

		// Chequear si el jugador sale de algún objeto
		foreach (var tileFountain in FountainTilesEntered.ToArray())
		{
			// A fountain counts as left when its ActivationRange child collider is not among this
			// frame's overlaps.
			Collider2D child = tileFountain.transform.Find("ActivationRange").GetComponent<Collider2D>();
			if (!_collidersFountainTilesEntered.Contains(child))
			{
				tileFountain.OnPlayerExit();
				FountainTilesEntered.Remove(tileFountain);
			}
		}
	}

	/// <summary>
	/// Looks for a tile on floor plus floorGap, with the point shifted by the same number of
	/// floors. When activating, a breakable tile is broken and a fountain tile deals 3 damage. Both
	/// return true at once and clear _solidTile; any other matching tile sets _solidTile.
	/// </summary>
	private bool DetectGround(Vector3 checkedPosition, int floorGap = 0, bool activateTiles = true)
	{
		checkedPosition.y += floorGap * _floorHeight;
		_collidersAdvanceFloor = Physics2D.OverlapPointAll(checkedPosition, tilesMask);

		bool hitPlatform = false;
		foreach (var hit in _collidersAdvanceFloor)
		{
			var type = hit.GetComponent<Tile>().type;
			bool platform = hit.GetComponent<Tile>().floor == floor + floorGap;

			hitPlatform = hitPlatform || platform; // Si hay un tile

			if (platform && activateTiles) // Encima de la plataforma que estamos
			{
				if (type == Tile.TileType.Breakable)  // Tile rompible
				{
					_solidTile = false;
					hit.GetComponent<TileBreakable>().breakTile();
					return true;
				}
				else if (type == Tile.TileType.Fountain) // Tile fuente
				{
					_solidTile = false;
					GetComponent<PlayerCombat>().PlayerTakesDamage(3, false);
					return true;
				}
				else
					_solidTile = true;
			}
		}

		if (hitPlatform)
			return true;
		else
			return false;
	}

	/// <summary>
	/// Prefers the last solid ground saved in Update; otherwise uses the level's last spawn point
	/// raised one floor, on that spawn tile's floor.
	/// </summary>
	public void RespawnAtLastSaveGround()
	{
		Vector3 respawnPosition;
		if (_lastSaveChanged)
		{
			respawnPosition = _lastSavePosition;
			floor = _lastSaveFloor;
		}
		else
		{
			respawnPosition = _levelManager.LastSpawnPointGO.transform.position;
			respawnPosition.y += _floorHeight;
			floor = _levelManager.LastSpawnPointGO.GetComponent<Tile>().floor;
		}

		Respawn(respawnPosition, floor);
	}

	/// <summary>
	/// Walks down from the current floor to the first tile on the matching floor, above water
	/// level, and places, sorts and fades the shadow there. The factor is 1 minus the total height
	/// over 3, clamped to 0.7..1: a height of 0.6 gives 0.8, and 1.5 gives 0.7. It sets alpha and
	/// scale together, so 0.8 with _shadowScale 0.4 gives 0.32.
	/// </summary>
	private void DrawShadow()
	{
		Vector3 checkedPosition = groundedPosition;

		// Equivalent to floor - floorOffset > -waterGapFromZero; floor 1 with a gap of 2 checks
		// floors 1, 0 and -1.
		for (int floorOffset = 0; floorOffset - floor < waterGapFromZero; floorOffset++)
		{
			checkedPosition.y = groundedPosition.y - floorOffset * _floorHeight;
			_collidersAdvanceFloor = Physics2D.OverlapPointAll(checkedPosition, tilesMask);
			foreach (var c in _collidersAdvanceFloor)
			{
				int tileFloor = c.GetComponent<Tile>().floor;
				if (tileFloor == floor - floorOffset)
				{
					_shadowPosition = groundedPosition;
					_shadowPosition.y -= floorOffset * _floorHeight;
					_shadow.position = _shadowPosition;

					_shadowSpriteRenderer.sortingOrder = Geometry.CalculateGroundSorting(_shadow.position.y, floor - floorOffset, -0.4f) + Geometry.SortingOffset;

					float verticalOffset = _currentHeightOffset + floorOffset * _floorHeight;
					float shadowRelativeScale = Mathf.Clamp(1f - verticalOffset / 3f, 0.7f, 1f);
					_shadowColor.a = shadowRelativeScale;
					_shadow.localScale = Vector3.one * shadowRelativeScale * _shadowScale;
					_shadowSpriteRenderer.color = _shadowColor;

					return;
				}
			}
		}

		// No tile found: the shadow falls on the water surface, floor plus waterGapFromZero floors
		// below.
		_shadowPosition = groundedPosition;
		int gap = floor + waterGapFromZero;
		_shadowPosition.y -= gap * _floorHeight;
		_shadow.position = _shadowPosition;

		_shadowSpriteRenderer.sortingOrder = Geometry.CalculateGroundSorting(_shadow.position.y, floor - gap, -0.4f) + Geometry.SortingOffset;

		float verticalOffsetWater = _currentHeightOffset + gap * _floorHeight;
		float shadowRelativeScaleWater = Mathf.Clamp(1f - verticalOffsetWater / 3f, 0.7f, 1f);
		_shadowColor.a = shadowRelativeScaleWater;
		_shadow.localScale = Vector3.one * shadowRelativeScaleWater * _shadowScale;
		_shadowSpriteRenderer.color = _shadowColor;
		return;
	}

	public void MakePlayerFaceDirection(InputManager.DireccionesPad currentDirection)
	{
		// On land, Update rewrites this field every frame and rewrites the animator direction
		// whenever the pad is pressed.
		_actualDirection = (int)currentDirection;
		_animator.SetBool("Caminando", false);
		_animator.SetFloat("Direccion", _actualDirection);
	}

	public void MakePlayerStartJumpAnim()
	{
		_animator.ResetTrigger("EmpezarSaltar");
		_animator.SetTrigger("EmpezarSaltar");
		_animator.SetBool("EnSuelo", false);
	}

	public void MakePlayerStartFallingAnim()
	{
		_animator.SetBool("Cayendo", true);
	}

	public void MakePlayerStartLandAnim()
	{
		_animator.SetBool("Cayendo", false);
		_animator.SetBool("EnSuelo", true);
	}

	public void MoveBackwards(float backwardSpeed, float time)
	{
		StartCoroutine(moveBack(backwardSpeed, time));
	}

	/// <summary>
	/// Turns _lastTargetDirection half round (direction plus 4, wrapping past 8) and slides that way
	/// for the given time, still falling under gravity.
	/// </summary>
	IEnumerator moveBack(float backwardSpeed, float time)
	{
		// Opposite direction: 3 (right) becomes 7 (left); 6 gives 10, which wraps to 2.
		int backwardDirection = _lastTargetDirection + 4;
		if (backwardDirection > 8)
			backwardDirection -= 8;

		_lastDirection = backwardDirection;

		// Reports the player as not moving through GetNumberedDirection while sliding back.
		_actualDirection = 0;
		_currentVerticalSpeed = 0f;

		while (time > 0f)
		{
			// The coroutine runs every frame for the given time, applying gravity and the backward
			// slide alongside Update.
			FreeFall();

			_stepDirection = GetPhysicalDirection(backwardDirection);
			_destinationPosition = groundedPosition + _stepDirection * Time.deltaTime * backwardSpeed;
			transform.position = _destinationPosition + Vector3.up * _currentHeightOffset;
			groundedPosition = _destinationPosition;
			time -= Time.deltaTime;
			DrawShadow();

			yield return null;
		}
	}

	/// <summary>
	/// Also puts the player back into the on-land state, grounded on the given floor.
	/// </summary>
	public void Respawn(Vector3 respawnPosition, int respawnFloor)
	{
		floor = respawnFloor;
		_grounded = true;
		groundedPosition = respawnPosition;
		transform.position = groundedPosition;
		_levelManager.playerState = LevelManager.PlayerState.ON_LAND;
	}

	public bool StartJump()
	{
		bool jumped = false;
		if (_grounded && _levelManager.playerState == LevelManager.PlayerState.ON_LAND)
		{
			// Uses the last non-zero pad direction, so a jump from standing still goes the way the
			// player last faced.
			_jumpDirection = _directions[_lastTargetDirection];
			MusicManager.PlayEffect("jump");
			_animator.ResetTrigger("EmpezarSaltar");
			_animator.SetTrigger("EmpezarSaltar");
			_animator.SetBool("EnSuelo", false);
			_currentVerticalSpeed = _initialJumpSpeed;
			// Turbo lasts until FreeFall finds ground.
			_jumpTurboEnabled = true;
			_grounded = false;
			jumped = true;
			_isJumping = true;
		}
		return jumped;
	}

	/// <summary>
	/// Valid indices are 0 to 8; anything else throws IndexOutOfRangeException.
	/// </summary>
	public Vector3 GetPhysicalDirection(int direccion)
	{
		return _directions[direccion];
	}

	public int GetNumberedDirection()
	{
		return _actualDirection;
	}

	public void playMorirBarco()
	{
		_animator.SetTrigger("MorirBarco");
	}

	public void revivirDeBarco()
	{
		_animator.SetTrigger("RevivirDeBarco");
	}

	public void addMovingPlatform(MovingPlatform platformToAdd)
	{
		onMovingPlatform = true;
		if (!movingPlatformsList.Contains(platformToAdd))
		{
			movingPlatformsList.Add(platformToAdd);
		}
	}

	public void removeMovingPlatform(MovingPlatform platformToRemove)
	{
		if (movingPlatformsList.Contains(platformToRemove))
		{
			movingPlatformsList.Remove(platformToRemove);
		}
		onMovingPlatform = movingPlatformsList.Count > 0;
	}

	/// <summary>
	/// Only the first registered platform moves the player, and only while grounded, so overlapping
	/// platforms do not add their motion twice; direction is a displacement added as is.
	/// </summary>
	public void setMovingPlatformDir(Vector3 direction, MovingPlatform movingPlatform)
	{
		if (_grounded && movingPlatformsList.Count > 0 && movingPlatformsList[0] == movingPlatform)
		{
			groundedPosition += direction;
		}
	}
	public void resetPlayerScale()
	{
		transform.localScale = playerStandardScale;
	}
}
