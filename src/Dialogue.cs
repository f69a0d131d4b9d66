using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// The yes/no question panel. The Yes and No buttons call yes() and no().
/// </summary>
public class Dialogue : MonoBehaviour {

	public GameObject panel;									// shown while a question is asked
	public Text question;

	private static Dialogue current;
	private UnityAction onYes;

	// The live dialogue; looked up again once a scene load has destroyed the last one
	public static Dialogue Instance() {
		if (!current) current = FindObjectOfType<Dialogue>();
		return current;
	}

	public void choice(string question, UnityAction yes) {
		this.question.text = question;
		onYes = yes;
		panel.SetActive(true);
	}

	public void yes() {
		// Hide first, so the action may ask another question
		UnityAction action = onYes;
		onYes = null;
		panel.SetActive(false);
		if (action != null) action();
	}

	public void no() {
		onYes = null;
		panel.SetActive(false);
	}
}
