/*
 * A gate that opens after it has received as many activations as there are objects naming it in
 * objectToActivate. At that point it drops its blocking object and hides its controls, then moves
 * the camera to CameraPointToCinematic and back, passing playOpenAnimation along with that move.
 */
using UnityEngine;

public class Barrier : InteractuableObject
{
    [Header("Barrier")]
    public GameObject NonPassable;
    public Transform CameraPointToCinematic;

    public Animator barrierAnimator;

    public override void Activate(InteractuableObject activator=null)
    {
        if (activator != null)
        {
            objectsThatActivateMe.Remove(activator);
        }
        // With two linked switches the count starts at 2, so the first call leaves 1 and the
        // second reaches 0 and opens the gate.
        numberOfActivationNeeded--;

        if (numberOfActivationNeeded <= 0)
        {
            if (barrierAnimator == null)
            {
                barrierAnimator = GetComponent<Animator>();
            }
            Debug.Log(transform.localPosition);
            NonPassable.SetActive(false);
            ActivationRange.SetActive(false);
            pressablePart.SetActive(false);
            LevelManager.Instance.moveCameraToAndBackAgain(Camera.main.transform.position, CameraPointToCinematic.position, playOpenAnimation, 1);
        }
    }

    public void playOpenAnimation()
    {
        barrierAnimator.Play("Open",-1,0.0f);
    }
}
