/*
 * Gives a collider-backed UI object touch feedback. The manager sets its over and down flags each
 * frame, and LateUpdate compares them with the last seen values to tween the color toward
 * touchColor and the scale toward a zoomed size, then back. Selection fans out to every
 * HitColliderBehavior registered in parentObjects.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("UI/Hit Collider")]
[RequireComponent (typeof (Collider))]
public class HitCollider : MonoBehaviour 
{
	/// <summary>
	/// HitColliderManager writes this every Update; the was-flags hold what LateUpdate last acted
	/// on, so tweens start only when a flag changes.
	/// </summary>
	private bool isMouseDownOnThis;
	private bool wasMouseDownOnThis;
	private bool wasMouseOverOnThis;
	
	private Vector3 initialScale;
	private bool initialScaleSet = false;
	private Color initialColor;

	
	private Vector3 zoomedScale;
	public float zoomedScaleMultiplier = 1.2f;
	
	public Color touchColor = Color.red;
	public ArrayList parentObjects = new ArrayList();

	public bool IsMouseDownOnThis {
		get {
			return isMouseDownOnThis;
		}
		set {
			isMouseDownOnThis = value;
		}
	}

	public bool IsMouseOverOnThis 
	{
		set;
		get;
	}
	
	void Awake () 
	{
		initialScale = transform.localScale;
		initialScaleSet = true;
		
		// The multiplier is read once here; with the default 1.2, a scale of (1,1,1) zooms to
		// (1.2,1.2,1.2).
		zoomedScale = initialScale * zoomedScaleMultiplier;
		initialColor = renderer.material.color;
	}
	
	void Start () 
	{
		HitColliderManager.Instance.AddHitCollider(this);
	}

	void LateUpdate () 
	{	
		if( IsMouseOverOnThis != wasMouseOverOnThis) 
		{
			wasMouseOverOnThis = IsMouseOverOnThis;
			
			if(IsMouseOverOnThis) 
			{
				iTween.colorTo(gameObject, 0.15F, null, touchColor);
			} 
			else 
			{
				iTween.colorTo(gameObject, 0.25f, null, initialColor);
			}
		}
		
		if(IsMouseDownOnThis != wasMouseDownOnThis) 
		{
			wasMouseDownOnThis = IsMouseDownOnThis;
			
			if(IsMouseDownOnThis) 
			{
				iTween.scaleTo(gameObject, 0.15F, null, zoomedScale, iTween.EasingType.easeOutQuad);
			} 
			else 
			{
				iTween.scaleTo(gameObject, 0.25f, null, initialScale, iTween.EasingType.easeOutQuad);
			}		
		}		
	}
	
	void OnDisable() 
	{
		
		iTween.stop(gameObject);
	
		// Restores the resting scale, so a screen disabled mid-press doesn't come back zoomed.
		if(initialScaleSet) 
		{
			transform.localScale = initialScale;
		} 
		else 
		{ // this shouldn't be necessary, but just in case....
			
			Debug.LogWarning("OnDisable called on " + name + " before initialScale was set...");			
		}
		
	}

	public void OnSelected()
	{
		foreach(HitColliderBehavior behavior in parentObjects)
		{
			behavior.OnSelected();
		}
	}
}
