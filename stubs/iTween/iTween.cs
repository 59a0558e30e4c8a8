// Stand-in for the iTween plug-in: MoveTo, ScaleTo, ScaleFrom and RotateTo tweens that run over the
// simulated frames (linearly, whatever the ease) and send "oncomplete" to "oncompletetarget" at the end.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween
{
	public enum EaseType { linear, easeInOutCubic, easeInBack, easeOutBounce, easeInQuad, easeOutQuad, easeInOutQuad, spring, punch }

	enum Kind { Move, Scale, Rotate }

	static readonly List<iTween> running = new List<iTween>();
	GameObject target;
	Kind kind;
	bool local;
	Vector3 from, to;
	float start, duration;
	string oncomplete;
	GameObject completeTarget;
	object completeParams;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Begin(target, Kind.Move, args, false); }
	public static void ScaleTo(GameObject target, Hashtable args) { Begin(target, Kind.Scale, args, false); }
	public static void ScaleFrom(GameObject target, Hashtable args) { Begin(target, Kind.Scale, args, true); }
	public static void RotateTo(GameObject target, Hashtable args) { Begin(target, Kind.Rotate, args, false); }

	public static void Stop(GameObject target) { running.RemoveAll(t => t.target == target); }

	static float Number(object v) { return Convert.ToSingle(v); }

	static void Begin(GameObject target, Kind kind, Hashtable args, bool reverse)
	{
		iTween tw = new iTween { target = target, kind = kind };
		tw.local = kind == Kind.Scale || (args.ContainsKey("islocal") && (bool)args["islocal"]);
		Vector3 current = tw.Read();
		Vector3 goal = current;
		// A Transform given as "position" is ignored here, unlike iTween, which moves toward it.
		object p = args[kind == Kind.Move ? "position" : kind == Kind.Scale ? "scale" : "rotation"];
		if (p is Vector3) goal = (Vector3)p;
		if (args.ContainsKey("x")) goal.x = Number(args["x"]);
		if (args.ContainsKey("y")) goal.y = Number(args["y"]);
		if (args.ContainsKey("z")) goal.z = Number(args["z"]);
		tw.from = reverse ? goal : current;
		tw.to = reverse ? current : goal;
		tw.start = Time.time + (args.ContainsKey("delay") ? Number(args["delay"]) : 0f);
		// A "speed" argument is not read, unlike iTween, which derives the time from it.
		tw.duration = args.ContainsKey("time") ? Number(args["time"]) : 1f;
		tw.oncomplete = args["oncomplete"] as string;
		tw.completeTarget = (args["oncompletetarget"] as GameObject) ?? target;
		tw.completeParams = args["oncompleteparams"];
		// A new tween of the same kind replaces the running one, as iTween does.
		running.RemoveAll(t => t.target == target && t.kind == kind);
		if (reverse) tw.Write(tw.from);
		running.Add(tw);
	}

	Vector3 Read()
	{
		Transform t = target.transform;
		if (kind == Kind.Scale) return t.localScale;
		if (kind == Kind.Move) return local ? t.localPosition : t.position;
		return local ? t.localEulerAngles : t.eulerAngles;
	}

	void Write(Vector3 v)
	{
		Transform t = target.transform;
		if (kind == Kind.Scale) t.localScale = v;
		else if (kind == Kind.Move) { if (local) t.localPosition = v; else t.position = v; }
		else { if (local) t.localEulerAngles = v; else t.eulerAngles = v; }
	}

	/// <summary>Advances every tween one frame; the engine calls it after the coroutines.</summary>
	public static void Tick()
	{
		foreach (iTween tw in new List<iTween>(running))
		{
			if (tw.target == null) { running.Remove(tw); continue; }
			if (Time.time < tw.start) continue;
			float k = tw.duration <= 0 ? 1f : Mathf.Clamp01((Time.time - tw.start) / tw.duration);
			tw.Write(Vector3.Lerp(tw.from, tw.to, k));
			if (k < 1f) continue;
			running.Remove(tw);
			if (!string.IsNullOrEmpty(tw.oncomplete) && tw.completeTarget != null)
				tw.completeTarget.SendMessage(tw.oncomplete, tw.completeParams, SendMessageOptions.DontRequireReceiver);
		}
	}

	public static void Reset() { running.Clear(); }
}
