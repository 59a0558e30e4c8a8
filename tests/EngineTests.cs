/*
 * Checks engine behaviour the game depends on: Instantiate re-pointing references that lie inside
 * the copied hierarchy while leaving outside ones alone, the delivery rules of SendMessage, and
 * taps that must miss hidden buttons and buttons covered by a window. Each test first resets the
 * game's static state through Play.Fresh or Play.StageSelect, so the tests do not see each other's
 * objects.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class EngineTests
{
	/// <summary>
	/// A receiver that holds one reference into its own hierarchy (sprite) and one outside it
	/// (outside), and records each message it gets in heard.
	/// </summary>
	class Holder : MonoBehaviour
	{
		public UISprite sprite;
		public GameObject outside;
		public List<string> heard = new List<string>();
		void Hear(string what) { heard.Add(what); }
		void Ping() { heard.Add("ping"); }
	}

	[Fact]
	public void InstantiatePointsReferencesInsideTheCopyAtTheCopy()
	{
		Play.Fresh();
		GameObject outside = new GameObject("Outside");
		Holder original = new GameObject("Original").AddComponent<Holder>();
		original.sprite = Kit.Sprite("Sprite", original.gameObject, "ball");
		original.outside = outside;
		// The copy brings its own "Sprite" child, so its sprite field must point at that child
		// while outside still points at the shared object.
		Holder copy = Object.Instantiate(original.gameObject).GetComponent<Holder>();
		Assert.NotSame(original.sprite, copy.sprite);
		Assert.Same(copy.transform.Find("Sprite").GetComponent<UISprite>(), copy.sprite);
		Assert.Equal("ball", copy.sprite.spriteName);
		Assert.Same(outside, copy.outside);
		Object.DestroyImmediate(copy.gameObject);
		// UnityEngine.Object overloads ==, so a destroyed object compares equal to null even
		// though the C# reference is still held.
		Assert.True(copy == null);
	}

	[Fact]
	public void SendMessageReachesActiveReceiversAndReportsMissingOnes()
	{
		Session session = Play.Fresh();
		Holder holder = new GameObject("Holder").AddComponent<Holder>();
		holder.SendMessage("Hear", "one");
		// Ping takes no parameter, so the argument is dropped and the call still lands, adding
		// "ping".
		holder.SendMessage("Ping", "ignored argument");
		holder.SendMessage("Nobody", null, SendMessageOptions.DontRequireReceiver);
		Assert.DoesNotContain(session.log, l => l.Contains("Nobody"));
		// Without DontRequireReceiver, a message that no component handles is written to the
		// session log.
		holder.SendMessage("Nobody");
		Assert.Contains(session.log, l => l.Contains("SendMessage Nobody has no receiver!"));
		holder.gameObject.SetActive(false);
		// An inactive object gets no message, so heard stays at the two entries sent while it was
		// active.
		holder.SendMessage("Hear", "two", SendMessageOptions.DontRequireReceiver);
		Assert.Equal(new[] { "one", "ping" }, holder.heard);
	}

	[Fact]
	public void ATapReachesNeitherAHiddenButtonNorOneUnderTheWindowOnTop()
	{
		Session session = Play.StageSelect();
		// The button exists in the scene but is hidden, so a tap reports it as not on screen.
		Assert.Equal(new List<string> { "no button named Unity Ads Button on screen" }, session.Do("tap Unity Ads Button"));
		session.Tap("ShopButton", "ShopBombBubbleButton");
		// The diamond purchase window lies on top, so the shop's own close button and the back
		// button under it cannot be hit.
		Assert.Equal(new List<string> { "no button named ShopCloseButton on screen" }, session.Do("tap ShopCloseButton"));
		Assert.Equal(new List<string> { "no button named BackButton on screen" }, session.Do("tap BackButton"));
		// Closing the top window first makes the ones under it reachable again, and the back
		// button then leaves for ModeSelect.
		session.Tap("BuyDiamondCloseButton", "ShopCloseButton", "BackButton");
		Assert.Equal("ModeSelect", Application.loadedLevelName);
	}
}
