/*
 * End-to-end tests play the game through Play's text commands (wait, click, tap, key, hold, show)
 * and check what is printed and saved. Play starts the host with a fixed seed and fresh prefs, and
 * "show" prints the screen as lines such as "text: ..." and "button NAME: label at x y". Tests
 * that change prefs while a game runs must do it before the step that reads them, such as the menu
 * click or the start scene. The last test starts a second host process, so it can give that
 * process its own locale.
 */
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

public class JobTests
{
	/// <summary>
	/// The start of the main menu's first button line, used to check that the main menu is showing.
	/// </summary>
	const string MainMenu = "button CHALLENGE_MODE_SELECT: Challenge";

	[Fact]
	public void StartLoadsTheMainSceneAndShowsTheMainMenu()
	{
		using (Play play = new Play()) {
			// Two seconds let the start scene load the main scene before the screen is printed.
			string shown = play.Do("wait 2", "show");
			Assert.Contains("loading main gameplay level", play.Log);
			foreach (string button in new[] { "CHALLENGE_MODE_SELECT: Challenge", "SCORE_ATTACK_MODE_SELECT: Score Attack", "HIGH_SCORES: High Scores", "INSTRUCTIONS: Instructions", "CREDITS: Credits", "QUIT: Quit" }) {
				Assert.Contains("button " + button + " at", shown);
			}
		}
	}

	[Fact]
	public void AChallengeLevelIsWonSavedAndLeadsToTheNextLevel()
	{
		using (Play play = new Play()) {
			string shown = play.Do("wait 2", "click CHALLENGE_MODE_SELECT", "wait 3", "show");
			// Level 1 asks for 2 of 6 blobs, the row for level 0 in RuleTests.
			Assert.Contains("text: Level 1\ntext: Destroy 2 of 6 blobs\ntaps left: 1\ntext: 0 / 2", shown);
			Assert.Equal(6, Play.Blobs(shown).Count);
			// Taps the first blob's printed screen point; with seed 1 this starts a chain that
			// wins the level.
			string end = play.Do("tap " + Play.Blobs(shown)[0], "wait 8", "show");
			Assert.Matches("sound: explosion a.*\n(.*\n)*sound: explosion b", end);
			Assert.Contains("analytics: challenge level 0 won 1", end);
			Assert.Contains("text: You win!", end);
			// Winning level index 0 saves 1, the index of the next level.
			Assert.Equal(1, PlayerPrefs.GetInt("EndlessSaveGameLevel", 0));
			Assert.Contains("text: Level 2\ntext: Destroy 3 of 7 blobs", play.Do("click NEXT_LEVEL", "wait 2", "show"));
		}
	}

	[Fact]
	public void ALostChallengeLevelIsRetried()
	{
		using (Play play = new Play()) {
			// A tap at the screen corner spends the only tap without destroying a blob, as the
			// "Destroyed 0" line shows.
			play.Do("wait 2", "click CHALLENGE_MODE_SELECT", "wait 3", "tap 1 1", "wait 5");
			string end = play.Do("show");
			Assert.Contains("text: You lose\ntext: Destroyed 0 of 2 needed", end);
			Assert.Equal(0, PlayerPrefs.GetInt("EndlessSaveGameLevel", 0));
			Assert.Contains("text: Level 1", play.Do("click RETRY", "wait 2", "show"));
		}
	}

	[Fact]
	public void TheChallengeContinueMenuOffersTheSavedLevel()
	{
		using (Play play = new Play()) {
			// Each case pairs the command given in the continue menu with the text expected after
			// it.
			string[][] cases = {
				new[] { "click CONTINUE", "text: Level 5" },
				new[] { "click START_OVER", "text: Level 1" },
				new[] { "click BACK_TO_MENU", MainMenu },
				new[] { "key Escape", MainMenu },
			};
			foreach (string[] c in cases) {
				// Restart first, so each case begins at the main menu, then set the saved level,
				// which the challenge menu reads when it opens.
				play.Restart();
				PlayerPrefs.SetInt("EndlessSaveGameLevel", 4);
				string menu = play.Do("click CHALLENGE_MODE_SELECT", "wait 1", "show");
				// A saved index of 4 shows as Level 5.
				Assert.Contains("text: Challenge\ntext: Level 5 /  / Destroy 6 of 13 blobs", menu);
				Assert.Contains(c[1], play.Do(c[0], "wait 1", "show"));
			}
		}
	}

	[Fact]
	public void AScoreAttackRunEndsWithItsScoreInTheHighScores()
	{
		using (Play play = new Play(2)) {
			string shown = play.Do("wait 2", "click SCORE_ATTACK_MODE_SELECT", "wait 3", "show");
			Assert.Contains("taps left: 5\ntext: Score: 0 / Checkpoint: 50", shown);
			// Each pass checks that the count went down by one since the last tap; ten seconds let
			// the chain and its scoring finish.
			for (int tap = 0; tap < 5; tap++) {
				Assert.Contains("taps left: " + (5 - tap), shown);
				shown = play.Do("tap " + Play.Blobs(shown)[0], "wait 10", "show");
			}
			// The score is read from the game-over line; if "New high score!" is missing it is
			// empty and the checks below fail.
			string score = System.Text.RegularExpressions.Regex.Match(shown, @"Score: (\d+) / New high score!").Groups[1].Value;
			Assert.Contains("text: Game over", shown);
			Assert.Contains("\"score\":" + score, PlayerPrefs.GetString("HighScores"));
			Assert.Contains("text: " + score + " /", play.Do("click BACK_TO_MENU", "wait 1", "click HIGH_SCORES", "wait 1", "show"));
		}
	}

	[Fact]
	public void TheScoreAttackContinueMenuStartsFromTheSavedCheckpoint()
	{
		using (Play play = new Play()) {
			PlayerPrefs.SetInt("ChallengeCheckpoint", 50);
			string menu = play.Do("wait 2", "click SCORE_ATTACK_MODE_SELECT", "wait 1", "show");
			Assert.Contains("text: Score Attack\ntext: Checkpoint: 50 /  / Next checkpoint at 100", menu);
			Assert.Contains("text: Score: 50 / Checkpoint: 100", play.Do("click CONTINUE", "wait 1", "show"));
			// Sets Score through reflection, past the checkpoint of 50 the run started from, then
			// expects the score text to have settled back at local y 0.
			Play.Private(GameController.Instance, "Score", 51);
			play.Do("wait 2");
			Assert.Equal(0f, (Object.FindObjectsOfType(typeof(LevelScoreText))[0] as LevelScoreText).transform.localPosition.y, 3);
		}
	}

	[Fact]
	public void TheHighScoreScreenListsScoresInOrderAndGoesBack()
	{
		using (Play play = new Play()) {
			Assert.Contains("text: High Scores\ntext: No high scores yet\nbutton BACK_TO_MENU", play.Do("wait 2", "click HIGH_SCORES", "wait 1", "show"));
			HighScoreManager.Instance.TestNewHighScore(12);
			HighScoreManager.Instance.TestNewHighScore(1500);
			// The two scores go straight into the high score list; after the restart the screen
			// lists them from prefs, highest first.
			string shown = play.Restart() + play.Do("click HIGH_SCORES", "wait 1", "show");
			// 1500 shows with a comma group separator, and each entry's date holds the current
			// year.
			Assert.Matches("text: 1,500 / 12 / \ntext: .*" + System.DateTime.Now.Year + ".* / .*" + System.DateTime.Now.Year + ".* / \n", shown);
			Assert.Contains(MainMenu, play.Do("click BACK_TO_MENU", "wait 1", "show"));
		}
	}

	[Fact]
	public void TheInstructionPagesWrapAndGoBack()
	{
		using (Play play = new Play()) {
			// Four clicks of MORE over three pages, so the fourth header shows that the pages wrap
			// around.
			string[] headers = { "Chain Reaction", "Challenge", "Score Attack", "Chain Reaction" };
			string shown = play.Do("wait 2", "click INSTRUCTIONS", "wait 1", "show");
			foreach (string header in headers) {
				Assert.Contains("text: " + header + "\n", shown);
				shown = play.Do("click MORE", "wait 1", "show");
			}
			Assert.Contains(MainMenu, play.Do("click BACK_TO_MENU", "wait 1", "show"));
		}
	}

	[Fact]
	public void TheCreditsLinkOpensTheAddress()
	{
		using (Play play = new Play()) {
			Assert.Contains("text: Made by the Blobs team", play.Do("wait 2", "click CREDITS", "wait 1", "show"));
			// The credits link goes through Application.OpenURL, which the stub only logs.
			Assert.Contains("open url: http://www.studio.example", play.Do("click CREDITS_LINK"));
			Assert.Contains(MainMenu, play.Do("click BACK_TO_MENU", "wait 1", "show"));
		}
	}

	[Fact]
	public void QuitAsksFirst()
	{
		using (Play play = new Play()) {
			Assert.Contains("text: Really quit?", play.Do("wait 2", "click QUIT", "wait 1", "show"));
			Assert.Contains(MainMenu, play.Do("click BACK_TO_MENU", "wait 1", "show"));
			// Escape from the main menu opens the quit dialog, and Escape there goes back.
			Assert.Contains("text: Really quit?", play.Do("key Escape", "wait 1", "show"));
			Assert.Contains(MainMenu, play.Do("key Escape", "wait 1", "show"));
			// Open the dialog again and confirm, which sets Engine.quit through Application.Quit.
			play.Do("key Escape", "wait 1", "click QUIT", "wait 1");
			Assert.True(Engine.quit);
		}
	}

	[Fact]
	public void FastForwardAndSlowMotionChangeTheSpeedWhileHeld()
	{
		using (Play play = new Play()) {
			play.Do("wait 2");
			float[] expected = { 5f, 0.2f };
			string[] buttons = { "Fast Forward", "Slow Motion" };
			for (int i = 0; i < 2; i++) {
				float start = Time.time;
				play.Do("hold " + buttons[i] + " 1");
				// The formula expects 30 steps of 1/30 s with the first at normal speed: for Fast
				// Forward, (1 + 29 × 5) / 30 ≈ 4.867 s of game time.
				Assert.Equal((1f + 29f * expected[i]) / 30f, Time.time - start, 3);
				start = Time.time;
				play.Do("wait 1");
				// After the release the first step still runs at the held speed: (5 + 29) / 30 ≈
				// 1.133 s.
				Assert.Equal((expected[i] + 29f) / 30f, Time.time - start, 3);
			}
		}
	}

	[Fact]
	public void TheSavedVolumeIsAppliedAtStart()
	{
		using (Play play = new Play()) {
			PlayerPrefs.SetFloat("Volume", 0.5f);
			// The volume is saved before the two seconds of start-up in which it is read.
			Assert.Contains("sound: music at volume 0.5", play.Do("wait 2"));
		}
	}

	[Fact]
	public void TheTextsFollowTheSystemLanguage()
	{
		using (Play play = new Play()) {
			PlayerPrefs.SetInt("EndlessSaveGameLevel", 1233);
			// A separate process is used because it takes its UI culture from LANG at start;
			// LC_ALL and LC_MESSAGES are removed because they would take precedence over LANG.
			ProcessStartInfo start = new ProcessStartInfo("dotnet", "Host.dll --seed 1 --prefs " + play.PrefsPath);
			start.WorkingDirectory = System.AppContext.BaseDirectory;
			start.Environment["LANG"] = "fr_FR.UTF-8";
			start.Environment.Remove("LC_ALL");
			start.Environment.Remove("LC_MESSAGES");
			start.RedirectStandardInput = start.RedirectStandardOutput = true;
			Process host = Process.Start(start);
			host.StandardInput.Write("wait 2\nshow\nclick CHALLENGE_MODE_SELECT\nwait 1\nshow\nquit\n");
			// French number formatting puts a no-break space or narrow no-break space between
			// digit groups; both become plain spaces so "1 234" can match.
			string shown = host.StandardOutput.ReadToEnd().Replace("\u202f", " ").Replace("\u00a0", " ");
			host.WaitForExit();
			Assert.Contains("button CHALLENGE_MODE_SELECT: Défi", shown);
			// The saved index 1233 shows as level 1 234.
			Assert.Contains("text: Niveau 1 234", shown);
		}
	}
}
