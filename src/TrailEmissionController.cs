using UnityEngine;

/// <summary>
/// Leaves a trail behind a blob: one particle each time it has moved emissionDistance.
/// </summary>
public class TrailEmissionController : MonoBehaviour {
	public float emissionDistance = 0.25f;
	public float particleSize = 0.5f;
	public float particleEnergy = 1f;
	public Color particleColor = Color.white;

	bool hasLastEmissionPosition;
	Vector3 lastEmissionPosition;

	public void TickTrailEmission (ParticleEmitter emitter) {
		if (!hasLastEmissionPosition) {
			hasLastEmissionPosition = true;
			lastEmissionPosition = transform.position;
			return;
		}
		if (Vector3.Distance (transform.position, lastEmissionPosition) >= emissionDistance) {
			emitter.Emit (transform.position, Vector3.zero, particleSize, particleEnergy, particleColor);
			lastEmissionPosition = transform.position;
		}
	}
}
