using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Handles the level list: back navigation, rating prompts and opening the chosen level.
/// </summary>
public class SubmenuHandler : MonoBehaviour {
	public Canvas submenuCanvas;						// link to this canvas
	public Canvas mainMenuCanvas;						// link to the main menu

	private StorePageHandler sph;						// script linked to the store page
	private Dialogue dialoguePanel;						// link to the dialogue panel

	private void Awake () {
		dialoguePanel = Dialogue.Instance ();
		sph = gameObject.GetComponent<StorePageHandler>();
	}

	// Editor doesn't have the Android engine
	[System.Diagnostics.Conditional("UNITY_ANDROID")]
	void Update () {
		// back button handling for android
		if (Input.GetKeyDown(KeyCode.Escape)) {
			// Escape is Android's back key: from a pack's level list it returns to the main menu,
			// otherwise it quits.
			if (submenuCanvas.gameObject.activeSelf) {
				backButtonHandler();
			} else {
				Application.Quit();
			}
		}
	}
	
	// just resets game manager and switch canvases
	public void backButtonHandler() {
		// Clearing the pack and level stops the main menu from reopening this pack on its next
		// start.
		GM.instance.currentPack = null;
		GM.instance.currentLevel = -1;
		
		submenuCanvas.gameObject.SetActive(false);
		mainMenuCanvas.gameObject.SetActive(true);

		// request a rating if not rated, once after 1 completed pack and again after 5 completed packs
		if (PlayerPrefs.GetInt ("Rated", 0) == 0 && PlayerPrefs.GetInt ("Rate request", 0) < 2) {
			// The "Rate request" count of 0, 1 or 2 records which prompts were shown, so each is
			// asked at most once.
			int packsCompleted = GM.instance.numPacksComplete ();
			// Only an exact count of 1 or 5 completed packs triggers a prompt; passing a count
			// without returning here skips it.
			if (packsCompleted == 1 && PlayerPrefs.GetInt ("Rate request", 0) == 0) {
				PlayerPrefs.SetInt ("Rate request", 1);
				dialoguePanel.choice("Would you like to rate the game?", sph.rateUs);

			} else if (packsCompleted == 5 && PlayerPrefs.GetInt ("Rate request") == 1) {
				PlayerPrefs.SetInt ("Rate request", 2);
				dialoguePanel.choice("Would you like to rate the game?", sph.rateUs);
			}
		}

	}
	
	// handling of tile button presses
	public void tileSelection(SubmenuTileContents tileContents) {
		GM.print ("Chosen level " + tileContents.levelId);
		// The level scene reads the chosen level from the game manager.
		GM.instance.currentLevel = tileContents.levelId;
		Application.LoadLevel ("levels");
	}
}
