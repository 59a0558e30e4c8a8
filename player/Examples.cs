/*
 * Runs one chosen example on input fixed in code and prints what comes out, for components that no
 * registered scene creates. Run clears the engine for the data folder, routes Debug.Log to the
 * console, loads a bare scene holding only a camera, and then calls the example whose name
 * matches. Each example builds its objects through Kit, moves time forward with Host.Frame or
 * Host.Run, and logs the state it reaches. Blocks is the only example that registers and loads a
 * scene of its own, built by BuildBlockBoard, and Row and Print read the grid that scene's manager
 * holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JALNEDOR;
using UnityEngine;

/// <summary>
/// The parts that no scene of the game places, each run once on chosen input with its result
/// printed: dotnet run --project player -- --example permissions|flick|mesh|utility|blocks
/// </summary>
public static class Examples
{
	/// <summary>
	/// The same five names as the cases in Run; they are printed only when the name given matches
	/// none of those cases.
	/// </summary>
	public static readonly string[] Names = { "permissions", "flick", "mesh", "utility", "blocks" };

	/// <summary>A listener that prints what the permission request answers.</summary>
	public class PermissionListener : IRequestPermissionsEvent
	{
		/// <summary>
		/// Keeps every line this listener has printed, in the order the answers came, so a caller
		/// can inspect them after Permissions returns.
		/// </summary>
		public readonly List<string> heard = new List<string>();
		public void Success(List<Permission> permissions) { Tell("Success", permissions); }
		public void Failure(List<Permission> permissions) { Tell("Failure", permissions); }
		void Tell(string what, List<Permission> permissions)
		{
			// A null list prints as " (no list)"; otherwise the permissions are joined with ", "
			// after the word Success or Failure.
			string line = what + (permissions == null ? " (no list)" : ": " + string.Join(", ", permissions));
			heard.Add(line);
			Debug.Log(line);
		}
	}

	public static PermissionListener Permissions()
	{
		PermissionListener listener = new PermissionListener();
		// CAMERA appears twice in this request, and the next call asks again for READ_PHONE_STATE,
		// which this call already requested; one listener receives the answers to both requests.
		RuntimePermissions.RequestPermissions(listener, true, "Permissions", "The game asks for these.", "OK", Permission.READ_PHONE_STATE, Permission.CAMERA, Permission.CAMERA);
		RuntimePermissions.RequestPermissions(listener, true, "Permissions", "Again.", "OK", Permission.READ_PHONE_STATE);
		return listener;
	}

	/// <summary>Drags a flicked object from (200, 400) to (400, 700), then lets go; prints where it went.</summary>
	public static ObveZa.MonoBehaviour.Finger.Flick Flick()
	{
		GameObject parent = Kit.Obj("Board");
		// The card is parented under Board, and both log lines print the name of its parent at
		// that moment.
		ObveZa.MonoBehaviour.Finger.Flick flick = Kit.Obj<ObveZa.MonoBehaviour.Finger.Flick>("Card", parent);
		flick.speed = 10f;
		// A frame runs before any touch and another between Began and Moved, so each touch phase
		// is fed in a different frame.
		Host.Frame();
		Input.Feed(TouchPhase.Began, 200, 400);
		Host.Frame();
		Input.Feed(TouchPhase.Moved, 400, 700);
		// Half a second of frames while the finger is held at (400, 700); the first log line shows
		// where the card is at that point.
		Host.Run(0.5f);
		Debug.Log("Card follows the finger under " + flick.transform.parent.name + " at " + flick.transform.position);
		Input.Feed(TouchPhase.Ended, 400, 700);
		// Two seconds after the finger is lifted, so the second position is read well after the
		// release.
		Host.Run(2f);
		Debug.Log("Card let go under " + flick.transform.parent.name + " at " + flick.transform.position);
		return flick;
	}

	/// <summary>Merges a triangle and a quad.</summary>
	public static MeshMerger Mesh()
	{
		MeshFilter a = Kit.Obj<MeshFilter>("Triangle");
		// Triangle indices 0 1 2 cover all three vertices, and every normal points along
		// Vector3.back.
		a.mesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.right, Vector3.up }, normals = new[] { Vector3.back, Vector3.back, Vector3.back }, uv = new Vector2[3], triangles = new[] { 0, 1, 2 } };
		// Only the triangle receives a Renderer and a material; the quad has neither.
		a.gameObject.AddComponent<Renderer>().material = new Material(Shader.Find("Sprite"));
		MeshFilter b = Kit.Obj<MeshFilter>("Quad");
		// The quad's indices 0 1 2 and 2 1 3 make two triangles that share the edge from vertex 1
		// to vertex 2, and its four vertices are left at zero.
		b.mesh = new Mesh { vertices = new Vector3[4], normals = new Vector3[4], uv = new Vector2[4], triangles = new[] { 0, 1, 2, 2, 1, 3 } };
		MeshMerger merger = Kit.Obj<MeshMerger>("Merged");
		merger.Regist(new Component[] { a, b });
		// The merged result is read from the SkinnedMeshRenderer on the merger's own object, not
		// from either source mesh.
		Mesh merged = merger.GetComponent<SkinnedMeshRenderer>().sharedMesh;
		Debug.Log("Merged " + merged.vertices.Length + " vertices, triangles " + string.Join(" ", merged.triangles) + ", material " + merger.GetComponent<Renderer>().material.name);
		return merger;
	}

	public static void Utility()
	{
		Debug.Log("ReplaceText: " + UtilityOld.ReplaceText("Stage #1 cleared with #2 stars", 12, 3));
		Debug.Log("GetTagString: " + string.Join(" | ", UtilityOld.GetTagString("<b>bold</b> and <b>more</b>", "b")));
		UtilityOld.SaveJapanese("greeting", "こんにちは");
		Debug.Log("GetJapanese: " + UtilityOld.GetJapanese("greeting", "none"));
		Debug.Log("EncodeShiftJisToUnicode8: " + UtilityOld.EncodeShiftJisToUnicode8(new byte[] { 0x83, 0x6f, 0x83, 0x75, 0x83, 0x8b }));
		Debug.Log("IntegerExtract: " + UtilityOld.IntegerExtract("stage 0042"));
		Debug.Log("StringReplace: " + UtilityOld.StringReplace("a-a-a", "a", "b", 2));
		GameObject root = Kit.Obj("Root");
		// Deep is a grandchild of Root, placed under Middle, so GetGlobalChild has to look below
		// Root's direct children to find it.
		Kit.Obj("Deep", Kit.Obj("Middle", root));
		Debug.Log("GetGlobalChild: " + Session.Path(UtilityOld.GetGlobalChild(root, "Deep").transform));
		UILabel label = Kit.Label("Label", root, "four\nlines\nof\ntext");
		// The four-line label uses a top-left pivot before its rectangle is measured.
		label.pivot = UIWidget.Pivot.TopLeft;
		Debug.Log("GetUILabelObjectRect: " + UtilityOld.GetUILabelObjectRect(label.gameObject));
		Debug.Log("Utility.DeviceId: " + global::Utility.DeviceId + ", CountryCode: " + global::Utility.CountryCode + ", Japanese: " + global::Utility.Japanese);
	}

	/// <summary>A 4 x 4 block board: two blocks swap, one is released and the column falls with a new block on top.</summary>
	public static BlockManager Blocks()
	{
		// The builder is registered under its name before it is loaded, because LoadSceneNow looks
		// the scene up by that name.
		Host.RegisterScene("BlockBoard", BuildBlockBoard);
		Host.LoadSceneNow("BlockBoard");
		BlockManager m = UnityEngine.Object.FindObjectOfType<BlockManager>();
		// One frame runs before the first print, so the grid is read after a frame has gone by.
		Host.Frame();
		Print(m, "board");
		// blocks is indexed [y, x], as Row reads it, so this swaps columns 2 and 3 of row 3.
		m.SwapBlocks(m.blocks[3, 2], m.blocks[3, 3]);
		// Half a second is longer than the swapTime of 0.2 set in BuildBlockBoard.
		Host.Run(0.5f);
		Print(m, "after swapping (3,2) and (3,3)");
		m.blocks[3, 2].ReleaseTweenStart();
		// One and a half seconds is longer than the blockReleaseTime of 0.3, leaving time for the
		// column to fall.
		Host.Run(1.5f);
		Print(m, "after releasing (3,2): column 2 fell and a new block came on top");
		return m;
	}

	/// <summary>The board as a scene holds it: a 4 x 4 grid of three colours.</summary>
	static void BuildBlockBoard()
	{
		// Each new scene needs its own camera because it replaces the bare Example scene that Run
		// loaded.
		Kit.Obj<Camera>("Main Camera").orthographicSize = 1f;
		BlockManager m = Kit.Obj<BlockManager>("BlockManager");
		m.blockTotalX = 4;
		m.blockTotalY = 4;
		m.blockOffsetX = 80f;
		m.blockOffsetY = 80f;
		m.swapTime = 0.2f;
		m.blockReleaseTime = 0.3f;
		m.gravity = -3000f;
		// There is one attribute holding three sprite names, and the particle materials on the
		// next line follow the same red, green, blue order.
		m.blockAttributeList.Add(new Block.Attribute { spriteNames = new List<string> { "red", "green", "blue" } });
		m.particleMaterials.AddRange(new[] { new Material(Shader.Find("red")), new Material(Shader.Find("green")), new Material(Shader.Find("blue")) });
		m.fallFinishSound = Kit.Obj<AudioSource>("FallSound", m.gameObject);
		// BlockBase is the template block, with its sprites, background and particles as children,
		// and the manager keeps it as blockBase.
		Block b = Kit.Obj<Block>("BlockBase", m.gameObject);
		b.blockManager = m;
		m.blockBase = b;
		b.sprite = Kit.Obj<tk2dSprite>("Sprite", b.gameObject);
		b.hideSprite = Kit.Obj<tk2dSprite>("Hide", b.gameObject);
		b.background = Kit.Obj("Background", b.gameObject);
		b.particle = Kit.Obj<ParticleSystem>("Particle", b.gameObject);
		// A Renderer is added to each particle object, alongside its ParticleSystem.
		b.particle.gameObject.AddComponent<Renderer>();
		b.bonusParticle = Kit.Obj<ParticleSystem>("Bonus", b.gameObject);
		b.bonusParticle.gameObject.AddComponent<Renderer>();
	}

	public static string Row(BlockManager m, int y)
	{
		// Each sprite name is padded to five characters, the length of "green", so the columns
		// align: a row reads as "red   green blue  red  ".
		return string.Join(" ", Enumerable.Range(0, m.blockTotalX).Select(x => m.blocks[y, x].sprite.spriteName.PadRight(5)));
	}

	static void Print(BlockManager m, string title)
	{
		Debug.Log(title + ":");
		// Rows are printed from y = 0 up to blockTotalY - 1, so row 0 appears first.
		for (int y = 0; y < m.blockTotalY; y++) Debug.Log("  " + Row(m, y));
	}

	/// <summary>Runs one example in a fresh engine on the data folder.</summary>
	public static void Run(string name, string dataFolder)
	{
		// Debug.Log output goes to Console.WriteLine, which is how every example prints.
		Debug.sink = Console.WriteLine;
		Host.Reset(dataFolder);
		Host.RegisterScene("Example", () => { Kit.Obj<Camera>("Main Camera").orthographicSize = 1f; });
		// Every example starts in this bare scene, which holds only a camera, after Reset has
		// cleared the engine for the data folder.
		Host.LoadSceneNow("Example");
		switch (name)
		{
			case "permissions": Permissions(); break;
			case "flick": Flick(); break;
			case "mesh": Mesh(); break;
			case "utility": Utility(); break;
			case "blocks": Blocks(); break;
			// An unknown name, or the empty name Program passes when none is given, only lists the
			// example names.
			default: Console.WriteLine("examples: " + string.Join(", ", Names)); break;
		}
	}
}
