/*
 * Scales and tints one object between two scale endpoints and two colour endpoints according to a
 * value from 0 to 1. AnimateToParametric records a new target and restarts a coroutine that moves
 * currentParametric toward it, applying each step through SetParametric.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// A small, simple object that represents a single "child" in an object of objects used in the level background
/// </summary>
public class LevelBackgroundObjectChild : MonoBehaviour 
{
    float currentParametric = 0f;

    float desiredParametric = 0f;

    public Vector3 minScale = new Vector3(0.75f, 0.75f, 0.75f);
    public Vector3 maxScale = new Vector3(1.5f, 1.5f, 1.5f);
    public Color startColor = Color.white;
    public Color endColor = Color.green;

    #region initialization

    // Called by Unity
    void Start() 
    {
	   SetParametric(currentParametric);
    }

    #endregion

    #region animation

    public void AnimateToParametric(float t)
    {
        // Out-of-range values are clamped. A target equal to the previous target, within 1e-05,
        // returns without restarting the animation.
        t = Mathf.Clamp01(t);

        if (Mathfx.Approx(t, desiredParametric, 1e-05f))
        {
            return;
        }

        desiredParametric = t;
        // The coroutine is stopped and started by name, so a new animation begins from wherever
        // the interrupted one left currentParametric.
        StopCoroutine("AnimateToDesiredParametric");
        StartCoroutine("AnimateToDesiredParametric");
    }

    IEnumerator AnimateToDesiredParametric()
    {
        float totalGrowTime = 2f;
        // The animation takes two seconds per full unit, measured from the current value: moving
        // from 0.25 to 0.75 takes 1 second.
        float lerpTime = Mathf.Abs((desiredParametric - currentParametric) * totalGrowTime);
        float startParametric = currentParametric;

        float currentTime = 0f;

        while (currentTime < lerpTime)
        {
            currentTime += Time.deltaTime;
            currentParametric = Mathf.Lerp(startParametric, desiredParametric, currentTime / lerpTime);
            SetParametric(currentParametric);
            yield return null;
        }

        currentParametric = desiredParametric;
        SetParametric(currentParametric);
    }

    #endregion

    void SetParametric(float t)
    {
        transform.localScale = Vector3.Lerp(minScale, maxScale, t);
        renderer.material.color = Color.Lerp(startColor, endColor, t);
    }
}
