// Stand-in for UnityEngine.Input: keys and touches that the host injects (EngineLoop.PressKey/Touch) for the next
// frame. Mouse button 0 follows finger 0, as Unity's mouse emulation on a phone.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly List<KeyCode> queuedKeys = new List<KeyCode>();
		static readonly List<Touch> queuedTouches = new List<Touch>();
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
		static readonly Dictionary<int, Vector2> lastPositions = new Dictionary<int, Vector2>();
		static Touch[] currentTouches = new Touch[0];
		static bool mouseHeld;
		static bool mouseDown;
		static bool mouseUp;
		static Vector3 mousePos;

		public static bool multiTouchEnabled = true;

		internal static void QueueKey(KeyCode key)
		{
			queuedKeys.Add(key);
		}

		internal static void QueueTouch(Vector2 position, TouchPhase phase, int fingerId)
		{
			Vector2 last;
			Vector2 delta = new Vector2(0f, 0f);
			if (phase != TouchPhase.Began && lastPositions.TryGetValue(fingerId, out last))
			{
				delta = new Vector2(position.x - last.x, position.y - last.y);
			}
			lastPositions[fingerId] = position;
			queuedTouches.Add(new Touch(fingerId, position, delta, phase));
		}

		internal static void BeginFrame()
		{
			keysUp.Clear();
			keysUp.UnionWith(keysDown);
			keysDown.Clear();
			keysDown.UnionWith(queuedKeys);
			keysUp.ExceptWith(keysDown);
			queuedKeys.Clear();

			currentTouches = queuedTouches.ToArray();
			queuedTouches.Clear();
			mouseDown = false;
			mouseUp = false;
			foreach (Touch t in currentTouches)
			{
				if (t.fingerId != 0)
				{
					continue;
				}
				mousePos = new Vector3(t.position.x, t.position.y, 0f);
				if (t.phase == TouchPhase.Began)
				{
					mouseDown = true;
					mouseHeld = true;
				}
				else if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
				{
					mouseUp = true;
					mouseHeld = false;
				}
			}
		}

		internal static void Clear()
		{
			queuedKeys.Clear();
			queuedTouches.Clear();
			keysDown.Clear();
			keysUp.Clear();
			lastPositions.Clear();
			currentTouches = new Touch[0];
			mouseHeld = false;
			mouseDown = false;
			mouseUp = false;
			mousePos = Vector3.zero;
		}

		/// <summary>
		/// A key counts as held only in the frame it was queued for, so this answers the same as
		/// GetKeyDown; in Unity GetKey stays true for every frame the key is held down.
		/// </summary>
		public static bool GetKey(KeyCode key)
		{
			return keysDown.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return keysDown.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return keysUp.Contains(key);
		}

		public static bool GetMouseButton(int button)
		{
			return button == 0 && (mouseHeld || mouseDown || mouseUp);
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && mouseDown;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && mouseUp;
		}

		public static Vector3 mousePosition
		{
			get { return mousePos; }
		}

		public static int touchCount
		{
			get { return currentTouches.Length; }
		}

		public static Touch[] touches
		{
			get { return (Touch[])currentTouches.Clone(); }
		}

		public static Touch GetTouch(int index)
		{
			return currentTouches[index];
		}
	}
}
