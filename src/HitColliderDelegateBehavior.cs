/*
 * Click action that forwards selection to a delegate assigned through a write-only property, as
 * Button does.
 */
using System;
using UnityEngine;

[AddComponentMenu("UI/Hit Collider Delegate Behavior")]
public class HitColliderDelegateBehavior : HitColliderBehavior
{
	
	VoidFunc onSelectedFunction;
	
	public VoidFunc OnSelectedFunction 
	{
		set{
			onSelectedFunction = value;
		}
	}
	
	override public void OnSelected () 
	{	
		onSelectedFunction();
	}

	
}
