/*
 * Drives the game from text commands with no window. Start resets the engine, seeds Random, fixes
 * the screen size and builds scene 0. Execute takes the first word of a line as the command and
 * the trimmed remainder as its argument. Every command that moves time on goes through Run, which
 * steps the engine in FrameTime steps. Input is passed by setting Engine's shared fields
 * (mousePosition, mouseHeld, keysHeld, buttonsHeld) around those steps, and Show prints what is on
 * screen.
 */
using System.Text;
using UnityEngine;

/// <summary>
/// The engine's part: loads the scenes, runs frames of 1/30 s on a 1024x768 screen and passes the player's input.
/// </summary>
public static class Host
{
	public const float FrameTime = 1f / 30f;

	public static void Start(int seed, string prefsPath)
	{
		Engine.Reset(prefsPath);
		Random.seed = seed;
		Screen.width = 1024;
		Screen.height = 768;
		// Later scene loads by index go to Scenes.Build through this hook.
		Engine.sceneLoader = Scenes.Build;
		Scenes.Build(0);
	}

	public static void Execute(string line)
	{
		string[] words = line.Trim().Split(' ');
		// An empty line leaves words[0] as "", which the empty case ignores.
		string rest = line.Trim().Substring(words[0].Length).Trim();
		switch (words[0]) {
			case "wait":
				// The invariant culture keeps "0.5" meaning half a second whatever the machine's
				// locale.
				Run(float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture));
				break;
			case "click":
				// Buttons are found by the "Button (KEY)" naming, the same key Show prints.
				GameObject button = GameObject.Find("Button (" + rest + ")");
				if (button == null) System.Console.WriteLine("no button " + rest);
				else Tap(Camera.main.WorldToScreenPoint(button.transform.position));
				break;
			case "tap":
				Tap(new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0f));
				break;
			case "key":
				// The argument must be a KeyCode member name, or Enum.Parse throws; the key is
				// held for exactly one frame.
				KeyCode key = (KeyCode)System.Enum.Parse(typeof(KeyCode), rest);
				Engine.keysHeld.Add(key);
				Run(FrameTime);
				Engine.keysHeld.Remove(key);
				break;
			case "hold":
				// The last word is the duration and everything before the last space is the button
				// name, so "hold A B 2" holds "A B" for 2 seconds.
				string buttonName = rest.Substring(0, rest.LastIndexOf(' '));
				Engine.buttonsHeld.Add(buttonName);
				Run(float.Parse(words[words.Length - 1], System.Globalization.CultureInfo.InvariantCulture));
				Engine.buttonsHeld.Remove(buttonName);
				break;
			case "show":
				Show();
				break;
			case "":
				break;
			default:
				System.Console.WriteLine("unknown command " + words[0]);
				break;
		}
	}

	static void Run(float seconds)
	{
		// The frame count is rounded: 0.1 s gives 3 frames, but 0.01 s rounds to 0 and steps
		// nothing. Stepping stops early once Engine.quit is set.
		for (int i = 0; i < Mathf.RoundToInt(seconds / FrameTime) && !Engine.quit; i++) {
			Engine.Step(FrameTime);
		}
	}

	static void Tap(Vector3 point)
	{
		// A tap is two frames, one pressed and one released, so the release is also stepped
		// through.
		Engine.mousePosition = point;
		Engine.mouseHeld = true;
		Run(FrameTime);
		Engine.mouseHeld = false;
		Run(FrameTime);
	}

	static string Point(Transform t)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(t.position);
		// Gives the rounded "x y" form that the tap command reads back.
		return Mathf.RoundToInt(p.x) + " " + Mathf.RoundToInt(p.y);
	}

	static bool OnButton(Transform t)
	{
		// A text under any HitCollider, however deep, counts as a button label.
		for (; t != null; t = t.parent) {
			if (t.GetComponent(typeof(HitCollider)) != null) return true;
		}
		return false;
	}

	/// <summary>
	/// Prints each live text, each button with its label and screen point, the taps left and each blob's screen point.
	/// </summary>
	static void Show()
	{
		StringBuilder text = new StringBuilder();
		foreach (DropShadowedTextMesh t in Object.FindObjectsOfType(typeof(DropShadowedTextMesh))) {
			// Labels are skipped here because each one is printed with its button. Newlines become
			// " / " so each item stays on one line.
			if (!OnButton(t.transform) && t.Text.Length > 0) text.AppendLine("text: " + t.Text.Replace("\n", " / "));
		}
		foreach (GUIText t in Object.FindObjectsOfType(typeof(GUIText))) {
			// A GUIText whose parent holds the TouchDisplayManager is the taps counter.
			bool taps = t.transform.parent != null && t.transform.parent.GetComponent(typeof(TouchDisplayManager)) != null;
			text.AppendLine((taps ? "taps left: " : "text: ") + t.text.Replace("\n", " / "));
		}
		foreach (HitCollider b in Object.FindObjectsOfType(typeof(HitCollider))) {
			DropShadowedTextMesh label = b.GetComponentsInChildren(typeof(DropShadowedTextMesh))[0] as DropShadowedTextMesh;
			// "Button (" is 8 characters, so "Button (QUIT)" gives "QUIT"; other names print
			// unchanged.
			string key = b.name.StartsWith("Button (") ? b.name.Substring(8, b.name.Length - 9) : b.name;
			text.AppendLine("button " + key + ": " + label.Text + " at " + Point(b.transform));
		}
		foreach (Blob b in Object.FindObjectsOfType(typeof(Blob))) {
			text.AppendLine("blob at " + Point(b.transform));
		}
		System.Console.Write(text.ToString());
	}
}
