/*
 * Runs a score mode where the player has a budget of touches. Each touch sets off explosions worth
 * one point per destroyed blob, and the run ends when the touches are gone. An outer state machine
 * goes from Playing to TransitionOut to EndOfLevelBreakdown. While in Playing, a nested machine,
 * rebuilt on each Playing entry, loops through spawning blobs scaled to the current score, waiting
 * for a touch and waiting for chain reactions. DoOnBlobKilled adds points and grants at most one
 * extra touch per touch. It also checks checkpoints, which refill touches and are saved under
 * ChallengeCheckpoint so that StartGame can offer them as a start score.
 */
using UnityEngine;

public class GameControllerScoreAttack : GameController {
	/// <summary>
	/// This is the number of touches at the start of a run and after each checkpoint. It is also
	/// the number of rounds that GetCheckpointForStartScore simulates.
	/// </summary>
	private const int START_TOUCHES = 5; 
	
    private enum Event {
        StartPlaying,
        StartTransitionOut,
        StartEndOfLevelBreakdown,
    };
    private StateMachine<State, Event> stateMachine = new StateMachine<State, Event>();

    private enum State {
        Playing,
        TransitionOut,
        EndOfLevelBreakdown,
    };
	
	private enum PlayingEvent {
		Start,
		PlayerTouched,
		ChainReactionsFinished,
		RespawnsFinished,
	}
	
	private enum PlayingState {
		WaitingForTouch,
		WaitingForChainReactions,
		WaitingForRespawns
	}
	
	/// <summary>
	/// SetupPlayingStateMachine creates this anew on each Playing entry, so a retry starts it again
	/// from no state.
	/// </summary>
	private StateMachine<PlayingState, PlayingEvent> playingStateMachine;

	/// <summary>
	/// SetupGameForScore sets this each round. The extra-touch and clip thresholds are measured
	/// against it.
	/// </summary>
	private int numBlobsSpawnedThisTouch;
	/// <summary>
	/// Cleared when a touch is spent, so each touch can earn only one extra touch.
	/// </summary>
	private bool gotExtraLifeThisTouch = false;
	
	private int checkpointStartScore;
	/// <summary>
	/// False for the first spawn of a run and true for later ones. It is passed through to
	/// SetupGame.
	/// </summary>
	private bool shouldLerpCameraOrtho = false;
	private int numTouchesLeft;

	/// <summary>
	/// The score is stored in the score text's NumDestroyed, so every read and write goes through
	/// the display.
	/// </summary>
	private int Score {
		get {
			return levelScoreText.NumDestroyed;
		}
		set {
			levelScoreText.NumDestroyed = value;
		}
	}
	
	private int NumTouchesLeft {
		get {
			return numTouchesLeft;
		}
		set {
			numTouchesLeft = value;
			TouchDisplayManager.Instance.SetNumTouchesLeft (numTouchesLeft);
		}
	}

	/// <summary>
	/// Three quarters of this round's blobs, rounded. For example, 12 spawned need 9. Mathf.Round
	/// sends halves to the even integer, so 10 spawned (7.5) need 8.
	/// </summary>
	private int NumBlobsRequiredForExtraLife {
		get {
			float factor = 0.75f;
			int round = (int)Mathf.Round (factor * numBlobsSpawnedThisTouch);
			return round;
		}
	}
	
	protected override void Awake () {
		base.Awake ();
		
        stateMachine.SetupState(
            State.Playing,
            EntryPlaying,
            null,
            UpdatePlaying);
        stateMachine.SetupState(
            State.TransitionOut,
            EntryTransitionOut,
            null,
            UpdateTransitionOut);
        stateMachine.SetupState(
            State.EndOfLevelBreakdown,
            EntryEndOfLevelBreakdown,
            null,
            null);

        // StartPlaying comes from no state for a new run and from EndOfLevelBreakdown when Retry
        // calls StartGame again.
        stateMachine.SetupEvent(
            Event.StartPlaying,
            null,
            State.Playing);
        stateMachine.SetupEvent(
            Event.StartPlaying,
            State.EndOfLevelBreakdown,
            State.Playing);
        stateMachine.SetupEvent(
            Event.StartTransitionOut,
            State.Playing,
            State.TransitionOut);
        stateMachine.SetupEvent(
            Event.StartEndOfLevelBreakdown,
            State.TransitionOut,
            State.EndOfLevelBreakdown);

		TouchDisplayManager.Instance.OnEnterGameScoreAttack ();
	}

    protected override void DoTick() {
        stateMachine.Update();
    }

	public override void StartGame (int startLevelOverride) {
		// A nonzero override is used directly as the start score, with no menu.
		if (startLevelOverride != 0) {
			InitializeGameWithCheckpointScore (startLevelOverride);
		} else {
			int savedStartPoint = PlayerPrefs.GetInt ("ChallengeCheckpoint", 0);
			if (savedStartPoint != 0) {
				ThreeButtonMenuScreen menu = UIUtil.Instance.CreateThreeButtonMenuScreen ();
				menu.HeaderTextKey = "SCORE_ATTACK_MODE_HEADER";
				// The subheader shows the saved checkpoint and the checkpoint that follows it.
				menu.SubHeaderTextPreLocalized = Localization.String("SCORE_ATTACK_MODE_CURRENT_CHECKPOINT", Localization.Number(savedStartPoint)) + "\n\n" + Localization.String("SCORE_ATTACK_NEXT_CHECKPOINT_AT", Localization.Number(GetCheckpointForStartScore(savedStartPoint)));
				menu.centerButton.textKey = "START_OVER";
				menu.centerButton.callback = delegate () {
					InitializeGameWithCheckpointScore(0);
				};
				menu.rightButton.textKey = "CONTINUE";
				menu.rightButton.callback = delegate () {
					InitializeGameWithCheckpointScore(savedStartPoint);
				};
				menu.leftButton.textKey = "BACK_TO_MENU";
				menu.leftButton.callback = delegate () {
					GameStateController.Instance.OnGameFinished();
				};
				menu.AddHardwareCallback (delegate () {
					GameStateController.Instance.OnGameFinished ();
				}, KeyCode.Home, KeyCode.Escape);
			} else {
				InitializeGameWithCheckpointScore(0);
			}
		}
    }
	
	/// <summary>
	/// The start score must be stored before StartPlaying, because the Playing entry handler reads
	/// it for the score text and the next checkpoint.
	/// </summary>
	private void InitializeGameWithCheckpointScore (int startScore) {
        checkpointStartScore = startScore;
        stateMachine.Event(Event.StartPlaying);
	}
	
	public override int BlobCount () {
		return numBlobsSpawnedThisTouch;
	}

	protected override bool ShouldSpawnSpecialExplosion () {
		return gotExtraLifeThisTouch;
	}

	private int GetDesiredBlobsForScore (int score) {
		// Blob count grows more slowly than score. Score 0 gives 0 + 4 = 4 blobs, and score 100
		// gives 25 + 4 = 29.
		return (int)Mathf.Pow (score, 0.7f) + 4;
	}

	/// <summary>
	/// Simulates START_TOUCHES rounds, each adding the truncated three quarters of that round's
	/// blob count. It then rounds down to a multiple of 50, with a minimum of checkpointStartScore
	/// + 50. From 0 the score goes 3, 7, 12, 18, 26, and 50 * (26 / 50) is 0, so the first
	/// checkpoint is 50.
	/// </summary>
	private int GetCheckpointForStartScore (int startScore) {
		int score = startScore;
		for (int i = 0; i < START_TOUCHES; i++) {
			int numBlobsForTouch = GetDesiredBlobsForScore(score);
			int extraLifetime = (int)(numBlobsForTouch * 0.75f);
			score += extraLifetime;
		}
		int checkpoint = 50 * (score / 50);
		return Mathf.Max (checkpoint, checkpointStartScore + 50);
	}

	private int GetNextCheckpoint () {
		return GetCheckpointForStartScore (checkpointStartScore);
	}

	private string GetNextCheckpointString () {
		return Localization.String ("SCORE_ATTACK_NEXT_CHECKPOINT_AT", Localization.Number (GetNextCheckpoint ()));
	}

	private void SetupGameForScore (int score) {
		int numBlobs = GetDesiredBlobsForScore (score);
		float blobScreenRatio = 0.35f;
		SetupGame (numBlobs, blobScreenRatio, shouldLerpCameraOrtho);
		numBlobsSpawnedThisTouch = numBlobs;
	}

	protected override bool ShouldPlayAdvancedExplosionClip () {
		// This uses the integer half of the extra-touch requirement, measured on this round's
		// kills only.
		return numBlobsSpawnedThisTouch - CalcNumBlobsAlive () >= NumBlobsRequiredForExtraLife / 2;
	}
	
    protected override bool ShouldPlayWinExplosionClip() {
		return numBlobsSpawnedThisTouch - CalcNumBlobsAlive() >= NumBlobsRequiredForExtraLife;
    }

    private void EntryPlaying() {
		// The first spawn of a run does not lerp the camera. The WaitingForRespawns entry switches
		// lerping on for later rounds.
		shouldLerpCameraOrtho = false;
		NumTouchesLeft = START_TOUCHES;

		levelScoreText.InitScoreAttackModeWithStartScoreAndCheckpoint (checkpointStartScore, GetNextCheckpoint ());

        CreateFloatingTextPreLocalized(Localization.String("SCORE_ATTACK_MODE_HEADER"), GetNextCheckpointString());

        SetupPlayingStateMachine();
        // Start leads into WaitingForRespawns, so blobs spawn before the first touch is accepted.
        playingStateMachine.Event(PlayingEvent.Start);
    }

    private void UpdatePlaying() {
        playingStateMachine.Update();
    }

	private void SetupPlayingStateMachine () {
		playingStateMachine = new StateMachine<PlayingState, PlayingEvent>();
		playingStateMachine.SetupState (
			PlayingState.WaitingForTouch,
			EntryPlayingWaitingForTouch,
			ExitPlayingWaitingForTouch,
			UpdatePlayingWaitingForTouch);
		playingStateMachine.SetupState (
			PlayingState.WaitingForChainReactions,
			null,
			null,
			UpdatePlayingWaitingForChainReactions);
		playingStateMachine.SetupState (
			PlayingState.WaitingForRespawns,
			EntryPlayingWaitingForRespawns,
			null,
			UpdatePlayingWaitingForRespawns);
		
		// The rounds loop from WaitingForRespawns to WaitingForTouch to WaitingForChainReactions
		// and back to WaitingForRespawns. The loop leaves only when
		// UpdatePlayingWaitingForChainReactions fires the outer StartTransitionOut instead.
		playingStateMachine.SetupEvent (
			PlayingEvent.Start,
			null,
			PlayingState.WaitingForRespawns);
		playingStateMachine.SetupEvent (
			PlayingEvent.PlayerTouched,
			PlayingState.WaitingForTouch,
			PlayingState.WaitingForChainReactions);
		playingStateMachine.SetupEvent (
			PlayingEvent.ChainReactionsFinished,
			PlayingState.WaitingForChainReactions,
			PlayingState.WaitingForRespawns);
		playingStateMachine.SetupEvent (
			PlayingEvent.RespawnsFinished,
			PlayingState.WaitingForRespawns,
			PlayingState.WaitingForTouch);
	}

	private void EntryPlayingWaitingForRespawns () {
		// The round's blob count comes from the whole score so far, so later rounds spawn more
		// blobs.
		SetupGameForScore(Score);
		shouldLerpCameraOrtho = true;
	}
	
	private void UpdatePlayingWaitingForRespawns () {
		if (AreBlobsFinishedSpawning()) {
			playingStateMachine.Event (PlayingEvent.RespawnsFinished);
		}
	}

	private void EntryPlayingWaitingForTouch () {
		// The background shows progress toward this touch's extra touch, so it is cleared before
		// each new touch.
		LevelBackgroundObjectManager.Instance.Reset ();
	}
	
	private void UpdatePlayingWaitingForTouch () {
		if (Input.GetMouseButtonDown (0)) {
			Vector3 pos = GetWorldMousePosition ();
			SpawnTouchExplosionAt (pos);
			playingStateMachine.Event (PlayingEvent.PlayerTouched);
		}
	}

	private void ExitPlayingWaitingForTouch () {
		// The touch is spent when leaving WaitingForTouch, and the extra-touch flag is cleared for
		// the new explosion.
		NumTouchesLeft--;
		gotExtraLifeThisTouch = false;
	}

	protected override void DoOnBlobKilled () {
		// One point per blob, plus a 10-point bonus when the last one dies. This comes before
		// TestCheckpoint so that the bonus counts toward a checkpoint.
		Score++;
		int numBlobsAlive = CalcNumBlobsAlive ();
		if (numBlobsAlive == 0) {
			int bonusPoints = 10;
			EnqueueMessagePreLocalized (Localization.String("ALL_SPLODES_DESTROYED_HEADER"), Localization.String("POINTS_ADDED", Localization.Number(bonusPoints)));
			Score += bonusPoints;
		}
		int numDestroyed = numBlobsSpawnedThisTouch - numBlobsAlive;
		// Progress toward the extra touch. For example, 6 destroyed of 12 spawned (9 needed) lerps
		// to about 0.67.
		LevelBackgroundObjectManager.Instance.LerpToPercentageComplete ((float)numDestroyed / (float)NumBlobsRequiredForExtraLife);
		if (!gotExtraLifeThisTouch && numDestroyed >= NumBlobsRequiredForExtraLife) {
			gotExtraLifeThisTouch = true;
			EnqueueMessagePreLocalized (Localization.String ("SCORE_ATTACK_EXTRA_TOUCH_EARNED_HEADER"), Localization.String ("SCORE_ATTACK_EXTRA_TOUCH_EARNED_SUBHEADER", Localization.Number(75)));
			NumTouchesLeft++;
		}

		TestCheckpoint ();
	}
	
	private void UpdatePlayingWaitingForChainReactions () {
		if (AreChainReactionsFinished()) {
			// Touches are checked only after chain reactions end, so an extra touch or checkpoint
			// refill earned by this explosion keeps the run going.
			if (NumTouchesLeft == 0) {
				stateMachine.Event(Event.StartTransitionOut);
			} else {
				playingStateMachine.Event(PlayingEvent.ChainReactionsFinished);
			}
		}
	}

	private void TestCheckpoint () {
		int nextCheckpoint = GetNextCheckpoint ();
		// Each call advances at most one checkpoint. The new checkpointStartScore then feeds the
		// next GetNextCheckpoint.
		if (Score >= nextCheckpoint) {
			checkpointStartScore = nextCheckpoint;
			int checkpoint = PlayerPrefs.GetInt ("ChallengeCheckpoint", 0);
			// The saved checkpoint is only ever raised, never lowered.
			if (checkpoint < checkpointStartScore) {
				PlayerPrefs.SetInt ("ChallengeCheckpoint", checkpointStartScore);
			}

			NumTouchesLeft = START_TOUCHES;
			// This is recomputed after checkpointStartScore moves, so the display shows the
			// following target.
			levelScoreText.NumRequiredToWin = GetNextCheckpoint ();
			string longMessage = Localization.String ("TOUCHES_REFILLED") + "\n" + GetNextCheckpointString ();
			EnqueueMessagePreLocalized (Localization.String ("SCORE_ATTACK_CHECKPOINT_REACHED"), longMessage);
		}
	}

	private void EntryTransitionOut () {
		TransitionOutBlobs ();
	}

	private void UpdateTransitionOut () {
		if (AreBlobsFinishedTransitioningOut () && AreMessagesComplete ()) {
			stateMachine.Event (Event.StartEndOfLevelBreakdown);
		}
	}

	private void EntryEndOfLevelBreakdown () {
		Analytics.StatRecordScoreAttackModeStatus (Score, GetNextCheckpoint ());

		bool isNewHighScore = HighScoreManager.Instance.TestNewHighScore (Score);
		string newHighScoreString = isNewHighScore ? Localization.String ("NEW_HIGH_SCORE") : string.Empty;

		TwoButtonMenuScreen menu = UIUtil.Instance.CreateTwoButtonMenuScreen ();
		menu.HeaderTextKey = "GAME_OVER";
		string scoreString = Localization.String ("SCORE_LABEL", Localization.Number (Score));
		menu.SubHeaderTextPreLocalized = scoreString + "\n" + newHighScoreString;
		menu.leftButton.textKey = "BACK_TO_MENU";
		menu.leftButton.callback = GameStateController.Instance.OnGameFinished;
		menu.rightButton.textKey = "RETRY";
		menu.rightButton.callback = delegate () {
			// Retry goes through StartGame(0), so a saved checkpoint brings the continue menu up
			// again.
			StartGame(0);
		};
		menu.AddHardwareCallback (delegate () {
			GameStateController.Instance.OnGameFinished ();
		}, KeyCode.Home, KeyCode.Escape);

		levelScoreText.MoveOut ();
	}
}
