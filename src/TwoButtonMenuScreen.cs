/*
 * Generic two-button dialog. Callers set its button data and header text, either as a key to
 * localize or as already localized text, before its Start spawns the buttons and fills the header
 * meshes.
 */
using UnityEngine;

[AddComponentMenu("UI/Two Button Menu Screen")]
public class TwoButtonMenuScreen : MenuScreen
{
	public ButtonData leftButton;
	public ButtonData rightButton;
	
    public DropShadowedTextMesh headerTextMesh;
    public DropShadowedTextMesh subHeaderTextMesh;
	
	string headerText;
	string subHeaderText;
	
	public string HeaderTextKey
	{
		set {
			headerText = Localization.String(value);
		}
	}
	
	public string SubHeaderTextKey {
		set {
			subHeaderText = Localization.String(value);
		}
	}
	
	public string HeaderTextPreLocalized
	{
		set {
			headerText = value;
		}
	}
	
	public string SubHeaderTextPreLocalized {
		set {
			subHeaderText = value;
		}
	}
	
	protected override void Start()
	{
		SpawnButton(leftButton);
		SpawnButton(rightButton);
		
        SetTextMeshText(headerTextMesh, headerText);
        SetTextMeshText(subHeaderTextMesh, subHeaderText);
	}
	
	private void SetTextMeshText(DropShadowedTextMesh textMesh, string text) 
	{
		// Null or empty text leaves the mesh with whatever text the prefab holds.
		if(text != null && text.Length > 0) {			
			textMesh.Text = text;
		}
	}
}
