/*
 * Moves a blob through spawning, moving, hit, dying or transitioning out using StateMachine. Awake
 * registers the states and events and fires StartSpawning, and each Tick runs the current state's
 * update. Spawning grows the scale from zero. Moving bounces inside
 * GameController.Instance.PlayableArea. Dying and TransitioningOut shrink from the current scale
 * and then destroy the object. A hit blob waits in Hit until OnDeathExplosionSpawned sends it on
 * to Dying.
 */
using UnityEngine;

/// <summary>
/// One blob. It has no Update of its own: the game controller calls Tick every frame.
/// </summary>
public class Blob : MonoBehaviour {
	enum State {
		Spawning,
		Moving,
		Hit,
		Dying,
		TransitioningOut,
	};
	enum Event {
		StartSpawning,
		FinishedSpawning,
		Hit,
		DeathExplosionSpawned,
		TransitionOut,
	};

	public float speed = 0.5f; // world units per second
	public float spawnTime = 1f;
	public float deathShrinkTime = 0.5f;
	public float transitionOutTime = 0.5f;

	StateMachine<State, Event> stateMachine = new StateMachine<State, Event> ();
	Vector3 prefabScale;
	float radius;
	Vector3 velocity;
	Vector3 shrinkStartScale;
	float time;
	bool alive = true;
	TrailEmissionController trailEmissionController;

	// True until its death explosion is out, so a kill is counted once.
	public bool Alive {
		get {return alive;}
	}

	public TrailEmissionController TrailEmissionController {
		get {
			Util.GetComponentIfNull (this, ref trailEmissionController);
			return trailEmissionController;
		}
	}

	// Built here, not in Start, because the controller may tick the blob first.
	void Awake () {
		prefabScale = transform.localScale;
		// The prefab's x scale is taken as its diameter for the hit test.
		radius = prefabScale.x / 2f;

		stateMachine.SetupState (State.Spawning, EntrySpawning, null, UpdateSpawning);
		stateMachine.SetupState (State.Moving, EntryMoving, null, UpdateMoving);
		// Hit has no callbacks, so the blob stays still at full size until
		// OnDeathExplosionSpawned.
		stateMachine.SetupState (State.Hit, null, null, null);
		stateMachine.SetupState (State.Dying, EntryShrinking, null, UpdateDying);
		stateMachine.SetupState (State.TransitioningOut, EntryShrinking, null, UpdateTransitioningOut);

		stateMachine.SetupEvent (Event.StartSpawning, null, State.Spawning);
		stateMachine.SetupEvent (Event.FinishedSpawning, State.Spawning, State.Moving);
		// Hit is legal only from Moving, and HitByExplosion checks that first, so it never raises
		// an illegal event.
		stateMachine.SetupEvent (Event.Hit, State.Moving, State.Hit);
		stateMachine.SetupEvent (Event.DeathExplosionSpawned, State.Hit, State.Dying);
		// A null "from" lets TransitionOut fire in any state, even while dying, and the shrink
		// restarts from the current scale.
		stateMachine.SetupEvent (Event.TransitionOut, null, State.TransitioningOut);

		stateMachine.Event (Event.StartSpawning);
	}

	void Start () {
		GameController.Instance.IgnoreBlobCollisionsFromBlob (this);
	}

	public void Tick () {
		stateMachine.Update ();
	}

	// Only a moving blob can be hit; the distance is measured on the x-y plane.
	public bool HitByExplosion (Explosion explosion) {
		if (stateMachine.CurrentState != State.Moving) {
			return false;
		}
		Vector3 offset = transform.position - explosion.transform.position;
		// An offset of (3, 4) gives distance 5, a hit when 5 is at most MaxRadius + radius.
		float distance = Mathf.Sqrt (offset.x * offset.x + offset.y * offset.y);
		if (distance > explosion.MaxRadius + radius) {
			return false;
		}
		stateMachine.Event (Event.Hit);
		return true;
	}

	public void OnDeathExplosionSpawned () {
		alive = false;
		stateMachine.Event (Event.DeathExplosionSpawned);
	}

	public bool IsDying () {
		return stateMachine.CurrentState == State.Hit || stateMachine.CurrentState == State.Dying;
	}

	public bool IsFinishedSpawning () {
		return stateMachine.CurrentState != State.Spawning;
	}

	public void TransitionOut () {
		stateMachine.Event (Event.TransitionOut);
	}

	void EntrySpawning () {
		time = 0f;
		transform.localScale = Vector3.zero;
	}

	void UpdateSpawning () {
		time += Time.deltaTime;
		// With spawnTime 1, after 0.25 s the blob is at a quarter of its prefab scale.
		transform.localScale = prefabScale * Mathf.Clamp01 (time / spawnTime);
		if (time >= spawnTime) {
			stateMachine.Event (Event.FinishedSpawning);
		}
	}

	void EntryMoving () {
		float angle = Random.Range (0f, 360f) * Mathf.PI / 180f;
		// Degrees become radians, and the unit heading is scaled to speed: 0.5 units per second in
		// any direction.
		velocity = new Vector3 (Mathf.Cos (angle), Mathf.Sin (angle), 0f) * speed;
	}

	// PlayableArea is already inset by a blob radius, so the centre bounces on its edges.
	void UpdateMoving () {
		Rect area = GameController.Instance.PlayableArea;
		Vector3 position = transform.position + velocity * Time.deltaTime;
		Bounce (ref position.x, ref velocity.x, area.xMin, area.xMax);
		Bounce (ref position.y, ref velocity.y, area.yMin, area.yMax);
		transform.position = position;
	}

	static void Bounce (ref float position, ref float velocity, float min, float max) {
		if (position < min) {
			position = min;
			// Abs is used instead of negating, so a blob still past the edge next frame keeps
			// heading inward.
			velocity = Mathf.Abs (velocity);
		} else if (position > max) {
			position = max;
			velocity = -Mathf.Abs (velocity);
		}
	}

	void EntryShrinking () {
		time = 0f;
		// Starting from the current scale lets a blob sent out mid-spawn shrink from its partial
		// size.
		shrinkStartScale = transform.localScale;
	}

	void UpdateDying () {
		Shrink (deathShrinkTime);
	}

	void UpdateTransitioningOut () {
		Shrink (transitionOutTime);
	}

	void Shrink (float shrinkTime) {
		time += Time.deltaTime;
		transform.localScale = shrinkStartScale * (1f - Mathf.Clamp01 (time / shrinkTime));
		if (time >= shrinkTime) {
			Destroy (gameObject);
		}
	}
}
