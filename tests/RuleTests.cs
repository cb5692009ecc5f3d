/*
 * Rule tests reach the game's classes directly, reading and setting private members through
 * Play.Private, but still inside a Play, so the scenes and singletons exist. Helpers start a mode
 * through the menus and hand back its controller or blobs, and Kill scores a death without any
 * explosion.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RuleTests
{
	[Fact]
	public void ChallengeLevelsGrowAndTheShareToWinStopsAtThreeQuarters()
	{
		// Rows are level, blobs spawned and blobs to win; at level 150, 223 of 297 is just over
		// three quarters.
		int[,] levels = { { 0, 6, 2 }, { 10, 25, 13 }, { 150, 297, 223 } };
		for (int i = 0; i < levels.GetLength(0); i++) {
			ChallengeInitializationData data = new ChallengeInitializationData(levels[i, 0]);
			Assert.Equal(levels[i, 1], data.NumBlobsToSpawn);
			Assert.Equal(levels[i, 2], data.NumBlobsToWin);
			Assert.Equal(levels[i, 0] + 1, data.NextLevelData.Level);
		}
	}

	static GameController StartScoreAttack(Play play)
	{
		play.Do("wait 2", "click SCORE_ATTACK_MODE_SELECT", "wait 3");
		return GameController.Instance;
	}

	/// <summary>
	/// Runs a blob's death hook and the controller's kill handler, then returns the taps-left text.
	/// </summary>
	static string Kill(GameController controller, Blob blob)
	{
		blob.OnDeathExplosionSpawned();
		Play.Private(controller, "DoOnBlobKilled");
		return (string)Play.Private(TouchDisplayManager.Instance.touchesText, "text");
	}

	[Fact]
	public void ScoreAttackGivesOneExtraTapAtThreeQuartersOfAWave()
	{
		using (Play play = new Play()) {
			GameController controller = StartScoreAttack(play);
			Object[] blobs = Object.FindObjectsOfType(typeof(Blob));
			// Starting from 5 taps, the third of four kills reaches three quarters of the wave and
			// adds one tap.
			string[] tapsAfterKill = { "5", "5", "6", "6" };
			Assert.Equal(4, blobs.Length);
			for (int i = 0; i < blobs.Length; i++) {
				Assert.Equal(tapsAfterKill[i], Kill(controller, (Blob)blobs[i]));
			}
			Assert.Equal(14, Play.Private(controller, "Score"));
		}
	}

	[Fact]
	public void ScoreAttackCheckpointRefillsTapsAndIsSavedOnlyWhenHigher()
	{
		// Runs with no saved checkpoint and with 500; with 500 saved, START_OVER starts the run
		// from zero.
		foreach (int saved in new[] { 0, 500 }) {
			using (Play play = new Play()) {
				PlayerPrefs.SetInt("ChallengeCheckpoint", saved);
				GameController controller = StartScoreAttack(play);
				if (saved > 0) play.Do("click START_OVER", "wait 3");
				// With 2 taps and a score of 49, one kill crosses the checkpoint at 50.
				Play.Private(controller, "NumTouchesLeft", 2);
				Play.Private(controller, "Score", 49);
				Assert.Equal("5", Kill(controller, (Blob)Object.FindObjectsOfType(typeof(Blob))[0]));
				// 50 is saved over 0, but a saved 500 stays.
				Assert.Equal(System.Math.Max(saved, 50), PlayerPrefs.GetInt("ChallengeCheckpoint", 0));
				Assert.Equal(100, Play.Private(controller, "GetNextCheckpoint"));
			}
		}
	}

	[Fact]
	public void TheNextCheckpointSumsFiveTapsOfThreeQuartersRoundedDownToFifty()
	{
		using (Play play = new Play()) {
			GameController controller = StartScoreAttack(play);
			// From 0 the checkpoint is 50, from 50 it is 100, from 100 it is 200.
			Assert.Equal(50, Play.Private(controller, "GetCheckpointForStartScore", 0));
			Assert.Equal(100, Play.Private(controller, "GetCheckpointForStartScore", 50));
			Assert.Equal(200, Play.Private(controller, "GetCheckpointForStartScore", 100));
			// Raising checkpointStartScore to 300 moves the result for 0 up to 350.
			Play.Private(controller, "checkpointStartScore", 300);
			Assert.Equal(350, Play.Private(controller, "GetCheckpointForStartScore", 0));
		}
	}

	static Blob[] StartChallenge(Play play)
	{
		play.Do("wait 2", "click CHALLENGE_MODE_SELECT", "wait 3");
		Object[] found = Object.FindObjectsOfType(typeof(Blob));
		Blob[] blobs = new Blob[found.Length];
		found.CopyTo(blobs, 0);
		return blobs;
	}

	[Fact]
	public void EachChainLinkIsOneLevelDeeperHitsABlobOnceAndTheLastPlaysTheFinale()
	{
		using (Play play = new Play()) {
			Blob[] blobs = StartChallenge(play);
			for (int i = 0; i < blobs.Length; i++) {
				Play.Private(blobs[i], "velocity", Vector3.zero);
				// Five stopped blobs in a row at x = -3, -1.6, -0.2, 1.2, 2.6, and the sixth at
				// (0, 2.5) away from the row.
				blobs[i].transform.position = i < 5 ? new Vector3(-3f + 1.4f * i, 0f, -2f) : new Vector3(0f, 2.5f, -2f);
			}
			play.Do(Play.TapAt(new Vector3(-3.4f, 0f, 0f)));
			Dictionary<Explosion, int> levels = new Dictionary<Explosion, int>();
			// Sampling every explosion over 300 frames of 0.03 s; the dictionary keeps each
			// explosion once, so six keys with depths 0 to 5 mean one explosion per step of the
			// chain.
			for (int frame = 0; frame < 300; frame++) {
				foreach (Explosion e in Object.FindObjectsOfType(typeof(Explosion))) {
					levels[e] = e.Level;
				}
				play.Do("wait 0.03");
			}
			Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, new SortedSet<int>(levels.Values));
			Assert.Equal(6, levels.Count);
			Assert.Contains("sound: finale", play.Log);
			// The five row blobs die and the sixth does not.
			Assert.Contains("text: Destroyed 5 of 2 needed", play.Do("wait 3", "show"));
		}
	}

	[Fact]
	public void ABlobIsHitOnlyWhileMovingWithinTheBlastRadiusPlusItsOwnAndBouncesInsideTheArea()
	{
		using (Play play = new Play()) {
			Blob[] blobs = StartChallenge(play);
			Explosion explosion = new GameObject("Explosion").AddComponent(typeof(Explosion)) as Explosion;
			// Offsets of 1.651 and 1.649 put the hit threshold between them; the hit despite a z
			// offset of 3 shows depth is not counted.
			explosion.transform.position = blobs[0].transform.position + new Vector3(1.151f + 0.5f, 0f, 3f);
			Assert.False(blobs[0].HitByExplosion(explosion));
			explosion.transform.position = blobs[0].transform.position + new Vector3(0f, 1.149f + 0.5f, 3f);
			Assert.True(blobs[0].HitByExplosion(explosion));
			Assert.True(blobs[0].IsDying());
			// A blob that is already dying is not hit again.
			Assert.False(blobs[0].HitByExplosion(explosion));

			Rect area = GameController.Instance.PlayableArea;
			// Placed past the right and bottom edges, one Tick clamps the blob to that corner and
			// turns its velocity back inward.
			blobs[1].transform.position = new Vector3(area.xMax + 1f, area.yMin - 1f, -2f);
			blobs[1].Tick();
			Assert.Equal(new Vector2(area.xMax, area.yMin), (Vector2)blobs[1].transform.position);
			Vector3 velocity = (Vector3)Play.Private(blobs[1], "velocity");
			Assert.True(velocity.x <= 0f && velocity.y >= 0f);
		}
	}

	static List<double> SavedScores()
	{
		List<double> scores = new List<double>();
		// Missing or unreadable data gives an empty list; MiniJson reads numbers as double.
		ArrayList saved = MiniJson.Decode(PlayerPrefs.GetString("HighScores")) as ArrayList;
		foreach (Hashtable entry in saved ?? new ArrayList()) {
			scores.Add((double)entry["score"]);
		}
		return scores;
	}

	[Fact]
	public void HighScoresKeepTheBestFiveInOrderAndSurviveARestart()
	{
		using (Play play = new Play()) {
			// A score of 0 is not placed and nothing is saved.
			Assert.False(HighScoreManager.Instance.TestNewHighScore(0));
			Assert.Equal("", PlayerPrefs.GetString("HighScores"));
			// After the first five, 40 pushes out 10 and the list is 50, 40, 30, 30, 20; 5 and the
			// tying 20 are not placed.
			int[] scores = { 30, 10, 30, 20, 50, 40, 5, 20 };
			bool[] placed = { true, true, true, true, true, true, false, false };
			for (int i = 0; i < scores.Length; i++) {
				Assert.Equal(placed[i], HighScoreManager.Instance.TestNewHighScore(scores[i]));
			}
			Assert.Equal(new double[] { 50, 40, 30, 30, 20 }, SavedScores());
			play.Restart();
			HighScoreManager.Instance.TestNewHighScore(45);
			Assert.Equal(new double[] { 50, 45, 40, 30, 30 }, SavedScores());

			// One good entry, a bare number and an entry without a score; only 7 survives, with a
			// warning logged.
			PlayerPrefs.SetString("HighScores", "[{\"score\":7,\"date\":\"x\"},3,{\"date\":\"01/01/2026 10:00:00\"}]");
			play.Restart();
			HighScoreManager.Instance.TestNewHighScore(1);
			Assert.Equal(new double[] { 7, 1 }, SavedScores());
			Assert.Contains("Warning: Error parsing high score data object", play.Log);
		}
	}

	[Fact]
	public void LocalizationReadsQuotedCommasAndNewLinesSkipsBadLinesAndGivesBackMissingKeys()
	{
		using (Play play = new Play()) {
			object localization = System.Activator.CreateInstance(typeof(Localization), true);
			// The first line has a quoted comma, the second a written \n that becomes a line
			// break, and the third too many fields, so it is skipped and its key is given back
			// unchanged.
			Play.Private(localization, "LoadLanguageFromCSV", "A,\"x, y\"\nB,one\\ntwo\nC,too,many\n");
			Assert.Equal("x, y", Play.Private(localization, "LocalizedString", "A"));
			Assert.Equal("one\ntwo", Play.Private(localization, "LocalizedString", "B"));
			Assert.Equal("C", Play.Private(localization, "LocalizedString", "C"));
			Assert.Contains("Warning: csvRegex failed on line 3", play.Log);
			Assert.Contains("Warning: Could not find key C", play.Log);
		}
	}

	enum S { A, B }
	enum E { Start, Next }

	[Fact]
	public void AStateMachineRunsExitTransitionEntryAndIgnoresIllegalEvents()
	{
		using (Play play = new Play()) {
			List<string> calls = new List<string>();
			StateMachine<S, E> machine = new StateMachine<S, E>();
			machine.SetupState(S.A, () => calls.Add("enter A"), () => calls.Add("exit A"), () => calls.Add("update A"));
			machine.SetupState(S.B, () => calls.Add("enter B"), null, null);
			machine.SetupEvent(E.Start, null, S.A);
			machine.SetupEvent(E.Next, S.A, S.B, () => calls.Add("transition"));
			// Next before any state adds no calls; Start, from any state, enters A.
			machine.Event(E.Next);
			machine.Event(E.Start);
			machine.Update();
			machine.Event(E.Next);
			// The second Next finds B, where it is not legal, so it logs an error and changes
			// nothing.
			machine.Event(E.Next);
			Assert.Equal(new[] { "enter A", "update A", "exit A", "transition", "enter B" }, calls);
			Assert.Equal(S.B, machine.CurrentState);
			Assert.Contains("Error: StateMachine: event Next is not legal in state B", play.Log);
		}
	}

	[Fact]
	public void TheLevelBackgroundGrowsItsObjectsOneAfterAnother()
	{
		using (Play play = new Play()) {
			play.Do("wait 2");
			LevelBackgroundObjectManager.Instance.Reset();
			// At 0.6 complete, three seconds later the eight children sorted by scale are 0.75,
			// 0.75, 1.05, 1.05 and four at 1.5.
			LevelBackgroundObjectManager.Instance.LerpToPercentageComplete(0.6f);
			play.Do("wait 3");
			List<float> scales = new List<float>();
			foreach (LevelBackgroundObjectChild child in Object.FindObjectsOfType(typeof(LevelBackgroundObjectChild))) {
				scales.Add((float)System.Math.Round(child.transform.localScale.x, 3));
			}
			scales.Sort();
			Assert.Equal(new[] { 0.75f, 0.75f, 1.05f, 1.05f, 1.5f, 1.5f, 1.5f, 1.5f }, scales);
			LevelBackgroundObjectManager.Instance.LerpToPercentageComplete(1f);
			play.Do("wait 1");
			// At full completion the background's renderer is expected to use oneMaterial.
			Assert.Same(LevelBackground.Instance.oneMaterial, LevelBackground.Instance.renderer.sharedMaterial);
		}
	}
}
