/*
 * Shows a header and a subheader that fade in and later fade out, while the object grows slowly
 * over TotalDuration and is then destroyed. A single call to Initialize starts all of this.
 */
using UnityEngine;

/// <summary>
/// Controls the showing and hiding of the level's intro text
/// </summary>
public class LevelIntroText : MonoBehaviour 
{
    public DropShadowedTextMesh headerTextMesh;
    public DropShadowedTextMesh subheaderTextMesh;

    #region timing

    public static float TotalDuration = 3f;
    public static float FadeTime = 0.25f;

    #endregion

    // Initialize with header and subheader
    public void Initialize(string headerText, string subheaderText)
    {
	    float scale = 1.2f;

        headerTextMesh.Text = headerText;
        headerTextMesh.FadeIn(FadeTime);
        headerTextMesh.FadeOut(FadeTime, TotalDuration - FadeTime);
        
        subheaderTextMesh.Text = subheaderText;
        subheaderTextMesh.FadeIn(FadeTime);
        subheaderTextMesh.FadeOut(FadeTime, TotalDuration - FadeTime);

        iTween.scaleTo(gameObject, TotalDuration, null, new Vector3(scale, scale, scale), iTween.EasingType.linear);
        // The destroy delay is a fixed 3 seconds. It matches the default TotalDuration but does
        // not follow changes to that value.
        Object.Destroy(gameObject, 3f);
    }
}
