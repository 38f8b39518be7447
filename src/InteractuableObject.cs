using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// This class is used as a base class for all interactable objects in the game's board.
/// </summary>
public abstract class InteractuableObject : InGameObject
{
    [Header("Interactuable Object")]
    public GameObject pressablePart;
    public GameObject ActivationRange;
    [Header("Activation")]
    public bool remotelyActivated = false; //Si este objeto tiene logica interna dependiendo de si recibe todos los de activaciones que puede o cuando deben de ir llegando las activaciones
    [Tooltip("Use if the when activating this object activates another")]
    public InteractuableObject objectToActivate;
    [Header("Quick Time Event")]
    public QuickTimeEventManager.QuickTimeEvents quickTimeEvent;
    [HideInInspector]
    public int objectToActivateID;

    [Header("Default highlight")]
    [Tooltip("Use when highlight is default")]
    public GameObject pivote; //Parent del objeto con le scale por defecto
    public GameObject highlightHalo; //In -> Light
    public bool highlightOnlyY; //Solo escala la Y
    internal Transform objectTransform; //Shortcut a pivote.transform
    internal Vector2 initialScale;
    internal Vector2 targetScale;
    internal bool palpitando;

    internal int numberOfActivationNeeded = 0; //Número de señales de activación que requiere antes de dar su propia activación
    internal List<InteractuableObject> objectsThatActivateMe = new List<InteractuableObject>();

    public float scaleMultiplier = 1.1f; //La escala que toma como objetivo a partir de su scale por defecto
    public float scaleSpeed = 0.5f; //Velocidad con la que escala, tomando deltaTime

    protected override void Start()
    {
        base.Start();
        // pivote must be assigned; scale targets are taken from its local scale at start, e.g. 1
        // times 1.1 gives 1.1.
        objectTransform = pivote.transform;
        initialScale = objectTransform.localScale;
        targetScale.x = objectTransform.localScale.x * scaleMultiplier;
        targetScale.y = objectTransform.localScale.y * scaleMultiplier;

        // Each object pointing here raises the target's count once, so the target knows how many
        // activations to wait for.
        if (objectToActivate)
        {
            objectToActivate.numberOfActivationNeeded++;
            objectToActivate.objectsThatActivateMe.Add(this);
        }
    }

    public abstract void Activate(InteractuableObject activator = null);

    public override void OnPlayerEnter()
    {
        base.OnPlayerEnter();

        // The base bubble still shows, but the object is only offered for pressing while the
        // player is on land.
        if (LevelManager.Instance.playerState != LevelManager.PlayerState.ON_LAND)
            return;

        // Remotely activated objects never show their press control; only their sources activate
        // them.
        if (!remotelyActivated)
        {
            pressablePart.SetActive(true);
            HighlightWhenPressable();
        }
    }

    public override void OnPlayerExit()
    {
        base.OnPlayerExit();
        if (!remotelyActivated)
        {
            pressablePart.SetActive(false);
            NormalStateWhenNotPressable();
        }
    }

    /// <summary>
    /// Called when we want to notify the player that the interactuable object is pressable.
    /// </summary>
    public virtual void HighlightWhenPressable()
    {
        // A new pulse coroutine starts on every highlight; the old one ends only once it sees
        // palpitando false.
        palpitando = true;
        if (highlightHalo)
            highlightHalo.SetActive(true);
        if (highlightOnlyY)
        {
            StartCoroutine(PalpitarY());
        }
        else
        {
            StartCoroutine(PalpitarCompleto());
        }
    }

    /// <summary>
    /// Called when we want to notify the player that the interactuable object is not pressable anymore.
    /// </summary>
    public virtual void NormalStateWhenNotPressable()
    {
        palpitando = false;
        if (highlightHalo)
            highlightHalo.SetActive(false);
    }

    IEnumerator PalpitarY()
    {
        bool aumentar = true;
        Vector2 settingScale = objectTransform.localScale;
        while (palpitando)
        {
            if (aumentar)
            {
                // Grows until just past the target scale, then shrinks until just below the
                // initial scale, at scaleSpeed per second.
                if (settingScale.y > targetScale.y)
                {
                    aumentar = false;
                }
                settingScale.y += Time.deltaTime * scaleSpeed;
            }
            else
            {
                if (settingScale.y < initialScale.y)
                {
                    aumentar = true;
                }
                settingScale.y -= Time.deltaTime * scaleSpeed;
            }

            objectTransform.localScale = settingScale;
            yield return 0;
        }

        // After highlighting stops, shrinks back to about the initial scale rather than snapping
        // to it.
        while (settingScale.y > initialScale.y)
        {
            settingScale.y -= Time.deltaTime * scaleSpeed;
            objectTransform.localScale = settingScale;
            yield return 0;
        }
    }

    IEnumerator PalpitarCompleto()
    {
        bool aumentar = true;
        Vector2 settingScale = objectTransform.localScale;
        while (palpitando)
        {
            if (aumentar)
            {
                // Only x is tested for turning, so both axes move together by equal amounts, not
                // by proportion.
                if (settingScale.x > targetScale.x)
                {
                    aumentar = false;
                }
                settingScale.x += Time.deltaTime * scaleSpeed;
                settingScale.y += Time.deltaTime * scaleSpeed;
            }
            else
            {
                if (settingScale.x < initialScale.x)
                {
                    aumentar = true;
                }
                settingScale.x -= Time.deltaTime * scaleSpeed;
                settingScale.y -= Time.deltaTime * scaleSpeed;
            }

            objectTransform.localScale = settingScale;
            yield return 0;
        }

        // Once stopped, eases back to about the initial scale on both axes.
        while (settingScale.x > initialScale.x)
        {
            settingScale.x -= Time.deltaTime * scaleSpeed;
            settingScale.y -= Time.deltaTime * scaleSpeed;
            objectTransform.localScale = settingScale;
            yield return 0;
        }
    }

    void OnDrawGizmosSelected()
    {
        if (objectToActivate)
        {
            Gizmos.color = Color.blue;
            Gizmos.DrawLine(transform.position, objectToActivate.transform.position);
        }
    }
}
