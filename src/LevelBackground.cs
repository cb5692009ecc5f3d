/*
 * Animates the level's background plane between two end states and uses a separate blend material
 * only while it moves. OnFullGrowth and OnReset each cancel any running coroutine and start
 * LerpToParametric. That coroutine steps the _Blend value through SetParametric and then lets
 * FinalizeLerp pick the matching end material. The static Instance is set in Awake, so it is null
 * until this object wakes.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// The script on the level's plane, which controls the transition from start to finish
/// </summary>
public class LevelBackground : MonoBehaviour 
{
    #region member variables
    //
    // The instance variable, so we can have a static Instance
    private static LevelBackground instance;

    //
    // The materials of the three main states we can be in
    public Material zeroMaterial;
    public Material transitionMaterial;
    public Material oneMaterial;
    #endregion

    private float currentParametric = 0f;

    #region properties and accessors

    public static LevelBackground Instance
    {
        get { return instance; }
    }

    #endregion

    #region initialization and Awake

    void Awake()
    {
        instance = this;
    }

    // Called by Unity
    void Start() 
    {
        renderer.material = zeroMaterial;
    }
    #endregion

    #region LerpToParametric

    IEnumerator LerpToParametric(float desiredParametric)
    {
        if (Mathfx.Approx(desiredParametric, currentParametric, 0.0001f))
        {
            SetParametric(desiredParametric);
            FinalizeLerp();
            yield break;
        }

        float startParametric = currentParametric;
        float totalDuration = 0.5f;
        // The duration scales with distance: a full change from 0 to 1 takes 0.5 seconds, and a
        // change from 0.4 to 1 takes 0.3 seconds.
        float lerpTime = Mathf.Abs((desiredParametric - currentParametric) * totalDuration);
        
        renderer.material = transitionMaterial;
        
        float t = 0f;
        while (t < 1f)
        {
            // t can pass 1 on the last frame. Mathf.Lerp clamps it, and the exact target is set
            // again after the loop.
            t += Time.deltaTime / lerpTime;
            SetParametric(Mathf.Lerp(startParametric, desiredParametric, t));
            yield return null;
        }

        SetParametric(desiredParametric);
        FinalizeLerp();
    }

    void FinalizeLerp()
    {
        // Only values at exactly 0 or 1, within 0.0001, switch back to a single-state material.
        // Any other value stays on the transition material.
        if (Mathfx.Approx(currentParametric, 1f, 0.0001f))
        {
            renderer.material = oneMaterial;
        }
        else if (Mathfx.Approx(currentParametric, 0f, 0.0001f))
        {
            renderer.material = zeroMaterial;
        }
        else
        {
            Debug.LogWarning("Finished lerping to a non-zero or non-one parametric background, performance penalty");
        }
    }

    void SetParametric(float parametric)
    {
        currentParametric = parametric;
        // Writes to whichever of the three materials is assigned at that moment.
        renderer.material.SetFloat("_Blend", parametric);
    }

    #endregion

    #region public interface

    public void OnFullGrowth()
    {
        StopAllCoroutines();
        StartCoroutine(LerpToParametric(1f));
    }

    public void OnReset()
    {
        StopAllCoroutines();
        StartCoroutine(LerpToParametric(0f));
    }

    #endregion

}
