/*
 * Runs play on one level grid: the player picks a number from the list, then touches two tiles of
 * a run to drop it in, and DOTween flies digits between the list and the grid. Start reads the
 * tile, run and number lists that LevelLayout fills in Awake, so LevelLayout must sit on the same
 * object. A run's index in numberTargets is the id kept in each number's numberTarget, and that id
 * links placing, removing and refreshGrid. After each change isComplete stores the level state in
 * the current pack. Once the level is complete, input is ignored and a looping ripple plays.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.UI;

using DG.Tweening;


public class LevelHandler : MonoBehaviour {
	
	public GameObject nextButton;
	public GameObject lastLevelGO;
	public GameObject flyingTextPrefab;
	public GameObject flyingTextParent;
	/// <summary>
	/// EMPTY (-1) marks a number that sits in no run, the same -1 that NumberContents uses.
	/// </summary>
	enum TileState { EMPTY = -1, WRONG = -2 };
	private ColorBlock coloursOn; 
	private ColorBlock coloursOff; 
	private ColorBlock coloursWrong;
	private ColorBlock coloursLocked;
	
	List<TileContents> tiles;
	/// <summary>
	/// Runs of two or more non-blank tiles; a run's position in this list is the target id stored
	/// on numbers.
	/// </summary>
	List<List<TileContents>> numberTargets;
	List<NumberContents> numberList;
	Dialogue dialoguePanel;
	
	/// <summary>
	/// Number picked from the list and waiting for a run; null when none is picked.
	/// </summary>
	NumberContents selectedNumber;
	/// <summary>
	/// Drag state for selectTarget: the tiles touched so far, and whether they already chose a run.
	/// While targetFound is set, further picks are blocked until resetTarget.
	/// </summary>
	TileContents firstSelected;
	TileContents secondSelected;
	bool targetFound;
	
	// Use this for initialization
	void Start () {
		// These blocks differ only in normal colour; coloursOn also copies it to the highlight, so
		// hovering a lit tile keeps it lit.
		coloursOn = ColorBlock.defaultColorBlock;
		coloursOn.normalColor = GM.instance.getPackTheme(GM.themeColours.ButtonSelected);
		coloursOn.highlightedColor = coloursOn.normalColor;
		coloursOff = ColorBlock.defaultColorBlock;
		coloursOff.normalColor = GM.instance.getPackTheme(GM.themeColours.ButtonBackground);
		coloursWrong = ColorBlock.defaultColorBlock;
		coloursWrong.normalColor = GM.instance.getPackTheme(GM.themeColours.ButtonWrong);
		coloursLocked = ColorBlock.defaultColorBlock;
		coloursLocked.normalColor = GM.instance.getPackTheme(GM.themeColours.ButtonLocked);

		// The lists are ready here because LevelLayout builds them in Awake, which Unity runs
		// before any Start.
		tiles = GetComponent<LevelLayout>().tileList;
		numberTargets = GetComponent<LevelLayout>().targetList;
		numberList = GetComponent<LevelLayout>().numberList;
		dialoguePanel = Dialogue.Instance();
		
		lastLevelGO.SetActive(false);
		nextButton.SetActive(false);
		// Redraws numbers that were restored with a saved target, then checks completion so a
		// finished level reopens already solved.
		refreshGrid();
		isComplete();
	}
	
	public void nextLevel () {
		// Stops every running tween, the endless ending ripple included, before the levels scene
		// loads.
		DOTween.KillAll();
		GM.instance.currentLevel++;
		Application.LoadLevel ("levels");
	}

	public void backgroundClicked() {
		if (GM.instance.currentPack.isLevelCompleted(GM.instance.currentLevel)) return;

		clearTiles();
		if (selectedNumber != null) {
			selectedNumber.unhighlight();
			selectedNumber = null;
		}
	}

	public void resetGameGrid() {
		dialoguePanel.choice ("Start again?", clearAllEntries);
	}

	/// <summary>
	/// Blanks every tile and frees every number; unhighlight resets its target to -1 and saves it.
	/// The completion check then records the level as unfinished and hides the next buttons.
	/// </summary>
	public void clearAllEntries() {
		clearTiles(true);
		foreach (NumberContents number in numberList) number.unhighlight();
		isComplete();
	}
	
	/// <summary>
	/// First tests whether crossing digits already spell the picked number somewhere. If they do,
	/// it is marked used there and only completion is rechecked.
	/// </summary>
	public void numberSelection(NumberContents selected) {
		if (GM.instance.currentPack.isLevelCompleted(GM.instance.currentLevel)) return;

		// If we're in place on the board; don't do anything
		bool isInPlace = checkInPlace(selected);
		if (!isInPlace) {
			// Show that the number's going somewhere
			selected.highlight();
			if (selectedNumber != null)
				selectedNumber.unhighlight();
			highlightTiles(selected.numberLength);
			selectedNumber = selected;
		} else {
			isComplete();
		}
	}
	
	/// <summary>
	/// Succeeds only when a run of the same length already shows every digit of the number, in
	/// order. An empty tile never matches, so a partly filled run fails. The first such run becomes
	/// the number's target, and a number that already has a target is logged and returns false.
	/// </summary>
	bool checkInPlace(NumberContents number) {
		if (number.numberTarget != (int)TileState.EMPTY) {
			GM.error ("Checking to find a number that's already placed");
			return false;
		}
		
		// Try and find a home for our selected number
		int currentTarget = 0;
		foreach (List<TileContents> numberTarget in numberTargets) {
			if (number.numberLength == numberTarget.Count) {
				bool goesHere = true;
				for (int tile = 0; tile < numberTarget.Count && goesHere; tile++) {
					goesHere = numberTarget[tile].textLabel.text == number.textLabel.text[tile].ToString();
				}
				// Empty or filled with right characters
				if (goesHere) {
					number.used (currentTarget);
					return true;
				}
			}
			currentTarget++;
		}
		return false;
	}
	
	/// <summary>
	/// Returns the index of the number placed in the given run, or EMPTY (-1) if no number is
	/// there.
	/// </summary>
	int getNumberUsed(int targetIndex) {
		for (int number = 0; number < numberList.Count; number++) {
			if (numberList[number].numberTarget == targetIndex) {
				return number;
			}
		}
		return (int)TileState.EMPTY;
	}
	
	public void resetTarget() {
		firstSelected = null;
		secondSelected = null;
		targetFound = false;
	}
	
	/// <summary>
	/// Called with a world-space point as the pointer moves. The first tile hit anchors the
	/// gesture, and later hits replace the second tile. Two distinct tiles share at most one run,
	/// so at most one run can match.
	/// </summary>
	public void selectTarget(Vector2 currentPt) {
		if (targetFound) return;
		if (GM.instance.currentPack.isLevelCompleted(GM.instance.currentLevel)) return;

		Vector2 tileSize = getTileSize();
		foreach(TileContents tile in tiles) {
			if (tile.thisTile == null || tile.thisTile.transform == null) continue;
						
			// Treats the tile's position as its centre when building the hit rectangle.
			Vector2 bottomLeft = (Vector2) tile.thisTile.transform.position - tileSize/2.0f;
			Rect r = new Rect(bottomLeft, tileSize);
			if (r.Contains(currentPt)) {
				if (firstSelected == null || firstSelected == tile) {
					firstSelected = tile;
				} else {
					secondSelected = tile;
				}
				break;
			}
		}
		
		if (firstSelected != null && secondSelected != null) {
			targetFound = false;
			int target = 0;
			foreach(List<TileContents> numberTarget in numberTargets) {
				if (numberTarget.Contains(firstSelected) && numberTarget.Contains(secondSelected)) {
					targetFound = true;
					
					int numberIndex = getNumberUsed(target);
					// Touching a filled run with no number picked removes the number that is
					// there. With a number picked, placement is tried against the digits already
					// present.
					if (numberIndex != (int)TileState.EMPTY && selectedNumber == null) {
						removeNumber (numberIndex);
					}
					
					if (selectedNumber != null) {
						bool going = addNumberToTarget(selectedNumber, target, true);
						if (going) {
							selectedNumber.used (target);
							selectedNumber = null;
							clearTiles ();
						} else {
							// Problem; doesn't go
							numberIncorrect (numberTarget);
						}
					}
					isComplete();
					break;
				}
				target++;
			}
			// If we haven't found a good selection then don't look for previous selection now
			if (!targetFound) {
				// Moving the anchor to the latest tile lets a drag that crossed unrelated tiles
				// still end on a valid pair.
				firstSelected = secondSelected;
				secondSelected = null;
			}
		}
	}
	
	void numberIncorrect(List<TileContents> numberTarget) {
		foreach (TileContents tile in numberTarget) {
			tile.thisTile.transform.DOPunchRotation (new Vector3 (0.0f,0.0f,10.0f), 1.0f, 8, 1.0f);
		}
	}

	/// <summary>
	/// Sends a copy of each digit in the run back to the number's label, each starting 0.1 s after
	/// the one before. Flight time is distance / 3000, so a 600-unit trip takes 0.2 s. The number
	/// is then freed and every tile blanked, and refreshGrid rewrites the numbers still placed, so
	/// digits shared with crossing runs come back at once.
	/// </summary>
	void removeNumber(int number) {
		//
		// Clone digits and fly out to number words
		//
		NumberContents numberContents = numberList[number];
		int target = numberContents.numberTarget;
		List<TileContents> numberTarget = numberTargets[target];
		
		// Fly back to numbers
		int numChar = 0;
		float delay = 0.0f;
		float pause = 0.1f;
		foreach(TileContents tile in numberTarget) {
			GameObject newLetter = (GameObject) Instantiate (flyingTextPrefab);
			Text textLabel = newLetter.GetComponent<Text>();
			textLabel.text = numberContents.textLabel.text[numChar++].ToString();
			textLabel.fontSize = tile.textLabel.fontSize;
			newLetter.transform.position = tile.textLabel.rectTransform.position;
			float sizeOfFontAtCompletion = (float) numberContents.textLabel.fontSize / (float) textLabel.fontSize;
			float time = (newLetter.transform.position - numberContents.textLabel.rectTransform.position).magnitude / 3000.0f;
			newLetter.transform.SetParent (flyingTextParent.transform);
			newLetter.transform.localScale = Vector3.one;
			newLetter.transform.DOMove (numberContents.textLabel.rectTransform.position, time).SetDelay (delay).OnComplete(
				() => {
					Destroy (newLetter);
				}
			);
			newLetter.transform.DOScale (sizeOfFontAtCompletion, time).SetDelay (delay);
			delay = delay + pause;
		}
		
		// Must come before refreshGrid: unhighlight sets this number's target to -1, so it is not
		// redrawn.
		numberList[number].unhighlight();
		clearTiles(true);
		refreshGrid();
	}
	
	void refreshGrid() {
		//
		// Set all the numbers to their correct positions
		//
		for (int number = 0; number < numberList.Count; number++) {
			if (numberList[number].numberTarget != (int)TileState.EMPTY) {
				addNumberToTarget(numberList[number], numberList[number].numberTarget);
			}
		}
	}
	
	/// <summary>
	/// Accepts the number only if its length matches the run and each tile is blank or already
	/// holds the matching digit, and marks it used before any digit lands. When animated, each
	/// digit starts at the label scaled by labelFont / tileFont (for example 32 / 64 = 0.5) and
	/// grows to 1 as it flies, with the same timing as removeNumber. The tile text is set only when
	/// its letter arrives.
	/// </summary>
	bool addNumberToTarget(NumberContents numContents, int targetId, bool animate = false) {
		//
		// Check the number fits and add it to grid
		// 
		List<TileContents> target = numberTargets[targetId];
		if (target == null) { GM.error("Trying to add number to empty target"); return false; }
		if (numContents.numberLength != target.Count) { GM.print("Trying to add number to target of the wrong length"); return false; }
		
		// Check each tile is currently empty or contains the right character
		int character = 0;
		bool goesIn = true;
		foreach (TileContents tile in target) {
			goesIn = tile.textLabel.text == string.Empty || tile.textLabel.text == numContents.textLabel.text[character].ToString();
			if (!goesIn) break;
			character++;
		}
		if (!goesIn) {
			GM.print ("Number does not go due to other digits");
			return false;
		}
		
		numContents.used(targetId);
				
		const float kPause = 0.1f;
		
		// Build the number in the grid
		character = 0;
		float delay = 0.0f;
		foreach (TileContents tile in target) {
			if (animate) {
				GameObject newLetter = (GameObject) Instantiate (flyingTextPrefab);
				Text textLabel = newLetter.GetComponent<Text>();
				textLabel.text = numContents.textLabel.text[character++].ToString();
				newLetter.transform.position = numContents.textLabel.rectTransform.position;
				newLetter.transform.SetParent (flyingTextParent.transform);
				TileContents tempTile = tile;
				textLabel.fontSize = tile.textLabel.fontSize;
				float sizeOfFontAtCompletion = (float) numContents.textLabel.fontSize / (float) textLabel.fontSize;
				newLetter.transform.localScale = new Vector3(sizeOfFontAtCompletion,sizeOfFontAtCompletion,sizeOfFontAtCompletion);
				float time = (newLetter.transform.position - tile.textLabel.rectTransform.position).magnitude / 3000.0f;
				newLetter.transform.DOScale (1.0f, time).SetDelay (delay);
				newLetter.transform.DOMove (tile.textLabel.rectTransform.position, time).SetDelay (delay).OnComplete(
					() => {
						tempTile.textLabel.text = textLabel.text;
						Destroy (newLetter);
					}
				);
				delay = delay + kPause;
			} else {
				tile.textLabel.text = numContents.textLabel.text[character++].ToString();
			}
		}

		return true;
	}
	
	void highlightTiles(int length) {
		//
		// Set the tiles to show which ones a number goes to
		//
		clearTiles();
		foreach (List<TileContents> numberTarget in numberTargets) {
			if (numberTarget.Count == length) {
				setTargetToColour (numberTarget, coloursOn);
			}
		}
	}
	
	void setTargetToColour(List<TileContents> number, ColorBlock col) {
		foreach (TileContents tile in number) {
			setTileColour(tile, col);		
		}
	}
	
	/// <summary>
	/// Resets every tile to the off colour; with clearContent it also removes every placed digit
	/// from the grid.
	/// </summary>
	public void clearTiles(bool clearContent = false) {
		foreach (TileContents tile in tiles) {
			setTileColour(tile, coloursOff);
			if (clearContent) {
				if (tile.textLabel != null) tile.textLabel.text = string.Empty;
			}
		}
	}
	
	/// <summary>
	/// Takes the world size of the first tile from corner 0 (bottom-left) to corner 2 (top-right);
	/// every grid cell shares this size.
	/// </summary>
	private Vector2 getTileSize() {
		RectTransform r = tiles[0].transform as RectTransform;
		Vector3[] v = new Vector3[4];
		r.GetWorldCorners(v);
		
		// Assume square tiles
		return (Vector2) (v[2] - v[0]);
	}

	/// <summary>
	/// The level is complete when no number button is interactable, meaning every number is used.
	/// The result is stored on every call, true or false. The next button is set only below the
	/// last level, and lastLevelGO only on the last.
	/// </summary>
	void isComplete() {
		bool success = true;
		foreach (NumberContents number in numberList) {
			if (number.thisNumber.interactable) {
				success = false;
				break;
			}
		}
		GM.instance.currentPack.setLevelCompleted(GM.instance.currentLevel, success);
		
		if (GM.instance.currentLevel+1 < GM.instance.currentPack.numLevels) {
			nextButton.SetActive (success);
		}
		if (GM.instance.currentLevel+1 == GM.instance.currentPack.numLevels) {
			lastLevelGO.SetActive (success);
		}

		if (success) {
			GM.print ("Level completed");
			StartCoroutine(launchEndingAnimation());
		}
	}

	/// <summary>
	/// Checks once per frame until no tween is playing or two seconds pass, so placement flights
	/// finish before the ripple.
	/// </summary>
	IEnumerator launchEndingAnimation() {
		bool tweensPlaying = true;
		float currentTime = Time.time;
		while (tweensPlaying && (Time.time - currentTime) < 2.0f) {
			tweensPlaying = DOTween.TotalPlayingTweens() > 0;
			yield return null;
		}
		StartCoroutine(endingAnimation());
	}
	
	/// <summary>
	/// Punches one band of tiles and chains to the next. With horiz set, the band is a row y and
	/// the loop walks x through index x * height + y; otherwise it walks a column. A false
	/// direction counts bands from the far end. Every band starts in the same frame, but each
	/// band's tweens wait band * 0.2 s, so three rows fire at 0, 0.2 and 0.4 s. After the last band
	/// it waits, then switches orientation, flips direction after each horizontal pass, and stops
	/// once the level is no longer completed.
	/// </summary>
	IEnumerator endingAnimation(int band = 0, bool horiz = true, bool direction = true) {
		if (!GM.instance.currentPack.isLevelCompleted(GM.instance.currentLevel)) yield break;
		int height = GM.instance.currentPack.getCurrentHeight();
		int width = GM.instance.currentPack.getCurrentWidth();

		int max = horiz ? width : height;
		int end = horiz ? height : width;
		int col = direction ? band : end - band - 1; 
		Tweener tweeny = null;
		for (int i = 0; i < max; i++) {
			int tileNum = horiz ? (col + i*height) : (i + col * height);
			if (tileNum >= tiles.Count || tileNum < 0) continue;
			TileContents tile = tiles[tileNum];
			if (tile.thisTile == null) continue;
			tweeny = tile.thisTile.transform.DOPunchRotation(new Vector3(0,0,-20), 1.0f, 10, 1.0f).SetDelay(band * 0.2f);
		}
		if (band + 1 < end) {
			StartCoroutine (endingAnimation (band + 1, horiz, direction));
		} else {
			yield return tweeny.WaitForCompletion();
			StartCoroutine (endingAnimation (0, !horiz, horiz ? !direction : direction));
		}
	}
	
	
	void setTileColour(TileContents t, ColorBlock colour) {
		if (t != null && t.thisTile != null) {
			t.thisTile.colors = colour;
		}
	}
}
