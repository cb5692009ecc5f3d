// Stand-in for the Unity engine: input from what the host holds, time and screen.
namespace UnityEngine
{
	public enum KeyCode { None, Escape, Home, Menu }

	public static class Input
	{
		static bool held, wasHeld;
		public static Vector3 mousePosition { get; private set; }

		internal static void NextFrame()
		{
			wasHeld = held;
			held = Engine.mouseHeld;
			mousePosition = Engine.mousePosition;
		}

		/// <summary>
		/// Only button 0 is tracked, so buttons 1 and 2 always read false here and in the Down and
		/// Up checks, unlike Unity.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && held && !wasHeld; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !held && wasHeld; }
		public static bool GetKey(KeyCode key) { return Engine.keysHeld.Contains(key); }
		public static bool GetButton(string buttonName) { return Engine.buttonsHeld.Contains(buttonName); }
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float timeScale = 1f;
	}

	public static class Screen
	{
		public static int width = 1024;
		public static int height = 768;
	}
}
