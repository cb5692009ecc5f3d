/*
 * Plays explosion sounds as throwaway one-shot audio objects, reached through a scene-wide
 * instance set in Awake. Bank A serves even chain levels and bank B odd ones. Finale clips use
 * winBank when it has entries; otherwise they use the paired win banks, or the normal banks if
 * either win bank is empty. A request that arrives within 0.15 s of the last accepted one is
 * dropped, not queued.
 */
using UnityEngine;
using System.Collections;

public class ExplosionClipManager : MonoBehaviour {

	const float clipDelayTime = 0.15f;

	static ExplosionClipManager instance;

	public AudioClip[] aBank;

	public AudioClip[] bBank;

	public AudioClip[] aWinBank;

	public AudioClip[] bWinBank;

	public AudioClip[] winBank;
	
	bool useEndBank = false;
	
	float timeOfLastExplosionClip=0f;

	public static ExplosionClipManager Instance {
		get { 
			return instance; 
		}
	}

	void Awake () {
		instance = this;
		if (winBank.Length > 0) {
			useEndBank = true;
		}
	}

	AudioClip GetAudioClipForLevel (int level) {
		if (level % 2 == 0) {
			return Util.RandomArrayElement(aBank);
		} else {
			return Util.RandomArrayElement(bBank);
		}
	}

	AudioClip GetWinAudioClipForLevel (int level) {
		if ((aWinBank.Length == 0) || (bWinBank.Length) == 0) {
			return GetAudioClipForLevel(level);
		}
		if (level % 2 == 0) {
				return Util.RandomArrayElement(aWinBank);
		} else {
				return Util.RandomArrayElement(bWinBank);
		}
	}

	public void PlayClipForLevel(int level, ExplosionClipType clipType) {
		//try not to overlap when playing many clips in succession
		if (Time.time < timeOfLastExplosionClip + clipDelayTime) {
			return;
		}
		
		AudioClip clip;
		switch (clipType) {
			case ExplosionClipType.Normal:
				clip = GetAudioClipForLevel(level);
				break;
			case ExplosionClipType.Finale:
				if (useEndBank)
					clip = Util.RandomArrayElement(winBank);
				else
					clip = GetWinAudioClipForLevel(level);
				break;
			default:
				clip = Util.RandomArrayElement(aBank);
				Debug.LogWarning("Unknown explosion clip type " + clipType, this);
				break;
		}
		timeOfLastExplosionClip = Time.time;
		// The throttle timestamp is taken now, but playback starts one frame later. The 0.15 s gap
		// therefore applies to requests, not to playback.
		StartCoroutine(PlayExplosionSoundDelayed(clip));
	}

	IEnumerator PlayExplosionSoundDelayed (AudioClip clip) {
		yield return null;
		PlayExplosionSound(clip);
	}

	void PlayExplosionSound (AudioClip clip) {
		GameObject oneShotAudio = new GameObject("One Shot Audio (" + clip.name + ")");
		oneShotAudio.transform.position = Vector3.zero;
		AudioSource oneShotSource = (AudioSource)oneShotAudio.AddComponent(typeof(AudioSource));
		oneShotSource.clip = clip;
		oneShotSource.loop = false;
		// A minimum distance this large keeps the listener inside the full-volume range, so the
		// clip plays unattenuated. The object is destroyed half a second after the clip ends.
		oneShotSource.minDistance = 9999.9f;
		oneShotSource.maxDistance = 999999.9f;
		oneShotSource.Play();
		Destroy(oneShotAudio, (clip.length + 0.5f));
	}
}
