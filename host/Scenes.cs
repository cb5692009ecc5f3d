/*
 * Builds scenes in code. Build(index) makes an inactive root with a camera, then puts in the
 * Loading component for index 0, or for any other index a fresh "Prefabs" root and the whole game
 * via BuildMain. BuildMain adds the scene's managers and fills each public prefab field with an
 * object made under that prefab root, so those objects serve only as templates. Obj makes a named
 * child at a local x-y point with the listed components, and the other helpers are built on it.
 * The static prefabs field must be set before BuildMain runs, since every template helper parents
 * to it.
 */
using System;
using UnityEngine;

/// <summary>
/// Builds the two scenes: 0 is the Loading screen, 1 the game. Prefabs stay under an inactive root;
/// a scene's objects are set up under an inactive root that is activated last. Art and sound are
/// blank placeholders.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Root for the templates of the current game scene; it is replaced on each build of a non-zero
	/// scene and is null before the first.
	/// </summary>
	static Transform prefabs;

	public static void Build(int index)
	{
		GameObject scene = new GameObject("Scene " + index);
		// The root is activated only at the end of Build, after every field below has been filled
		// in.
		scene.active = false;
		Camera camera = Add<Camera>(Obj("Main Camera", scene.transform, 0f, 0f));
		camera.transform.position = new Vector3(0f, 0f, 10f);
		// At z 10 and turned 180° about y, the camera looks down -z at the x-y plane, where Obj
		// puts everything at z 0.
		camera.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
		if (index == 0) {
			Add<Loading>(Obj("Loading", scene.transform, 0f, 0f));
		} else {
			GameObject prefabRoot = new GameObject("Prefabs");
			// Children of this inactive root stay inactive, so templates do not run themselves.
			prefabRoot.active = false;
			prefabs = prefabRoot.transform;
			BuildMain(scene.transform);
		}
		scene.active = true;
	}

	static void BuildMain(Transform scene)
	{
		Add<HitColliderManager>(Obj("Hit Collider Manager", scene, 0f, 0f));
		Add<DestroyOnStart>(Obj("Editor Guide", scene, 0f, 0f));

		// The one button template shared by every menu; its collider is 2 by 0.6 units around the
		// label.
		GameObject button = Obj("Button", prefabs, 0f, 0f, typeof(Renderer), typeof(BoxCollider));
		Get<BoxCollider>(button).size = new Vector3(2f, 0.6f, 1f);
		Add<Button>(button).dropShadowedTextMesh = Text(button.transform, "Label", 0f, 0f);

		UIUtil ui = Add<UIUtil>(Obj("UIUtil", scene, 0f, 0f));
		ui.buttonPressClips = new AudioClip[] { Clip("button press") };
		ui.entryClip = Clip("menu entry");
		ui.exitClip = Clip("menu exit");
		ui.menuTransform = Obj("Menu Position", scene, 0f, 0f).transform;
		// Menus get the same 180° turn about y as the camera.
		ui.menuTransform.rotation = Quaternion.Euler(0f, 180f, 0f);
		ui.twoButtonMenuPrefab = TwoButtonMenu("Two Button Menu", typeof(TwoButtonMenuScreen), button).gameObject;
		// TwoButtonMenu also serves the three-button screen, adding the centre anchor when the
		// type is ThreeButtonMenuScreen.
		ui.threeButtonMenuPrefab = TwoButtonMenu("Three Button Menu", typeof(ThreeButtonMenuScreen), button).gameObject;

		// The menu controller is itself a template; GameStateController receives it below as
		// menuControllerPrefab.
		MenuController menus = Add<MenuController>(Obj("Menu Controller", prefabs, 0f, 0f));
		MainMenuScreen main = Menu("Main Menu", typeof(MainMenuScreen), button) as MainMenuScreen;
		// The six main menu anchors form a grid of two columns at x ±1.25 and three rows at y 1, 0
		// and -1.
		main.challengeGameTransform = Obj("Challenge", main.transform, -1.25f, 1f).transform;
		main.scoreAttackGameTransform = Obj("Score Attack", main.transform, 1.25f, 1f).transform;
		main.highScoresTransform = Obj("High Scores", main.transform, -1.25f, 0f).transform;
		main.instructionsTransform = Obj("Instructions", main.transform, 1.25f, 0f).transform;
		main.creditsTransform = Obj("Credits", main.transform, -1.25f, -1f).transform;
		main.exitButtonTransform = Obj("Exit", main.transform, 1.25f, -1f).transform;
		menus.mainMenuPrefab = main.gameObject;
		HighScoreScreen scores = Menu("High Scores", typeof(HighScoreScreen), button) as HighScoreScreen;
		scores.headerTextMesh = Text(scores.transform, "Header", 0f, 2f);
		scores.highScoreValueTextMesh = Text(scores.transform, "Scores", -1f, 0.5f);
		scores.highScoreDateTextMesh = Text(scores.transform, "Dates", 1.5f, 0.5f);
		scores.backButtonTransform = Obj("Back", scores.transform, 0f, -2f).transform;
		menus.highScoresPrefab = scores.gameObject;
		CreditsScreen credits = Menu("Credits", typeof(CreditsScreen), button) as CreditsScreen;
		credits.creditsTextMesh = Text(credits.transform, "Credits Text", 0f, 1f);
		credits.backButtonTransform = Obj("Back", credits.transform, 0f, -2f).transform;
		// Named with the "Button (KEY)" pattern so the host can click it as CREDITS_LINK.
		GameObject link = Obj("Button (CREDITS_LINK)", credits.transform, 0f, -0.75f, typeof(Renderer), typeof(BoxCollider), typeof(HitColliderOpenURL));
		Localize(link, Text(link.transform, "Label", 0f, 0f), "CREDITS_LINK");
		menus.creditsPrefab = credits.gameObject;
		InstructionsScreenManager instructions = Add<InstructionsScreenManager>(Obj("Instructions Manager", prefabs, 0f, 0f));
		instructions.instructionScreens = new TwoButtonMenuScreen[3];
		for (int i = 0; i < 3; i++) {
			// Pages are numbered from 1, so the first gets INSTRUCTIONS_1_HEADER and
			// INSTRUCTIONS_1_TEXT.
			TwoButtonMenuScreen page = TwoButtonMenu("Instructions " + (i + 1), typeof(TwoButtonMenuScreen), button);
			Localize(page.gameObject, page.headerTextMesh, "INSTRUCTIONS_" + (i + 1) + "_HEADER");
			Localize(page.gameObject, page.subHeaderTextMesh, "INSTRUCTIONS_" + (i + 1) + "_TEXT");
			instructions.instructionScreens[i] = page;
		}
		menus.instructionsManagerPrefab = instructions.gameObject;

		GameStateController states = Add<GameStateController>(Obj("Game State Controller", scene, 0f, 0f));
		states.menuControllerPrefab = menus.gameObject;
		// Each mode prefab gets its controller type and its own blobs, explosions and texts from
		// GameControllerPrefab.
		states.gameControllerEndlessPrefab = GameControllerPrefab("Endless", typeof(GameControllerChallenge));
		states.gameControllerChallengePrefab = GameControllerPrefab("Challenge", typeof(GameControllerScoreAttack));

		ExplosionClipManager clips = Add<ExplosionClipManager>(Obj("Explosion Clip Manager", scene, 0f, 0f));
		clips.aBank = new AudioClip[] { Clip("explosion a1"), Clip("explosion a2") };
		clips.bBank = new AudioClip[] { Clip("explosion b1"), Clip("explosion b2") };
		clips.aWinBank = new AudioClip[] { Clip("win a1") };
		clips.bWinBank = new AudioClip[] { Clip("win b1") };
		clips.winBank = new AudioClip[] { Clip("finale") };

		TouchDisplayManager touches = Add<TouchDisplayManager>(Obj("Touch Display", scene, 0f, 0f));
		// Because this GUIText is a child of the Touch Display object, Host.Show can tell the taps
		// counter from other texts.
		touches.touchesText = Add<GUIText>(Obj("Touches Left", touches.transform, 0f, 0f));

		LevelBackground background = Add<LevelBackground>(Obj("Level Background", scene, 0f, 0f, typeof(Renderer)));
		background.zeroMaterial = new Material();
		background.transitionMaterial = new Material();
		background.oneMaterial = new Material();
		LevelBackgroundObjectManager objects = Add<LevelBackgroundObjectManager>(Obj("Level Background Objects", scene, 0f, 0f));
		objects.midgroundObjectPrefab = BackgroundObject("Midground Object");
		objects.backgroundObjectPrefab = BackgroundObject("Background Object");
		objects.backgroundObjectData = new LevelBackgroundObjectInstance[4];
		for (int i = 0; i < 4; i++) {
			objects.backgroundObjectData[i] = new LevelBackgroundObjectInstance();
			// Nodes 0 and 2 are background type and 1 and 3 midground; x = i*2-3 places them at
			// -3, -1, 1 and 3 on y -2.
			objects.backgroundObjectData[i].isBackgroundType = i % 2 == 0;
			objects.backgroundObjectData[i].node = Obj("Node " + i, objects.transform, i * 2f - 3f, -2f).transform;
		}

		MaterialPrecacher precacher = Add<MaterialPrecacher>(Obj("Material Precacher", scene, 0f, 0f));
		precacher.precacheMaterials = new Material[] { new Material() };
		precacher.renderablePrefab = Obj("Renderable", prefabs, 0f, 0f, typeof(Renderer));
		precacher.musicAudioSource = Add<AudioSource>(Obj("Music", scene, 0f, 0f));
		precacher.musicAudioSource.clip = Clip("music");
		precacher.musicAudioSource.loop = true;
	}

	static GameObject GameControllerPrefab(string name, Type type)
	{
		// The type must derive from GameController, or the cast gives null and the next line
		// throws.
		GameController controller = Obj(name, prefabs, 0f, 0f, type).GetComponent(type) as GameController;
		controller.blobPrefabs = new GameObject[3];
		// Blob templates 0, 1 and 2 are tinted red, green and blue.
		Color[] colors = { Color.red, Color.green, new Color(0f, 0f, 1f) };
		for (int i = 0; i < 3; i++) {
			GameObject blob = Obj("Blob " + i, prefabs, 0f, 0f, typeof(Renderer), typeof(SphereCollider), typeof(TrailEmissionController), typeof(Blob));
			Get<Renderer>(blob).material.color = colors[i];
			controller.blobPrefabs[i] = blob;
		}
		controller.explosionPrefab = Explosion("Explosion", false);
		controller.specialExplosionPrefab = Explosion("Special Explosion", false);
		// Only the touch explosion gets the echo clip and ExplosionSound.
		controller.touchExplosionPrefab = Explosion("Touch Explosion", true);
		controller.winJingleClip = Clip("win jingle");
		GameObject score = Obj("Level Score Text", prefabs, 0f, 0f, typeof(GUIText), typeof(LevelScoreText));
		controller.levelScoreTextPrefab = score;
		LevelIntroText intro = Add<LevelIntroText>(Obj("Level Intro Text", prefabs, 0f, 0f));
		intro.headerTextMesh = Text(intro.transform, "Header", 0f, 1f);
		intro.subheaderTextMesh = Text(intro.transform, "Subheader", 0f, 0f);
		controller.levelIntroTextPrefab = intro.gameObject;
		controller.collisionPhysicsMaterial = new PhysicMaterial();
		controller.blobTrailerParticlePrefab = Obj("Blob Trail", prefabs, 0f, 0f, typeof(ParticleEmitter), typeof(ParticleAnimator));
		return controller.gameObject;
	}

	static GameObject Explosion(string name, bool echo)
	{
		Explosion explosion = Add<Explosion>(Obj(name, prefabs, 0f, 0f));
		explosion.visualRing = Obj("Ring", explosion.transform, 0f, 0f, typeof(Renderer));
		// The particles are a separate template under prefabs, not a child of the explosion; the
		// explosion lists them in explosionPrefabs.
		GameObject particles = Obj(name + " Particles", prefabs, 0f, 0f, typeof(ParticleEmitter), typeof(ParticleAnimator), typeof(ExplosionLevelChangeColor));
		Get<ParticleEmitter>(particles).minEmission = 20f;
		Get<ParticleEmitter>(particles).minEnergy = 0.5f;
		explosion.explosionPrefabs = new GameObject[] { particles };
		if (echo) {
			Add<AudioSource>(explosion.gameObject).clip = Clip("explosion echo");
			Add<ExplosionSound>(explosion.gameObject);
		}
		return explosion.gameObject;
	}

	static GameObject BackgroundObject(string name)
	{
		GameObject go = Obj(name, prefabs, 0f, 0f, typeof(Renderer), typeof(AnimatedSprite), typeof(LevelBackgroundObject));
		for (int i = 0; i < 2; i++) {
			// Two children sit at x -0.5 and 0.5, y 0.5.
			Obj("Child " + i, go.transform, i - 0.5f, 0.5f, typeof(Renderer), typeof(LevelBackgroundObjectChild));
		}
		return go;
	}

	static MenuScreen Menu(string name, Type type, GameObject button)
	{
		// The screen type must derive from MenuScreen; it gets an Animation beside it.
		MenuScreen menu = Obj(name, prefabs, 0f, 0f, typeof(Animation), type).GetComponent(type) as MenuScreen;
		menu.buttonPrefab = button;
		return menu;
	}

	static TwoButtonMenuScreen TwoButtonMenu(string name, Type type, GameObject button)
	{
		TwoButtonMenuScreen menu = Menu(name, type, button) as TwoButtonMenuScreen;
		menu.headerTextMesh = Text(menu.transform, "Header", 0f, 1.5f);
		menu.subHeaderTextMesh = Text(menu.transform, "Subheader", 0f, 0.5f);
		// Left and right anchors sit at x ±2.2 on y -1.5, and a centre anchor at x 0.
		menu.leftButton.transform = Obj("Left", menu.transform, -2.2f, -1.5f).transform;
		menu.rightButton.transform = Obj("Right", menu.transform, 2.2f, -1.5f).transform;
		if (menu is ThreeButtonMenuScreen) {
			((ThreeButtonMenuScreen)menu).centerButton.transform = Obj("Center", menu.transform, 0f, -1.5f).transform;
		}
		return menu;
	}

	static void Localize(GameObject go, DropShadowedTextMesh textMesh, string key)
	{
		// An existing LocalizeTextMeshes is reused, so repeated calls on one object add entries.
		LocalizeTextMeshes localize = Get<LocalizeTextMeshes>(go) ?? Add<LocalizeTextMeshes>(go);
		TextMeshLocalization entry = new TextMeshLocalization();
		entry.textMesh = textMesh;
		entry.localizedKey = key;
		// Each call grows the array by one, copying the old entries and adding the new one last.
		TextMeshLocalization[] entries = new TextMeshLocalization[localize.textMeshesToLocalize.Length + 1];
		localize.textMeshesToLocalize.CopyTo(entries, 0);
		entries[entries.Length - 1] = entry;
		localize.textMeshesToLocalize = entries;
	}

	static DropShadowedTextMesh Text(Transform parent, string name, float x, float y)
	{
		DropShadowedTextMesh text = Add<DropShadowedTextMesh>(Obj(name, parent, x, y));
		text.textMesh = Add<TextMesh>(Obj("Text", text.transform, 0f, 0f, typeof(Renderer)));
		// The shadow sits 0.03 units right of and below the text.
		text.shadowTextMesh = Add<TextMesh>(Obj("Shadow", text.transform, 0.03f, -0.03f, typeof(Renderer)));
		return text;
	}

	static AudioClip Clip(string name)
	{
		AudioClip clip = new AudioClip();
		clip.name = name;
		// Every clip is named and half a second long.
		clip.length = 0.5f;
		return clip;
	}

	static GameObject Obj(string name, Transform parent, float x, float y, params Type[] components)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, 0f);
		foreach (Type type in components) {
			go.AddComponent(type);
		}
		return go;
	}

	/// <summary>
	/// Both helpers cast with "as", so Get gives null for a missing component, which the "??" in
	/// Localize relies on.
	/// </summary>
	static T Add<T>(GameObject go) where T : Component { return go.AddComponent(typeof(T)) as T; }
	static T Get<T>(GameObject go) where T : Component { return go.GetComponent(typeof(T)) as T; }
}
