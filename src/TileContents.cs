/*
 * Data for one grid tile: its button, label, level, index and type.
 */
using UnityEngine;

using UnityEngine.UI;

public class TileContents : MonoBehaviour {

	public Button thisTile;
	public Text textLabel;
	public int levelId;
	public int tileId;
	public Pack.TileType tileType;
	
	
}
