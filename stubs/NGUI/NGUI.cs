// Stand-in for the NGUI plug-in: widgets keep their sprite name, text, colour and pivot; panels their
// clip range. Nothing is drawn. Clicks reach the game as NGUI sends them: OnClick by SendMessage.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }
	public Color color = Color.white;
	public Pivot pivot = Pivot.Center;
	public int depth;
	public int width = 100;
	public int height = 100;
	public float alpha { get { return color.a; } set { color.a = value; } }
}


public class UISprite : UIWidget
{
	public string spriteName = string.Empty;
	public float fillAmount = 1f;
}

public class UILabel : UIWidget
{
	public string text = string.Empty;

	/// <summary>The printed size in units of the font size: about half a unit a character, one unit a line.</summary>
	public Vector2 relativeSize
	{
		get
		{
			string[] lines = text.Split('\n');
			int longest = 0;
			foreach (string line in lines) longest = Mathf.Max(longest, line.Length);
			return new Vector2(longest * 0.5f, lines.Length);
		}
	}
}

public class UIPanel : MonoBehaviour
{
	public Vector4 clipRange;
	public float alpha = 1f;
	public int depth;
	public void Refresh() { }
}

public class UIInput : MonoBehaviour
{
	public UILabel label;
	public string text { get { return label != null ? label.text : value; } set { if (label != null) label.text = value; this.value = value; } }
	public string value = string.Empty;
}

public static class NGUITools
{
	public static void Broadcast(string funcName) { foreach (GameObject go in Host.AllObjects()) if (go.transform.parent == null) go.BroadcastMessage(funcName, SendMessageOptions.DontRequireReceiver); }
	public static void Broadcast(string funcName, object param) { foreach (GameObject go in Host.AllObjects()) if (go.transform.parent == null) go.BroadcastMessage(funcName, param, SendMessageOptions.DontRequireReceiver); }
}

public class SpringPanel : MonoBehaviour
{
	public Vector3 target;
}

/// <summary>NGUI's tweens: run from "from" to "to" over duration once played, then call callWhenFinished on eventReceiver.</summary>
public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public GameObject eventReceiver;
	public string callWhenFinished;
	float factor;
	bool forward = true;

	public void ResetToBeginning() { factor = forward ? 0f : 1f; Apply(factor); }
	public void Play(bool forward) { this.forward = forward; enabled = true; }

	void Update()
	{
		factor = Mathf.Clamp01(factor + (forward ? 1 : -1) * Time.deltaTime / Mathf.Max(duration, 1e-4f));
		Apply(factor);
		if (factor > 0f && factor < 1f) return;
		enabled = false;
		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			eventReceiver.SendMessage(callWhenFinished, SendMessageOptions.DontRequireReceiver);
	}

	protected abstract void Apply(float f);
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one, to = Vector3.one;
	protected override void Apply(float f) { transform.localScale = Vector3.Lerp(from, to, f); }
}

public class TweenAlpha : UITweener
{
	public float from = 1f, to = 1f;
	protected override void Apply(float f)
	{
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.alpha = Mathf.Lerp(from, to, f);
	}
}

public class UIDraggableCamera : MonoBehaviour { }

public class UIDragCamera : MonoBehaviour
{
	public UIDraggableCamera draggableCamera;
}
