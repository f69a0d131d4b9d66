/*
 * Builds a level's screen in Awake: it sizes square tiles to the canvas, fills the grid, and lays
 * out the number list in one, two or three columns grouped by digit count. It then cuts the grid
 * into runs of two or more non-blank tiles, all rows first and then all columns. LevelHandler's
 * Start reads the tile, run and number lists filled here, and both classes index tiles as x *
 * height + y. Number buttons call LevelHandler.numberSelection, and the grid slides in from the
 * left through a tweened padding.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.UI;

using DG.Tweening;

public class LevelLayout : MonoBehaviour {
	
	public GameObject canvasPanel;
	public GameObject panelParent;
	public GameObject numberPanel;
	public GameObject numberSetPanelPrefab;
	public GameObject numberHeaderPrefab;
	public GameObject numberButtonPrefab;
	public GameObject buttonNormalPrefab;
	public GameObject buttonOffPrefab;
	
	/// <summary>
	/// Grid cells in index order; an entry is null when the instantiated prefab has no
	/// TileContents.
	/// </summary>
	[HideInInspector]
	public List<TileContents> tileList;
	/// <summary>
	/// Each inner list is one run; its index here is the target id that numbers store.
	/// </summary>
	[HideInInspector]
	public List<List<TileContents>> targetList;
	[HideInInspector]
	public List<NumberContents> numberList;
	
	// Record these so we know how much space we have left
	private int tileSize;
	
	private int border = 16;
	/// <summary>
	/// Gap between tiles, looked up by the larger grid dimension, which must be at most 12; a 5 x 5
	/// grid gets 7.
	/// </summary>
	private int[] tileSpacing = { 0, 0, 000, 8, 8, 7, 6, 5, 4, 3, 3, 3, 3};
	private int spacing;
	
	private int currentWidth;
	private int currentHeight;
	
	// Magic numbers for the length of numbers needed
    // Number, columns, tileX, tileY, FontSize
    private int[][] columnData = new int[][] { new int[] {10, 1, 250, 45, 32 }, new int[] {11, 2, 150, 42, 24 }, new int[] {100, 3, 100, 25, 20 }};
	// Set these
	LevelHandler handler;
	GridLayoutGroup glg;
	// Use this for initialization
	void Awake () {
		// Tiles take the smaller of the height and width left per tile after the gaps and a
		// 16-unit border on each side, with width capped at 53% of the panel. For a 1000 x 600
		// panel and a 5 x 5 grid, the gap is 7 and lost space is 28. Height gives (600 - 28 - 32)
		// / 5 = 108 and width gives min(940, 530) / 5 = 106, so the tile is 106. The number panel
		// gets 1000 - 590 = 410.
		currentWidth = GM.instance.currentPack.getCurrentWidth();
		currentHeight = GM.instance.currentPack.getCurrentHeight();
		spacing = tileSpacing[Mathf.Max (currentHeight,currentWidth)];
		
		RectTransform rt = canvasPanel.GetComponent<RectTransform>();
		float spaceLostVert = spacing * (currentHeight - 1.0f);
		float spaceLostHorz = spacing * (currentWidth - 1.0f);
		float tileSpaceHeight = rt.rect.height - spaceLostVert - border*2;
		float tileSpaceWidth = rt.rect.width - spaceLostHorz - border*2;
		tileSpaceWidth = Mathf.Min(tileSpaceWidth, rt.rect.width * 0.53f);
		float tileHeight = tileSpaceHeight / currentHeight;
		float tileWidth = tileSpaceWidth / currentWidth;
		
		tileSize = (int) Mathf.Min(tileHeight, tileWidth);
		if (currentHeight == 3) tileSize = Mathf.Min(tileSize, 150);
		if (currentHeight == 4) tileSize = Mathf.Min(tileSize, 120);
		float spaceRequired = border * 2 + currentWidth * tileSize + spaceLostHorz;
		// Firstly set the numbers width
		VerticalLayoutGroup vertgroup = numberPanel.GetComponent<VerticalLayoutGroup>();
		RectTransform vertpanel = vertgroup.GetComponent<RectTransform>();
		vertpanel.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rt.rect.width - spaceRequired);
		
		handler = GetComponent<LevelHandler>();
		
		tileList = new List<TileContents>();
		numberList = new List<NumberContents>();
		
		// Order matters: the runs read tileList, so the grid must exist before buildNumberTargets.
		addPanel(GM.instance.currentLevel);
		addNumberList(GM.instance.currentLevel);
		buildNumberTargets(GM.instance.currentLevel);
		// Put the panel behind the numbers now they're scaled
		canvasPanel.transform.SetSiblingIndex (0);
	}
	
	/// <summary>
	/// Blank tiles come from buttonOffPrefab, and non-blank tiles get a font sized from the tile.
	/// The grid layout then receives the row count as its constraint, the border as left padding,
	/// the gap and the cell size.
	/// </summary>
	private void addPanel(int levelNum){
		// Foreach button on the panel
		// Tiles are created column by column to match index = x * height + y.
		for (int tile = 0; tile < currentWidth * currentHeight; tile++) {
			GameObject button;
			Pack.TileType tileType = GM.instance.currentPack.getTileType(levelNum, tile);
			switch(tileType) {
			case Pack.TileType.BLANK :
				button = (GameObject) Instantiate(buttonOffPrefab);
				break;
			default : 
				button = (GameObject) Instantiate(buttonNormalPrefab);
				break;
			}
			
			TileContents tileInfo = button.GetComponentInChildren<TileContents>();
			if (tileInfo != null) {
				tileInfo.levelId = levelNum;
				tileInfo.tileType = tileType;
				tileInfo.tileId = tile;
				if (tileType != Pack.TileType.BLANK) tileInfo.textLabel.fontSize = fontSizeFromTileSize(tileSize);
			}
			tileList.Add(tileInfo);

			button.name = "Tile " + tile;
			button.transform.SetParent(panelParent.transform);
			button.transform.localScale = Vector3.one;
		}
		glg = panelParent.GetComponent<GridLayoutGroup>();
		glg.constraintCount = currentHeight;
		glg.padding.left = border;
		glg.spacing = new Vector2(spacing,spacing);
		glg.cellSize = new Vector2(tileSize, tileSize);

		// Tweens val from -600 to the border over 0.5 s; animate copies each value into the grid's
		// left padding.
		DOTween.To (()=> val, x=> val = x, border, 0.5f).SetEase(Ease.OutSine).OnUpdate(animate);
	}
	
	private float val = -600.0f;
	
	/// <summary>
	/// Adds a set panel with header cells each time the digit count changes, then one button per
	/// number. Numbers must be grouped by length, since a length that comes back later opens a new
	/// set. Each number's saved target comes from the level values at the same index.
	/// </summary>
	private void addNumberList(int levelNum) {
		// First work out the number of columns (assume all numbers the same size)
		string[] numbers = GM.instance.currentPack.numbers[levelNum];
		int[] targets = GM.instance.currentPack.getLevelValues(levelNum);
		
		int numIndex = 0;
		int numberLength = 0;

		GameObject setGO = null;
		
		GM.print(levelNum + ": rows1 " + getRowCount (numbers, 1) + ", rows2 " + getRowCount(numbers, 2) + ", rows3 " + getRowCount(numbers, 3));
		
		int[] numRows = new int[4];
		numRows[1] = getRowCount (numbers, 1);
		numRows[2] = getRowCount (numbers, 2);
		numRows[3] = getRowCount (numbers, 3);
		int colCount = 0, tileX = 0, tileY = 0, fontSize = 0;
		// Rows are tried in order as {max rows, columns, cell width, cell height, font size}. The
		// list uses one column if it needs at most 10 rows, else two if at most 11, else three if
		// at most 100.
		foreach(int[] data in columnData) {
			if ( ((data[1] == 1) && numRows[1] <= data[0]) ||
			     ((data[1] == 2) && numRows[2] <= data[0]) ||
			     ((data[1] == 3) && numRows[3] <= data[0])) {
				colCount = data[1];
				tileX = data[2];
				tileY = data[3];
				fontSize = data[4];
				break;
			}
		}
		
		int alternator = 0;
		foreach(string number in numbers) {

			if (number.Length != numberLength) {
				// Move onto the next set
				alternator = 0;
				numberLength = number.Length;
				
				setGO = (GameObject)Instantiate(numberSetPanelPrefab);
				setGO.name = "Set " + numberLength;
				
				GridLayoutGroup setGlg = setGO.GetComponent<GridLayoutGroup>();
				if (setGlg) {
					setGlg.cellSize = new Vector2(tileX, tileY);
					setGlg.constraintCount = colCount;
				}
				setGO.transform.SetParent(numberPanel.transform);
				setGO.transform.localScale = Vector3.one;
				
				// Headers fill a whole layout row: centred in one column, split as "- n" and " -"
				// across two, or placed between blank cells across three, so the label sits
				// mid-row.
				if (colCount == 1) {
					GameObject headerGO = (GameObject)Instantiate(numberHeaderPrefab);
					NumberContents headerContents = headerGO.GetComponentInChildren<NumberContents>();
					headerContents.textLabel.fontSize = fontSize;
					headerContents.textLabel.text = "- " + numberLength + " -"; 
					headerContents.textLabel.alignment = TextAnchor.MiddleCenter;
					headerContents.name = numberLength.ToString ();
					headerGO.transform.SetParent(setGO.transform);
					headerGO.transform.localScale = Vector3.one;
				}
				if (colCount == 2) {
					GameObject headerGO = (GameObject)Instantiate(numberHeaderPrefab);
					NumberContents headerContents = headerGO.GetComponentInChildren<NumberContents>();
					headerContents.textLabel.fontSize = fontSize;
					headerContents.textLabel.text = "- " + numberLength; 
					headerContents.textLabel.alignment = TextAnchor.MiddleRight;
					headerContents.name = numberLength.ToString ();
					headerGO.transform.SetParent(setGO.transform);
					headerGO.transform.localScale = Vector3.one;
					
					GameObject headerGO2 = (GameObject)Instantiate(numberHeaderPrefab);
					NumberContents headerContents2 = headerGO2.GetComponentInChildren<NumberContents>();
					headerContents2.textLabel.text = " -"; 
					headerContents2.textLabel.alignment = TextAnchor.MiddleLeft;
					headerContents2.textLabel.fontSize = fontSize;
					headerGO2.transform.SetParent(setGO.transform);
					headerGO2.transform.localScale = Vector3.one;
				}
				if (colCount == 3) {
					GameObject headerGO = (GameObject)Instantiate(numberHeaderPrefab);
					// Blank panel
					headerGO.transform.SetParent(setGO.transform);
					headerGO.transform.localScale = Vector3.one;
					
					GameObject headerGO2 = (GameObject)Instantiate(numberHeaderPrefab);
					NumberContents headerContents = headerGO2.GetComponentInChildren<NumberContents>();
					headerContents.textLabel.fontSize = fontSize;
					headerContents.textLabel.text = "- " + numberLength + " -"; 
					headerContents.textLabel.alignment = TextAnchor.MiddleCenter;
					headerContents.name = numberLength.ToString ();
					headerGO2.transform.SetParent(setGO.transform);
					headerGO2.transform.localScale = Vector3.one;

					GameObject headerGO3 = (GameObject)Instantiate(numberHeaderPrefab);
					headerGO3.transform.SetParent(setGO.transform);
					headerGO3.transform.localScale = Vector3.one;
				}
			}
			
			GameObject numGO = (GameObject)Instantiate(numberButtonPrefab);
			NumberContents numberContents = numGO.GetComponentInChildren<NumberContents>();
			numberContents.textLabel.text = number;
			numberContents.textLabel.fontSize = fontSize;
			numberContents.levelId = levelNum;
			numberContents.numberLength = number.Length;
			numberContents.numberTarget = targets[numIndex];
			numberContents.numberId = numIndex++;
			
			if (numberContents.thisNumber != null && handler != null) {
				// numberContents is declared inside the loop, so each listener passes its own
				// number.
				numberContents.thisNumber.onClick.AddListener(() => handler.numberSelection(numberContents));
			}
			numGO.name = "Number " + number;
			numGO.transform.SetParent(setGO.transform);
			numGO.transform.localScale = Vector3.one;
			numberList.Add(numberContents);
			// Three-column sets of numbers longer than 8 digits insert a blank after the first
			// number of each row: alternator goes 0, then 2, then 0, giving rows of number, blank,
			// number.
			if (numberLength > 8 && alternator == 0 && colCount == 3) {
				alternator = (alternator+1)%colCount;
				GameObject blankGo = (GameObject) Instantiate(numberButtonPrefab);
				blankGo.transform.SetParent(setGO.transform);
				blankGo.transform.localScale = Vector3.one;
			}
			alternator = (alternator+1)%colCount;
		}
	}
	
	/// <summary>
	/// Counts one header row per run of equal length plus ceil(count / cols) rows for each run. For
	/// lengths 3, 3, 3, 4, 4 at two columns this gives 2 + 2 + 1 = 5.
	/// </summary>
	private int getRowCount(string[] numbers, int cols = 1) {
		int rows = 0;
		// First get all the cells 
		
		// One blank cell after each column
		int currentNumLength = 0;
		int currentNumCount = 0;
		int headerCount = 0;
		foreach(string number in numbers) {
			if (number.Length != currentNumLength) {
				headerCount++;
				currentNumLength = number.Length;
				// Closes the previous run; on the first number the count is 0 and adds nothing.
				rows += Mathf.CeilToInt((float) currentNumCount / (float) cols);
				currentNumCount = 0;
			}
			currentNumCount++;
		}
		rows += headerCount;
		rows += Mathf.CeilToInt((float) currentNumCount / (float) cols);
		return rows;
	}
	
	private void buildNumberTargets(int levelNum) {
		targetList = new List<List<TileContents>>();
		addTargets(false);
		addTargets(true);
	}
	
	/// <summary>
	/// Walks each row, or each column when vertical, collecting non-blank tiles. A blank tile or
	/// the line's end closes a run, and single-tile runs are dropped, so a row N N B N yields one
	/// run of two.
	/// </summary>
	private void addTargets(bool vertical) {
		// Foreach number set
		int lineCount = vertical ? currentWidth : currentHeight;
		int lineLength = vertical ? currentHeight : currentWidth;
		
		List<TileContents> newTarget = new List<TileContents>();
		for (int line = 0; line < lineCount; line++) {
			for (int along = 0; along < lineLength; along++) {
				int tileNum = vertical ? (line*currentHeight+along) : (along*currentHeight+line);
				TileContents tile = tileList[tileNum];
				if (tile.tileType != Pack.TileType.BLANK) {
					newTarget.Add (tileList[tileNum]);
				} else {
					// We hit a hole; so save this one
					if (newTarget.Count > 0) {
						if (newTarget.Count > 1) targetList.Add (newTarget);
						newTarget = new List<TileContents>();
					}
				}
			}
			if (newTarget.Count > 0) {
				if (newTarget.Count > 1) targetList.Add (newTarget);
				newTarget = new List<TileContents>();
			}
		}
	}

	/// <summary>
	/// Font size is 65% of the tile size, truncated, so a 106 tile gets 68.
	/// </summary>
	private int fontSizeFromTileSize(float tileSize) {
		float multiplier =  0.65f;
		return (int) (tileSize * multiplier);
	}

	/// <summary>
	/// Changing padding alone does not reposition the cells, so each tween update marks the grid
	/// for rebuild.
	/// </summary>
	void animate() {
		panelParent.GetComponent<GridLayoutGroup>().padding.left = (int) val;
		LayoutRebuilder.MarkLayoutForRebuild(panelParent.transform as RectTransform);
	}
}
