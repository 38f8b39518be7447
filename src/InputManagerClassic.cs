/*
 * Runs a joystick anchored at the pad's fixed world position. A touch or click within 1.5 times
 * padMax of its centre claims it, and that finger steers it until it lifts. Each frame, Update
 * first handles pause and cinematic states. It then either follows the claimed finger or looks for
 * one to claim, treats other new presses as taps on buttons or interactable objects, and finally
 * refreshes the direction through the base class. Screen points are converted to world space, so
 * padMax is in world units here.
 */
using UnityEngine;
using UnityEngine.UI;

public class  InputManagerClassic : InputManager {
    protected override void Awake() {
        base.Awake();
    }

    protected override void Start() {
        base.Start();        
        // The pad sprite is scaled to 1.4 times padMax, which is about 2.52 units with the default
        // 1.8.
        pad.localScale = new Vector3( padMax * 1.4f, padMax * 1.4f, 1f );
    }

    //Update llamado una vez por frame
    void Update (){
		Vector3 nPos, xPos;
        // While paused or in a cinematic the stick is released and hidden every frame, so a finger
        // held through the pause does not keep steering afterward; input switched off stays off.
        if( LevelManager.Instance.playerState == LevelManager.PlayerState.PAUSE || LevelManager.Instance.playerState == LevelManager.PlayerState.CINEMATIC ) {
            _dedoActual = -1;
            if( _estado != EstadosInput.INACTIVO ) SoltarPad();
            pad.gameObject.SetActive( false );
            ActualizaDireccionPad();
        }
        else {
            // Shows the pad again after a pause or cinematic hid it, unless input has been
            // deactivated.
            if( !pad.gameObject.activeSelf && _estado != EstadosInput.INACTIVO ) {
                pad.gameObject.SetActive( true );
            }
            // input
            if( _estado == EstadosInput.SIGUIENDO_PAD ) {
                bool ret = false;
                // Only the finger that claimed the stick moves it; other touches are left to the
                // tap handling below.
                foreach( Touch t in Input.touches ) {
                    if( t.fingerId == _dedoActual ) {
                        nPos = t.position;
                        // Depth in front of the camera used by ScreenToWorldPoint; every
                        // conversion in this file uses the same value.
                        nPos.z = 8.99f;
                        xPos = _mainCamera.ScreenToWorldPoint( nPos );
                        MoverPad( xPos );
                        ret = true;
                        break;
                    }
                }
                // The mouse shares id 0, so holding the left button keeps steering a stick that a
                // click claimed.
                if( !ret && Input.GetMouseButton(0) && _dedoActual == 0 ) {
                    nPos = Input.mousePosition;
                    nPos.z = 8.99f;
                    xPos = _mainCamera.ScreenToWorldPoint( nPos );
                    MoverPad( xPos );
                    ret = true;
                }
                if( ret ) {
                    ActualizaDireccionPad();
                }
                else {
                    // When the finger or button is gone, the stick returns to rest and the
                    // direction is recalculated at once from the zero offset.
                    SoltarPad();
                    ActualizaDireccionPad();
                }
            }
            else if( _estado == EstadosInput.REPOSO ) {
                // Clears the id left by the last release so that a claim made this frame can be
                // detected below.
                _dedoActual = -1;
                foreach( Touch t in Input.touches ) {
                    nPos = t.position;
                    nPos.z = 8.99f;
                    xPos = _mainCamera.ScreenToWorldPoint( nPos );
                    // The first touch close enough to the pad claims it; any other touches are
                    // ignored for steering.
                    if( MostrarPad( xPos, t.fingerId  ) ) {
                        _estado = EstadosInput.SIGUIENDO_PAD;
                        break;
                    }
                }
                // A fresh click claims the stick only when no touch has already done so this
                // frame.
                if( Input.GetMouseButtonDown(0) && _dedoActual < 0  ) {
                    nPos = Input.mousePosition;
                    nPos.z = 8.99f;
                    xPos = _mainCamera.ScreenToWorldPoint( nPos );
                    if( MostrarPad( xPos, 0  ) ) {
                        _estado = EstadosInput.SIGUIENDO_PAD;
                    }
                }
            }
        }
		
        // Tap handling also runs while paused, so buttons still respond then; interactables are
        // held back by the state checks instead.
        if( _estado != EstadosInput.INACTIVO ) {
            Collider2D colliderBoton, colliderInteractuable;
            foreach ( Touch t in Input.touches ) {
                // Only presses that begin this frame count, and never the finger that owns the
                // stick, so a press that has just claimed the stick does not also count as a tap.
                if( t.phase == TouchPhase.Began && t.fingerId != _dedoActual ) {
                    nPos = t.position;
    				nPos.z = 8.99f;
    				xPos = _mainCamera.ScreenToWorldPoint( nPos );
                    // A button under the point takes precedence over an interactable object at the
                    // same spot.
                    colliderBoton = Physics2D.OverlapPoint( xPos, mascaraBotones );         // colisión con botones
                    colliderInteractuable = Physics2D.OverlapPoint( xPos, mascaraInteractuable );
                    if( colliderBoton ) {
                        BotonPulsado( colliderBoton );
                    }
                    else if( colliderInteractuable && LevelManager.Instance.playerState != LevelManager.PlayerState.PAUSE && LevelManager.Instance.playerState != LevelManager.PlayerState.TAKING_DAMAGE && LevelManager.Instance.playerState != LevelManager.PlayerState.DYING) {
                        // The hit collider sits on a child object, and the InteractuableObject
                        // component is on its parent.
                        colliderInteractuable.transform.parent.GetComponent<InteractuableObject>().Activate();
                    }
                }
            }
			// A click acts as a tap only while nothing owns the stick, which also skips a click
			// that has just claimed it.
			if( Input.GetMouseButtonDown(0) && _dedoActual < 0 ) {
				nPos = Input.mousePosition;
				nPos.z = 8.99f;
				xPos = _mainCamera.ScreenToWorldPoint( nPos );
				colliderBoton = Physics2D.OverlapPoint( xPos, mascaraBotones );         // colisión con botones
				colliderInteractuable = Physics2D.OverlapPoint( xPos, mascaraInteractuable );
				if( colliderBoton ) {
					BotonPulsado( colliderBoton );
				}
				else if( colliderInteractuable && LevelManager.Instance.playerState != LevelManager.PlayerState.PAUSE && LevelManager.Instance.playerState != LevelManager.PlayerState.TAKING_DAMAGE && LevelManager.Instance.playerState != LevelManager.PlayerState.DYING) {
                    colliderInteractuable.transform.parent.GetComponent<InteractuableObject>().Activate();
				}
			}
		}
        // Runs on every frame, so the direction and arrow reflect the offset as it stands at the
        // end of the frame.
        ActualizaDireccionPad();
	}

    /// <summary>
    /// Example with padMax 1.8: an offset of 0.9 units gives 0.5, a walk; 3 units is capped to
    /// length 1, a run; anything under about 0.2 stays at rest.
    /// </summary>
    protected override void MoverPad( Vector2 pos ) {
        // esta posición es local
        _posLocal = pos - (Vector2)( pad.position );
        if (_posLocal.magnitude > padMax) {
            _infoPad =  _posLocal.normalized;
        }
        else{
            _infoPad = _posLocal / padMax;
        }
    }

    protected override bool MostrarPad( Vector2 pos , int dedo = 0 ) {
        if( LevelManager.Instance.playerState == LevelManager.PlayerState.CINEMATIC ) {
            return false;
        }
        // Accepts presses within 2.7 world units of the centre when padMax is the default 1.8.
        if( Vector2.Distance( pos, pad.position ) < 1.5f * padMax ) {
            _dedoActual = dedo;
            _estado = EstadosInput.SIGUIENDO_PAD;
            return true;
        }
        return false;

    }

    /// <summary>
    /// _dedoActual is kept here, so that finger is still skipped by this frame's tap handling; the
    /// REPOSO branch clears it on the next frame.
    /// </summary>
    protected override void SoltarPad() {
        _estado = EstadosInput.REPOSO;
        _infoPad = Vector2.zero;
    }
}
