using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Per tile references used by the sub menu to label a tile and report which level was picked.
/// </summary>
public class SubmenuTileContents: MonoBehaviour {
	public Button thisTile;							// link to this tile button
	public Text textLabel;							// the level text label
	public GameObject finishedIcon;					// the symbol png for completed levels
	public int levelId;								// the level number, useful for handling to know what to load
}
