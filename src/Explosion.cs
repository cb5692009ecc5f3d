/*
 * Runs one explosion through two timed phases on a state machine. On entering the expanding phase
 * it spawns particle effects tinted for its level, then grows a ring over 0.1 s. Next it fades the
 * ring's tint alpha to zero over 0.25 s and destroys its own game object. Level has to be assigned
 * before Start, because the particle prefabs read it on entry.
 */
using UnityEngine;

public class Explosion : MonoBehaviour {
	
	enum State {
		Expanding,
		FadingOut
	}
	
	enum Event {
		StartExpanding,
		FinishedExpanding
	}
	
	int level;
	public int Level {
		get {return level;}
		set {
			// Start runs after the creator's Instantiate call has returned, so a Level set right
			// after instantiation reaches EntryExpanding. A later set only logs an error, since
			// the particles have already taken the old level.
			if (didStart) {
				Debug.LogError ("Explosion.Level called after explosions already spawned", this);
			}
			level = value;
		}
	}
	
	float expansionTime = 0.1f;
	float collisionRadius = 1.15f;
	float fadeTime = 0.25f;
	float time;
	
	public float MaxRadius {
		get {
			return collisionRadius;
		}
	}
	
	bool didStart;
			
	public GameObject[] explosionPrefabs;
	public GameObject visualRing;
	
	StateMachine<State, Event> stateMachine = new StateMachine<State, Event>();

	Color materialColor;
	
	// Use this for initialization
	void Start () {
		didStart = true;
		stateMachine.SetupState (State.Expanding, EntryExpanding, ExitExpanding, UpdateExpanding);
		stateMachine.SetupState (State.FadingOut, EntryFadingOut, null, UpdateFadingOut);
		
		stateMachine.SetupEvent (Event.StartExpanding, null, State.Expanding, null);
		stateMachine.SetupEvent (Event.FinishedExpanding, State.Expanding, State.FadingOut, null);

		stateMachine.Event (Event.StartExpanding);
	}
	
	// Update is called once per frame
	void Update () {
		stateMachine.Update ();
	}
	
	void EntryExpanding () {
		time = 0f;
		Vector3 spawnPos = transform.position;
		spawnPos.z = 5f;
		foreach (GameObject prefab in explosionPrefabs) {
			GameObject particleObj = (GameObject)Instantiate (prefab, spawnPos, prefab.transform.rotation);
			ParticleAnimator animator = particleObj.GetComponent(typeof(ParticleAnimator)) as ParticleAnimator;
			// Each spawned particle object removes itself once its particles die, so the explosion
			// never tracks them.
			animator.autodestruct = true;
			ExplosionLevelChange colorChanger = particleObj.GetComponent(typeof(ExplosionLevelChange)) as ExplosionLevelChange;
			if (colorChanger != null) {
				colorChanger.Level = Level;
			}
		}
	}
	
	void ExitExpanding () {
		// The last expanding frame can step past t = 1 without drawing it, so the ring is set to
		// full size when the state is left.
		UpdateRingForParametric(1f);
	}
	
	
	void UpdateExpanding () {
		time += Time.deltaTime;
		float parameter = time / expansionTime;
		if (parameter <= 1f) {
			UpdateRingForParametric (parameter);
		} else {
			stateMachine.Event (Event.FinishedExpanding);
		}
	}
	
	void UpdateRingForParametric(float t) {
		float thickness = Mathfx.Sinerp (0.005f, collisionRadius, t);
		float diameter = thickness * 2.3f;
		visualRing.transform.localScale = new Vector3 (diameter, diameter, diameter);
	}
	
	
	void EntryFadingOut () {
		time = 0f;
		materialColor = visualRing.renderer.material.GetColor ("_TintColor");
	}
	
	void UpdateFadingOut () {
		time += Time.deltaTime;
		float parameter = time / fadeTime;
		if (parameter <= 1f) {
			Color c = materialColor;
			c.a = Mathf.Lerp (materialColor.a, 0f, parameter);
			visualRing.renderer.material.SetColor ("_TintColor", c);
		} else {
			Destroy (gameObject);
		}
	}
}
