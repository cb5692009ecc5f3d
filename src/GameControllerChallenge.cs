/*
 * Runs a level-based mode where the player gets a single touch per level and wins by destroying at
 * least the level's required number of blobs. Awake builds a state machine that moves from
 * Presentation to Playing to TransitionOut to EndOfLevelBreakdown, and DoTick advances it.
 * StartGame, or a breakdown-menu button, enters the machine through InitializeGameOnLevel. Every
 * state reads the current ChallengeInitializationData, so it must be set before StartPresentation
 * fires. A level earned by winning is stored under the EndlessSaveGameLevel preference, which
 * StartGame reads to offer a continue.
 */
using UnityEngine;

public class GameControllerChallenge : GameController {
	private enum State {
		Presentation,
		Playing,
		TransitionOut,
		EndOfLevelBreakdown,
	};
	private enum Event {
		StartPresentation,
		StartPlaying,
		StartTransitionOut,
		StartEndOfLevelBreakdown,
	};
	private StateMachine<State, Event> stateMachine = new StateMachine<State, Event> ();

	/// <summary>
	/// This is not a running tally: DoOnBlobKilled sets it to spawned minus alive, and each
	/// Presentation entry resets it to zero.
	/// </summary>
	private int numBlobsDestroyed;
	/// <summary>
	/// Kills keep arriving after the target is met, so this flag makes the save and the win message
	/// happen once per Playing entry.
	/// </summary>
	private bool didNotifyOfGameWon = false;
	private ChallengeInitializationData initializationData;
	private bool canTouch = true;
	/// <summary>
	/// Setting this also pushes the touch count to the display as 1 or 0, because this mode allows
	/// one touch per level.
	/// </summary>
	private bool CanTouch {
		get {
			return canTouch;
		}
		set {
			canTouch = value;
			TouchDisplayManager.Instance.SetNumTouchesLeft (canTouch ? 1 : 0);
		}
	}

	protected override void Awake () {
		base.Awake ();
		stateMachine.SetupState (
			State.Presentation,
			EntryPresentation,
			null,
			UpdatePresentation);
		stateMachine.SetupState (
			State.Playing,
			EntryPlaying,
			null,
			UpdatePlaying);
		stateMachine.SetupState (
			State.TransitionOut,
			EntryTransitionOut,
			ExitTransitionOut,
			UpdateTransitionOut);
		stateMachine.SetupState (
			State.EndOfLevelBreakdown,
			EntryEndOfLevelBreakdown,
			null,
			null);
		// StartPresentation is registered twice. From no state it starts the first level after
		// StartGame, and from EndOfLevelBreakdown it serves Next Level or Retry. The other events
		// chain the states forward.
		stateMachine.SetupEvent (
			Event.StartPresentation,
			null,
			State.Presentation);
		stateMachine.SetupEvent (
			Event.StartPlaying,
			State.Presentation,
			State.Playing);
		stateMachine.SetupEvent (
			Event.StartTransitionOut,
			State.Playing,
			State.TransitionOut);
		stateMachine.SetupEvent (
			Event.StartEndOfLevelBreakdown,
			State.TransitionOut,
			State.EndOfLevelBreakdown);
		stateMachine.SetupEvent (
			Event.StartPresentation,
			State.EndOfLevelBreakdown,
			State.Presentation);

		TouchDisplayManager.Instance.OnEnterGameChallenge ();
	}

	protected override void DoTick () {
		stateMachine.Update ();
	}

	public override void StartGame (int levelOverride) {
		// A nonzero override skips the save and starts that level directly. Zero means use the
		// saved level if there is one.
		if (levelOverride == 0) {
			int startLevel = PlayerPrefs.GetInt ("EndlessSaveGameLevel", 0);
			// A stored 0 counts as no save, so level 0 is never offered as a continue point.
			if (startLevel != 0) {
				// There's a save point, so give the user a menu screen

				initializationData = new ChallengeInitializationData (startLevel);

				// initializationData was just built for startLevel so that the two text helpers
				// below can read its level and targets for the subheader.
				ThreeButtonMenuScreen menu = UIUtil.Instance.CreateThreeButtonMenuScreen ();
				menu.HeaderTextKey = "CHALLENGE_MODE_HEADER";
				menu.SubHeaderTextPreLocalized = GetCurrentLevelString () + "\n\n" + GetCurrentLevelRequirementsString ();
				menu.centerButton.textKey = "START_OVER";
				menu.centerButton.callback = delegate () {
					InitializeGameOnLevel (0);
				};
				menu.rightButton.textKey = "CONTINUE";
				menu.rightButton.callback = delegate () {
					InitializeGameOnLevel (startLevel);
				};
				menu.leftButton.textKey = "BACK_TO_MENU";
				menu.leftButton.callback = delegate () {
					GameStateController.Instance.OnGameFinished ();
				};
				menu.AddHardwareCallback (delegate () {
					GameStateController.Instance.OnGameFinished ();
				}, KeyCode.Home, KeyCode.Escape);
			} else {
				InitializeGameOnLevel (0);
			}


		} else {
			InitializeGameOnLevel (levelOverride);
		}
	}

	/// <summary>
	/// Resets background progress and replaces the level data before firing StartPresentation,
	/// because the Presentation entry handler sets up blobs from that data.
	/// </summary>
	private void InitializeGameOnLevel (int level) {
		LevelBackgroundObjectManager.Instance.Reset ();
		initializationData = new ChallengeInitializationData (level);
		stateMachine.Event (Event.StartPresentation);
	}

	public override int BlobCount () {
		return initializationData.NumBlobsToSpawn;
	}

	private bool DestroyedEnoughBlobsToWin () {
		return numBlobsDestroyed >= initializationData.NumBlobsToWin;
	}

	protected override bool ShouldSpawnSpecialExplosion () {
		return DestroyedEnoughBlobsToWin ();
	}

	protected override bool ShouldPlayAdvancedExplosionClip () {
		// This uses the integer half of the target. With NumBlobsToWin 15 the threshold is 7.
		return numBlobsDestroyed >= initializationData.NumBlobsToWin / 2;
	}

	protected override bool ShouldPlayWinExplosionClip () {
		return DestroyedEnoughBlobsToWin ();
	}

	private string GetCurrentLevelString () {
		// Level is zero-based, so level 0 is shown as 1.
		return Localization.String ("CHALLENGE_MODE_CURRENT_LEVEL", Localization.Number (initializationData.Level + 1));
	}

	private string GetCurrentLevelRequirementsString () {
		return Localization.String ("CHALLENGE_MODE_CURRENT_LEVEL_REQUIREMENTS", Localization.Number (initializationData.NumBlobsToWin), Localization.Number (initializationData.NumBlobsToSpawn));
	}

	private void EntryPresentation () {
		// Touch and kill count are reset here, so a retry or next level starts from a fresh state.
		SetupGame (initializationData.NumBlobsToSpawn, initializationData.BlobScreenRatio, false);
		
		CanTouch = true;
		numBlobsDestroyed = 0;

		string firstLine = GetCurrentLevelString ();
		string secondLine = GetCurrentLevelRequirementsString ();

		CreateFloatingTextPreLocalized (firstLine, secondLine);
		levelScoreText.InitChallengeModeWithTarget (initializationData.NumBlobsToWin);
	}

	private void UpdatePresentation () {
		// Playing starts only once spawning ends, so clicks are not read while blobs are still
		// appearing.
		if (AreBlobsFinishedSpawning()) {
			stateMachine.Event (Event.StartPlaying);
		}
	}

	private void EntryPlaying () {
		didNotifyOfGameWon = false;
	}

	protected override void DoOnBlobKilled () {
		int numBlobsAlive = CalcNumBlobsAlive ();
		// For example, 20 spawned with 12 alive gives 8 destroyed. With NumBlobsToWin 10 the
		// background lerps to 0.8, and it passes 1.0 once the target is exceeded.
		numBlobsDestroyed = initializationData.NumBlobsToSpawn - numBlobsAlive;
		levelScoreText.NumDestroyed = numBlobsDestroyed;
		LevelBackgroundObjectManager.Instance.LerpToPercentageComplete ((float)numBlobsDestroyed / (float)initializationData.NumBlobsToWin);
		if (!didNotifyOfGameWon && DestroyedEnoughBlobsToWin ()) {
			// The next level is saved as soon as the target is met, before the level ends, so
			// leaving afterwards still continues from it.
			PlayerPrefs.SetInt("EndlessSaveGameLevel", initializationData.NextLevel);
			EnqueueMessagePreLocalized (Localization.String ("CHALLENGE_MODE_LEVEL_WON_HEADER"), Localization.String ("CHALLENGE_MODE_LEVEL_WON_SUBHEADER"));
			didNotifyOfGameWon = true;
		}
		if (numBlobsAlive == 0) {
			EnqueueMessagePreLocalized (Localization.String ("ALL_SPLODES_DESTROYED_HEADER"), Localization.String ("CHALLENGE_MODE_ALL_DESTROYED_SUBHEADER"));
		}
	}

	private void UpdatePlaying () {
		// Before the single touch, a click spawns the explosion and uses up the touch. After it,
		// the level waits for chain reactions before transitioning out.
		if (CanTouch) {
			if (Input.GetMouseButtonDown (0)) {
				SpawnTouchExplosionAt (GetWorldMousePosition ());
				CanTouch = false;
			}
		} else {
			if (AreChainReactionsFinished ()) {
				stateMachine.Event(Event.StartTransitionOut);
			}
		}
	}

	private void EntryTransitionOut () {
		TransitionOutBlobs ();
	}

	private void ExitTransitionOut () {
		levelScoreText.MoveOut ();
	}

	private void UpdateTransitionOut () {
		if (AreBlobsFinishedTransitioningOut () && AreMessagesComplete ()) {
			stateMachine.Event (Event.StartEndOfLevelBreakdown);
		}
	}

	private void EntryEndOfLevelBreakdown () {
		// Records the level with 1 for a win and 0 for a loss.
		Analytics.StatRecordChallengeModeStatus (initializationData.Level, DestroyedEnoughBlobsToWin () ? 1 : 0);

		TwoButtonMenuScreen menu = UIUtil.Instance.CreateTwoButtonMenuScreen ();
		menu.leftButton.callback = GameStateController.Instance.OnGameFinished;
		menu.leftButton.textKey = "BACK_TO_MENU";
		menu.SubHeaderTextPreLocalized = Localization.String ("CHALLENGE_MODE_LEVEL_BREAKDOWN", Localization.Number (numBlobsDestroyed), Localization.Number (initializationData.NumBlobsToWin));
		// A win offers NextLevel and a loss retries the same Level. Both re-enter through
		// InitializeGameOnLevel and StartPresentation from this state.
		if (DestroyedEnoughBlobsToWin ()) {
			menu.HeaderTextKey = "YOU_WIN";
			menu.rightButton.textKey = "NEXT_LEVEL";
			menu.rightButton.callback = delegate () {
				InitializeGameOnLevel(initializationData.NextLevel);
			};
		} else {
			menu.HeaderTextKey = "YOU_LOSE";
			menu.rightButton.textKey = "RETRY";
			menu.rightButton.callback = delegate () {
				InitializeGameOnLevel(initializationData.Level);
			};
		}
		menu.AddHardwareCallback (delegate () {
			GameStateController.Instance.OnGameFinished ();
		}, KeyCode.Home, KeyCode.Escape);
	}
}
