using System.Collections;
using UnityEngine;

/// <summary>
/// The route drawn on the map to a newly bought island, one step after another.
/// </summary>
public class MapRoute : MonoBehaviour
{
    public GameObject[] steps;
    public float stepSeconds = 0.1f;

    bool _ended = false;

    public void StartAnimation()
    {
        StartCoroutine(showSteps());
    }

    IEnumerator showSteps()
    {
        foreach (GameObject step in steps)
        {
            step.SetActive(true);
            yield return new WaitForSeconds(stepSeconds);
        }
        _ended = true;
    }

    /// <summary>
    /// True once every step is shown; a route never started has not ended.
    /// </summary>
    public bool routeAnimationEnd()
    {
        return _ended;
    }
}
