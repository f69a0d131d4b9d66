// The host's part: the "menu" and "levels" scenes and their prefabs, built in code as the editor's scenes would hold them.
using System;
using Soomla.Store;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Scenes
{
	/// <summary>A fresh start: the engine, the store, the GM object, then the "menu" scene.</summary>
	public static void Start(string prefsFile)
	{
		Player.Reset(prefsFile);
		// Clears the store's event handlers, its items, its Initialized flag and the billing paid
		// flag, so a second Start keeps nothing the first set up; it runs before the Store
		// component is added below, so whatever that component sets up on the store is not cleared
		// again.
		SoomlaStore.Reset();
		// Each scene name is paired with the method that builds its objects; Load below asks for
		// "menu" by the name given here.
		Player.Register("menu", Menu);
		Player.Register("levels", Levels);
		// The GM object is built outside either scene; GM's Awake sets GM.instance and marks the
		// object DontDestroyOnLoad, so it and its Store component outlive scene loads.
		Player.Build(() =>
		{
			var gm = new GameObject("GM");
			gm.AddComponent<GM>();
			gm.AddComponent<Store>();
		});
		Player.Load("menu");
	}

	/// <summary>
	/// Every UI object is made here: parenting with false keeps local values rather than world
	/// position, so x,y become its anchored position and w,h its sizeDelta against the parent's
	/// anchors; a null parent leaves it at the root. The cast expects the object's transform to be
	/// a RectTransform.
	/// </summary>
	static GameObject Go(string name, Transform parent, float x = 0, float y = 0, float w = 100, float h = 100)
	{
		var go = new GameObject(name);
		var rt = (RectTransform)go.transform;
		rt.SetParent(parent, false);
		rt.anchoredPosition = new Vector2(x, y);
		rt.sizeDelta = new Vector2(w, h);
		return go;
	}

	/// <summary>
	/// Anchors span the parent corner to corner and sizeDelta is zero, so the rect fills the parent
	/// exactly; the position Go set stays, so callers build these objects at x = y = 0, as Label's
	/// defaults and Go's do.
	/// </summary>
	static RectTransform Stretch(GameObject go)
	{
		var rt = (RectTransform)go.transform;
		rt.anchorMin = Vector2.zero;
		rt.anchorMax = Vector2.one;
		rt.sizeDelta = Vector2.zero;
		return rt;
	}

	/// <summary>
	/// A text object of 100 by 40 unless w and h are given; Stretch or a layout group often
	/// replaces that size.
	/// </summary>
	static Text Label(string name, Transform parent, string text, float x = 0, float y = 0, float w = 100, float h = 40)
	{
		Text label = Go(name, parent, x, y, w, h).AddComponent<Text>();
		label.text = text;
		return label;
	}

	/// <summary>
	/// The Image goes on before the Button so the button has a graphic to draw and to catch clicks.
	/// A null text makes no child label, as with the pack's buy and play buttons, which carry their
	/// own labels; a null click adds no listener, so a caller can bind one later, as the level's
	/// Back button does.
	/// </summary>
	static Button Btn(string name, Transform parent, string text, float x, float y, float w, float h, UnityAction click = null)
	{
		GameObject go = Go(name, parent, x, y, w, h);
		go.AddComponent<Image>();
		var button = go.AddComponent<Button>();
		if (text != null) Stretch(Label("Label", go.transform, text).gameObject);
		if (click != null) button.onClick.AddListener(click);
		return button;
	}

	/// <summary>
	/// Made at the root with size w by h and passed through Player.Prefab before T is added; the
	/// caller gets T, and its gameObject is what the layouts receive as their prefab.
	/// </summary>
	static T Prefab<T>(string name, float w = 100, float h = 100) where T : Component => Player.Prefab(Go(name, null, 0, 0, w, h)).AddComponent<T>();

	/// <summary>A paged scroll view with its content anchored at the left edge and its page dots.</summary>
	static PagedScroll Scroll(string name, Transform parent, float y, float w, float h, GameObject blob, bool isPackBlob)
	{
		// The view fills w by h at height y; its content starts w wide and as tall as the view,
		// pinned by anchors and pivot to the view's left edge, so the HorizontalLayoutGroup lays
		// pages out from the left.
		GameObject view = Go(name, parent, 0, y, w, h);
		view.AddComponent<Image>();
		var scroll = view.AddComponent<PagedScroll>();
		var content = (RectTransform)Go("Content", view.transform).transform;
		content.anchorMin = Vector2.zero;
		content.anchorMax = new Vector2(0, 1);
		content.pivot = new Vector2(0, 0.5f);
		content.anchoredPosition = Vector2.zero;
		content.sizeDelta = new Vector2(w, 0);
		content.gameObject.AddComponent<HorizontalLayoutGroup>();
		scroll.content = content;
		// The dot row is a sibling of the view, not a child, placed 20 below the view's bottom
		// edge: for the menu scroll (y -20, h 560) that is -20 - 280 - 20 = -320.
		GameObject dots = Go(name + " Dots", parent, 0, y - h / 2 - 20, 0, 20);
		dots.AddComponent<HorizontalLayoutGroup>().spacing = 10;
		scroll.horizontalScrollbar = dots.AddComponent<PagedScrollbar>();
		scroll.horizontalScrollbar.blobPrefab = blob;
		scroll.horizontalScrollbar.isPackBlob = isPackBlob;
		return scroll;
	}

	static Dialogue Dialog(Transform parent)
	{
		// The Dialogue object itself has size 0; only its 600 by 240 panel draws, with Yes and No
		// 120 left and right of centre calling this dialogue's own yes and no.
		var dialogue = Go("Dialogue", parent, 0, 0, 0, 0).AddComponent<Dialogue>();
		dialogue.panel = Go("Panel", dialogue.transform, 0, 0, 600, 240);
		dialogue.panel.AddComponent<Image>();
		dialogue.question = Label("Question", dialogue.panel.transform, "", 0, 50, 560, 80);
		Btn("Yes", dialogue.panel.transform, "Yes", -120, -60, 180, 60, dialogue.yes);
		Btn("No", dialogue.panel.transform, "No", 120, -60, 180, 60, dialogue.no);
		// Only the panel is hidden; the Dialogue object stays active, which FindObjectOfType in
		// Dialogue.Instance needs in order to find it after a scene load.
		dialogue.panel.SetActive(false);
		return dialogue;
	}

	static void Menu()
	{
		// the page dot
		var blob = Prefab<BlobContents>("Blob", 20, 20);
		// The Off and On images lie on the same 20 by 20 spot; blobOn starts hidden, so a dot
		// shows its off image until it is lit.
		blob.blobOffImage = Go("Off", blob.transform, 0, 0, 20, 20).AddComponent<Image>();
		blob.blobOnImage = Go("On", blob.transform, 0, 0, 20, 20).AddComponent<Image>();
		blob.blobOn = blob.blobOnImage.gameObject;
		blob.blobOn.SetActive(false);

		// the pack page and the pack button
		var packPage = Prefab<GridLayoutGroup>("Pack Page", 1200, 560);
		// Three columns of 390 plus two gaps of 15 make 1200, the page width; three rows take 3 ×
		// 175 + 2 × 15 = 555 of its 560 height.
		packPage.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
		packPage.constraintCount = 3;
		packPage.cellSize = new Vector2(390, 175);
		packPage.spacing = new Vector2(15, 15);
		packPage.gameObject.AddComponent<LayoutElement>();
		var pack = Prefab<ButtonContents>("Pack Button", 390, 175);
		pack.gameObject.AddComponent<Image>();
		// Buy and Play both cover the whole 390 by 175 pack button, one laid over the other, each
		// with its own labels.
		pack.buyButtonGO = Btn("Buy", pack.transform, null, 0, 0, 390, 175).gameObject;
		pack.buyNameLabel = Label("Name", pack.buyButtonGO.transform, "", 0, 60, 360);
		pack.buyGridLabel = Label("Description", pack.buyButtonGO.transform, "", 0, 20, 360);
		pack.buyNumLevelsLabel = Label("Levels", pack.buyButtonGO.transform, "", -80, -30, 200);
		pack.buyDetailsLabel = Label("Details", pack.buyButtonGO.transform, "", -80, -65, 200);
		pack.keyIcon = Go("Key", pack.buyButtonGO.transform, 120, -40, 40, 40).AddComponent<Image>();
		pack.key2Icon = Go("Keys", pack.buyButtonGO.transform, 150, -40, 40, 40).AddComponent<Image>();
		pack.playButtonGO = Btn("Play", pack.transform, null, 0, 0, 390, 175).gameObject;
		pack.playNameLabel = Label("Name", pack.playButtonGO.transform, "", 0, 60, 360);
		pack.playGridLabel = Label("Description", pack.playButtonGO.transform, "", 0, 20, 360);
		pack.playDetailsLabel = Label("Progress", pack.playButtonGO.transform, "", -80, -30, 200);
		// The completed mark and the colour swatch hang on the pack itself, not on Buy or Play, so
		// hiding either of those does not hide them.
		pack.completedIcon = Go("Completed", pack.transform, 150, -50, 40, 40);
		pack.completedIcon.AddComponent<Image>();
		pack.swatchColorGO = Go("Swatch", pack.transform, -170, 60, 30, 30);
		pack.swatchColorGO.AddComponent<Image>();

		// the level panel and the level tile of the sub menu
		var levelPanel = Prefab<GridLayoutGroup>("Level Panel", 1200, 540);
		// Four columns with 20 of spacing and 20 of padding on every side; the cell size is not
		// set here.
		levelPanel.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
		levelPanel.constraintCount = 4;
		levelPanel.spacing = new Vector2(20, 20);
		levelPanel.padding = new RectOffset(20, 20, 20, 20);
		levelPanel.gameObject.AddComponent<LayoutElement>();
		var tile = Prefab<SubmenuTileContents>("Level Tile");
		tile.gameObject.AddComponent<Image>();
		tile.thisTile = tile.gameObject.AddComponent<Button>();
		tile.textLabel = Label("Label", tile.transform, "");
		tile.finishedIcon = Go("Finished", tile.transform, 30, -30, 30, 30);
		tile.finishedIcon.AddComponent<Image>();

		// the main menu
		GameObject main = Go("Main Menu", null, 0, 0, 1280, 720);
		main.AddComponent<Canvas>();
		// The key count sits 60 to the right of the key icon, near the top right of the 1280 by
		// 720 canvas.
		Text keysTotal = Label("Keys Total", main.transform, "", 560, 320, 80);
		Image key = Go("Key", main.transform, 500, 320, 40, 40).AddComponent<Image>();
		PagedScroll menuScroll = Scroll("Menu Scroll", main.transform, -20, 1200, 560, blob.gameObject, false);
		Transform pages = menuScroll.content;
		// The four fixed pages are children of the scroll content in this order, each the size of
		// the view, so Store is the first page and Help the second.
		GameObject store = Go("Store", pages, 0, 0, 1200, 560);
		GameObject help = Go("Help", pages, 0, 0, 1200, 560);
		Go("Blank 1", pages, 0, 0, 1200, 560);
		Go("Blank 2", pages, 0, 0, 1200, 560);
		// At this point the loop reaches only these four pages; each gets a LayoutElement, as the
		// pack page prefab has.
		foreach (Transform page in pages) page.gameObject.AddComponent<LayoutElement>();
		Label("Text", help.transform, "Place every number of the list in the grid. Pick a number, then drag across two tiles of a slot.", 0, 0, 1000, 200);

		// the sub menu
		GameObject sub = Go("Sub Menu", null, 0, 0, 1280, 720);
		sub.AddComponent<Canvas>();
		GameObject banner = Go("Banner", sub.transform, 0, 310, 1200, 80);
		Label("Title", banner.transform, "", -400, 0, 300);
		Label("Description", banner.transform, "", 0, 0, 500);
		Label("Count", banner.transform, "", 450, 0, 200);
		// isPackBlob is true for the level scroll and false for the menu scroll; both share one
		// dot prefab.
		PagedScroll levelScroll = Scroll("Level Scroll", sub.transform, -20, 1200, 540, blob.gameObject, true);

		// the controller
		GameObject controller = Go("Controller", null);
		// All five controllers live on one root object; the fields set below link them to this
		// scene's objects.
		var menuLayout = controller.AddComponent<MenuLayout>();
		var menuHandler = controller.AddComponent<MenuHandler>();
		var submenuLayout = controller.AddComponent<SubmenuLayout>();
		var submenuHandler = controller.AddComponent<SubmenuHandler>();
		var storePage = controller.AddComponent<StorePageHandler>();
		menuLayout.buttonPrefab = pack.gameObject;
		menuLayout.scrollerPanel = menuScroll.gameObject;
		menuLayout.contentPanel = packPage.gameObject;
		menuLayout.packKeysTotal = keysTotal;
		menuLayout.keyImage = key;
		// The chained assignments give the menu handler and the sub menu handler the same two
		// canvases.
		menuHandler.mainMenu = submenuHandler.mainMenuCanvas = main.GetComponent<Canvas>();
		menuHandler.subMenu = submenuHandler.submenuCanvas = sub.GetComponent<Canvas>();
		submenuLayout.buttonPrefab = tile.gameObject;
		submenuLayout.scrollParent = levelScroll.gameObject;
		submenuLayout.contentPanelPrefab = levelPanel.gameObject;
		submenuLayout.banner = banner;
		// The listener is bound to this submenuHandler instance, so the Back button can only be
		// made once the handler exists.
		Btn("Back", sub.transform, "Back", -560, 310, 120, 60, submenuHandler.backButtonHandler);

		// the store page
		storePage.smallKeyPrice = Label("Small Price", store.transform, "", -400, 0, 200);
		storePage.mediumKeyPrice = Label("Medium Price", store.transform, "", 0, 0, 200);
		storePage.largeKeyPrice = Label("Large Price", store.transform, "", 400, 0, 200);
		// Each buy button sits 80 below its price label at the same x; tiers 1 to 3 run from left
		// to right.
		Btn("Buy Small", store.transform, "5 keys", -400, -80, 200, 60, storePage.buyTier1);
		Btn("Buy Medium", store.transform, "10 keys", 0, -80, 200, 60, storePage.buyTier2);
		Btn("Buy Large", store.transform, "15 keys", 400, -80, 200, 60, storePage.buyTier3);
		Btn("Rate", store.transform, "Rate us", 0, -200, 200, 60, storePage.rateUs);

		// The sub menu starts hidden, so the menu scene opens on the main menu.
		sub.SetActive(false);
		// The menu's dialogue gets its own full-screen root object, made last.
		Dialog(Go("Dialogue Canvas", null, 0, 0, 1280, 720).transform);
	}

	static void Levels()
	{
		// the prefabs of the level screen
		var set = Prefab<GridLayoutGroup>("Number Set", 400, 40);
		// Only the kind of constraint is set; the column count is not set here.
		set.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
		var header = Prefab<NumberContents>("Header", 200, 40);
		// The header's Text sits on the object itself, while numbers and tiles carry theirs in a
		// child label behind a Button.
		header.textLabel = header.gameObject.AddComponent<Text>();
		var number = Prefab<NumberContents>("Number", 200, 40);
		number.gameObject.AddComponent<Image>();
		number.thisNumber = number.gameObject.AddComponent<Button>();
		number.textLabel = Label("Label", number.transform, "");
		var tile = Prefab<TileContents>("Tile");
		tile.gameObject.AddComponent<Image>();
		tile.thisTile = tile.gameObject.AddComponent<Button>();
		tile.textLabel = Label("Label", tile.transform, "");
		// A blank tile has an Image but no Button and no label, so it cannot be clicked and shows
		// no text.
		var blank = Prefab<TileContents>("Blank Tile");
		blank.gameObject.AddComponent<Image>();
		var digit = Prefab<Text>("Digit", 60, 60);
		// Flying digits take no raycasts, so one passing over the grid does not block clicks on
		// what lies under it.
		digit.raycastTarget = false;

		GameObject canvas = Go("Level Canvas", null, 0, 0, 1280, 720);
		canvas.AddComponent<Canvas>();
		GameObject panel = Go("Panel", canvas.transform, 0, -20, 1000, 600);
		panel.AddComponent<Image>();
		GameObject level = Go("Level", canvas.transform);
		var layout = level.AddComponent<LevelLayout>();
		var handler = level.AddComponent<LevelHandler>();
		// The background button is stretched over the panel and made before Grid and Numbers, so
		// those later siblings draw over it and catch clicks first; only clicks on empty panel
		// reach backgroundClicked.
		Stretch(Btn("Background", panel.transform, null, 0, 0, 0, 0, handler.backgroundClicked).gameObject);
		var grid = (RectTransform)Go("Grid", panel.transform).transform;
		// Anchored and pivoted at the panel's left middle, the grid grows rightwards from that
		// edge and stays centred vertically; its layout fixes the row count.
		grid.anchorMin = grid.anchorMax = grid.pivot = new Vector2(0, 0.5f);
		grid.gameObject.AddComponent<GridLayoutGroup>().constraint = GridLayoutGroup.Constraint.FixedRowCount;
		// EventHandler on the grid is given the Level object, which carries both LevelLayout and
		// LevelHandler.
		grid.gameObject.AddComponent<EventHandler>().controller = level;
		var numbers = (RectTransform)Go("Numbers", panel.transform, -16, -16, 400, 0).transform;
		// Numbers is pinned by anchor and pivot to the panel's top right corner, 16 in from each
		// edge and 400 wide, with height 0 before the vertical layout stacks the number sets.
		numbers.anchorMin = numbers.anchorMax = numbers.pivot = Vector2.one;
		numbers.gameObject.AddComponent<VerticalLayoutGroup>().spacing = 8;
		GameObject flying = Go("Flying", canvas.transform);
		// Flying covers the whole canvas and is made after the panel, so digits parented to it
		// draw above the grid.
		Stretch(flying);

		layout.canvasPanel = panel;
		layout.panelParent = grid.gameObject;
		layout.numberPanel = numbers.gameObject;
		layout.numberSetPanelPrefab = set.gameObject;
		layout.numberHeaderPrefab = header.gameObject;
		layout.numberButtonPrefab = number.gameObject;
		layout.buttonNormalPrefab = tile.gameObject;
		layout.buttonOffPrefab = blank.gameObject;
		handler.flyingTextPrefab = digit.gameObject;
		handler.flyingTextParent = flying;
		// Next and the Last Level label share the lower right corner, 60 apart in x.
		handler.nextButton = Btn("Next", canvas.transform, "Next", 560, -320, 140, 60, handler.nextLevel).gameObject;
		handler.lastLevelGO = Label("Last Level", canvas.transform, "Pack complete!", 500, -320, 240).gameObject;
		Btn("Reset", canvas.transform, "Start again", 0, -320, 200, 60, handler.resetGameGrid);
		Button back = Btn("Back", canvas.transform, "Back", -560, 320, 120, 60);
		// The handler is added to the Back button's own object first and its method is then bound
		// as the listener, which is why Btn gets no click here.
		back.onClick.AddListener(back.gameObject.AddComponent<BackButtonHandler>().backButtonHandler);
		// In this scene the dialogue goes inside the level canvas as its last child, so its panel
		// draws over everything else on it.
		Dialog(canvas.transform);
	}
}
