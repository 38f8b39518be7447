/*
 * Runs a floating joystick that is centred where a finger first touched, once that finger has
 * dragged far enough, so short taps stay taps. Stick sizes are physical: padMax becomes a pixel
 * length worked out from millimetres and screen DPI, and all stick positions stay in screen
 * pixels. While the stick is at rest, Update records each new touch's starting point as a
 * candidate, and a candidate that moves past padThreshold claims the stick. Touches that aren't
 * steering are treated as taps on buttons or interactable objects. They fire on release while the
 * stick is idle and on press while it is held.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class  InputManagerFloating : InputManager {
    /// <summary>
    /// Full-deflection radius in millimetres, converted to pixels in Start.
    /// </summary>
    public float padMaxMilimeters = 20f;
    /// <summary>
    /// Drag distance in pixels that a candidate must exceed to claim the stick; computed in Start.
    /// </summary>
    private float padThreshold = 1f;
    
    /// <summary>
    /// Screen-pixel centre of the stick, set when a finger claims it.
    /// </summary>
    private Vector2 padPosition = Vector2.zero;
    /// <summary>
    /// Starting screen position of each touch waiting to become the stick, keyed by finger id; the
    /// mouse uses key 0.
    /// </summary>
    private Dictionary< int, Vector2 > initialCandidateTouchPositions = new Dictionary<int, Vector2>();

    protected override void Awake() {
        base.Awake();
    }

    protected override void Start() {
        base.Start();
        float dpi = Screen.dpi;
        Debug.Log( "DPI: " + dpi );
        // A DPI below 1, such as 0, is treated as unknown and replaced with 320.
        if( dpi<1 ) {
            dpi = 320f;
        }
        // Example at 320 DPI: 20 mm gives about 252 pixels, and with walkThreshold 0.11 the drag
        // threshold is about 27.7 pixels, the same as the walk dead zone.
        padMax = padMaxMilimeters * dpi / 25.4f;
        padThreshold = padMax * walkThreshold;
    }

    //Update llamado una vez por frame
    void Update (){
        Vector3 nPos, xPos;
        // Holds the finger that owned or just claimed the stick this frame, so the tap handling
        // below can skip it.
        int dedoViejo = -1;
        // While paused or in a cinematic, the stick is released and neither steering nor claiming
        // runs.
        if( LevelManager.Instance.playerState == LevelManager.PlayerState.PAUSE || LevelManager.Instance.playerState == LevelManager.PlayerState.CINEMATIC ) {
            _dedoActual = -1;
            if( _estado != EstadosInput.INACTIVO ) SoltarPad();
            ActualizaDireccionPad();
        }
        else if( _estado == EstadosInput.SIGUIENDO_PAD ) {
            dedoViejo = _dedoActual;
            bool ret = false;
            foreach( Touch t in Input.touches ) {
                if( t.fingerId == _dedoActual ) {
                    nPos = t.position;
                    nPos.z = 8.99f;
                    xPos = _mainCamera.ScreenToWorldPoint( nPos );
                    // Passes the screen position, not the world one, because padPosition and
                    // padMax are in pixels.
                    MoverPad( nPos );
                    ret = true;
                    break;
                }
            }
            // Holding the left button keeps steering a stick that the mouse claimed, since the
            // mouse uses id 0.
            if( !ret && Input.GetMouseButton(0) && _dedoActual == 0 ) {
                nPos = Input.mousePosition;
                nPos.z = 8.99f;
                xPos = _mainCamera.ScreenToWorldPoint( nPos );
                MoverPad( nPos );
                ret = true;
            }
            if( ret ) {
                ActualizaDireccionPad();
            }
            else {
                SoltarPad();
                ActualizaDireccionPad();
            }
        }
        else if( _estado == EstadosInput.REPOSO ) {
            _dedoActual = -1;
            // revisa los dedos en la última posición registrada para ver si es candidato a seguir el pad
            foreach( Touch t in Input.touches ) {
                if( initialCandidateTouchPositions.ContainsKey( t.fingerId ) ) {        // este dedo ya estaba en la lista de candidatos
                    // Finished touches leave the candidate list without claiming the stick, which
                    // leaves them to the tap handling.
                    if( t.phase==TouchPhase.Ended || t.phase==TouchPhase.Canceled ){
                        initialCandidateTouchPositions.Remove( t.fingerId );
                        continue;
                    }
                    // Only a drag past padThreshold claims the stick, and the stick is centred
                    // where the finger first landed rather than where it is now.
                    if( t.phase == TouchPhase.Moved && Vector2.Distance( t.position, initialCandidateTouchPositions[ t.fingerId ] ) > padThreshold ) {
                        nPos = initialCandidateTouchPositions[ t.fingerId ];
                        nPos.z = 8.99f;
                        xPos = _mainCamera.ScreenToWorldPoint( nPos );
                        if( MostrarPad ( nPos, t.fingerId ) ) {
                            _estado = EstadosInput.SIGUIENDO_PAD;
                            // The other candidates are dropped once one finger owns the stick.
                            initialCandidateTouchPositions.Clear();     // limpia la lista
                            break;
                        }
                    }
                }
                else if ( t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled ){  // no existía la posición de ese dedo inicio y no está a punto de desaparecer
                    // Add is only reached for ids not yet in the dictionary, so it never meets a
                    // duplicate key.
                    initialCandidateTouchPositions.Add( t.fingerId, t.position );   // lo agrega a la lista
                }
            }
            if( _dedoActual < 0 ) {     // revisión del mouse para pruebas
                if( Input.GetMouseButtonDown(0) ){
                    // A click restarts the candidate list with only the mouse at key 0, discarding
                    // any touch candidates.
                    initialCandidateTouchPositions.Clear( );
                    initialCandidateTouchPositions.Add( 0, Input.mousePosition );
                }
                else if( Input.GetMouseButtonUp( 0 ) ) {
                    initialCandidateTouchPositions.Clear();
                }
                else if( Input.GetMouseButton(0) && initialCandidateTouchPositions.ContainsKey(0) && Vector2.Distance( Input.mousePosition, initialCandidateTouchPositions[0] ) > padThreshold ){
                    nPos = initialCandidateTouchPositions[0];
                    nPos.z = 8.99f;
                    xPos = _mainCamera.ScreenToWorldPoint( nPos );
                    if( MostrarPad( nPos, 0 ) ) {
                        _estado = EstadosInput.SIGUIENDO_PAD;
                    }
                }
            }
            // Records the finger that claimed the stick this frame, or -1, so that its own touch
            // is not also taken as a tap.
            dedoViejo = _dedoActual;
        }
        
        if( _estado != EstadosInput.INACTIVO ) {             // entrada para interactuar con elementos en interfaz o el mundo
            Collider2D colliderBoton, colliderInteractuable;
            foreach (Touch t in Input.touches) {
                if( t.fingerId == dedoViejo ) {      // si el dedo que soltó el pad fue el mismo que le dio la acción
                    continue;
                }
                // Example: a quick tap while the stick is idle never passes the drag threshold, so
                // it arrives here as Ended and presses whatever lies under it.
                if( ( _estado != EstadosInput.SIGUIENDO_PAD && t.phase == TouchPhase.Ended ) || ( _estado == EstadosInput.SIGUIENDO_PAD && t.phase == TouchPhase.Began ) ) {   // no estaba siguiendo nada y el pulsado aparace o si esta es otro dedo distinto
                    nPos = t.position;
                    nPos.z = 8.99f;
                    xPos = _mainCamera.ScreenToWorldPoint( nPos );
                    // Buttons take precedence over interactables at the same point, and
                    // interactables are refused while paused, taking damage or dying.
                    colliderBoton = Physics2D.OverlapPoint( xPos, mascaraBotones );         // colisión con botones
                    colliderInteractuable = Physics2D.OverlapPoint( xPos, mascaraInteractuable );
                    if (colliderBoton) {
                        BotonPulsado( colliderBoton );
                    }
                    else if( colliderInteractuable && LevelManager.Instance.playerState != LevelManager.PlayerState.PAUSE && LevelManager.Instance.playerState != LevelManager.PlayerState.TAKING_DAMAGE && LevelManager.Instance.playerState != LevelManager.PlayerState.DYING) {
                        colliderInteractuable.transform.parent.GetComponent<InteractuableObject>().Activate();
                    }
                }
            }
            // The mouse acts on release, and only when it was not the one steering.
            if( Input.GetMouseButtonUp(0) && dedoViejo < 0 ) {
                nPos = Input.mousePosition;
                nPos.z = 8.99f;
                xPos = _mainCamera.ScreenToWorldPoint( nPos );
                colliderBoton = Physics2D.OverlapPoint( xPos, mascaraBotones );         // colisión con botones
                colliderInteractuable = Physics2D.OverlapPoint( xPos, mascaraInteractuable );
                if (colliderBoton) {
                    BotonPulsado( colliderBoton );
                }
                else if( colliderInteractuable && LevelManager.Instance.playerState != LevelManager.PlayerState.PAUSE && LevelManager.Instance.playerState != LevelManager.PlayerState.TAKING_DAMAGE && LevelManager.Instance.playerState != LevelManager.PlayerState.DYING) {
                    colliderInteractuable.transform.parent.GetComponent<InteractuableObject>().Activate();
                }
            }
        }
        // Refreshes the direction and arrow from the final offset of the frame.
        ActualizaDireccionPad();
    }

    /// <summary>
    /// Same scaling as the classic stick but in pixels: with padMax at 252, a 126-pixel drag gives
    /// 0.5, a walk.
    /// </summary>
    protected override void MoverPad( Vector2 pos ) {
        // esta posición es local
        _posLocal = pos - padPosition;
        if (_posLocal.magnitude > padMax) {
            _infoPad =  _posLocal.normalized;
        }
        else{
            _infoPad = _posLocal / padMax;
        }
    }

    /// <summary>
    /// Accepts any point outside cinematics, because the threshold check in Update already decides
    /// when a finger gets here.
    /// </summary>
    protected override bool MostrarPad( Vector2 pos , int dedo = 0 ) {
        if( LevelManager.Instance.playerState == LevelManager.PlayerState.CINEMATIC ) {
            return false;
        }
        padPosition = pos;
        _dedoActual = dedo;
        _estado = EstadosInput.SIGUIENDO_PAD;
        return true;
    }

    /// <summary>
    /// _dedoActual is left set here; the REPOSO branch of Update clears it on the next frame.
    /// </summary>
    protected override void SoltarPad() {
        _estado = EstadosInput.REPOSO;
        _infoPad = Vector2.zero;
    }
}
