using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Builds the level tiles of the current pack as pages of numLevelsPerPanel tiles each, sized to
/// fit one page.
/// </summary>
public class SubmenuLayout : MonoBehaviour {
	
	public GameObject buttonPrefab;					// prefab level button
	public GameObject scrollParent;					// link to scroll panel
	public GameObject contentPanelPrefab;			// a panel to put 12 tiles on
	public GameObject banner;						// the banner to update

	private RectTransform scrollContent;			// link to the scrolly content
	private int tileSize;							// the square size of the buttons
	private SubmenuHandler handler;					// link to submenu script
	private int numPanels;							// number of scroll panels to create
	private int numColumnsPerPanel;					// number of columns per total number of level buttons
	private int numRowsPerPanel;					// number of rows per total number of level buttons
	private Vector2 spacing;						// spacing between panels
	
	private float newWidth;							// calculated width of the scroll panels

	private PagedScroll pagedScroll;				// link to the scroll script

	private Color buttonNormalCol;					// color for uncompleted buttons
	private Color buttonCompletedCol;				// color for completed buttons
	
	public int numLevelsPerPanel = 12;				// how many levels per panel
	
	public void launch() {										// start submenu setup if this pack is unlocked
		pagedScroll = scrollParent.GetComponent<PagedScroll> ();
		scrollContent = pagedScroll.content;

		// remove all objects first
		foreach (Transform child in scrollContent.transform) {
			// Tiles from a previously opened pack are removed before the new set is built.
			GameObject.Destroy(child.gameObject);
		}
		
		int levelId = 0;											// level to add to panels

		RectTransform parentRect = scrollParent.GetComponent<RectTransform>();
		newWidth = parentRect.rect.width;

		// deal with panel layout
		RectOffset padding = new RectOffset();
		
		// find square size of level buttons
		if (contentPanelPrefab) {
			GridLayoutGroup grid = contentPanelPrefab.GetComponent<GridLayoutGroup>();
			padding = grid.padding;
			spacing = grid.spacing;
			// The grid uses a fixed column count, so rows follow from the tiles per panel.
			numColumnsPerPanel = grid.constraintCount;					// a constraint of columns, so just need to calculate rows
		}

		// 30 levels at 12 per panel give 3 panels, the last holding 6 tiles.
		numPanels = Mathf.CeilToInt((float)GM.instance.currentPack.numLevels / (float)numLevelsPerPanel);
		numRowsPerPanel = Mathf.CeilToInt((float)numLevelsPerPanel / (float)numColumnsPerPanel);


		float totalSpacingY = spacing.y * (numRowsPerPanel - 1);
		float heightLeft = scrollContent.rect.height - totalSpacingY - padding.vertical;
		// Tile size is the smaller of width and height share, so 4 columns by 3 rows fit both ways
		// as squares.
		int heightSize = (int)(heightLeft / numRowsPerPanel);
		
		float totalSpacingX = spacing.x * (numColumnsPerPanel -1);
		float widthLeft = newWidth - totalSpacingX - padding.horizontal;
		int widthSize = (int)(widthLeft / numColumnsPerPanel);
		tileSize = Mathf.Min ( widthSize, heightSize);

		buttonNormalCol 	= GM.instance.getPackTheme(GM.themeColours.ButtonLocked);
		buttonCompletedCol 	= GM.instance.getPackTheme(GM.themeColours.Primary);
		handler = GetComponent<SubmenuHandler>();
		
		// create a panel
		for (int i = 0; i < numPanels; i++) {
			
			addPanel (i, levelId);
			levelId += numLevelsPerPanel;

		}			

		// update banner labels
		Text[] texts = banner.GetComponentsInChildren<Text> ();
		if (texts != null && texts.Length >= 3) {
			texts[0].text = GM.instance.currentPack.title;
			texts[1].text = GM.instance.currentPack.description;
			texts[2].text = GM.instance.currentPack.getNumLevelsCompleted() + "/" + GM.instance.currentPack.numLevels;
		}

		// set last scroll position manually
		pagedScroll.childrenCount = numPanels;
		
		float startScroll = 0.0f;
		if ( numPanels > 1 && GM.instance.currentLevel >= 0) {
			// Opens on the panel holding the current level, e.g. level 14 at 12 per panel starts
			// on the second panel.
			startScroll = newWidth * (GM.instance.currentLevel / numLevelsPerPanel);
		} 
		// The full scroll range is one page short of the total width, since the last page starts
		// at that offset.
		pagedScroll.scrollTo ( startScroll, newWidth * (numPanels - 1));
	}

	private void addPanel(int panelNum, int startLevel) {
		GameObject instance =	(GameObject)Instantiate(contentPanelPrefab);
		instance.name = "Panel " + panelNum;
		// add panel with prefab

		// add the requested number of levels to this panel
		for (int i = startLevel; i < startLevel + numLevelsPerPanel && i < GM.instance.currentPack.numLevels; i++) {
			
			bool isCompleted = GM.instance.currentPack.isLevelCompleted(i);

			// create the new tile with the prefab
			GameObject tile = (GameObject) Instantiate (buttonPrefab);			// instatiate a button prefab on this menu
			SubmenuTileContents tileContents = tile.GetComponentInChildren<SubmenuTileContents>();

			if (tileContents != null && tileContents.textLabel != null) {
				// Label font is half the tile size, so a 100 pixel tile gets size 50 text.
				tileContents.textLabel.fontSize = Mathf.RoundToInt(tileSize / 2);
				tileContents.levelId = i;
				// Tiles show levels numbered from 1 while levelId stays zero based.
				tileContents.textLabel.text = (i + 1).ToString();
				tileContents.finishedIcon.SetActive (isCompleted);

				Image img = tile.GetComponent<Image>();
				img.color = isCompleted? buttonCompletedCol : buttonNormalCol;
			}
			// onclick action
			if (tileContents.thisTile != null && handler != null) {
				tileContents.thisTile.onClick.AddListener( delegate {
					handler.tileSelection(tileContents);
				});
			
			}


			tile.name = "Tile " + i;
			
			tile.transform.SetParent(instance.transform);
			// Reset scale after reparenting since the parent is not told to keep world position.
			tile.transform.localScale = Vector3.one;
			
			instance.transform.SetParent (scrollContent);
		}			
		
		// resize tile cells to match size calculated - that should make them all fit nicely
		GridLayoutGroup grp = instance.GetComponent<GridLayoutGroup>();
		grp.cellSize = new Vector2(tileSize, tileSize);
		// also need to set minimum size of the parent objects, since the combined width of all the panels is quite large
		LayoutElement el = instance.GetComponent<LayoutElement>();
		if (el) {
			// Each panel must be at least a full page wide, or the layout squeezes all panels into
			// the view.
			el.minWidth = newWidth;
		}

		instance.transform.localScale = Vector3.one;

	}
}
