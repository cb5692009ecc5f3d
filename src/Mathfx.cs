/*
 * Float helpers for easing, tolerance checks and index wrapping.
 */
using UnityEngine;

public static class Mathfx {
	// Unclamped: values outside 0..1 extrapolate.
	public static float Lerp (float start, float end, float value) {
		return start + (end - start) * value;
	}

	// Sine ease-out.
	public static float Sinerp (float start, float end, float value) {
		// A value of 1 reaches end; 0.5 gives sin(π/4), about 0.707 of the way.
		return Mathf.Lerp (start, end, Mathf.Sin (value * Mathf.PI * 0.5f));
	}

	public static bool Approx (float val, float about, float range) {
		// The test is strict, so a difference equal to range fails.
		return Mathf.Abs (val - about) < range;
	}

	// Non-negative modulo: ModIndex(-1, 4) is 3.
	public static int ModIndex (int index, int count) {
		int result = index % count;
		return (result < 0) ? result + count : result;
	}
}
