using UnityEngine;

/// <summary>
/// Removes its own object on the first frame, so anything placed with it only exists in the editor
/// or for one frame.
/// </summary>
public class DestroyOnStart : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Destroy (gameObject);
	}
}
