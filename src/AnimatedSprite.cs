using UnityEngine;

/// <summary>
/// Shows one frame of a horizontal strip of frameCount frames on its renderer's material.
/// </summary>
public class AnimatedSprite : MonoBehaviour {
	public enum Mode {
		None,
		AnimateToParametric,
	}

	public int frameCount = 8;
	// Seconds per one-frame step towards the target frame.
	public float frameTime = 1f / 15f;

	int frame;
	int targetFrame;
	float time;

	public Mode CurrentMode { get; set; }

	void Awake () {
		renderer.material.mainTextureScale = new Vector2 (1f / frameCount, 1f);
		ShowFrame ();
	}

	// t is clamped to 0..1: the first to the last frame.
	public void AnimateToParametric (float t) {
		targetFrame = Mathf.RoundToInt (Mathf.Clamp01 (t) * (frameCount - 1));
	}

	void Update () {
		if (CurrentMode != Mode.AnimateToParametric) {
			return;
		}
		if (frame == targetFrame) {
			time = 0f;
			return;
		}
		time += Time.deltaTime;
		while (time >= frameTime && frame != targetFrame) {
			time -= frameTime;
			frame += (frame < targetFrame) ? 1 : -1;
			ShowFrame ();
		}
	}

	void ShowFrame () {
		renderer.material.mainTextureOffset = new Vector2 ((float)frame / frameCount, 0f);
	}
}
