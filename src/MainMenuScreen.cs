/*
 * Main menu screen: on Start it spawns six buttons at transforms placed in the scene. Each button
 * plays the screen's exit animation before switching game or menu state, and most also record an
 * analytics button press.
 */
using UnityEngine;

[AddComponentMenu("UI/Main Menu Screen")]
public class MainMenuScreen : MenuScreen
{

    public Transform challengeGameTransform;
    public Transform scoreAttackGameTransform;
    public Transform highScoresTransform;
    public Transform instructionsTransform;
    public Transform creditsTransform;
    public Transform exitButtonTransform;
    
    protected override void Start ()
	{
		SpawnButtonAtWithTextAndDelegate(challengeGameTransform, "CHALLENGE_MODE_SELECT", () => 
        {
            GameStateController.Instance.OnStartGame();
			Analytics.StatRecordMainMenuButtonPress("Challenge");
		} );
		
		SpawnButtonAtWithTextAndDelegate(scoreAttackGameTransform, "SCORE_ATTACK_MODE_SELECT", () => 
        {
			GameStateController.Instance.OnStartGameChallenge();
			Analytics.StatRecordMainMenuButtonPress("Score Attack");
        } );
		
		// Because callbacks run after the exit animation finishes, the state change happens once
		// this screen has animated out.
		SpawnButtonAtWithTextAndDelegate(highScoresTransform, "HIGH_SCORES", () => 
		{
			MenuController.Instance.CurrentState = MenuController.State.HighScores;
			Analytics.StatRecordMainMenuButtonPress("High Scores");
		} );
		
		SpawnButtonAtWithTextAndDelegate(instructionsTransform, "INSTRUCTIONS", () => 
		{
			MenuController.Instance.CurrentState = MenuController.State.Instructions;
			Analytics.StatRecordMainMenuButtonPress("Instructions");
		} );
		
		SpawnButtonAtWithTextAndDelegate(creditsTransform, "CREDITS", () => 
		{
			MenuController.Instance.CurrentState = MenuController.State.Credits;
			Analytics.StatRecordMainMenuButtonPress("Credits");
		} );
		
		// Quitting only moves to the QuitConfirm state and records no analytics.
		SpawnButtonAtWithTextAndDelegate(exitButtonTransform, "QUIT", () => 
		{
			MenuController.Instance.CurrentState = MenuController.State.QuitConfirm;
		} );
		
		// Outside the editor, Escape and Menu also lead to the quit confirmation; in the editor no
		// hardware key is bound here.
		if(!Application.isEditor) {
			AddHardwareCallback( () => MenuController.Instance.CurrentState = MenuController.State.QuitConfirm, KeyCode.Escape, KeyCode.Menu);
		}
		
		
	}
}
