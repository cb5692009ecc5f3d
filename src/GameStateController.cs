/*
 * Switches between the menu and a game session, and exposes itself as a static Instance assigned
 * in Awake. A two-state machine creates the menu controller when entering Menu, and on leaving
 * reads its StartLevel and destroys it. Entering Playing instantiates the prefab for the chosen
 * mode and calls StartGame with that level. Game controllers call OnGameFinished, which destroys
 * the session and brings the menus back.
 */
using UnityEngine;
using System.Collections;

public class GameStateController : MonoBehaviour {
	public GameObject gameControllerEndlessPrefab;
	public GameObject gameControllerChallengePrefab;
	public GameObject menuControllerPrefab;

	private GameObject currentGameController;
	
	private static GameStateController instance;
	public static GameStateController Instance {
		get {
			return instance;
		}
	}

	private enum State {
		Menu,
		Playing,
	};
	private enum Event {
		StartMenus,
		StartPlaying,
		FinishedPlaying,
	};
	private StateMachine<State, Event> stateMachine = new StateMachine<State, Event>();
	
	private enum GameMode {
		Endless,
		Challenge,
	};
	private GameMode desiredGameMode;
	private int startLevel;
	
	private void Awake () {
		instance = this;
		
		stateMachine.SetupState (
			State.Menu,
			StartMenus,
            FinishedMenus,
			null);
		stateMachine.SetupState (
			State.Playing,
			StartGame,
            FinishedGame,
			null);
		
		stateMachine.SetupEvent (
			Event.StartMenus,
			null,
			State.Menu);
		stateMachine.SetupEvent (
			Event.StartPlaying,
			State.Menu,
			State.Playing);
		stateMachine.SetupEvent (
			Event.FinishedPlaying,
			State.Playing,
			State.Menu);

        AudioListener.volume = PlayerPrefs.GetFloat("Volume", 1f);
    }

    private void Start () {
        StartCoroutine(DoStart());
    }

    private IEnumerator DoStart() {
        // Two frames pass before the first StartMenus event, so the menus do not open in Start
        // itself.
        yield return null;
        yield return null;

        stateMachine.Event(Event.StartMenus);
    }

	private void Update () {
		stateMachine.Update ();

        // The time scale is reset to 1 each frame unless a button is held. If both buttons are
        // held, Fast Forward takes precedence.
        if (Input.GetButton("Fast Forward")) {
            Time.timeScale = 5f;
        }
        else if (Input.GetButton("Slow Motion")) {
            Time.timeScale = 0.2f;
        }
        else {
            Time.timeScale = 1f;
        }
	}

	private void StartMenus () {
		GameObject gameController = Instantiate (menuControllerPrefab) as GameObject;
		gameController.transform.parent = transform;
	}
	
	private void FinishedMenus () {
		// StartLevel has to be read before the menu object is destroyed. It becomes the override
		// passed to the game controller's StartGame.
		startLevel = MenuController.Instance.StartLevel;
		Destroy (MenuController.Instance.gameObject);
	}

	public void OnStartGame () {
        // The mode is set before the event because the Playing entry handler reads it to pick the
        // prefab.
        desiredGameMode = GameMode.Endless;
        stateMachine.Event(Event.StartPlaying);
    }

	public void OnStartGameChallenge () {
        desiredGameMode = GameMode.Challenge;
        stateMachine.Event(Event.StartPlaying);
    }

    private void StartGame() {
        switch (desiredGameMode) {
            case GameMode.Endless:
                currentGameController = StartGame(gameControllerEndlessPrefab);
                break;
            case GameMode.Challenge:
                currentGameController = StartGame(gameControllerChallengePrefab);
                break;
            default:
                Debug.LogError("Unknown game mode " + desiredGameMode, this);
                break;
        }
    }
	
	private GameObject StartGame (GameObject gameControllerPrefab) {
		GameObject gameController = Instantiate (gameControllerPrefab) as GameObject;
		gameController.transform.parent = transform;
		// The prefab must carry a GameController component. The component receives the level read
		// from the menu as its override.
		GameController script = gameController.GetComponent (typeof(GameController)) as GameController;
		script.StartGame (startLevel);
		return gameController;
	}
	
	private void FinishedGame () {
		Util.DestroyGameObject(currentGameController);
	}
	
	public void OnGameFinished () {
		stateMachine.Event (Event.FinishedPlaying);
	}
}
