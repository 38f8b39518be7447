/*
 * Turns a virtual joystick offset into gameplay direction data and holds the input state shared by
 * its touch-driven subclasses. Subclasses implement claiming, moving and releasing the stick, and
 * each writes the scaled offset into _infoPad. ActualizaDireccionPad then derives from that offset
 * the compass angle, an eight-way direction, a walk/run flag and the on-screen arrow. The last
 * enabled instance to wake is reachable through Instance. It starts inactive and only reads the
 * stick after ActivateInput puts it at rest.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class InputManager : MonoBehaviour {
	/// <summary>
	/// Set in Awake; stays null until an active, enabled instance has woken.
	/// </summary>
	protected static InputManager s_inputManager = null;

    public Transform pad;
    public Transform jumpButton;
    /// <summary>
    /// Compass bearing of the stick in degrees, 0 at up and growing clockwise towards 360; reset to
    /// 0 at rest.
    /// </summary>
    protected float _angle;
    /// <summary>
    /// Float direction ranging over about 0.125 to 8.125, whose rounded value matches the
    /// DireccionesPad numbering; 0 at rest.
    /// </summary>
    protected float _animDirection;

    public Transform directionArrow;
    protected SpriteRenderer _srDirectionArrow;

    [Header("Botones")]
    public LayerMask mascaraBotones;

    [Header("Interactuable")]
    public LayerMask mascaraInteractuable;

	protected Camera _mainCamera;

    /// <summary>
    /// The numeric order matters: N to NO are 1 to 8 clockwise from up and REPOSO is 0, so a
    /// rounded _animDirection casts straight to this enum.
    /// </summary>
    public enum DireccionesPad { REPOSO, N, NE, E, SE, S, SO, O, NO };
    public enum EstadosInput { REPOSO, SIGUIENDO_PAD, PAUSA, INACTIVO};

    protected EstadosInput _estado;
    protected Vector2 _posLocal;
    protected DireccionesPad _direccionPad;
    protected bool _running;

    protected abstract void MoverPad(Vector2 pos);
    protected abstract bool MostrarPad(Vector2 pos, int dedo = 0);
    protected abstract void SoltarPad();

    /// <summary>
    /// The classic stick reads this as world units, while the floating stick overwrites it in Start
    /// with a length in pixels.
    /// </summary>
    protected float padMax = 1.8f; // máxima distancia que se registra desde el centro del controlador
    public float walkThreshold = 0.11f; // valor mínimo para caminar
    public float runThreshold = 0.72f; // valor mínimo para correr

    protected bool _jumpEnabled = true;

    public float Angle {
        get { return _angle; }
    }
    public float AnimDirection{
        get { return _animDirection; }
    }
    /// <summary>
    /// Setter only, and it also shows or hides the jump button, so jumpButton must be assigned
    /// before it is used.
    /// </summary>
    public bool JumpEnabled {
        set {
            _jumpEnabled = value;
            jumpButton.gameObject.SetActive( value );
        }
    }
    public EstadosInput getInputState() {
        return _estado;
    }
    /// <summary>
    /// Reused every frame so no new vector is built; only z is ever written.
    /// </summary>
    protected Vector3 _eulerDirectionArrow = Vector3.zero;
    protected Vector2 _vectorUp = Vector2.up;
    
    /// <summary>
    /// -1 means no finger owns the stick; id 0 is shared by the first touch and the mouse.
    /// </summary>
    protected int _dedoActual = -1;
    /// <summary>
    /// Stick offset scaled so that length 1 means full deflection; the subclasses cap it at 1 and
    /// zero it on release.
    /// </summary>
    protected Vector2 _infoPad = Vector2.zero;
    public Vector2 InfoPad{
      get { return _infoPad; }
    }
    public DireccionesPad DireccionPad{
        get{ return _direccionPad; }
    }
    public bool Running {
        get { return _running; }
    }

    public static InputManager Instance {
        get { return s_inputManager; }
    }

    protected virtual void Awake() {
        // Disabled copies don't claim the static instance. Input begins INACTIVO, and nothing
        // reads the stick until ActivateInput runs.
        if( isActiveAndEnabled ) {
            s_inputManager = this;
            _srDirectionArrow = directionArrow.GetComponentInChildren<SpriteRenderer>();
            DeactivateInput();
        }
    }

    protected virtual void Start() {
        _mainCamera = Camera.main;
        // With touch-to-mouse simulation off, a touch no longer also appears as mouse button 0, so
        // the separate touch and mouse paths in the subclasses don't handle one press twice.
        Input.simulateMouseWithTouches = false;
    }

    public void BotonPulsado(Collider2D colliderBoton) {
        // The hit collider must carry a ButtonParent component.
        colliderBoton.GetComponent<ButtonParent>().ButtonPressed();
    }

    protected void ActualizaDireccionPad() {
        // obtiene el ángulo
        _angle = Vector2.SignedAngle( _infoPad, _vectorUp );    // positivo en sentido antihorario

        // corrige
        if( _angle < 0 ) {
            // Left comes out of SignedAngle as -90 and becomes 270 here, so the angle runs
            // clockwise from up: right is 90 and down is 180.
            _angle += 360f;
        }

        // Offsets shorter than walkThreshold count as no input: every output resets and the arrow
        // is hidden.
        if( _infoPad.magnitude < walkThreshold ) {
            _direccionPad = DireccionesPad.REPOSO;
            _angle = 0;
            _animDirection = 0;
            _running = false;
            _srDirectionArrow.enabled = false;
        }
        else {
            _running = _infoPad.magnitude > runThreshold;
            // Example: an offset pointing right gives 90/45+1 = 3, which is E.
            _animDirection = _angle / 45f + 1;      // +1 ajusta al número de dirección
            // Example: 340 degrees gives 8.56, which wraps to 0.56 and rounds to 1 (N). 330
            // degrees gives 0.33, which rounds to 0, and the check below turns that into NO.
            if (_animDirection > (8f + 0.125f)) {           // 0 y 8 están unidos
                _animDirection -= 8;
            }
            else if (_animDirection < 0.125f) {
                _animDirection += 8;
            }
            _direccionPad = (DireccionesPad) Mathf.RoundToInt( _animDirection );
            if( _direccionPad == 0 ) {
                _direccionPad = DireccionesPad.NO;
            }
            // The angle is negated because a positive z rotation turns counterclockwise while the
            // bearing runs clockwise. The arrow then grows from about 1.11 to 2 times its size as
            // the offset reaches full length.
            _eulerDirectionArrow.z = -_angle;
            directionArrow.eulerAngles = _eulerDirectionArrow;
            directionArrow.localScale = Vector3.one * (1 + _infoPad.magnitude);
            _srDirectionArrow.enabled = true;
        }
    }

    public void JumpButtonPressed() {
        PlayerMovement.Instance.StartJump( );
    }

    /// <summary>
    /// Leaving INACTIVO set stops both stick tracking and tap handling in the subclasses' Update.
    /// </summary>
    public void DeactivateInput() {
        Debug.Log( "Entrada desactivada" );
        if( pad!=null ) {
            pad.gameObject.SetActive( false );
        }
        _estado = EstadosInput.INACTIVO;
    }

    public void ActivateInput() {
        Debug.Log( "Entrada activada" );
        if( pad!=null ) {
            pad.gameObject.SetActive( true );
        }
        // SoltarPad sets REPOSO with a zero offset, and this is the only path here out of
        // INACTIVO.
        SoltarPad();
    }

    /// <summary>
    /// Maps the compass names to the pad enum one to one, with SW, W and NW becoming SO, O and NO;
    /// any other value is logged and yields REPOSO.
    /// </summary>
    public DireccionesPad getDireccionPadFromCompassDirection( MyUtils.CompassDirections compassDirection ) {
        if( compassDirection == MyUtils.CompassDirections.N ) {
            return DireccionesPad.N;
        }
        else if( compassDirection == MyUtils.CompassDirections.NE ) {
            return DireccionesPad.NE;
        }
        else if( compassDirection == MyUtils.CompassDirections.E ) {
            return DireccionesPad.E;
        }
        else if( compassDirection == MyUtils.CompassDirections.SE ) {
            return DireccionesPad.SE;
        }
        else if( compassDirection == MyUtils.CompassDirections.S ) {
            return DireccionesPad.S;
        }
        else if( compassDirection == MyUtils.CompassDirections.SW ) {
            return DireccionesPad.SO;
        }
        else if( compassDirection == MyUtils.CompassDirections.W ) {
            return DireccionesPad.O;
        }
        else if( compassDirection == MyUtils.CompassDirections.NW ) {
            return DireccionesPad.NO;
        }
        Debug.Log( "Cannont convert compass direcition: " + compassDirection + " in direccionesPad" );
        return DireccionesPad.REPOSO;
    }
}
