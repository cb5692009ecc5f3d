using UnityEngine;
using System.Collections;

public class Loading : MonoBehaviour 
{
    [SerializeField] Texture2D iPadTexture;
    [SerializeField] Texture2D iPhoneTexture;

    // Called by Unity
    void Start()
    {
        StartCoroutine(DelayedLoadLevel());
    }

    IEnumerator DelayedLoadLevel()
    {
        // Skip a couple frames to make sure the blank screen frame is showing
        yield return 1;
        yield return 1;
        Debug.Log("loading main gameplay level");
        // Loads build index 1, so the main level must be second in the build settings.
        Application.LoadLevel(1);
    }
}
