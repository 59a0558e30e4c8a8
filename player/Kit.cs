using System.Reflection;
using UnityEngine;

/// <summary>
/// What a scene file would hold, made in code: objects, their components and inspector values.
/// </summary>
public static class Kit
{
	public static GameObject Obj(string name, GameObject parent = null)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.SetParent(parent.transform, false);
			go.layer = parent.layer;
		}
		return go;
	}

	public static T Obj<T>(string name, GameObject parent = null) where T : Component
	{
		return Obj(name, parent).AddComponent<T>();
	}

	public static UISprite Sprite(string name, GameObject parent, string spriteName)
	{
		UISprite sprite = Obj<UISprite>(name, parent);
		sprite.spriteName = spriteName;
		return sprite;
	}

	public static UILabel Label(string name, GameObject parent, string text = "")
	{
		UILabel label = Obj<UILabel>(name, parent);
		label.text = text;
		return label;
	}

	/// <summary>A button as NGUI has it: a sprite with a collider, and a TouchMessage sending to each (target, method) pair.</summary>
	public static TouchMessage Button(string name, GameObject parent, string spriteName, params object[] targetsAndMethods)
	{
		GameObject go = Sprite(name, parent, spriteName).gameObject;
		go.AddComponent<BoxCollider>();
		TouchMessage touch = go.AddComponent<TouchMessage>();
		for (int i = 0; i + 1 < targetsAndMethods.Length; i += 2)
		{
			Send(touch, targetsAndMethods[i] as GameObject ?? ((Component)targetsAndMethods[i]).gameObject, (string)targetsAndMethods[i + 1]);
		}
		return touch;
	}

	public static void Send(TouchMessage touch, GameObject target, string method, string param = "")
	{
		touch.sendObjects.Add(new TouchMessage.SendObject { sendObject = target, methodName = method, stringParam = param });
	}

	/// <summary>A window: Window scales it open and shows its contents; MessageWindow drives it. One that covers
	/// the screen has a full-screen collider behind its contents, which catches the touches that miss them.</summary>
	public static MessageWindow Window(string name, GameObject parent, out GameObject contents, string contentsName = "Contents", bool covers = true)
	{
		GameObject go = Obj(name, parent);
		if (covers) Cover(go);
		Window window = go.AddComponent<Window>();
		window.openCloseTime = 0.2f;
		contents = Obj(contentsName, go);
		window.tweenInvisibleObjects.Add(contents);
		MessageWindow message = go.AddComponent<MessageWindow>();
		message.window = window;
		message.label = Label("Message", contents);
		return message;
	}

	/// <summary>The full-screen collider of a window that covers the screen.</summary>
	public static void Cover(GameObject window)
	{
		window.AddComponent<BoxCollider>().size = new Vector3(UnityEngine.Screen.width, UnityEngine.Screen.height, 1f);
	}

	/// <summary>NGUI's root: one local unit is one pixel of the 1136-pixel-high screen, as the camera maps touches.</summary>
	public static GameObject UIRoot()
	{
		GameObject root = Obj("UI Root");
		root.transform.localScale = Vector3.one * (2f / UnityEngine.Screen.height);
		return root;
	}

	/// <summary>Sets a field by name, for the private fields that the inspector shows.</summary>
	public static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
	}

	/// <summary>The objects every scene has: camera, the fade and the scene loader, and the kept managers' prefab.</summary>
	public static void Common()
	{
		Camera camera = Obj<Camera>("Main Camera");
		camera.gameObject.tag = "MainCamera";
		camera.orthographicSize = 1f;

		// The managers' prefab: the first copy is kept across scenes, later copies remove themselves.
		GameObject main = Obj("MainManager");
		main.AddComponent<MainManager>().moreUrl = "https://apps.example/more-games";
		main.AddComponent<SaveData>();
		main.AddComponent<AudioSource>().loop = true;
		main.AddComponent<ObveZa.MonoBehaviour.WWW.Json.JsonManager>();
		GameObject information;
		main.GetComponent<MainManager>().informationWindow = Window("InformationWindow", main, out information);
		Button("InformationCloseButton", information, "logo_close", main, "CloseInformationDialog");
		Obj<UnityAdsManager>("UnityAdsManager");
		Obj<ChartboostCustom>("Chartboost");
		Obj<AppLovinManager>("AppLovin");
		Obj<BannerManager>("Banner");

		LoadManager load = Obj<LoadManager>("LoadManager");
		load.background = Sprite("Fade", load.gameObject, "black");
		load.background.enabled = false;
		SceneManager scene = Obj<SceneManager>("SceneManager");
		scene.loadManager = load;
		load.scene = scene;
	}
}
