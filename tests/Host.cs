using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the example does, each time as a new process would: every static of the game,
/// the stand-ins and the example goes back to its first value. Each test gets its own PlayerPrefs file.
/// </summary>
static class Host
{
	static string prefs;

	/// <summary>Every static back to its first value; a new PlayerPrefs file unless kept.</summary>
	public static void Fresh(bool keepPrefs)
	{
		foreach (var t in new[] { typeof(GameManager), typeof(Engine), typeof(Program) }.SelectMany(a => a.Assembly.GetTypes())) {
			if (t.ContainsGenericParameters || t.Name.Contains("<") || t == typeof(LocalWebServer)) continue;
			foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
			if (t.TypeInitializer == null) continue;
			// Reflection won't run a type initializer twice; a call from IL does.
			var rerun = new DynamicMethod("rerun", null, Type.EmptyTypes, t.Module, true);
			var il = rerun.GetILGenerator();
			il.Emit(OpCodes.Call, t.TypeInitializer);
			il.Emit(OpCodes.Ret);
			rerun.Invoke(null, null);
		}
		if (!keepPrefs) {
			if (prefs != null) File.Delete(prefs);
			prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");
		}
		PlayerPrefs.FilePath = prefs;
	}

	/// <summary>
	/// Starts as the example does, then runs two seconds (the menu is shown): a first start unless the prefs are
	/// kept. setup runs after the example's own.
	/// </summary>
	public static void Start(bool keepPrefs = false, Action setup = null)
	{
		Fresh(keepPrefs);
		Program.Setup();
		if (setup != null) setup();
		Engine.LoadScene("Startup");
		Engine.Run(2);
	}

	/// <summary>Quits and starts again on the same PlayerPrefs file.</summary>
	public static void Restart()
	{
		Engine.Quit();
		Start(true);
	}

	/// <summary>Clicks the active object of that name, then runs the given seconds.</summary>
	public static void Click(string name, float seconds = 2)
	{
		var go = GameObject.Find(name);
		Assert.True(go != null && Engine.Click(go), "nothing to click named " + name);
		Engine.Run(seconds);
	}

	/// <summary>Wins words through the game rules as the scene plays them, with a frame of play each.</summary>
	public static void WinWords(int count, int score = 10)
	{
		var logic = MainGameLogic.Instance;
		for (int i = 0; i < count; i++) {
			int id = logic.GetWordIdForGuess();
			logic.GameStart();
			Engine.Step();
			logic.RegisterWin(id, score);
		}
	}

	public static string Text(string name)
	{
		var go = GameObject.Find(name);
		return go == null ? null : go.GetComponent<Text>().text;
	}

	public static T Field<T>(object o, string name)
	{
		return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
	}

	public static T Find<T>(string name) where T : Component
	{
		return GameObject.Find(name).GetComponent<T>();
	}
}
