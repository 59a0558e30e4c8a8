using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the player does, on a fresh data folder or again on the same one. A restart
/// inside one test process first puts the game's static state back as a new process has it.
/// </summary>
static class Play
{
	public static string NewFolder()
	{
		// Each test's server state lies beside its device folder, in game-server, on today's clock,
		// and the phone speaks English in the United States whatever the machine's locale.
		GameServer.Server.clock = () => DateTime.Now;
		Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
		return Path.Combine(Path.GetTempPath(), "bubble-tests", Guid.NewGuid().ToString("N"), "device");
	}

	/// <summary>Another device's data folder beside this one, sharing its server.</summary>
	public static string OtherDevice(string name)
	{
		return Path.Combine(Path.GetDirectoryName(Application.persistentDataPath), name);
	}

	public static Session Fresh()
	{
		return Restart(NewFolder());
	}

	/// <summary>The game's static fields as a new process has them, read before any game code runs.</summary>
	static readonly Dictionary<FieldInfo, object> initialStatics = ReadStatics();

	static Dictionary<FieldInfo, object> ReadStatics()
	{
		Dictionary<FieldInfo, object> values = new Dictionary<FieldInfo, object>();
		Type[] own = typeof(MainManager).Assembly.GetTypes();
		IEnumerable<Type> closedBases = own.Select(t => t.BaseType).Where(b => b != null && b.IsConstructedGenericType);
		foreach (Type type in own.Concat(closedBases).Where(t => !t.ContainsGenericParameters).Distinct())
		{
			RuntimeHelpers.RunClassConstructor(type.TypeHandle);
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (!field.IsLiteral && !field.IsInitOnly) values[field] = field.GetValue(null);
		}
		return values;
	}

	public static Session Restart(string folder)
	{
		ObveZa.Basic.Data.Serialize.Commit();
		foreach (KeyValuePair<FieldInfo, object> pair in initialStatics) pair.Key.SetValue(null, pair.Value);
		return new Session(folder);
	}

	/// <summary>A fresh start, then the stage of this number of the main world loaded as the stage select loads it.</summary>
	public static Session Stage(int number, bool endless = false)
	{
		Session session = Fresh();
		WorldManager.worldMode = WorldManager.Mode.Normal;
		StageData.stageNumber = number;
		Application.LoadLevel(endless ? "Endless" : "Stage");
		Host.Run(1f);
		return session;
	}

	/// <summary>A fresh start with these stars saved for the first stages of the main world, then the stage select.</summary>
	public static Session StageSelect(params int[] stars)
	{
		string folder = NewFolder();
		Restart(folder);
		for (int i = 0; i < stars.Length; i++) SaveData.instance.StageSave(0, i + 1, stars[i]);
		Session session = Restart(folder);
		session.Tap("StartButton", "StageButton");
		return session;
	}

	/// <summary>Aims at screen point (x, y) and lets go, then waits for the shot to land and settle.</summary>
	public static void Shoot(this Session session, int x, int y, float settle = 1.5f)
	{
		session.Do("touch " + x + " " + y);
		session.Do("release " + x + " " + y);
		Host.Run(settle);
	}

	/// <summary>Taps each named button in turn, failing when one is not on screen.</summary>
	public static void Tap(this Session session, params string[] names)
	{
		foreach (string name in names)
			Assert.DoesNotContain("no button named " + name + " on screen", session.Do("tap " + name));
	}

	public static T Find<T>(string name) where T : Component
	{
		return GameObject.Find(name).GetComponent<T>();
	}
}
