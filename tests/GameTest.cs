// Shared set-up for the tests: a fresh engine with its own temp persistentDataPath and the example's scenes.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	protected readonly string DataPath;

	protected GameTest()
	{
		DataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(DataPath);
		EngineHost.Reset();
		EngineHost.PersistentDataPath = DataPath;
		// As in a new process: no static instance or event subscriber of an earlier test is left.
		foreach (Type type in typeof(CoreGame).Assembly.GetTypes())
			if (!type.ContainsGenericParameters)
				foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
					if (!f.IsLiteral && !f.IsInitOnly && (typeof(Delegate).IsAssignableFrom(f.FieldType) || typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType)))
						f.SetValue(null, null);
		// The same random draws on every run.
		UnityEngine.Random.seed = 1;
		Scenes.RegisterAll();
	}

	// Loads the first scene, then runs that many seconds of frames.
	protected static void Start(float seconds = 0)
	{
		Scenes.Start();
		if (seconds > 0)
			EngineHost.Run(seconds);
	}

	// Runs the example's commands, one a line, and returns what they printed.
	protected static string Play(params string[] lines)
	{
		StringWriter output = new StringWriter();
		foreach (string line in lines)
			Commands.Run(line, output);
		return output.ToString();
	}

	public void Dispose()
	{
		EngineHost.Reset();
		try { Directory.Delete(DataPath, true); } catch (IOException) { }
	}
}
