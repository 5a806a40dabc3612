using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using VoxelBusters.NativePlugins;
using Xunit;

// GD and the stand-ins' state are static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the program does, from nothing: default data, its own PlayerPrefs file, fresh services.
public static class Game
{
	// GD as the game starts, taken before any test changes it.
	static readonly Dictionary<FieldInfo, object> firstData = typeof(GD).GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
		.ToDictionary(field => field, field => Copy(field.GetValue(null)));

	/// <summary>
	/// Lists and arrays are copied both ways, so a test writing into GD's arrays or lists leaves
	/// the snapshot intact. Other reference values are shared.
	/// </summary>
	static object Copy(object value) => value is List<long> list ? new List<long>(list) : value is Array array ? array.Clone() : value;

	public static Scene Start(Action saved = null)
	{
		foreach (var pair in firstData) {
			pair.Key.SetValue(null, Copy(pair.Value));
		}
		// Each start gets a fresh file, so prefs saved by another test are never loaded.
		PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "flyordie-" + Guid.NewGuid() + ".txt");
		NPBinding.GameServices = new GameServices();
		NPBinding.Billing = new Billing();
		Input.touches = new Touch[0];
		Input.acceleration = Vector3.zero;
		Screen.width = 720;
		Screen.height = 1280;
		// This runs after the reset and before Build, so it stands for data a saved game or a
		// service has at launch.
		saved?.Invoke();
		Scene scene = Scene.Build();
		// One frame lets every component run Start.
		scene.Wait(Scene.FrameTime);
		return scene;
	}

	// Hints already used, as a saved game has them: runs with no help pause.
	public static void NoHints() => GD.useHelp = new List<long> { 1, 1, 1 };

	// Play, then the jump off the desk: the pers falls.
	public static Scene Falling(Action saved = null)
	{
		Scene scene = Start(saved);
		Assert.True(scene.Click("play"));
		scene.Wait(1.1f);
		Assert.Equal("game_falling", scene.pers.persAnimState);
		return scene;
	}
}
