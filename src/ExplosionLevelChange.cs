/*
 * Stores an explosion level and calls OnLevelSet on every assignment.
 */
using UnityEngine;

public abstract class ExplosionLevelChange : MonoBehaviour {
	int level;
	
	public int Level {
		get {return level;}
		set {
			level = value;
			OnLevelSet (level);
		}
	}
	abstract protected void OnLevelSet (int level);
}
