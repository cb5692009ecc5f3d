/*
 * Base for animated menu screens: Awake moves the screen to the foreground layer and plays its
 * intro, then loops a slow idle. Buttons and hardware keys are wrapped so that choosing one plays
 * the exit animation once, runs the callback, then destroys the screen. ButtonData describes a
 * button by its transform, text key and callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class ButtonData
{
	public string textKey;
	public VoidFunc callback;
	public Transform transform;
}

public abstract class MenuScreen : MonoBehaviour
{
    const int foregroundLayer = 9;
		
	public GameObject buttonPrefab;
		
	/// <summary>
	/// Guards against a second exit: later button presses or held keys during the exit animation
	/// are ignored.
	/// </summary>
	bool isExiting = false;
	
	protected abstract void Start();
	
	Dictionary<KeyCode, VoidFunc> hardwareCallbacks = new Dictionary<KeyCode, VoidFunc>();
	
	protected static void SetCorrectLayerRecursively(GameObject go) 
	{
		Util.SetLayerRecursively(go, foregroundLayer);
	}
	
    void Awake()
    {
        SetCorrectLayerRecursively(gameObject);
		
		Entry();
    }
	
	// Update is called once per frame
	protected void Update () 
	{	
		// Input.GetKey stays true every frame a key is held, so Exit is called repeatedly;
		// isExiting turns the repeats into no-ops.
		foreach(KeyValuePair<KeyCode, VoidFunc> callback in hardwareCallbacks) 
		{
			if(Input.GetKey(callback.Key))
			{
				Exit(callback.Value);
				return;
			}
		}
	}
	
	protected void SpawnButton(ButtonData data) 
	{
		SpawnButtonAtWithTextAndDelegate(data.transform, data.textKey, data.callback);
	}
	
	protected void SpawnButtonAtWithTextAndDelegate(Transform targetTransform, string textLabelKey, VoidFunc targetDelegate) 
	{
		// Every spawned button goes through MakeExitFunc; the Naked variant skips this wrapping.
		SpawnButtonWithTextAndNakedDelegate(targetTransform,textLabelKey, MakeExitFunc(targetDelegate));
	}
	
	public void AddHardwareCallback(VoidFunc callbackDelegate, params KeyCode[] keyCodes) 
	{
		foreach(KeyCode code in keyCodes) 
		{
			
			if(hardwareCallbacks.ContainsKey(code)) 
			{
				// Duplicate keys are logged and ignored, so the first callback bound to a key
				// stays.
				Debug.LogError("Screen " + name + " already has callback assigned to key " + code);				
			} 
			else 
			{
				hardwareCallbacks.Add(code,callbackDelegate);
			}
		}
	}
	
	protected void SpawnButtonWithTextAndNakedDelegate(Transform targetTransform, string textLabelKey, VoidFunc targetDelegate) 
	{
		// Combining the rotations keeps the prefab's own orientation relative to the target.
		GameObject buttonInstance = (GameObject) Instantiate(buttonPrefab, targetTransform.position, targetTransform.rotation * buttonPrefab.transform.rotation);				
		buttonInstance.transform.parent = targetTransform;
		
		SetCorrectLayerRecursively(buttonInstance);
		
		Button button = buttonInstance.GetComponent(typeof(Button)) as Button;
		button.OnSelectedFunction = targetDelegate;
		
		button.Label = textLabelKey;
	}
	
	private VoidFunc MakeExitFunc(VoidFunc exitCallback) 
	{
		return () => Exit(exitCallback);
	}
	
	void Entry() 
	{
		StartCoroutine(DoEntry());
	}
	
	IEnumerator DoEntry() 
	{
		animation["idle"].wrapMode = WrapMode.Loop;
		animation["idle"].speed = 0.25f;
		
        UIUtil.Instance.PlayEntryClip();
		animation.Play("intro");
		
		while(animation.IsPlaying("intro")) 
		{
			yield return null;
		}
		
		// Skips the idle if an exit began during the intro, so the crossfade doesn't cut into the
		// exit animation.
		if(!isExiting) 
		{
			animation.CrossFade("idle");
		}
	}
	
	protected void Exit(VoidFunc exitCallback) 
	{
		StartCoroutine(DoExit(exitCallback));
	}
	
	IEnumerator DoExit(VoidFunc exitCallback) 
	{
		if(isExiting) {
			yield break;
		}
		
		isExiting = true;
		
        UIUtil.Instance.PlayExitClip();
		animation.CrossFade("exit");
		
		while(animation.IsPlaying("exit")) 
		{
			yield return null;
		}
		
		exitCallback();
		Destroy(gameObject);
	}	
}
