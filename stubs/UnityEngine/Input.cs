// Stand-in for UnityEngine's Input, written from the game's calls: the keyboard and a mouse or
// touch, whose state the host sets (host hooks SetKey and SetMouse).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { None, A, D, G, H, S, W, X, Z, UpArrow, DownArrow, RightArrow, LeftArrow }

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), before = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		static bool mouse, mouseBefore, mouseUp;

		public static Vector3 mousePosition { get; private set; }
		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetMouseButton(int button) { return button == 0 && mouse; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }

		/// <summary>Host hook: a key is pressed or let go; it counts from the next frame.</summary>
		public static void SetKey(KeyCode key, bool pressed) { if (pressed) held.Add(key); else held.Remove(key); }

		/// <summary>Host hook: the mouse (or a touch) at a screen position, pressed or not.</summary>
		public static void SetMouse(Vector3 screenPosition, bool pressed) { mousePosition = screenPosition; mouse = pressed; }

		internal static void NextFrame()
		{
			down.Clear();
			foreach (var k in held) if (!before.Contains(k)) down.Add(k);
			before.Clear(); before.UnionWith(held);
			mouseUp = !mouse && mouseBefore;
			mouseBefore = mouse;
		}

		internal static void Clear() { held.Clear(); NextFrame(); mouse = false; NextFrame(); }
	}
}
