// Stand-in for the game engine's input and immediate-mode GUI. Input comes from the host's pointer;
// GUI calls add to the frame's list of what was drawn (Host.Drawn), and GUI.Button reports a click.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		internal static Vector2 HostPosition;
		internal static bool HostDown;
		private static bool _down;
		private static bool _wasDown;
		private static Vector2 _position;
		private static Vector2 _lastPosition;

		internal static void Reset() { _down = _wasDown = false; }

		internal static void BeginFrame()
		{
			_wasDown = _down;
			_down = HostDown;
			_lastPosition = _position;
			_position = HostPosition;
		}

		internal static bool WentUp { get { return _wasDown && !_down; } }
		private static bool TouchPlatform { get { return Host.Platform == RuntimePlatform.Android || Host.Platform == RuntimePlatform.IPhonePlayer; } }

		public static Vector3 mousePosition { get { return new Vector3(_position.x, _position.y, 0); } }
		public static bool GetMouseButton(int button) { return button == 0 && _down; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && _down && !_wasDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && WentUp; }

		/// <summary>
		/// Reports at most one touch, and only on the Android and iPhone platforms, while Unity
		/// reports every finger.
		/// </summary>
		public static int touchCount { get { return TouchPlatform && (_down || _wasDown) ? 1 : 0; } }

		public static Touch GetTouch(int index)
		{
			TouchPhase phase = !_down ? TouchPhase.Ended : !_wasDown ? TouchPhase.Began : _position == _lastPosition ? TouchPhase.Stationary : TouchPhase.Moved;
			return new Touch { position = _position, phase = phase };
		}
	}

	public enum TextAnchor
	{
		UpperLeft,
		UpperCenter,
		MiddleCenter
	}

	public class GUIStyle
	{
		public TextAnchor alignment;
		public int fontSize;

		public static GUIStyle none { get { return new GUIStyle(); } }
	}

	public class GUISkin : Object
	{
		public GUIStyle label = new GUIStyle();
	}

	public static class GUIUtility
	{
		/// <summary>
		/// Rotates nothing in this stub, so later GUI calls are recorded unrotated, while Unity
		/// rotates the GUI matrix.
		/// </summary>
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint) { }
	}

	public static class GUI
	{
		private static GUISkin _skin;
		private static readonly GUISkin _defaultSkin = new GUISkin { name = "default" };

		public static bool enabled = true;
		public static Color contentColor = Color.white;

		public static GUISkin skin { get { return _skin ?? _defaultSkin; } set { _skin = value; } }

		internal static void BeginCall()
		{
			enabled = true;
			_skin = null;
			contentColor = Color.white;
		}

		private static void Draw(string kind, Rect rect, string what)
		{
			Host.Drawn.Add(new Drawn { Kind = kind, Rect = rect, What = what });
		}

		private static string Name(Texture texture) { return texture == null ? "(none)" : texture.name; }

		public static void DrawTexture(Rect position, Texture image) { Draw("texture", position, Name(image)); }
		public static void Label(Rect position, string text) { Draw("label", position, text); }
		public static void Label(Rect position, Texture image) { Draw("texture", position, Name(image)); }
		public static void Box(Rect position, string text) { Draw("box", position, text); }

		// True when, this frame, button 0 went up inside the rect (GUI coordinates, origin top-left).
		public static bool Button(Rect position, string text, GUIStyle style)
		{
			Draw("button", position, text);
			// Counts any release inside the rect, even of a press that began elsewhere, and
			// ignores the style. Unity also requires the press to start on the button.
			return Clicked(position);
		}

		public static bool Button(Rect position, string text) { return Button(position, text, null); }

		private static bool Clicked(Rect position)
		{
			Vector3 mouse = Input.mousePosition;
			return enabled && Input.WentUp && position.Contains(new Vector2(mouse.x, Screen.height - mouse.y));
		}
	}
}
