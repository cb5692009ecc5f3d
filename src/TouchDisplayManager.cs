using UnityEngine;

/// <summary>
/// Shows the taps left while a game runs; hidden in the menus.
/// </summary>
public class TouchDisplayManager : MonoBehaviour {
	static TouchDisplayManager instance;
	public static TouchDisplayManager Instance {
		get {return instance;}
	}

	public GUIText touchesText;

	void Awake () {
		instance = this;
		touchesText.gameObject.active = false;
	}

	public void OnEnterGameChallenge () {
		touchesText.gameObject.active = true;
	}

	public void OnEnterGameScoreAttack () {
		touchesText.gameObject.active = true;
	}

	public void OnLeaveGame () {
		touchesText.gameObject.active = false;
	}

	public void SetNumTouchesLeft (int numTouchesLeft) {
		touchesText.text = Localization.Number (numTouchesLeft);
	}
}
