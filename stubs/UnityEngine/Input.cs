// Stand-in for Unity's input, camera and audio: one touch (and the mouse that mirrors it) fed by
// the player, an orthographic camera for screen-to-world mapping, and audio sources that only keep state.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
	}

	public static class Input
	{
		static Touch? touch;
		static bool down, up, held;
		public static Vector3 mousePosition;

		/// <summary>Feeds a touch for the coming frame: Began, Moved or Ended at screen point (x, y).</summary>
		public static void Feed(TouchPhase phase, float x, float y)
		{
			Vector2 p = new Vector2(x, y);
			Vector2 delta = touch.HasValue ? p - touch.Value.position : Vector2.zero;
			touch = new Touch { position = p, deltaPosition = delta, phase = phase };
			mousePosition = new Vector3(x, y, 0);
			if (phase == TouchPhase.Began) { down = true; held = true; }
			if (phase == TouchPhase.Ended) { up = true; held = false; }
		}

		internal static void EndFrame()
		{
			down = false;
			if (up) { up = false; touch = null; return; }
			if (touch.HasValue && touch.Value.phase != TouchPhase.Stationary)
			{
				Touch t = touch.Value;
				t.phase = TouchPhase.Stationary;
				t.deltaPosition = Vector2.zero;
				touch = t;
			}
		}

		internal static void Reset() { touch = null; down = up = held = false; }

		public static int touchCount { get { return touch.HasValue ? 1 : 0; } }
		public static Touch GetTouch(int index) { return touch.Value; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
		public static bool GetMouseButton(int button) { return button == 0 && (held || up); }
	}

	public class Camera : Behaviour
	{
		static readonly List<Camera> all = new List<Camera>();
		public float orthographicSize = 5f;

		public Camera() { all.Add(this); }
		public static Camera main
		{
			get
			{
				all.RemoveAll(c => c.destroyed);
				return all.Find(c => c.gameObject.tag == "MainCamera" && c.gameObject.activeInHierarchy) ?? all.Find(c => c.gameObject.activeInHierarchy);
			}
		}

		/// <summary>Screen pixels to world units: the screen's height spans twice orthographicSize around the camera.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float unit = orthographicSize * 2f / Screen.height;
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * unit, c.y + (p.y - Screen.height / 2f) * unit, c.z + p.z);
		}
	}


	public class AudioSource : Behaviour
	{
		public bool loop;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}
}
