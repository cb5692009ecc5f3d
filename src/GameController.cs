/*
 * Runs the core blob game for concrete modes. It sizes the camera and a walled arena to fit a
 * requested blob count, spawns and ticks blobs, and drives explosion chain reactions. A touch
 * explosion tests every blob, and the blobs it hits form one pending generation whose timer runs
 * 4/3 s. When the timer ends, each of those blobs spawns its own explosion one chain level higher,
 * and those explosions collect the following generation. Subclass hooks run every frame after the
 * blobs update and once per killed blob. Floating messages are serialized and counted so
 * subclasses can wait for them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One generation of a chain reaction: the blobs that explode together when timeToExplosion runs
/// out, and the chain level their explosions carry. The 4/3 s countdown starts at the generation's
/// first hit.
/// </summary>
class ExplodingBlobData {
	public int explosionLevel;
	public float timeToExplosion = 4f / 3f;
	public List<Blob> blobsToExplode = new List<Blob>();
}

[RequireComponent(typeof (AudioSource))]
public abstract class GameController : MonoBehaviour {

	protected static GameController instance;
	public static GameController Instance {
		get {return instance;}
	}

	public GameObject[] blobPrefabs;
	public GameObject explosionPrefab;
	public GameObject specialExplosionPrefab;
	public GameObject touchExplosionPrefab;
	public AudioClip winJingleClip;
	public GameObject levelScoreTextPrefab;
	public GameObject levelIntroTextPrefab;
	public PhysicMaterial collisionPhysicsMaterial;
	public GameObject blobTrailerParticlePrefab;

	ParticleEmitter trailEmitter;
	float nextValidMessageTime;

	private int messageQueueCount;
	private ExplodingBlobData previousExplodingBlobs;
	private ExplodingBlobData currentExplodingBlobs;
	List<Blob> blobs = new List<Blob>();
	List<GameObject> explosions = new List<GameObject>();
	GameObject collisionParent;
	/// <summary>
	/// Level of the generation that exploded last. It is 0 when none has, including right after a
	/// touch explosion resets the chain.
	/// </summary>
	int PreviousExplosionLevel {
	    get {
	        return (previousExplodingBlobs == null) ? 0 : previousExplodingBlobs.explosionLevel;
	    }
	}
	
	public abstract int BlobCount ();
	public abstract void StartGame (int levelOverride);
	protected abstract void DoTick ();
	protected abstract bool ShouldSpawnSpecialExplosion ();
	protected abstract bool ShouldPlayAdvancedExplosionClip ();
	protected abstract bool ShouldPlayWinExplosionClip ();
	protected abstract void DoOnBlobKilled ();
	
	protected virtual void Awake () {
		instance = this;
		if (blobTrailerParticlePrefab != null) {
			GameObject trailObj = (GameObject)Instantiate (blobTrailerParticlePrefab, transform.position, transform.rotation);
			trailObj.transform.parent = this.transform;
			trailEmitter = trailObj.GetComponent(typeof(ParticleEmitter)) as ParticleEmitter;
			// The shared trail emitter starts silent and is not auto-destroyed, so it lives as
			// long as this controller. Each blob's trail controller is handed the emitter every
			// frame.
			trailEmitter.emit = false;
			trailAnimator.autodestruct = false;
		}
	}
	
	// Update is called once per frame
	void Update () {
		UpdateBlobs ();
		DoTick ();
	}
	protected virtual void OnDestroy () {
		TouchDisplayManager.Instance.OnLeaveGame ();
		LevelBackgroundObjectManager.Instance.Reset ();
		// Particles that are still alive are detached and left to auto-destroy, so the trails
		// finish fading after the controller is gone.
		if ((trailEmitter != null) && trailEmitter.particleCount != 0) {
			trailEmitter.transform.parent = null;
			trailAnimator.autodestruct = true;
		}
	}
	
	protected void CreateFloatingTextPreLocalized (string header, string subheader) {
		GameObject textObj = (GameObject)Instantiate (levelIntroTextPrefab);
		LevelIntroText introText = textObj.GetComponent (typeof(LevelIntroText)) as LevelIntroText;
		introText.Initialize (header, subheader);
	}
	
	/// <summary>
	/// Sizes the view so that blobs cover desiredBlobScreenRatio of it. For example, blobs 1 unit
	/// wide, 70 blobs and a ratio of 0.35 give a blob area of 70 and a screen area of 200. On a
	/// 16:9 camera the height is then sqrt(200) ≈ 14.14, so the half-height is 7.07 and the
	/// half-width 12.57.
	/// </summary>
	protected void SetupGame (int totalDesiredBlobs, float desiredBlobScreenRatio, bool lerpCameraOrtho) {
		const float idealToCurrentOrthoRatio = 1.0909091f;
		float blobDiameter = blobPrefabs[0].transform.localScale.x;
		float blobArea = blobDiameter * blobDiameter * totalDesiredBlobs;
		float totalScreenArea = blobArea / desiredBlobScreenRatio;

		float desiredAspectRatio = 1.777778f;  //16:9 aspect ratio
		float cameraAspect = Camera.main.aspect;
		
		float perspectiveTriangleHeight = Mathf.Sqrt((totalScreenArea / cameraAspect) * desiredAspectRatio);
		// Keeps the arena at least 6 units tall, however few blobs are requested.
		perspectiveTriangleHeight = Mathf.Max(perspectiveTriangleHeight, 6f);
		
		float orthoHalfHeight = perspectiveTriangleHeight / 2f;
		float orthoHalfWidth = orthoHalfHeight * cameraAspect;
		
		//screen's number
		screenArea = new Rect (-orthoHalfWidth, -orthoHalfHeight, orthoHalfWidth * 2, orthoHalfHeight * 2);
		
		//blob's number
		playableArea = screenArea;
		float halfBlobDiameter = blobDiameter / 2f;
		// Insetting by half a blob diameter keeps any blob centered inside playableArea fully
		// within the screen rectangle.
		playableArea.xMin += halfBlobDiameter;
		playableArea.yMin += halfBlobDiameter;
		playableArea.xMax -= halfBlobDiameter;
		playableArea.yMax -= halfBlobDiameter;
		
		// Only the shortfall is spawned, so blobs left over from an earlier level count toward the
		// total. A zero or negative shortfall spawns nothing.
		SpawnBlobs (totalDesiredBlobs - blobs.Count);
		// The walls are built from the tighter screenArea before it is widened below. The camera
		// therefore shows a margin of about 9% beyond the walls.
		ConstructCollision ();
		//expand them fractionally
		float idealOrthoHalfHeight = perspectiveTriangleHeight * idealToCurrentOrthoRatio / 2f;
		float idealOrthoHalfWidth = idealOrthoHalfHeight * cameraAspect;
		
		//screen's number
		screenArea = new Rect (-idealOrthoHalfWidth, -idealOrthoHalfHeight, idealOrthoHalfWidth * 2, idealOrthoHalfHeight * 2);
		
		if (lerpCameraOrtho) {
			StartCoroutine(LerpCameraOrtho(idealOrthoHalfHeight));
		} else {
			Camera.main.orthographicSize = idealOrthoHalfHeight;
		}
	}
	
	IEnumerator LerpCameraOrtho (float desiredCameraOrtho) {
		float time = 0;
		float lerpTime = 3;
		float startOrtho = Camera.main.orthographicSize;
		while (time < lerpTime) {
			time += Time.deltaTime;
			Camera.main.orthographicSize = Mathfx.Sinerp (startOrtho, desiredCameraOrtho, time / lerpTime);
			yield return null;
		}
		Camera.main.orthographicSize = desiredCameraOrtho;
	}
	
	void ConstructCollision () {
		if (collisionParent != null) {
			Destroy (collisionParent);
		}
		//Create the GameObject to hold the collides we're about to create
		collisionParent = new GameObject("Collision");
		collisionParent.transform.parent = this.transform;
		
		//Find the dimensions of the screen in world-space
		float width = screenArea.xMax - screenArea.xMin;
		float height = screenArea.yMax - screenArea.yMin;
		
		float wallHeight = 50f;
		float wallDepth = 1f;
		float halfWallDepth = wallDepth / 2;
		//top
		GameObject topCol = new GameObject("Top");
		BoxCollider topCollider = topCol.AddComponent(typeof(BoxCollider)) as BoxCollider;
		topCollider.size = new Vector3(width, wallDepth, wallHeight);
		// Each wall's collider center is offset outward by half its depth, so its inner face lies
		// exactly on the screen edge. The 50-unit z extent spans every blob depth. The other three
		// walls follow the same pattern.
		topCollider.center = new Vector3(0, halfWallDepth, 0);
		topCollider.transform.position = new Vector3(0, height / 2, 0);
		topCol.transform.parent = collisionParent.transform;
		if (collisionPhysicsMaterial != null) {
			topCollider.material = collisionPhysicsMaterial;
		}
		//bottom
		GameObject botCol = new GameObject("Bottom");
		BoxCollider botCollider = botCol.AddComponent(typeof(BoxCollider)) as BoxCollider;
		botCollider.size = new Vector3(width, wallDepth, wallHeight);
		botCollider.center = new Vector3(0, -halfWallDepth, 0);
		botCollider.transform.position = new Vector3(0, -height / 2, 0);
		botCol.transform.parent = collisionParent.transform;
		if (collisionPhysicsMaterial != null) {
			botCollider.material = collisionPhysicsMaterial;
		}
		//left
		GameObject rightCol = new GameObject("Left");
		BoxCollider rightCollider = rightCol.AddComponent(typeof(BoxCollider)) as BoxCollider;
		rightCollider.size = new Vector3(wallDepth, height, wallHeight);
		rightCollider.center = new Vector3(halfWallDepth, 0, 0);
		rightCollider.transform.position = new Vector3(width / 2, 0, 0);
		rightCol.transform.parent = collisionParent.transform;
		if (collisionPhysicsMaterial != null) {
			rightCollider.material = collisionPhysicsMaterial;
		}
		//right
		GameObject leftCol = new GameObject("Right");
		BoxCollider leftCollider = leftCol.AddComponent(typeof(BoxCollider)) as BoxCollider;
		leftCollider.size = new Vector3(wallDepth, height, wallHeight);
		leftCollider.center = new Vector3(-halfWallDepth, 0, 0);
		leftCollider.transform.position = new Vector3(-width / 2, 0, 0);
		leftCol.transform.parent = collisionParent.transform;
		if (collisionPhysicsMaterial != null) {
			leftCollider.material = collisionPhysicsMaterial;
		}
	}
	
	void SpawnBlobs (int numBlobsToSpawn) {
		for (int i = 0; i < numBlobsToSpawn; ++i) {
			// Depth spreads linearly from -5 for the first blob toward -1 without reaching it;
			// four blobs get -5, -4, -3 and -2.
			float z = Mathf.Lerp(-5f, -1f, (float)i / numBlobsToSpawn);
			Vector3 spawnPos = new Vector3(Random.Range(playableArea.xMin, playableArea.xMax), Random.Range(playableArea.yMin, playableArea.yMax), z);
			GameObject prefab = blobPrefabs[Random.Range(0, blobPrefabs.Length)];
			GameObject blob = (GameObject)Instantiate(prefab, spawnPos, Quaternion.identity);
			blob.transform.parent = this.transform;
			Blob blobComponent = blob.GetComponent(typeof(Blob)) as Blob;
			blobs.Add (blobComponent);
		}
	}
	
	public void IgnoreBlobCollisionsFromBlob (Blob blob)
	{
		// Makes physics ignore contacts between the given blob and every other blob that has a
		// collider. The blob itself is skipped.
		foreach (Blob b in blobs) {
			if (b == blob) {
				continue;
			}
			if (b.collider != null) {
				Physics.IgnoreCollision (b.collider, blob.collider);
			}
		}
	}

	protected bool AreChainReactionsFinished () {
		// Destroyed explosions compare equal to null under Unity's object equality, so pruning
		// leaves only live ones. The chain counts as finished only when no explosion remains and
		// no blob is still dying.
		explosions.RemoveAll(IsNullGameObject);
		bool somethingExists = explosions.Count > 0;
		if (!somethingExists) {
			foreach (Blob b in blobs) {
				if (b.IsDying ()) {
					return false;
				}
			}
			return true;
		}
		return false;
	}
	
	protected bool AreBlobsFinishedSpawning () {
		foreach (Blob b in blobs) {
			if (!b.IsFinishedSpawning ()) {
				return false;
			}
		}
		return true;
	}

	protected Vector3 GetWorldMousePosition () {
		Vector3 mousePosition = Inputx.cursorPosition;
		mousePosition.x /= Screen.width;
		mousePosition.y /= Screen.height;
		Vector3 worldPoint = Vector3.zero;
		// Cursor coordinates are normalized to 0..1 and mapped onto screenArea with x mirrored, so
		// a cursor at the screen's left edge maps to screenArea.xMax.
		worldPoint.x = Mathf.Lerp(screenArea.xMin, screenArea.xMax, 1f - mousePosition.x);
		worldPoint.y = Mathf.Lerp(screenArea.yMin, screenArea.yMax, mousePosition.y);
		return worldPoint;
	}
	
	void PlayWinJingle () {
	    audio.volume = 0.5f;
		audio.PlayOneShot(winJingleClip);
	}
	
	Rect playableArea;
	public Rect PlayableArea {
		get {return playableArea;}
	}
	
	Rect screenArea;
	public Rect ScreenArea {
		get {return screenArea;}
	}
	
	LevelScoreText cachedLevelScoreText;
	protected LevelScoreText levelScoreText {
		get {
			if (cachedLevelScoreText == null) {
				GameObject levelScoreTextObj = (GameObject)Instantiate (levelScoreTextPrefab);
				cachedLevelScoreText = levelScoreTextObj.GetComponent(typeof(LevelScoreText)) as LevelScoreText;
			}
			return cachedLevelScoreText;
		}
	}
	
	static bool IsNullBlob (Blob testObject) {
		return testObject == null;
	}
	
	bool IsNullGameObject (GameObject testObject) {
		return (testObject == null);
	}
	
	protected void SpawnTouchExplosionAt (Vector2 spawnPos) {
		// Clearing the previous generation starts a new chain. Blobs hit by this touch form level
		// 1, and none are skipped as already exploding.
		previousExplodingBlobs = null;
		DoSpawnExplosion (touchExplosionPrefab, spawnPos, 0, null);
		ExplosionClipManager.Instance.PlayClipForLevel(0, ExplosionClipType.Normal);
	}
	
	void SpawnExplosionAt (Vector2 spawnPos, int explosionLevel, Blob sourceBlob)
	{
		if (ShouldSpawnSpecialExplosion ()) {
			DoSpawnExplosion (specialExplosionPrefab, spawnPos, explosionLevel, sourceBlob);
		} else {
			DoSpawnExplosion (explosionPrefab, spawnPos, explosionLevel, sourceBlob);
		}
	}

	// also test explosion collision
	void DoSpawnExplosion (GameObject prefab, Vector2 spawnPos, int level, Blob sourceBlob)
	{
		GameObject explosionObj = (GameObject)Instantiate(prefab, spawnPos, Quaternion.identity);
		explosions.Add (explosionObj);
		Explosion explosion = explosionObj.GetComponent(typeof(Explosion)) as Explosion;
		explosion.Level = level;
		TestExplosionCollision(explosion, sourceBlob);
	}
	void TestExplosionCollision (Explosion explosion, Blob sourceBlob) {
		foreach (Blob b in blobs) {
			if (b == sourceBlob) {
				continue;
			}
			// Blobs of the generation now exploding are skipped so they are not collected again.
			// The first blob hit opens the next generation, one level above.
			if (previousExplodingBlobs != null && previousExplodingBlobs.blobsToExplode.Contains(b)) {
				continue;
			}
			if (b.HitByExplosion (explosion)) {
				if (currentExplodingBlobs == null) {
					currentExplodingBlobs = new ExplodingBlobData ();
					currentExplodingBlobs.explosionLevel = PreviousExplosionLevel + 1;
				}
				currentExplodingBlobs.blobsToExplode.Add (b);
			}
		}
	}
	
	void UpdateBlobs () {
		blobs.RemoveAll (IsNullBlob);
		foreach (Blob b in blobs) {
			b.Tick ();
		}
		
		UpdateBlobTrails ();
		UpdateExplodingBlobs ();
	}
	void UpdateExplodingBlobs () {
		if (currentExplodingBlobs == null) {
			return;
		}
		// The countdown belongs to the generation, so blobs hit later by other explosions join it
		// and explode with the rest when it expires.
		currentExplodingBlobs.timeToExplosion -= Time.deltaTime;
		if (currentExplodingBlobs.timeToExplosion <= 0) {
			DoExplodeBlobs ();
		}
	}
	
	void DoExplodeBlobs () {
		previousExplodingBlobs = currentExplodingBlobs;
		// Current is cleared before spawning so the new explosions can collect the next
		// generation. If none of them hits anything, current stays null and the finale clip plays
		// for the level just exploded.
		currentExplodingBlobs = null;
		foreach (Blob b in previousExplodingBlobs.blobsToExplode) {
			SpawnExplosionAt(b.transform.position, previousExplodingBlobs.explosionLevel, b);
			b.OnDeathExplosionSpawned();
			OnBlobKilled ();
		}
		ExplosionClipType clip = ExplosionClipType.Normal;
		if (currentExplodingBlobs == null) {
		    clip = ExplosionClipType.Finale;
		}
		ExplosionClipManager.Instance.PlayClipForLevel (PreviousExplosionLevel, clip);
	}
	
	private ParticleAnimator trailAnimator {
		get {
			return trailEmitter.GetComponent(typeof(ParticleAnimator)) as ParticleAnimator;
		}
	}
	
	void UpdateBlobTrails () {
		if (trailEmitter == null) {
			return;
		}

		foreach (Blob b in blobs) {
			b.TrailEmissionController.TickTrailEmission (trailEmitter);
		}
	}
	
	void OnBlobKilled () {
		DoOnBlobKilled ();
	}
	
	protected int CalcNumBlobsAlive () {
		int count = 0;
		foreach (Blob b in blobs) {
			if (b.Alive) {
				count++;
			}
		}
		return count;
	}

	protected void TransitionOutBlobs () {
		foreach (Blob b in blobs) {
			b.TransitionOut();
		}
	}
	
	protected bool AreBlobsFinishedTransitioningOut () {
		blobs.RemoveAll(IsNullBlob);
		// True once every blob object has been destroyed, since destroyed ones are pruned first.
		return blobs.Count == 0;
	}
	
	protected bool AreMessagesComplete () {
		return messageQueueCount == 0;
	}
	
	protected void EnqueueMessagePreLocalized (string headerText, string subheaderText) {
		StartCoroutine(DoEnqueueMessage(headerText, subheaderText));
	}
	
	IEnumerator DoEnqueueMessage (string headerText, string subheaderText) {
		// Messages play one after another in 3-second slots. Two messages enqueued at time 10 get
		// delays of 0 and 3, and the next free time moves to 16. The counter covers both waiting
		// and display, so AreMessagesComplete stays false until the last message's
		// LevelIntroText.TotalDuration has passed.
		++messageQueueCount;
		float messageLength = 3.0f;
		float delayBeforeMessage = Mathf.Max(0, nextValidMessageTime - Time.time);
		nextValidMessageTime = Time.time + delayBeforeMessage + messageLength;
		yield return new WaitForSeconds(delayBeforeMessage);
		PlayWinJingle();
		CreateFloatingTextPreLocalized (headerText, subheaderText);
		yield return new WaitForSeconds(LevelIntroText.TotalDuration);
		--messageQueueCount;
	}
}
