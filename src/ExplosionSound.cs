using UnityEngine;

[RequireComponent(typeof (AudioSource))]
public class ExplosionSound : MonoBehaviour {

	float currentDelay;
	public float delay = 9.0f;
	public float volumeDelta = 0.3f;
	float volume = 1;
	
	// Use this for initialization
	void Start () {
		// Raising delay to the clip length keeps a repeat from cutting the previous play short.
		if (delay < audio.clip.length) {
			Debug.Log ("delay " + delay + " on " + audio.clip.name + " less than the length of the clip " + audio.clip.length, this);
			
			// never repeat before the clip has finished
			delay = audio.clip.length;
		}
	}
	
	// Update is called once per frame
	void Update () {
		// currentDelay starts at 0, so the sound plays on the first Update.
		currentDelay -= Time.deltaTime;
		if (currentDelay <= 0) {
			// Volume is squared for a steeper fall-off: 1, 0.49, 0.16, 0.01 with the default step.
			audio.volume = volume * volume;
			audio.Play();
			// Adding instead of resetting keeps the spacing steady when a frame overshoots.
			currentDelay += delay;
			volume -= volumeDelta;
			if (volume <= 0) {
				// The object lives until the last play has finished, and disabling stops further
				// plays meanwhile.
				Destroy(gameObject, audio.clip.length);
				enabled = false;
			}
		}
	}
}
