using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game manager: lives across scene loads and holds the packs, the pack and level being
/// played, and the colour themes.
/// </summary>
public class GM : MonoBehaviour {

	public static GM instance;

	public List<Pack> packs;									// all packs; a pack's id is its index
	public Pack currentPack = null;								// pack being played, null on the main menu
	public int currentLevel = -1;								// level being played, -1 for none

	public bool reset = false;									// debug: take back every owned pack on start
	public bool soomlaReady = false;
	public bool storeEnabled = false;

	public enum themeColours { ButtonSelected, ButtonBackground, ButtonWrong, ButtonLocked, Primary, Secondary }

	// A set of colours; a pack's colourId picks one of packTheme
	public class Theme {
		public Color packPrimaryCol;
		public Color[] colours;									// indexed by themeColours

		public Theme(int primary, int selected, int background, int wrong, int locked, int secondary) {
			packPrimaryCol = rgb(primary);
			colours = new Color[] { rgb(selected), rgb(background), rgb(wrong), rgb(locked), packPrimaryCol, rgb(secondary) };
		}
	}

	public Theme[] packTheme = {
		new Theme(0x2E86DE, 0x9AD0FF, 0xEAF4FF, 0xFF8A80, 0xB0C4DE, 0x1B4F72),	// ocean
		new Theme(0x27AE60, 0xA9E5BB, 0xEEF9F0, 0xFF8A80, 0xB5CDB9, 0x145A32),	// meadow
		new Theme(0xE67E22, 0xFFD59E, 0xFFF4E8, 0xE57373, 0xD7C4B0, 0x784212),	// sunset
		new Theme(0x8E44AD, 0xD7B4F3, 0xF6EEFB, 0xFF8A80, 0xC9B6D3, 0x4A235A),	// berry
	};
	public Theme gameTheme = new Theme(0x34495E, 0xAED6F1, 0xECF0F1, 0xE74C3C, 0xBDC3C7, 0x7F8C8D);

	void Awake () {
		instance = this;
		DontDestroyOnLoad(gameObject);
		loadPacks(Resources.Load<TextAsset>("packs").text);
	}

	// One line a pack header (four fields) or a level (three fields) of the pack before; '#' is a comment
	private void loadPacks(string text) {
		List<string> lines = new List<string>();
		foreach (string raw in text.Split('\n')) {
			string line = raw.Trim();
			if (line.Length > 0 && line[0] != '#') lines.Add(line);
		}
		packs = new List<Pack>();
		for (int i = 0; i < lines.Count; i++) {
			if (lines[i].Split('|').Length == 4) packs.Add(new Pack(packs.Count, lines, i));
		}
	}

	// Colour from the current pack's theme, or the game's when no pack is open
	public Color getPackTheme(themeColours c) {
		Theme t = currentPack != null ? packTheme[currentPack.colourId % packTheme.Length] : gameTheme;
		return t.colours[(int)c];
	}

	public Color getGameTheme(themeColours c) {
		return gameTheme.colours[(int)c];
	}

	public int numPacksComplete() {
		int count = 0;
		foreach (Pack pack in packs) if (pack.isPackComplete()) count++;
		return count;
	}

	public static void error(string message) {
		Debug.LogError(message);
	}

	static Color rgb(int hex) {
		return new Color((hex >> 16 & 255) / 255f, (hex >> 8 & 255) / 255f, (hex & 255) / 255f);
	}
}
