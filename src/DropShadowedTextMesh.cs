using UnityEngine;

/// <summary>
/// A text and its drop shadow: two child TextMeshes that always show the same string.
/// </summary>
public class DropShadowedTextMesh : MonoBehaviour {
	public TextMesh textMesh;
	public TextMesh shadowTextMesh;

	public string Text {
		get {return textMesh.text;}
		set {
			textMesh.text = value;
			shadowTextMesh.text = value;
		}
	}

	public void FadeIn (float time) {
		Fade (textMesh, time, null, true);
		Fade (shadowTextMesh, time, null, true);
	}

	public void FadeOut (float time, float delay) {
		Fade (textMesh, time, delay, false);
		Fade (shadowTextMesh, time, delay, false);
	}

	// Fading in starts from alpha 0 at once; fading out from the current alpha.
	static void Fade (TextMesh mesh, float time, float? delay, bool fadeIn) {
		Color color = mesh.renderer.material.color;
		if (fadeIn) {
			color.a = 0f;
			mesh.renderer.material.color = color;
		}
		color.a = fadeIn ? 1f : 0f;
		iTween.colorTo (mesh.gameObject, time, delay, color);
	}
}
