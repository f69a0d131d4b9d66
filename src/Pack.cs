using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A pack of levels read from the pack data. Tiles count down each column, tile = x * height + y.
/// Progress (placed numbers, completed levels) is kept in PlayerPrefs under the pack's id.
/// </summary>
public class Pack {

	public enum TileType { BLANK, NUMBER }

	public int id;
	public string title;
	public string description;
	public string buyCode;										// "free" or the store good that unlocks it
	public int colourId;										// index into GM.packTheme
	public int numLevels;
	public string[][] numbers;									// numbers[level], grouped by length
	public ButtonContents buttonContent;						// its button on the main menu

	private int[] widths;
	private int[] heights;
	private bool[][] blanks;									// blanks[level][tile]

	// Reads the header at lines[first] and the level lines that follow it
	public Pack(int id, List<string> lines, int first) {
		string[] header = lines[first].Split('|');
		this.id = id;
		title = header[0];
		description = header[1];
		buyCode = header[2];
		colourId = int.Parse(header[3]);

		while (first + numLevels + 1 < lines.Count && lines[first + numLevels + 1].Split('|').Length == 3) numLevels++;
		numbers = new string[numLevels][];
		widths = new int[numLevels];
		heights = new int[numLevels];
		blanks = new bool[numLevels][];
		for (int level = 0; level < numLevels; level++) {
			// "width height|blank tiles|numbers"
			string[] fields = lines[first + level + 1].Split('|');
			string[] size = fields[0].Split(' ');
			widths[level] = int.Parse(size[0]);
			heights[level] = int.Parse(size[1]);
			blanks[level] = new bool[widths[level] * heights[level]];
			foreach (string tile in fields[1].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)) {
				blanks[level][int.Parse(tile)] = true;
			}
			numbers[level] = fields[2].Split(',');
		}
	}

	public int getCurrentWidth() {
		return widths[GM.instance.currentLevel];
	}

	public int getCurrentHeight() {
		return heights[GM.instance.currentLevel];
	}

	public TileType getTileType(int level, int tile) {
		return blanks[level][tile] ? TileType.BLANK : TileType.NUMBER;
	}

	// The saved slot of each number of the level, -1 where it isn't placed
	public int[] getLevelValues(int level) {
		int[] values = new int[numbers[level].Length];
		for (int number = 0; number < values.Length; number++) {
			values[number] = PlayerPrefs.GetInt(key(level) + " number " + number, -1);
		}
		return values;
	}

	public void setNumber(NumberContents nc) {
		PlayerPrefs.SetInt(key(nc.levelId) + " number " + nc.numberId, nc.numberTarget);
	}

	public bool isLevelCompleted(int level) {
		return PlayerPrefs.GetInt(key(level) + " done", 0) == 1;
	}

	public void setLevelCompleted(int level, bool completed) {
		PlayerPrefs.SetInt(key(level) + " done", completed ? 1 : 0);
	}

	public int getNumLevelsCompleted() {
		int count = 0;
		for (int level = 0; level < numLevels; level++) if (isLevelCompleted(level)) count++;
		return count;
	}

	public bool isPackComplete() {
		return getNumLevelsCompleted() == numLevels;
	}

	private string key(int level) {
		return "pack " + id + " level " + level;
	}
}
