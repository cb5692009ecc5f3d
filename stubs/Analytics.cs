// Stand-in for the analytics service: each event and its values are written to the log.
using UnityEngine;

public static class Analytics
{
	public static void StatRecordMainMenuButtonPress(string button)
	{
		Debug.Log("analytics: main menu button " + button);
	}

	public static void StatRecordChallengeModeStatus(int level, int won)
	{
		Debug.Log("analytics: challenge level " + level + " won " + won);
	}

	public static void StatRecordScoreAttackModeStatus(int score, int nextCheckpoint)
	{
		Debug.Log("analytics: score attack score " + score + " next checkpoint " + nextCheckpoint);
	}
}
