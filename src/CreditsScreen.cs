/*
 * Credits menu screen: on Start it spawns a back button, binds Menu and Escape to the same return
 * to the main menu, and fills the credits text from its localized key.
 */
using UnityEngine;

[AddComponentMenu("UI/Credits Screen")]
public class CreditsScreen : MenuScreen
{
	public Transform backButtonTransform;
    public DropShadowedTextMesh creditsTextMesh;

	protected override void Start ()
	{
		KeyCode[] hardwareBackKeys = {KeyCode.Menu, KeyCode.Escape};
		
		// build a chain of function callbacks to exit the menu first
		SpawnButtonAtWithTextAndDelegate(backButtonTransform, "BACK_TO_MENU", () => MenuController.Instance.CurrentState = MenuController.State.MainMenu);
		AddHardwareCallback( () => MenuController.Instance.CurrentState = MenuController.State.MainMenu, hardwareBackKeys);
		
        creditsTextMesh.Text = Localization.String("CREDITS_TEXT");
	}
}
