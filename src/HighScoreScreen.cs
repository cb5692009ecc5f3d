/*
 * High score menu screen: on Start it spawns a back button and binds Escape and Menu to the same
 * return to the main menu. It then passes itself to HighScoreManager.InitHighScoreScreen and sets
 * the localized header.
 */
using UnityEngine;

[AddComponentMenu("UI/High Score Screen")]
public class HighScoreScreen : MenuScreen
{
	public Transform backButtonTransform;
	
    public DropShadowedTextMesh headerTextMesh;
    public DropShadowedTextMesh highScoreValueTextMesh;
    public DropShadowedTextMesh highScoreDateTextMesh;

	protected override void Start ()
	{
		KeyCode[] hardwareBackKeys = {KeyCode.Escape, KeyCode.Menu};
		
		// build a chain of function callbacks to exit the menu first
		SpawnButtonAtWithTextAndDelegate(backButtonTransform, "BACK_TO_MENU", () => MenuController.Instance.CurrentState = MenuController.State.MainMenu);
		AddHardwareCallback( () => MenuController.Instance.CurrentState = MenuController.State.MainMenu, hardwareBackKeys);
		
		HighScoreManager.Instance.InitHighScoreScreen(this);
        headerTextMesh.Text = Localization.String("HIGH_SCORES");
	}
}
