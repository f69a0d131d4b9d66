/*
 * Holds one number button's state and switches it between free (interactable, target -1) and used
 * (locked, grey, keeping its run index). Each change is saved through the current pack's
 * setNumber.
 */
using UnityEngine;

using UnityEngine.UI;

public class NumberContents : MonoBehaviour {
	
	public Button thisNumber;
	public Text textLabel;
	public int levelId;
	public int numberId;		// Which number
	public int numberLength;	// What length
	public int numberTarget;	// Which target it is in; -1 for empty
	
	/// <summary>
	/// Captured in Start so that unhighlight can restore it.
	/// </summary>
	private Color oldTextColour;

	// Use this for initialization
	void Start () {
		oldTextColour = textLabel.color;
	}

	public void highlight() {
		thisNumber.interactable = true;
		textLabel.color = Color.red;
		numberTarget = -1;
		GM.instance.currentPack.setNumber(this);
	}
	
	public void unhighlight() {
		thisNumber.interactable = true;
		textLabel.color = oldTextColour;
		numberTarget = -1;
		GM.instance.currentPack.setNumber(this);
	}

	public void used(int target) {
		thisNumber.interactable = false;
		textLabel.color = Color.grey;
		numberTarget = target;
		GM.instance.currentPack.setNumber(this);
	}
}
