/*
 * Holds the single menu controller, set in Awake. Start enters MainMenu, and each assignment to
 * CurrentState builds that state's screen through UIUtil. For QuitConfirm, the screen is a generic
 * two-button menu filled in place.
 */
using UnityEngine;

/// <summary>
/// Each screen removes itself on exit, so setting CurrentState only puts up the next one.
/// </summary>
public class MenuController : MonoBehaviour {
	static MenuController instance;
	public static MenuController Instance {
		get {return instance;}
	}

	public enum State {
		MainMenu,
		HighScores,
		Instructions,
		Credits,
		QuitConfirm,
	}

	public GameObject mainMenuPrefab;
	public GameObject highScoresPrefab;
	public GameObject instructionsManagerPrefab;
	public GameObject creditsPrefab;
	// Level override handed to the game mode; 0 means the saved progress.
	public int startLevel;

	State currentState;

	public int StartLevel {
		get {return startLevel;}
	}

	public State CurrentState {
		get {return currentState;}
		set {
			// The state is stored before the screen is built, so the new screen reads the new
			// state.
			currentState = value;
			switch (currentState) {
			case State.MainMenu:
				UIUtil.Instance.InstantiateMenu (mainMenuPrefab);
				break;
			case State.HighScores:
				UIUtil.Instance.InstantiateMenu (highScoresPrefab);
				break;
			case State.Instructions:
				UIUtil.Instance.InstantiateMenu (instructionsManagerPrefab);
				break;
			case State.Credits:
				UIUtil.Instance.InstantiateMenu (creditsPrefab);
				break;
			case State.QuitConfirm:
				// QuitConfirm has no prefab; keys and callbacks go onto a generic two-button
				// screen.
				TwoButtonMenuScreen menu = UIUtil.Instance.CreateTwoButtonMenuScreen ();
				menu.HeaderTextKey = "QUIT_CONFIRM";
				menu.leftButton.textKey = "BACK_TO_MENU";
				menu.leftButton.callback = () => CurrentState = State.MainMenu;
				menu.rightButton.textKey = "QUIT";
				menu.rightButton.callback = () => Application.Quit ();
				// Escape and Menu act like the left button and return to the main menu.
				menu.AddHardwareCallback (() => CurrentState = State.MainMenu, KeyCode.Escape, KeyCode.Menu);
				break;
			}
		}
	}

	void Awake () {
		// Instance stays null until Awake runs, and a later instance replaces it.
		instance = this;
	}

	void Start () {
		CurrentState = State.MainMenu;
	}
}
