using UnityEngine;

[System.Serializable]
public class TextMeshLocalization
{
	public DropShadowedTextMesh textMesh;
	public string localizedKey;
}

public class LocalizeTextMeshes : MonoBehaviour
{
	public TextMeshLocalization[] textMeshesToLocalize;
	
    // Use this for initialization
    void Start ()
    {
		// Every entry needs a text mesh assigned, or this throws.
		foreach(TextMeshLocalization localize in textMeshesToLocalize)
		{
            localize.textMesh.Text = Localization.String(localize.localizedKey);
		}
		
		// I'm trying to eliminate things besides the player
		// for performance/battry consumption reasons
		Destroy(this);
    }

}
