/*
 * Menu button component that localizes its label, renames its object after the raw key, and
 * forwards a selection callback to its required delegate behavior with a press sound chained on.
 */
using UnityEngine;

[AddComponentMenu("UI/Button")]
[RequireComponent(typeof(HitColliderDelegateBehavior))]
public class Button : MonoBehaviour 
{
	private HitColliderDelegateBehavior delegateBehavior;
	
	public DropShadowedTextMesh dropShadowedTextMesh;

	public VoidFunc OnSelectedFunction 
	{
		// The press sound runs after the caller's delegate.
		set { DelegateBehavior.OnSelectedFunction = value + DoOnSelected; }
	}
	
	private HitColliderDelegateBehavior DelegateBehavior 
	{
		get 
		{
			Util.GetComponentIfNull(this, ref delegateBehavior);
			return delegateBehavior;
		}
	}
	
	private void DoOnSelected() 
	{
        UIUtil.Instance.PlayButtonPressClip();
	}
	
	public string Label
	{
		set{
            dropShadowedTextMesh.Text = Localization.String(value);
			name = "Button (" + value + ")";
		}
		
	}
}
