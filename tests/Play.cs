/*
 * Play wraps the static Host. The constructor sends Console.Out into a StringWriter before
 * starting the host, so everything the game prints is captured, and Do returns only what its
 * commands printed. Dispose puts the console back and deletes the prefs file. Because the host and
 * the console are shared across the whole process, the attribute below stops tests from running in
 * parallel.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A game started through the host's scenes with a fixed seed and fresh prefs, its output captured.
/// </summary>
public class Play : System.IDisposable
{
	/// <summary>
	/// Each Play gets its own prefs file, so saved values never carry over between tests.
	/// </summary>
	public readonly string PrefsPath = Path.Combine(Path.GetTempPath(), "blobs-prefs-" + System.Guid.NewGuid() + ".txt");
	readonly StringWriter output = new StringWriter();
	readonly TextWriter console = System.Console.Out;

	public Play(int seed = 1)
	{
		System.Console.SetOut(output);
		Host.Start(seed, PrefsPath);
	}

	public string Log { get { return output.ToString(); } }

	/// <summary>
	/// Runs the commands and gives back what they printed.
	/// </summary>
	public string Do(params string[] commands)
	{
		// The buffer's length before the commands marks where their output begins.
		int start = output.GetStringBuilder().Length;
		foreach (string command in commands) {
			Host.Execute(command);
		}
		return output.ToString().Substring(start);
	}

	public string Restart(int seed = 1)
	{
		// Starts again with the same prefs file, so saved values survive, then waits out the start
		// scene.
		Host.Start(seed, PrefsPath);
		return Do("wait 2");
	}

	public static List<string> Blobs(string shown)
	{
		List<string> points = new List<string>();
		foreach (Match m in Regex.Matches(shown, @"blob at (\d+ \d+)")) {
			points.Add(m.Groups[1].Value);
		}
		return points;
	}

	public static string TapAt(Vector3 world)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(world);
		return "tap " + Mathf.RoundToInt(p.x) + " " + Mathf.RoundToInt(p.y);
	}

	/// <summary>
	/// Walks from the runtime type up through its base types, because DeclaredOnly lookups find
	/// private members only on the type that declares them. On each type it tries a method first,
	/// then a property, then a field; a method is invoked with the arguments, while one argument
	/// sets a property or field before its value is read back. Anything not found ends in
	/// MissingMemberException.
	/// </summary>
	public static object Private(object target, string name, params object[] args)
	{
		BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
		for (System.Type t = target.GetType(); t != null; t = t.BaseType) {
			MethodInfo method = t.GetMethod(name, flags | BindingFlags.DeclaredOnly);
			if (method != null) return method.Invoke(target, args);
			PropertyInfo property = t.GetProperty(name, flags | BindingFlags.DeclaredOnly);
			if (property != null && args.Length == 1) property.SetValue(target, args[0]);
			if (property != null) return property.GetValue(target);
			FieldInfo field = t.GetField(name, flags | BindingFlags.DeclaredOnly);
			if (field != null && args.Length == 1) field.SetValue(target, args[0]);
			if (field != null) return field.GetValue(target);
		}
		throw new System.MissingMemberException(name);
	}

	public void Dispose()
	{
		System.Console.SetOut(console);
		File.Delete(PrefsPath);
	}
}
