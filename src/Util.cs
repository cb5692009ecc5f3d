/*
 * Helpers shared across the game, plus VoidFunc, the no-argument callback type StateMachine
 * stores.
 */
using UnityEngine;

public delegate void VoidFunc();

public static class Util {
	public static void DestroyGameObject (GameObject go) {
		if (go != null) {
			Object.Destroy (go);
		}
	}

	public static T RandomArrayElement<T> (T[] array) {
		// The int overload of Random.Range excludes the maximum, so any index from 0 to Length-1
		// can come back.
		return array[Random.Range (0, array.Length)];
	}

	public static void SetLayerRecursively (GameObject go, int layer) {
		go.layer = layer;
		// Iterating a Transform yields its direct children, and the recursion covers the whole
		// tree.
		foreach (Transform child in go.transform) {
			SetLayerRecursively (child.gameObject, layer);
		}
	}

	public static void GetComponentIfNull<T> (Component owner, ref T field) where T : Component {
		// The lookup happens only while the field is null, and after that the cached component is
		// returned.
		if (field == null) {
			field = owner.GetComponent (typeof(T)) as T;
		}
	}

	// Hue in degrees (wrapped into 0..360); saturation, value and alpha in 0..1.
	public static Color HSVAtoRGBA (float hueDegrees, float saturation, float value, float alpha) {
		float hue = hueDegrees % 360f;
		if (hue < 0f) {
			hue += 360f;
		}
		hue /= 60f;
		// Hue 150 becomes 2.5: sector 2 and f 0.5, giving (p, value, t).
		int sector = (int)hue;
		float f = hue - sector;
		float p = value * (1f - saturation);
		float q = value * (1f - saturation * f);
		float t = value * (1f - saturation * (1f - f));
		// A tiny negative hue can wrap to exactly 360, which is sector 6, the same as 0.
		switch (sector % 6) {
		case 0:
			return new Color (value, t, p, alpha);
		case 1:
			return new Color (q, value, p, alpha);
		case 2:
			return new Color (p, value, t, alpha);
		case 3:
			return new Color (p, q, value, alpha);
		case 4:
			return new Color (t, p, value, alpha);
		default:
			return new Color (value, p, q, alpha);
		}
	}
}
