/*
 * Shows instruction pages one at a time from prefabs. Each page's left button returns to the main
 * menu, and its right button spawns the next page.
 */
using UnityEngine;

[AddComponentMenu("UI/Instructions Screen Manager")]
public class InstructionsScreenManager : MonoBehaviour
{
	public TwoButtonMenuScreen[] instructionScreens;

	void SpawnInstructionScreenForPage(int page) 
	{
		page = Mathfx.ModIndex(page, instructionScreens.Length);
		
		GameObject o = UIUtil.Instance.InstantiateMenu(instructionScreens[page].gameObject);
		TwoButtonMenuScreen screen = o.GetComponent(typeof(TwoButtonMenuScreen)) as TwoButtonMenuScreen;
		screen.leftButton.textKey = "BACK_TO_MENU";
		screen.leftButton.callback = () => {
			MenuController.Instance.CurrentState = MenuController.State.MainMenu;
			// This destroys the manager, not the page; the page destroys itself after its exit
			// animation.
			Destroy(gameObject);
		};
		
		screen.rightButton.textKey = "MORE";
		screen.rightButton.callback = () => SpawnInstructionScreenForPage(page + 1);
		// The hardware back keys reuse the left button's callback.
		screen.AddHardwareCallback(screen.leftButton.callback, KeyCode.Escape, KeyCode.Menu);
	}
	
	void Awake() 
	{
		SpawnInstructionScreenForPage(0);
	}
}
