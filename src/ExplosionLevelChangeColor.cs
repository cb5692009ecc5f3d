/*
 * Recolors a particle effect for its explosion level by writing a five-key color animation onto
 * its ParticleAnimator.
 */
using UnityEngine;

public class ExplosionLevelChangeColor : ExplosionLevelChange {
	
	public float startHueDegrees = 270;
	public float explosionDeltaHueDegrees = 10;
	public float levelDeltaHueDegrees = 40;
	public float saturation = 1;
	public float luminance = 1;
	public float entryAlpha = 0.2f;
	public float fullAlpha = 1;
	
	override protected void OnLevelSet (int level) {
		ParticleAnimator animator = GetComponent(typeof(ParticleAnimator)) as ParticleAnimator;
		Color[] levelColors = new Color[5];
		// Each level shifts the starting hue by levelDeltaHueDegrees, and the keys climb a quarter
		// step at a time to the next level's start hue. With the defaults, level 2 gives 350, 360,
		// 370, 380 and 390 degrees. The first and last keys use entryAlpha and the three middle
		// keys use fullAlpha.
		float startHue = startHueDegrees + (level * levelDeltaHueDegrees);
		levelColors [0] = Util.HSVAtoRGBA (startHue, saturation, luminance, entryAlpha);
		levelColors [1] = Util.HSVAtoRGBA (startHue + Mathf.Lerp (0f, levelDeltaHueDegrees, 0.25f), saturation, luminance, fullAlpha);
		levelColors [2] = Util.HSVAtoRGBA (startHue + Mathf.Lerp (0f, levelDeltaHueDegrees, 0.5f), saturation, luminance, fullAlpha);
		levelColors [3] = Util.HSVAtoRGBA (startHue + Mathf.Lerp (0f, levelDeltaHueDegrees, 0.75f), saturation, luminance, fullAlpha);
		levelColors [4] = Util.HSVAtoRGBA (startHue + levelDeltaHueDegrees, saturation, luminance, entryAlpha);
		animator.colorAnimation = levelColors;
	}
}
