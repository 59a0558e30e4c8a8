using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The host's part of a run: registers the scenes, starts at the title, takes the player's
/// commands and tells what changed on screen. Program and the tests both drive it.
/// </summary>
public class Session
{
	public const float TapSettleSeconds = 1f;
	/// <summary>The title's fade and the login bonus window have opened by then.</summary>
	public const float StartSeconds = 1.5f;
	public readonly List<string> log = new List<string>();

	public Session(string dataFolder)
	{
		Debug.sink = line => { log.Add(line); if (Echo) Console.WriteLine(line); };
		Host.Reset(dataFolder);
		covering.Clear();
		Host.frameEnded = TrackWindows;
		Scenes.Register();
		Host.LoadSceneNow("Title");
		Host.Run(StartSeconds);
	}

	/// <summary>Whether log lines are printed as they come (the player) or only kept (the tests).</summary>
	public static bool Echo;

	public bool Ended { get { return Host.quitRequested; } }

	/// <summary>Runs one command line and returns what changed on screen, or what show prints.</summary>
	public List<string> Do(string line)
	{
		string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return new List<string>();
		string arg = words.Length > 1 ? words[1].Trim() : string.Empty;
		List<string> before = Screen(null);
		switch (words[0])
		{
			case "tap":
				GameObject target = Find(arg);
				if (target == null) return new List<string> { "no button named " + arg + " on screen" };
				target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
				Host.Run(TapSettleSeconds);
				break;
			case "type":
				string[] input = arg.Split(new[] { ' ' }, 2);
				GameObject field = Find(input[0]);
				if (field == null || field.GetComponent<UIInput>() == null) return new List<string> { "no input named " + input[0] + " on screen" };
				field.GetComponent<UIInput>().text = input.Length > 1 ? input[1] : string.Empty;
				Host.Frame();
				break;
			case "touch": Touch(TouchPhase.Began, arg); break;
			case "move": Touch(TouchPhase.Moved, arg); break;
			case "release": Touch(TouchPhase.Ended, arg); break;
			case "wait":
				Host.Run(float.Parse(arg, CultureInfo.InvariantCulture));
				break;
			case "show":
				return Screen(arg.Length > 0 ? arg : null);
			case "quit":
				Application.Quit();
				break;
			default:
				return new List<string> { "commands: tap NAME, type NAME TEXT, touch X Y, move X Y, release X Y, wait SECONDS, show [NAME], quit" };
		}
		List<string> after = Screen(null);
		return Minus(before, after).Select(s => "- " + s).Concat(Minus(after, before).Select(s => "+ " + s)).ToList();
	}

	/// <summary>The lines of a less those of b, each line of b taking away one occurrence.</summary>
	static List<string> Minus(List<string> a, List<string> b)
	{
		List<string> rest = new List<string>(a);
		foreach (string line in b) rest.Remove(line);
		return rest;
	}

	static void Touch(TouchPhase phase, string arg)
	{
		string[] xy = arg.Split(' ');
		Input.Feed(phase, float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
		Host.Frame();
	}

	/// <summary>The windows that cover the screen, in the order they opened: the last is on top.</summary>
	static readonly List<Window> covering = new List<Window>();

	/// <summary>Whether a window covers the screen now: open, with the full-screen collider that catches touches behind it.</summary>
	static bool Covers(Window window)
	{
		Collider filter = window.GetComponent<Collider>();
		return filter != null && filter.enabled && Visible(window.transform);
	}

	/// <summary>Keeps the covering windows in their order of opening, after every frame.</summary>
	static void TrackWindows()
	{
		covering.RemoveAll(w => w == null || !Covers(w));
		foreach (GameObject go in Host.AllObjects())
		{
			Window window = go.GetComponent<Window>();
			if (window != null && !covering.Contains(window) && Covers(window)) covering.Add(window);
		}
	}

	/// <summary>The visible object named so (or whose path ends so) that a touch reaches: active, outside closed windows,
	/// with an enabled collider, and inside the covering window on top while one is open.</summary>
	public static GameObject Find(string name)
	{
		Transform top = covering.Count > 0 ? covering[covering.Count - 1].transform : null;
		foreach (GameObject go in Host.AllObjects())
		{
			string path = Path(go.transform);
			if (go.name != name && !path.EndsWith("/" + name)) continue;
			if (!Visible(go.transform)) continue;
			Collider collider = go.GetComponent<Collider>();
			if (collider == null || !collider.enabled) continue;
			if (top != null && !Inside(go.transform, top)) continue;
			return go;
		}
		return null;
	}

	static bool Inside(Transform t, Transform window)
	{
		for (; t != null; t = t.parent) if (t == window) return true;
		return false;
	}

	public static string Path(Transform t)
	{
		return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
	}

	/// <summary>Active, and not inside a window that is closed (scaled flat).</summary>
	public static bool Visible(Transform t)
	{
		if (!t.gameObject.activeInHierarchy) return false;
		for (Transform p = t; p != null; p = p.parent)
			if (p.GetComponent<Window>() != null && p.localScale.y < 0.01f) return false;
		return true;
	}

	/// <summary>The grid a row a line: 1-5 colours, a-e colours with a diamond, # other blocks, . empty; then the guide and the next bubbles.</summary>
	static List<string> Board(BubbleManager m)
	{
		List<string> lines = new List<string>();
		for (int y = 0; y < m.bubbleTotalY; y++)
		{
			char[] row = new char[m.bubbleTotalX];
			for (int x = 0; x < m.bubbleTotalX; x++)
			{
				Bubble b = m.bubbles[y, x];
				row[x] = !b.gameObject.activeSelf ? '.' : b.bubbleColor >= 5 ? '#' : b.diamondFlag ? (char)('a' + b.bubbleColor) : (char)('1' + b.bubbleColor);
			}
			lines.Add("row " + y.ToString("00") + (y % 2 == 1 ? "  " : " ") + string.Join(" ", row));
		}
		int guide = 0;
		Bubble last = null;
		foreach (Bubble r in m.rayBubbles) if (r.gameObject.activeSelf) { guide++; last = r; }
		if (guide > 0) lines.Add("guide " + guide + " bubbles, last at " + Round(last.transform.localPosition));
		lines.Add("next " + (m.nextBubble.bubbleColor + 1) + ", next-next " + (m.nextNextBubble.bubbleColor + 1) + (m.starBubbleFlag ? ", star bubble" : ""));
		if (m.nextBubble.status == Bubble.Status.Shot) lines.Add("shot flying at " + Round(m.nextBubble.transform.localPosition));
		lines.Add("bow angle " + Mathf.RoundToInt(m.angleArchery * Mathf.Rad2Deg));
		return lines;
	}

	/// <summary>The widget's alpha when it is partly see-through.</summary>
	static string Alpha(UIWidget widget)
	{
		return widget.alpha < 1f ? " alpha " + Math.Round(widget.alpha, 2).ToString(CultureInfo.InvariantCulture) : string.Empty;
	}

	static string Round(Vector3 v) { return "(" + Mathf.RoundToInt(v.x) + ", " + Mathf.RoundToInt(v.y) + ")"; }

	/// <summary>The scene, the bgm, the open windows and the visible sprites and labels (under the object named so).</summary>
	public static List<string> Screen(string under)
	{
		List<string> lines = new List<string> { "scene " + Application.loadedLevelName };
		if (MainManager.bgm != null) lines.Add("bgm " + (MainManager.bgm.isPlaying ? "playing" : "stopped"));
		BubbleManager board = UnityEngine.Object.FindObjectOfType<BubbleManager>();
		if (board != null && board.bubbles != null && under == null) lines.AddRange(Board(board));
		foreach (GameObject go in Host.AllObjects())
		{
			if (board != null && go.GetComponent<Bubble>() != null) continue;
			if (go.transform.parent != null && go.transform.parent.GetComponent<StageIcon>() != null) continue;
			if (go.transform.parent != null && go.transform.parent.GetComponent<Bubble>() != null) continue;
			string path = Path(go.transform);
			if (under != null && go.name != under && !path.Contains("/" + under + "/") && !path.StartsWith(under + "/") && !path.EndsWith("/" + under)) continue;
			if (!Visible(go.transform)) continue;
			if (go.GetComponent<Window>() != null) lines.Add("window " + path + " open");
			StageIcon icon = go.GetComponent<StageIcon>();
			if (icon != null) lines.Add(path + " stage " + (icon.lockIcon.activeSelf && icon.lockIcon.transform.localScale.x > 0.01f ? "locked" : icon.starTotal > 0 ? "cleared, " + icon.starTotal + " stars" : "open"));
			UISprite sprite = go.GetComponent<UISprite>();
			if (sprite != null && sprite.enabled && sprite.alpha > 0f) lines.Add(path + " [" + sprite.spriteName + "]" + Alpha(sprite));
			TextMesh mesh = go.GetComponent<TextMesh>();
			if (mesh != null && mesh.text.Length > 0) lines.Add(path + " text \"" + mesh.text + "\"");
			UILabel label = go.GetComponent<UILabel>();
			if (label != null && label.enabled && label.alpha > 0f && label.text.Length > 0) lines.Add(path + " \"" + label.text + "\"" + Alpha(label));
		}
		return lines;
	}
}
