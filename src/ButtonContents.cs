/*
 * Holds inspector-set references to the objects, labels and icons of a list button with buy and
 * play variants; it has no behaviour of its own.
 */
using UnityEngine;

using UnityEngine.UI;

public class ButtonContents : MonoBehaviour {
	
	public GameObject buyButtonGO;
	public GameObject playButtonGO;
	public Text playNameLabel;
	public Text playDetailsLabel;
	public Text playGridLabel;
	public Text buyNameLabel;
	public Text buyNumLevelsLabel;
	public Text buyGridLabel;
	public Text buyDetailsLabel;
	public Image keyIcon;
	public Image key2Icon;
	public GameObject completedIcon;
	public GameObject swatchColorGO;
}
