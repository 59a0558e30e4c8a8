/*
 * Exercises the game's extra screens and helpers: record and trophy lists built from the save, the
 * name input on the ranking screen, runtime permission requests, a dragged object under an offset
 * parent, mesh merging, string and visibility utilities, and the block board's swap, fall and
 * release cycle. Most tests build their scene through Examples and then read the session log or
 * the objects it left behind. List rows are told apart from their templates by the "(Clone)"
 * suffix that Instantiate adds.
 */
using System.Collections.Generic;
using System.Linq;
using JALNEDOR;
using UnityEngine;
using Xunit;

public class ExtrasTests
{
	/// <summary>
	/// Counts the Released messages that a block type's finish methods send.
	/// </summary>
	class Listener : MonoBehaviour
	{
		public int released;
		void Released() { released++; }
	}

	/// <summary>
	/// Only instantiated rows count, so the template row is skipped; ToDictionary throws if two
	/// rows share a title.
	/// </summary>
	static Dictionary<string, string> Rows<T>(System.Func<T, string> title, System.Func<T, string> value) where T : Component
	{
		return Object.FindObjectsOfType(typeof(T)).Cast<T>().Where(r => r.name.EndsWith("(Clone)")).ToDictionary(title, value);
	}

	[Fact]
	public void J25_RecordsAndTrophiesFollowTheSave()
	{
		Session session = Play.Fresh();
		// Play time in seconds: 3725 is 1 h 2 min 5 s, so the record starts "01:02:" and the
		// one-hour trophy is earned but not the three-hour one.
		SaveData.instance.data.playTime = 3725;
		SaveData.instance.data.loginTotal = 4;
		// Three saved star entries make "Clear stage" read 3, enough for the 3-stage trophy but
		// not the 5-stage one.
		SaveData.instance.data.stageStars.AddRange(new[] { 3, 2, 1 });
		session.Tap("LoginBonusCloseButton", "RecordButton");
		Dictionary<string, string> records = Rows<RecordIndex>(r => r.titleText.text, r => r.valueText.text);
		Assert.StartsWith("01:02:", records["Play time"]);
		Assert.Equal("4", records["Logins"]);
		Assert.Equal("3", records["Clear stage"]);
		session.Tap("TrophyTab");
		// A trophy counts as earned when its icon is fully opaque; any lower alpha reads as not
		// yet.
		Dictionary<string, string> trophies = Rows<TrophyIndex>(t => t.titleText.text, t => t.trophy.color.a == 1f ? "earned" : "not yet");
		Assert.Equal(45, trophies.Count);
		Assert.Equal("earned", trophies["1 hour play"]);
		Assert.Equal("not yet", trophies["3 hour play"]);
		Assert.Equal("earned", trophies["3 logins"]);
		Assert.Equal("not yet", trophies["5 logins"]);
		Assert.Equal("earned", trophies["3 stage clear"]);
		Assert.Equal("not yet", trophies["5 stage clear"]);
	}

	[Fact]
	public void J32_TheTypedNameAppearsOnTheTextMesh()
	{
		Session session = Play.Fresh();
		Application.LoadLevel("Ranking");
		// One second lets the Ranking scene start before text is typed into its input.
		Host.Run(1f);
		session.Do("type NameInput Kaede");
		Assert.Equal("Kaede", Play.Find<TextMesh>("UI Root/NameBoard/NameText").text);
	}

	[Fact]
	public void J33_PermissionsGrantedRefusedAndAlreadyGranted()
	{
		Play.Fresh();
		Examples.PermissionListener granted = Examples.Permissions();
		Assert.Equal(new[] { "Success: READ_PHONE_STATE, CAMERA", "Success (no list)" }, granted.heard);

		// The simulated device refuses every permission in this static list; the finally clears it
		// so later tests in the same process get every request granted again.
		Device.refusedPermissions.Add("CAMERA");
		try
		{
			Play.Fresh();
			Examples.PermissionListener refused = new Examples.PermissionListener();
			// CAMERA and RECORD_AUDIO are asked for, and only the refused CAMERA is named in the
			// failure.
			RuntimePermissions.RequestPermissions(refused, false, "", "", "", Permission.CAMERA, Permission.RECORD_AUDIO);
			Assert.Equal(new[] { "Failure: CAMERA" }, refused.heard);
		}
		finally
		{
			Device.refusedPermissions.Clear();
		}
	}

	[Fact]
	public void J34_TheObjectFollowsTheDragThroughItsOffsetParent()
	{
		Session session = Play.Fresh();
		ObveZa.MonoBehaviour.Finger.Flick flick = Examples.Flick();
		Assert.Contains(session.log, line => line.StartsWith("Card follows the finger under Offset"));
		Assert.Equal("Board", flick.transform.parent.name);
		// The card is the only child left under Board after the drag.
		Assert.Equal(1, flick.transform.parent.childCount);
		Vector3 moved = flick.transform.position;
		// Ranges rather than exact values, since the position comes from the simulated drag
		// through the offset parent.
		Assert.InRange(moved.x, 0.3f, 0.36f);
		Assert.InRange(moved.y, 0.4f, 0.53f);
	}

	[Fact]
	public void J35_MeshesEndUpInOneMeshWithTheMaterial()
	{
		Play.Fresh();
		MeshMerger merger = Examples.Mesh();
		Mesh mesh = merger.GetComponent<SkinnedMeshRenderer>().sharedMesh;
		// Two meshes merge into one: three vertices on bone 0 and four on bone 1, so the second
		// mesh's triangles 0,1,2,2,1,3 are shifted by three to 3,4,5,5,4,6.
		Assert.Equal(7, mesh.vertices.Length);
		Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 5, 4, 6 }, mesh.triangles);
		Assert.Equal(new[] { 0, 0, 0, 1, 1, 1, 1 }, mesh.boneWeights.Select(w => w.boneIndex0));
		Assert.Equal("Sprite", merger.GetComponent<Renderer>().material.name);
	}

	[Fact]
	public void J36_UtilityHelpersWorkAsCalled()
	{
		Session session = Play.Fresh();
		Examples.Utility();
		Assert.Contains("ReplaceText: Stage 12 cleared with 3 stars", session.log);
		Assert.Contains("GetJapanese: こんにちは", session.log);
		Assert.Contains("EncodeShiftJisToUnicode8: バブル", session.log);
		Assert.Contains("StringReplace: b-b-a", session.log);
		Assert.Contains("GetGlobalChild: Root/Middle/Deep", session.log);
		Assert.Equal(Global.deviceId, global::Utility.DeviceId);
		// A string with no digits yields 0.
		Assert.Equal(0, UtilityOld.IntegerExtract("none"));
		GameObject parent = new GameObject("Shown");
		GameObject child = new GameObject("Mesh");
		child.transform.parent = parent.transform;
		Renderer[] renderers = { parent.AddComponent<Renderer>(), child.AddComponent<Renderer>() };
		// Invisible and Visible switch renderers on the given object and on its child alike.
		UtilityOld.Invisible(parent);
		Assert.All(renderers, r => Assert.False(r.enabled));
		UtilityOld.Visible(parent);
		Assert.All(renderers, r => Assert.True(r.enabled));
	}

	/// <summary>
	/// GetTagString returns the inner text of each pair of the named tag in order of appearance,
	/// keeping other tags nested inside, keeping duplicates, and giving an empty array when the tag
	/// never occurs.
	/// </summary>
	[Theory]
	[InlineData("<b>one</b><b>two</b>", new[] { "one", "two" })]
	[InlineData("x <b>a<i>b</i></b> y", new[] { "a<i>b</i>" })]
	[InlineData("no tags", new string[0])]
	[InlineData("<b>x</b><b>y</b><b>x</b>", new[] { "x", "y", "x" })]
	public void TagStringsAreParsedInOrder(string text, string[] expected)
	{
		Assert.Equal(expected, UtilityOld.GetTagString(text, "b"));
	}

	[Fact]
	public void J37_BlocksSwapFallAndAreReleasedAndCreated()
	{
		Session session = Play.Fresh();
		BlockManager m = Examples.Blocks();
		// Finds the first log line that starts with the title and splits the four lines after it
		// into rows of cell names.
		string[][] Board(string title)
		{
			int at = session.log.FindIndex(l => l.StartsWith(title));
			return session.log.Skip(at + 1).Take(4).Select(l => l.Split(' ', System.StringSplitOptions.RemoveEmptyEntries)).ToArray();
		}
		string[][] start = Board("board"), swapped = Board("after swapping"), released = Board("after releasing");
		// The swap exchanged the two rightmost cells of the bottom row.
		Assert.Equal(new[] { start[3][3], start[3][2] }, new[] { swapped[3][2], swapped[3][3] });
		// Releasing the bottom cell of column 2 moves the three cells above it down one row each.
		Assert.Equal(new[] { swapped[0][2], swapped[1][2], swapped[2][2] }, new[] { released[1][2], released[2][2], released[3][2] });
		Assert.Equal(swapped[3][3], released[3][3]);
		// No fall pending and every block waiting at zero offset means the board has settled.
		Assert.Equal(0, m.fallTotal);
		Assert.True(m.blocks.Cast<Block>().All(b => b.status == Block.Status.Wait && b.blockPos == Vector3.zero));

		// Two released in one column: what lay above each falls past both, and the type's finish methods are sent once a block.
		Listener listener = new GameObject("Listener").AddComponent<Listener>();
		m.blockAttributeList[0].releaseFinishMethodList.Add(new CallMethod(listener.gameObject, "Released", string.Empty));
		// Column 0 read from top to bottom; blocks are indexed [row, column].
		string[] column = Enumerable.Range(0, 4).Select(y => m.blocks[y, 0].sprite.spriteName).ToArray();
		m.blocks[1, 0].ReleaseTweenStart();
		m.blocks[3, 0].ReleaseTweenStart();
		Host.Run(1.5f);
		// With rows 1 and 3 released, row 0 falls two places to row 2 and row 2 falls one place to
		// row 3.
		Assert.Equal(new[] { column[0], column[2] }, new[] { m.blocks[2, 0].sprite.spriteName, m.blocks[3, 0].sprite.spriteName });
		Assert.Equal(2, listener.released);
		// The manager's release counters are back to zero once both releases finish.
		Assert.Equal(new object[] { false, 0, 0 }, new object[] { m.releaseFlag, m.releaseTotal, m.releaseFinish });
		Assert.True(m.blocks.Cast<Block>().All(b => !b.releaseFlag && b.sprite.transform.localScale == Vector3.one));
	}
}
