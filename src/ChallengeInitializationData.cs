/*
 * Derives one challenge level's settings from its number alone: how many new blobs to spawn, the
 * fraction of blobs needed to win and the blob-to-screen ratio. NextLevelData builds a fresh
 * instance for levelNumber + 1.
 */
using UnityEngine;

public class ChallengeInitializationData {
	int numBlobsToSpawn;
	float percentageToWin;
	float blobScreenRatio;
	int levelNumber;
	
	public ChallengeInitializationData (int levelNumber) {
		// These specify all the NEW blobs when starting the level.
		// If blobs from previous levels remain, they are ADDED
		// to the number spawned below.
		this.levelNumber = levelNumber;
		blobScreenRatio = 0.35f;
		numBlobsToSpawn = (int)Mathfx.Lerp (6f, 200f, (levelNumber / 100f));
		// Mathf.Lerp clamps its parameter, so the win fraction is 1/3 on level 0 and 3/4 from
		// level 85 onward. Because of the cube root, it rises fastest in the early levels.
		percentageToWin = 	Mathf.Lerp (1f/3f, 3f/4f,
		                               Mathf.Pow ((levelNumber/85f), 0.333333f));
	}
	
	public int NumBlobsToSpawn {
		get {return numBlobsToSpawn;}
	}
	public float PercentageToWin {
		get {return percentageToWin;}
	}
	public int NumBlobsToWin {
		get {
			return (int)Mathf.Round(PercentageToWin * NumBlobsToSpawn);
		}
	}
	public float BlobScreenRatio {
		get {return blobScreenRatio;}
	}
	
	public int Level {
		get {return levelNumber;}
	}
	public ChallengeInitializationData NextLevelData {
		get {
			return new ChallengeInitializationData (NextLevel);
		}
	}
	
	public int NextLevel {
		get {return levelNumber + 1;}
	}
	override public string ToString () {
		string s = string.Format("Blobs to spawn: {0}, " +
		                         "Percentage to win: {1:0.00} (Blobs = {2}), " +
		                         "Blob screen ratio: {3:0.00}"
		                         , numBlobsToSpawn, percentageToWin, NumBlobsToWin, blobScreenRatio);
		return s;
	}
}
