/*
 * Base for click actions: in Awake each instance registers in its HitCollider's parentObjects, and
 * that collider's OnSelected calls it.
 */
using UnityEngine;

[AddComponentMenu("UI/Hit Collider Behavior")]
[RequireComponent (typeof (HitCollider))]
public abstract class HitColliderBehavior : MonoBehaviour
{
	
	protected virtual void Awake ()
	{
		HitCollider hitCollider = (HitCollider)GetComponent(typeof(HitCollider));
        hitCollider.parentObjects.Add(this);
	}
			
	public abstract void OnSelected ();
}
