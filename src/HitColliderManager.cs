/*
 * Singleton that drives all registered hit colliders each frame. It clears their flags, then casts
 * a ray from the UI camera through the cursor. The first active collider hit is selected on
 * release, marked pressed while the button is held, and marked hovered. It also reports whether a
 * press began away from any button, so other code can start scrolling.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

[AddComponentMenu("UI/Hit Collider Manager")]
public class HitColliderManager : MonoBehaviour
{	
	static HitColliderManager instance;
	public static HitColliderManager Instance 
	{
		get { return instance; }
	}
	
	List<HitCollider> allHitColliders = new List<HitCollider>();
	
	public Camera uiCamera;
	
	private bool canStartScrolling = false;
	
	public bool CanStartScrolling() 
	{
		return canStartScrolling;
	}
	
	void Awake()
	{			
		instance = this;
	}
	
	bool IsNullHitCollider(HitCollider test) {
		return test == null;
	}
	
	// Update is called once per frame
	void Update () 
	{	
		if(uiCamera == null) 
		{
			uiCamera = Camera.main;
		}
			
		// Destroyed colliders compare equal to null in Unity, so they are pruned before use.
		allHitColliders.RemoveAll(IsNullHitCollider);
		
		foreach(HitCollider hitCollider in allHitColliders) 
		{
			hitCollider.IsMouseDownOnThis = false;
			hitCollider.IsMouseOverOnThis = false;
		}
		
		bool clickedButton = false;
		if(Input.GetMouseButtonUp(0))
		{						
			Ray ray = uiCamera.ScreenPointToRay(Inputx.cursorPosition);
			
			// List order decides which collider wins when several overlap the ray, because each
			// loop stops at the first hit.
			foreach(HitCollider hitCollider in AllActiveHitColliders()) 
			{
				RaycastHit hit;
				if(hitCollider.collider.Raycast(ray, out hit,1000.0f))
				{	
					hitCollider.OnSelected();
					break;
				} 
			}			
		} else if(Input.GetMouseButton(0)) {
			Ray ray = uiCamera.ScreenPointToRay(Inputx.cursorPosition);
			
			foreach(HitCollider hitCollider in AllActiveHitColliders()) 
			{
				RaycastHit hit;
				if(hitCollider.collider.Raycast(ray, out hit,1000.0f))
				{	
					clickedButton = true;
					hitCollider.IsMouseDownOnThis = true;
					
					break;
				} 
			}		
		}
		
		Ray overRay = uiCamera.ScreenPointToRay(Inputx.cursorPosition);
			
		foreach(HitCollider hitCollider in AllActiveHitColliders()) 
		{
			RaycastHit hit;
			if(hitCollider.collider.Raycast(overRay, out hit,1000.0f))
			{	
				hitCollider.IsMouseOverOnThis = true;					
						
				break;
			} 
		}
		
		// This is true only on the frame a press starts. The held branch also runs on that frame
		// and sets clickedButton, so pressing on a button blocks scrolling.
		canStartScrolling = false;
		if(Input.GetMouseButtonDown(0) && !clickedButton)
		{
			canStartScrolling = true;
		}
		
	}
	
	public void AddHitCollider(HitCollider theObject) 
	{
		allHitColliders.Add(theObject);
	}

	IEnumerable AllActiveHitColliders() 
	{
		foreach(HitCollider hitCollider in allHitColliders) 
		{
			if(hitCollider.gameObject.active) 
			{
				yield return hitCollider;
			}
		}
	}
	
}
