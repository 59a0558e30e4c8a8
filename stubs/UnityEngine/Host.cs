// Stand-in for the Unity player loop: the scene registry, frames, message order, coroutines and
// deferred destruction. The console player (player/) registers scene builders and drives the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Host
	{
		// Unity's runtime decodes Shift_JIS and the other code pages.
		static Host() { System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance); }

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<Object> toDestroy = new List<Object>();
		static string pendingScene;
		static bool building;
		static readonly List<MonoBehaviour> awaitingAwake = new List<MonoBehaviour>();

		public static string dataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "bubble-data");
		public static string loadedScene = string.Empty;
		public static bool quitRequested;
		public static int frameCount;
		/// <summary>What the host looks at when a frame has ended.</summary>
		public static Action frameEnded;

		/// <summary>Clears every object, scene and static time; the data folder is kept.</summary>
		public static void Reset(string dataFolder)
		{
			objects.Clear(); scenes.Clear(); toDestroy.Clear(); awaitingAwake.Clear();
			pendingScene = null; building = false; quitRequested = false; frameCount = 0;
			loadedScene = string.Empty;
			dataPath = dataFolder;
			System.IO.Directory.CreateDirectory(dataFolder);
			Time.Reset();
			Random.InitState(0);
			PlayerPrefs.Reload();
			Input.Reset();
			iTween.Reset();
			Device.ResetPermissions();
		}

		public static void RegisterScene(string name, Action builder) { scenes[name] = builder; }

		internal static void Register(GameObject go) { objects.Add(go); }
		public static IEnumerable<GameObject> AllObjects() { return objects.Where(o => !o.destroyed).ToList(); }

		/// <summary>Builds a scene at once: the builder runs with Awake held back, as a scene file's values are set before Awake.</summary>
		public static void LoadSceneNow(string name)
		{
			if (!scenes.ContainsKey(name)) throw new ArgumentException("No scene named " + name);
			foreach (GameObject go in AllObjects())
				if (go.transform.parent == null && !go.keep) DestroyNow(go);
			loadedScene = name;
			building = true;
			try { scenes[name](); }
			finally { building = false; }
			List<MonoBehaviour> held = new List<MonoBehaviour>(awaitingAwake);
			awaitingAwake.Clear();
			foreach (MonoBehaviour mb in held) Wake(mb);
			// What removed itself in Awake (a second copy of a kept object) is gone before any Start.
			FlushDestroy();
			foreach (GameObject go in AllObjects()) Messages.SendToAll(go, "OnLevelWasLoaded", 0);
		}

		internal static void RequestScene(string name)
		{
			if (!scenes.ContainsKey(name)) { Debug.LogError("Level '" + name + "' couldn't be loaded"); return; }
			pendingScene = name;
		}

		internal static void ComponentAdded(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null) return;
			if (building) awaitingAwake.Add(mb);
			else if (c.gameObject.activeInHierarchy) Wake(mb);
		}

		static void Wake(MonoBehaviour mb)
		{
			if (mb.destroyed || mb.awoken || !mb.gameObject.activeInHierarchy) return;
			mb.awoken = true;
			Messages.Invoke(mb, "Awake", null);
			if (!mb.destroyed && mb.gameObject.activeInHierarchy) SetEnabledState(mb, mb.enabled);
		}

		/// <summary>Sends OnEnable or OnDisable when the behaviour's enabled state, as last told, changes.</summary>
		static void SetEnabledState(MonoBehaviour mb, bool on)
		{
			if (mb.enabledCalled == on) return;
			mb.enabledCalled = on;
			Messages.Invoke(mb, on ? "OnEnable" : "OnDisable", null);
		}

		internal static void ActiveChanged(GameObject go, bool was)
		{
			bool now = go.activeInHierarchy;
			if (was == now) return;
			foreach (MonoBehaviour mb in Behaviours(go))
			{
				if (building && !mb.awoken) continue;
				if (now)
				{
					if (!mb.awoken) Wake(mb);
					else SetEnabledState(mb, mb.enabled);
				}
				else
				{
					SetEnabledState(mb, false);
					foreach (Coroutine co in mb.coroutines) co.done = true;
				}
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || !mb.awoken || !mb.gameObject.activeInHierarchy) return;
			SetEnabledState(mb, mb.enabled);
		}

		static IEnumerable<MonoBehaviour> Behaviours(GameObject go)
		{
			var list = new List<MonoBehaviour>();
			Gather(go, list);
			return list;
		}
		static void Gather(GameObject go, List<MonoBehaviour> list)
		{
			list.AddRange(go.components.OfType<MonoBehaviour>().Where(m => !m.destroyed));
			foreach (Transform c in go.transform) Gather(c.gameObject, list);
		}

		internal static void Destroy(Object obj, bool now)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			if (now) DestroyNow(obj);
			else if (!toDestroy.Contains(obj)) toDestroy.Add(obj);
		}

		static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				foreach (Transform c in go.transform) DestroyNow(c.gameObject);
				foreach (Component comp in go.components.ToList()) DestroyNow(comp);
				go.destroyed = true;
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				objects.Remove(go);
				return;
			}
			MonoBehaviour mb = obj as MonoBehaviour;
			if (mb != null)
			{
				SetEnabledState(mb, false);
				if (mb.awoken) Messages.Invoke(mb, "OnDestroy", null);
				foreach (Coroutine co in mb.coroutines) co.done = true;
			}
			obj.destroyed = true;
		}

		public static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine(owner, routine);
			if (!owner.gameObject.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!"); co.done = true; return co; }
			owner.coroutines.Add(co);
			co.Step();
			return co;
		}

		/// <summary>One frame: Start, Update, coroutines, LateUpdate, destruction, then a pending scene load.</summary>
		public static void Frame()
		{
			Time.Advance();
			frameCount++;
			List<MonoBehaviour> live = AllObjects().Where(o => o.activeInHierarchy)
				.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
			foreach (MonoBehaviour mb in live)
				if (Runs(mb) && !mb.started) { mb.started = true; Messages.Invoke(mb, "Start", null); }
			foreach (MonoBehaviour mb in live) if (Runs(mb) && mb.started) Messages.Invoke(mb, "Update", null);
			foreach (MonoBehaviour mb in live)
			{
				foreach (Coroutine co in mb.coroutines.ToList()) if (!mb.destroyed && co.startFrame != frameCount) co.Step();
				mb.coroutines.RemoveAll(c => c.done);
			}
			iTween.Tick();
			foreach (MonoBehaviour mb in live) if (Runs(mb) && mb.started) Messages.Invoke(mb, "LateUpdate", null);
			FlushDestroy();
			Input.EndFrame();
			if (frameEnded != null) frameEnded();
			if (pendingScene != null)
			{
				string next = pendingScene;
				pendingScene = null;
				LoadSceneNow(next);
			}
		}

		static bool Runs(MonoBehaviour mb) { return !mb.destroyed && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy; }

		public static void FlushDestroy()
		{
			while (toDestroy.Count > 0)
			{
				List<Object> batch = new List<Object>(toDestroy);
				toDestroy.Clear();
				foreach (Object o in batch) DestroyNow(o);
			}
		}

		public static void Run(float seconds)
		{
			int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / Time.frameStep));
			for (int i = 0; i < frames && !quitRequested; i++) Frame();
		}

		internal static void Quit()
		{
			if (quitRequested) return;
			foreach (GameObject go in AllObjects())
				foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
					if (mb.awoken && !mb.destroyed) Messages.Invoke(mb, "OnApplicationQuit", null);
			PlayerPrefs.Save();
			quitRequested = true;
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		readonly MonoBehaviour owner;
		internal bool done;
		internal readonly int startFrame = Host.frameCount;
		object waiting;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; if (routine != null) stack.Push(routine); else done = true; }

		internal void Step()
		{
			while (!done)
			{
				if (!Ready()) return;
				waiting = null;
				if (stack.Count == 0) { done = true; return; }
				IEnumerator top = stack.Peek();
				if (!top.MoveNext()) { stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator) { stack.Push((IEnumerator)y); continue; }
				waiting = y is WaitForSeconds ? (object)(Time.time + ((WaitForSeconds)y).seconds) : y;
				// A yield that is neither a WWW nor a Coroutine ends the step, so a
				// WaitForEndOfFrame resumes only in the next frame's coroutine pass, the same as
				// null, whereas Unity resumes it at the end of the current frame.
				if (!(y is WWW || y is Coroutine)) return;
				if (!Ready()) return;
			}
		}

		bool Ready()
		{
			if (waiting == null) return true;
			if (waiting is float) return Time.time >= (float)waiting - 1e-6f;
			if (waiting is WWW) return ((WWW)waiting).isDone;
			if (waiting is Coroutine) return ((Coroutine)waiting).done;
			return true;
		}
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
}
