/*
 * Shows the in-level counter, either as a destroyed/required fraction or as a score with a
 * checkpoint. It slides the counter in from above and pops its scale whenever the count changes.
 * Each Init method picks the mode and sets the numbers through properties that rewrite the text.
 * Awake first adjusts the horizontal scale to the camera aspect and stores the result as the
 * resting scale that each pop returns to.
 */
using UnityEngine;

/// <summary>
/// Handles how the in-level score text is displayed
/// </summary>
[RequireComponent(typeof(GUIText))]
public class LevelScoreText : MonoBehaviour 
{
    #region internal types

    enum DisplayMode
    {
        Challenge,
        ScoreAttack
    }

    #endregion

    #region public members

    // How much to scale the text after it is popped
    public float scalePercentage = 1.2f;

    // How long the pop takes to finish
    public float scaleTime = 0.5f;

    public iTween.EasingType easingType = iTween.EasingType.easeOutQuad;

    #endregion

    #region private members

    DisplayMode currentDisplayMode;
    GUIText text;
    int numRequiredToWin;
    int numDestroyed;
    Vector3 idleScale;

    #endregion

    #region properties and accessors

    GUIText Text
    {
        get
        {
            if (text == null)
            {
                text = GetComponent(typeof(GUIText)) as GUIText;
            }

            return text;
        }
    }

    string DisplayString
    {
	    get
        {
            switch (currentDisplayMode)
            {
                case DisplayMode.Challenge:
                    return Localization.Number(numDestroyed) + " " + "/" + " " + Localization.Number(numRequiredToWin);
                case DisplayMode.ScoreAttack:
                    return Localization.String("SCORE_LABEL", Localization.Number(numDestroyed))
                          + "\n" + Localization.String("CHECKPOINT_LABEL", Localization.Number(numRequiredToWin));
                default:
                    return Localization.Number(numDestroyed) + " / " + Localization.Number(numRequiredToWin);
            }
        }
    }

    #region public properties

    public int NumRequiredToWin
    {
        get { return numRequiredToWin; }
        set 
        {
            numRequiredToWin = value;
            Text.text = DisplayString;
        }
    }

    public int NumDestroyed
    {
        get { return numDestroyed; }
        set
        {
            // The pop fires only on a real change. PopText writes the text before the new value is
            // stored, and the line below then rewrites it.
            if (numDestroyed != value)
            {
                PopText();
            }

            numDestroyed = value;
            Text.text = DisplayString;
        }
    }

    #endregion
    
    #endregion

    #region initialization

    void Awake()
    {
        float horizontalScaleFactor = (4f / 3f);
        float aspect = Camera.main.aspect;
        // Rescales relative to 4:3. On a 16:9 screen (aspect about 1.78), x is multiplied by about
        // 0.75.
        float relativeAspect = horizontalScaleFactor / aspect;
        Vector3 newScale = transform.localScale;
        newScale.x *= relativeAspect;
        transform.localScale = newScale;
        idleScale = transform.localScale;
    }

    #endregion

    public void InitChallengeModeWithTarget(int numRequiredToWin)
    {
        currentDisplayMode = DisplayMode.Challenge;
        NumRequiredToWin = numRequiredToWin;
        MoveIn(1f);
    }

    public void InitScoreAttackModeWithStartScoreAndCheckpoint(int startScore, int checkpointScore)
    {
        currentDisplayMode = DisplayMode.ScoreAttack;
        // If the start score differs from the previous count, this assignment also pops the text.
        NumDestroyed = startScore;
        NumRequiredToWin = checkpointScore;
        MoveIn(1f);
    }
	    
    void MoveIn(float? delay)
    {
        // Starts 0.133333 units above the resting local position and moves back down to it.
        Vector3 offscreenPosition = transform.localPosition + Vector3.up * 0.133333f;
        Vector3 onscreenPosition = transform.localPosition;
        transform.localPosition = offscreenPosition;
        iTween.moveTo(gameObject, 1f, delay, onscreenPosition);
    }

    public void MoveOut()
    {
        iTween.moveBy(gameObject, 1f, null, Vector3.up);
        // The destroy delay equals the 1-second move time.
        Destroy(gameObject, 1f);
    }

    void PopText()
    {
        Text.text = DisplayString;
        // Stops only the scale iTween, so each pop restarts from the enlarged scale while MoveIn or
        // MoveOut carries on.
        iTween.stop(gameObject, "scale");
        // Each pop starts from idleScale times scalePercentage (1.2 by default) and eases back to
        // idleScale over scaleTime.
        transform.localScale = idleScale * scalePercentage;
        iTween.scaleTo(gameObject, scaleTime, null, idleScale, easingType);
    }
}
