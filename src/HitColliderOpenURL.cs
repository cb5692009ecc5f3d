/*
 * Click action that opens the configured url with Application.OpenURL.
 */
using UnityEngine;

[AddComponentMenu("UI/Hit Collider Open URL")]
public class HitColliderOpenURL : HitColliderBehavior
{

	public string url = "http://www.studio.example";
	
	override public void OnSelected () 
	{	
		Application.OpenURL(url);
	}

	
}
