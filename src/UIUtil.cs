using UnityEngine;

[RequireComponent (typeof (AudioSource))]
public class UIUtil : MonoBehaviour
{
    /// <summary>
    /// The GUI is laid out in this 1024x768 space and then scaled to the real screen.
    /// </summary>
    public static int VirtualScreenWidth = 1024;
    public static int VirtualScreenHeight = 768;

    private static UIUtil instance;
    public static UIUtil Instance
    {
        get { return instance; }
    }
	
	public GUISkin skin;
    public AudioClip[] buttonPressClips;
	public AudioClip entryClip;
	public AudioClip exitClip;
	public Transform menuTransform;
	
	public GameObject twoButtonMenuPrefab;
	
	public GameObject threeButtonMenuPrefab;
	
	void Awake()
	{			
		instance = this;
	}
	
	/// <summary>
	/// The instance is restored on re-enable and cleared on disable, so callers must not use
	/// Instance while this object is disabled.
	/// </summary>
	void OnEnable() 
	{
		instance = this;
	}
	
	void OnDisable() 
	{
		instance = null;
	}
	
	public void PlayEntryClip() 
	{
		audio.PlayOneShot(entryClip);
	}
	
	public void PlayExitClip() 
	{
		audio.PlayOneShot(exitClip);
	}
    
	// Plays a random button press clip on a temporary object which is destroyed shortly (0.25s) after playing completes
    public void PlayButtonPressClip()
    {
        // Throws if buttonPressClips is empty.
        AudioClip waveformData = Util.RandomArrayElement(buttonPressClips);

        GameObject go = new GameObject("One Shot Audio (" + waveformData.name + ")");  //create the temp object
        go.transform.position = Vector3.zero; //set its position

        AudioSource source = go.AddComponent(typeof(AudioSource)) as AudioSource; //add an audio source

        source.clip = waveformData; // define the clip

        // set other aud source properties here, if desired
        source.loop = false;
        // Huge distances keep the click at full volume wherever the listener is.
        source.minDistance = 9999.9f;
        source.maxDistance = 999999.9f;

        source.Play(); //start the sound
        // The 0.25 s margin keeps the end of the clip from being cut off; a 0.5 s clip is
        // destroyed after 0.75 s.
        Destroy(go, waveformData.length + 0.25f); //destroy object after clip duration (you might set this to a little more than the end of the sound clip, or it may get cut off.
    }
    
	
	public TwoButtonMenuScreen CreateTwoButtonMenuScreen()
	{
		GameObject instance = InstantiateMenu(twoButtonMenuPrefab);
		
		return instance.GetComponent(typeof(TwoButtonMenuScreen)) as TwoButtonMenuScreen;
	}
	
	public ThreeButtonMenuScreen CreateThreeButtonMenuScreen() 
	{
		GameObject instance = InstantiateMenu(threeButtonMenuPrefab);
		
		return instance.GetComponent(typeof(ThreeButtonMenuScreen)) as ThreeButtonMenuScreen;
	}
	
	public GameObject InstantiateMenu (GameObject menuPrefab)
	{
		return (GameObject) Instantiate(menuPrefab, menuTransform.position, menuTransform.rotation);		
	}
	
	/// <summary>
	/// Throws if no UIUtil instance is active.
	/// </summary>
	public static void SetSkin()
	{
		GUI.skin = instance.skin;
	}
	
	/// <summary>
	/// On 2048x1536 the scale is (2,2); the axes scale independently, so other aspect ratios
	/// stretch.
	/// </summary>
	public static void SetScale()
	{
		Vector2 scale = new Vector2((float)Screen.width / (float)VirtualScreenWidth, (float)Screen.height / (float)VirtualScreenHeight);
		GUIUtility.ScaleAroundPivot(scale, Vector2.zero);
	}
	
	/// <summary>
	/// Works in virtual units; a 200x100 rect gets its origin at (412,334).
	/// </summary>
	public static Rect CenteredRectFromSize(float width, float height)
	{
		return new Rect((VirtualScreenWidth / 2f) - (width/2f), (VirtualScreenHeight / 2f) - (height/2f), width, height);
	}

	public static Rect CenteredRectFromPadding(float horizontalPadding, float verticalPadding)
	{
		// Padding of 100,50 gives a rect of 824x668 at (100,50).
		return new Rect(horizontalPadding, verticalPadding, (VirtualScreenWidth - (horizontalPadding * 2)), (VirtualScreenHeight - (verticalPadding * 2)));
	}

	/// <summary>
	/// Reads and writes the value under prefTitle on every GUI pass, writing only when it moves
	/// more than 0.0001.
	/// </summary>
	public static float CenteredLayoutSliderWithTitleAndPrefs(string title, string prefTitle, float min, float max, float defaultValue, int width)
	{
		GUILayout.BeginHorizontal();
		
		GUILayout.FlexibleSpace();
		
		GUILayout.Label(title, "UpperRightAligned");
		float savedValue = PlayerPrefs.GetFloat(prefTitle, defaultValue);

		float newValue = GUILayout.HorizontalSlider(savedValue, min, max, GUILayout.Width(width));
		if(!Mathfx.Approx(newValue, savedValue, 0.0001f))
		{			
			PlayerPrefs.SetFloat(prefTitle, newValue);
		}

		// Shows the value times 100, truncated, so 0.756 displays as 75.
		GUILayout.Label(string.Format("{0}", (int)(newValue*100)));
		
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		
		return newValue;
	}

}
