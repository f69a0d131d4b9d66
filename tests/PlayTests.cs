/*
 * Drives a fresh game through the Game harness, which feeds typed commands such as click, drag,
 * key, wait and show to Player and returns what they print, then checks scene text, component
 * state and saved progress. Each test builds its own Game, and tests that need state kept across a
 * restart give a second Game the same temp prefs file. Statics such as Billing.paid, GM.instance
 * and Player.Quit are set or read directly, so these tests depend on the assembly's tests running
 * one at a time.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Soomla;
using Soomla.Store;
using UnityEngine;
using Xunit;

/// <summary>What a player does on each screen, typed into the player as a new player would.</summary>
public class PlayTests
{
	[Fact]
	public void StartShowsPacksKeysAndDotsWithHelpOnlyFirstAndResetTakesPacksBack()
	{
		// All three Game instances below share this prefs path, so purchases made under the first
		// are seen by the second and then reset by the third.
		string prefs = Game.TempPrefs();
		var game = new Game(prefs);
		game.Do("wait 3");
		string page = game.Show("Pack 0");
		// Each swatch line is printed with a position, so counting "Swatch @" counts swatches:
		// nine on Pack 0 and seven on Pack 1.
		Assert.Equal(9, Regex.Matches(page, "Swatch @").Count);
		Assert.Equal(7, Regex.Matches(game.Show("Pack 1"), "Swatch @").Count);
		// The two leading spaces match only a Play entry nested under the pack, and there must be
		// exactly one.
		Assert.Single(Regex.Matches(page, "  Play @"));
		Assert.Matches("Progress @\\S+ \"0 / 13\"", page);
		Assert.Matches("Levels @\\S+ \"2 levels\"", page);
		// Only the single-key buy option is visible on Corner Shop, while the plural Keys child is
		// printed as hidden.
		Assert.DoesNotContain("[hidden]", game.Show("Corner Shop/Buy/Key"));
		Assert.Contains("[hidden]", game.Show("Corner Shop/Buy/Keys"));
		Assert.Equal("0", game.Text("Keys Total"));
		// Dot returns the index of the blob whose Off line is followed by a positioned On line. Of
		// the six dots, dot 3 is lit on a fresh start.
		Assert.Equal(6, Regex.Matches(game.Show("Menu Scroll Dots"), "Blob").Count);
		Assert.Equal(3, game.Dot("Menu Scroll Dots"));

		// Buys go through only when billing is paid. The store test shows that unpaid buys leave
		// the balance at 0.
		Billing.paid = true;
		StoreInventory.BuyItem(StoreAssets.PURCHASE_KEYS_SMALL_ID);
		StoreInventory.BuyItem("pack001");
		game = new Game(prefs);
		game.Do("wait 3");
		Assert.Equal(0, game.Dot("Menu Scroll Dots"));
		Assert.True(game.Shown("Corner Shop/Play"));
		// Buy Small gives 5 keys, as the unlock test shows, and buying pack001 spends one, so 5 -
		// 1 = 4 after the restart.
		Assert.Equal("4", game.Text("Keys Total"));

		// The ready callback sets GM's reset flag before the first frame, and Corner Shop goes
		// back from Play to Buy.
		game = new Game(prefs, () => GM.instance.reset = true);
		Assert.True(game.Shown("Corner Shop/Buy"));
		Assert.False(game.Shown("Corner Shop/Play"));
	}

	[Fact]
	public void SwipeSnapsToTheNextOrPreviousPageAndTheDotsFollow()
	{
		var game = new Game();
		// A 200-pixel drag left moves one page, so the lit dot goes from 3 to 4. Help moves from
		// 640 to -560, which gives a page width of 1200.
		game.Do("wait 3", "drag 900 340 700 340", "wait 2");
		Assert.Equal(4, game.Dot("Menu Scroll Dots"));
		Assert.Equal(-560, game.At("Help").x);
		// A 300-pixel drag right returns to dot 3 and puts Help back at 640.
		game.Do("drag 300 340 600 340", "wait 2");
		Assert.Equal(3, game.Dot("Menu Scroll Dots"));
		Assert.Equal(640, game.At("Help").x);
	}

	[Fact]
	public void OpeningAPackListsItsLevelsInPagesOf12WithBannerAndCompletedMarks()
	{
		var game = new Game();
		// Level 0 is marked done before the pack opens, so the banner shows 1/13 and only Tile 0
		// carries Finished.
		GM.instance.packs[0].setLevelCompleted(0, true);
		game.Do("click First Steps/Play");
		Assert.Equal("First Steps", game.Text("Banner/Title"));
		Assert.Equal("1/13", game.Text("Banner/Count"));
		// The 13 levels split as 12 tiles on Panel 0 and one on Panel 1.
		Assert.Equal(12, Regex.Matches(game.Show("Panel 0"), "Tile \\d+ @").Count);
		Assert.Single(Regex.Matches(game.Show("Panel 1"), "Tile \\d+ @"));
		Assert.Contains("Finished", game.Show("Tile 0"));
		Assert.DoesNotContain("Finished", game.Show("Tile 1"));
		Assert.Equal(0, game.Dot("Level Scroll Dots"));
	}

	[Fact]
	public void UnlockingALockedPackSpendsAKeyAndTurnsItsButtonToPlay()
	{
		var game = new Game();
		// With billing paid, Buy Small raises the key total from 0 to 5.
		Billing.paid = true;
		game.Do("click Buy Small");
		Assert.Equal("5", game.Text("Keys Total"));
		// A player who holds keys is asked to spend one, instead of being sent to the store as in
		// the next test.
		game.Do("click Corner Shop/Buy");
		Assert.Equal("Unlock Corner Shop with 1 key?", game.Text("Question"));
		game.Do("click Yes");
		// The key icon is scaled above 1 right after Yes and is back to exactly 1 after a
		// one-second wait.
		Assert.True(Object.FindObjectOfType<MenuLayout>().keyImage.transform.localScale.x > 1);
		Assert.True(game.Shown("Corner Shop/Play"));
		Assert.False(game.Shown("Corner Shop/Buy"));
		Assert.Equal("4", game.Text("Keys Total"));
		game.Do("wait 1");
		Assert.Equal(1, Object.FindObjectOfType<MenuLayout>().keyImage.transform.localScale.x);
	}

	[Fact]
	public void ALockedPackWithoutKeysOffersTheStore()
	{
		var game = new Game();
		// With zero keys, Yes closes the question and scrolls the menu to dot 2.
		game.Do("wait 3", "click Corner Shop/Buy");
		Assert.Equal("Not enough keys. Visit the store?", game.Text("Question"));
		game.Do("click Yes", "wait 3");
		Assert.False(game.Shown("Question"));
		Assert.Equal(2, game.Dot("Menu Scroll Dots"));
	}

	[Fact]
	public void StorePageShowsMarketPricesBuysGoUnpaidAndRateOpensTheMarket()
	{
		var game = new Game();
		// Billing is left unpaid here, so the three buys leave both the label and the store's key
		// balance at 0.
		Assert.Equal("$0.79", game.Text("Small Price"));
		Assert.Equal("$1.49", game.Text("Medium Price"));
		Assert.Equal("$2.29", game.Text("Large Price"));
		game.Do("click Buy Small", "click Buy Medium", "click Buy Large");
		Assert.Equal("0", game.Text("Keys Total"));
		Assert.Equal(0, StoreInventory.GetItemBalance(StoreAssets.KEY_CURRENCY_ID));
		// Rate prints an OpenURL for the market and stores Rated=1. The rate-prompt test relies on
		// that value to stop asking.
		Assert.Contains("OpenURL market://details?id=", game.Do("click Rate"));
		Assert.Equal(1, PlayerPrefs.GetInt("Rated"));
	}

	[Fact]
	public void BackFromTheLevelListShowsTheMainMenuAndEscapeThereQuits()
	{
		var game = new Game();
		// Back and Escape both leave the level list for the main menu. Player.Quit becomes true
		// only when Escape is pressed on the main menu.
		game.Do("click First Steps/Play", "click Back");
		Assert.True(game.Shown("Main Menu"));
		Assert.False(game.Shown("Sub Menu"));
		game.Do("click First Steps/Play", "key Escape");
		Assert.True(game.Shown("Main Menu"));
		Assert.False(game.Shown("Sub Menu"));
		Assert.False(Player.Quit);
		game.Do("key Escape");
		Assert.True(Player.Quit);
	}

	[Fact]
	public void ChoosingALevelOpensItsGridSizedToThePanelWithItsNumbersGroupedByLength()
	{
		var game = new Game();
		// The 0.1-second wait catches the grid mid-slide. A further second leaves tile 0 further
		// right, at (231, 498) with a 150 by 150 size.
		game.Do("click First Steps/Play", "click Tile 0", "wait 0.1");
		var layout = Object.FindObjectOfType<LevelLayout>();
		float start = layout.tileList[0].transform.position.x;
		game.Do("wait 1");
		Assert.True(layout.tileList[0].transform.position.x > start);
		Assert.Equal(new Vector2(231, 498), (Vector2)layout.tileList[0].transform.position);
		Assert.Equal(new Vector2(150, 150), ((RectTransform)layout.tileList[0].transform).rect.size);
		Assert.Equal(6, layout.targetList.Count);
		string numbers = game.Show("Numbers");
		// Numbers are grouped by digit count: the two-digit set (29, 81) comes before the
		// three-digit set (841, 189, 482, 199).
		Assert.Matches("(?s)Set 2.*\"- 2 -\".*29.*81.*Set 3.*\"- 3 -\".*841.*189.*482.*199", numbers);
	}

	[Fact]
	public void PlayPlacesASelectedNumberDraggedAcrossItsSlot()
	{
		var game = new Game();
		LevelLayout layout = game.Open("First Steps", 0);
		game.Do("click Number 29");
		Color on = GM.instance.getPackTheme(GM.themeColours.ButtonSelected);
		// Selecting 29 lights tiles 0, 1, 5 and 8, which are the tiles of the two two-tile slots,
		// "0 1" and "5 8".
		Assert.Equal(new[] { 0, 1, 5, 8 }, layout.tileList.Where(t => t.thisTile && t.thisTile.colors.normalColor.Equals(on)).Select(t => t.tileId));
		// from tile 1 over the blank into tile 5, which share no slot, and resting there: nothing is placed
		Vector2 from = layout.tileList[1].transform.position, into = layout.tileList[5].transform.position;
		// The end point lies 0.75 of the way across and 1.25 of the way down from tile 1 toward
		// tile 5. Number 0 stays interactable, so nothing is placed.
		game.Drag(from, new Vector2(from.x + (into.x - from.x) * 0.75f, from.y + (into.y - from.y) * 1.25f));
		Assert.True(layout.numberList[0].thisNumber.interactable);
		// A drag from 5 to 8 covers slot "5 8" and places 29, which disables its button.
		game.Drag(layout.tileList[5].transform.position, layout.tileList[8].transform.position);
		Assert.False(layout.numberList[0].thisNumber.interactable);
		game.Do("wait 1");
		// Tiles writes "." for an empty tile and "#" for a tile with no label, so 2 and 9 sit in
		// tiles 5 and 8.
		Assert.Equal("..#..2..9", game.Tiles(layout));
	}

	[Fact]
	public void StartAgainEmptiesTheGrid()
	{
		var game = new Game();
		LevelLayout layout = game.Open("First Steps", 0);
		game.Place(layout, 0);
		game.Do("click Reset");
		Assert.Equal("Start again?", game.Text("Question"));
		// Yes empties the grid down to the blank and makes every number selectable again.
		game.Do("click Yes");
		Assert.Equal("..#......", game.Tiles(layout));
		Assert.All(layout.numberList, n => Assert.True(n.thisNumber.interactable));
	}

	[Fact]
	public void CompletingALevelSavesItShowsNextAndPlaysTheEnding()
	{
		var game = new Game();
		LevelLayout layout = game.Open("First Steps", 0);
		// Solve places every number in list order, and the last placement completes the level.
		game.Solve(layout);
		Assert.True(GM.instance.packs[0].isLevelCompleted(0));
		Assert.True(game.Shown("Next"));
		Assert.False(game.Shown("Last Level"));
		// Half a second after completion at least one tile is rotated about z.
		game.Do("wait 0.5");
		Assert.Contains(layout.tileList, t => t.thisTile && t.transform.localEulerAngles.z != 0);
		// Next raises currentLevel to 1 and loads that level, whose list contains 573.
		game.Do("click Next", "wait 1");
		Assert.Equal(1, GM.instance.currentLevel);
		Assert.Contains("Number 573", game.Show("Numbers"));
	}

	[Fact]
	public void BackFromALevelReopensThePacksListAtThatLevelsPanel()
	{
		var game = new Game();
		// Tile 12 is the only tile on Panel 1, so Back lands on dot 1.
		game.Do("click First Steps/Play", "click Tile 12", "wait 1", "click Back", "wait 1");
		Assert.Equal("First Steps", game.Text("Banner/Title"));
		Assert.Equal(1, game.Dot("Level Scroll Dots"));
		// Escape from a level also returns to Panel 1, which is then centred at 640.
		game.Do("click Tile 12", "wait 1", "key Escape", "wait 1");
		Assert.Equal(1, game.Dot("Level Scroll Dots"));
		Assert.Equal(640, game.At("Panel 1").x);
	}

	[Fact]
	public void ProgressIsKeptAcrossLevelsAndRestarts()
	{
		string prefs = Game.TempPrefs();
		var game = new Game(prefs);
		LevelLayout layout = game.Open("First Steps", 0);
		game.Place(layout, 0);
		// Leaving the level half done and reopening it keeps the placed 29.
		game.Do("click Back", "wait 1", "click Tile 0", "wait 1");
		layout = Object.FindObjectOfType<LevelLayout>();
		Assert.Equal("..#..2..9", game.Tiles(layout));
		game.Solve(layout);

		// The restart reads the same prefs, so level 0 is Finished and reopens fully filled as
		// 81#482199, with Next shown.
		game = new Game(prefs);
		game.Do("click First Steps/Play");
		Assert.Contains("Finished", game.Show("Tile 0"));
		game.Do("click Tile 0", "wait 1");
		Assert.Equal("81#482199", game.Tiles(Object.FindObjectOfType<LevelLayout>()));
		Assert.True(game.Shown("Next"));
	}
}
