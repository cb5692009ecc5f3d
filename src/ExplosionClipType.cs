/*
 * Two kinds of explosion clip: Normal and Finale.
 */
using UnityEngine;

public enum ExplosionClipType {
	Normal,
	Finale,
}
