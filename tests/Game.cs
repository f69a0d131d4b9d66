using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh start of the example's game, driven by the player's typed commands.</summary>
public class Game
{
	readonly StringWriter output = new StringWriter();

	/// <summary>Starts as Program does; ready runs before the first frame (e.g. to set GM's reset).</summary>
	public Game(string prefsFile = null, Action ready = null)
	{
		Player.Out = output;
		Scenes.Start(prefsFile);
		ready?.Invoke();
		Player.Frame();
	}

	public static string TempPrefs() => Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");

	/// <summary>Runs the commands and returns what they printed.</summary>
	public string Do(params string[] commands)
	{
		int from = output.GetStringBuilder().Length;
		foreach (string command in commands) Player.Command(command);
		return output.GetStringBuilder().ToString(from, output.GetStringBuilder().Length - from);
	}

	public string Show(string name) => Do("show " + name);

	/// <summary>The text shown on NAME itself.</summary>
	public string Text(string name) => Regex.Match(Show(name).Split('\n')[0], "\"(.*)\"").Groups[1].Value;

	public bool Shown(string name) => Show(name) != "";

	/// <summary>The page dot that is lit, or -1.</summary>
	public int Dot(string dots) => Regex.Matches(Show(dots), @"Blob (\d+) .*\n\s+Off.*\n\s+On @").Select(m => int.Parse(m.Groups[1].Value)).DefaultIfEmpty(-1).Single();

	public Vector2 At(string name)
	{
		Match m = Regex.Match(Show(name), @"@(-?\d+),(-?\d+)");
		return new Vector2(float.Parse(m.Groups[1].Value), float.Parse(m.Groups[2].Value));
	}

	public string Drag(Vector2 from, Vector2 to) => Do($"drag {from.x} {from.y} {to.x} {to.y}");

	/// <summary>Opens a level of a pack from the main menu, and lets the grid slide in.</summary>
	public LevelLayout Open(string pack, int level)
	{
		Do("click " + pack + "/Play", "click Tile " + level, "wait 1");
		return UnityEngine.Object.FindObjectOfType<LevelLayout>();
	}

	/// <summary>The level's slots in the order its numbers are listed: the slots sorted by length.</summary>
	public static List<List<TileContents>> Slots(LevelLayout layout) => layout.targetList.OrderBy(s => s.Count).ToList();

	/// <summary>Places number k of the list: selects it and, unless it dropped straight in, drags across its slot.</summary>
	public void Place(LevelLayout layout, int k)
	{
		List<TileContents> slot = Slots(layout)[k];
		Do("click Number " + layout.numberList[k].textLabel.text);
		if (layout.numberList[k].thisNumber.interactable) Drag(slot[0].transform.position, slot[1].transform.position);
		Do("wait 1");
	}

	public void Solve(LevelLayout layout)
	{
		for (int k = 0; k < layout.numberList.Count; k++) Place(layout, k);
	}

	public string Tiles(LevelLayout layout) => string.Concat(layout.tileList.Select(t => t.textLabel ? t.textLabel.text.PadLeft(1, '.') : "#"));
}
