/*
 * Pins down the rules of play: how slots are cut from the grid, how the number list is laid out,
 * when a number drops in, is refused or is taken out, key prices, when the rate prompt appears and
 * how far a swipe scrolls. Each test starts its own Game and opens First Steps levels through its
 * helpers.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules that play rests on.</summary>
public class RulesTests
{
	[Fact]
	public void SlotsRunAcrossThenDownSplitByBlanksAndRunsOfOneAreDropped()
	{
		var game = new Game();
		LevelLayout layout = game.Open("First Steps", 0);
		// On level 0's 3 by 3 grid with tile 2 blank, the columns are listed first, with column 2
		// cut to "5 8", and then the rows, with row 0 cut to "0 1". Solved, these slots hold 841,
		// 189, 29, 81, 482 and 199.
		Assert.Equal(new[] { "0 3 6", "1 4 7", "5 8", "0 1", "3 4 5", "6 7 8" }, layout.targetList.Select(s => string.Join(" ", s.Select(t => t.tileId))));
		game.Do("click Back", "wait 1", "click Tile 3", "wait 1");
		layout = Object.FindObjectOfType<LevelLayout>();
		// Level 3 checks the general rules: one number per slot, no slot shorter than two tiles or
		// holding a blank, and numbers listed in the same length order as Game.Slots.
		Assert.Equal(layout.numberList.Count, layout.targetList.Count);
		Assert.All(layout.targetList, s => Assert.True(s.Count > 1 && s.All(t => t.tileType != Pack.TileType.BLANK)));
		Assert.Equal(layout.numberList.Select(n => n.numberLength), Game.Slots(layout).Select(s => s.Count));
	}

	[Fact]
	public void TheNumberListTakesOneTwoOrThreeColumnsAsItsRowsNeed()
	{
		var game = new Game();
		game.Do("click First Steps/Play");
		// Levels 0, 5 and 10 need one, two and three columns in every number set's
		// GridLayoutGroup.
		foreach ((int level, int columns) in new[] { (0, 1), (5, 2), (10, 3) })
		{
			game.Do("click Tile " + level, "wait 1");
			Transform sets = Object.FindObjectOfType<LevelLayout>().numberPanel.transform;
			Assert.All(sets.Cast<Transform>(), set => Assert.Equal(columns, set.GetComponent<GridLayoutGroup>().constraintCount));
			game.Do("click Back", "wait 1");
		}
	}

	[Fact]
	public void ANumberDropsStraightInWhereItsDigitsStandAndIsRefusedForAWrongLengthOrAnotherDigit()
	{
		var game = new Game();
		LevelLayout layout = game.Open("First Steps", 0);
		// Slots sorted by length give "5 8", "0 1", "0 3 6", "1 4 7", "3 4 5" and "6 7 8", so
		// index 2 places 841 into tiles 0, 3 and 6.
		game.Place(layout, 2);
		game.Do("click Number 482");
		// 482 over "6 7 8" is refused because tile 6 already holds 1, and tile 8 is left turned.
		game.Drag(layout.tileList[6].transform.position, layout.tileList[7].transform.position);
		Assert.True(layout.numberList[4].thisNumber.interactable);
		Assert.NotEqual(0, layout.tileList[8].transform.localEulerAngles.z);
		game.Do("wait 1", "click Number 81");
		// 81 over the three-tile slot "1 4 7" is refused for its length. Tile 7 turns, then rests
		// at 0 after the wait.
		game.Drag(layout.tileList[1].transform.position, layout.tileList[4].transform.position);
		Assert.True(layout.numberList[1].thisNumber.interactable);
		Assert.NotEqual(0, layout.tileList[7].transform.localEulerAngles.z);
		game.Do("wait 1");
		Assert.Equal("8.#4..1..", game.Tiles(layout));
		Assert.Equal(0, layout.tileList[7].transform.localEulerAngles.z);

		game.Place(layout, 3);
		game.Place(layout, 0);
		// Tiles 3, 4 and 5 already read 4, 8 and 2, so selecting 482 drops it straight in. Its
		// target 4 is the index of "3 4 5" in targetList.
		game.Do("click Number 482");
		Assert.False(layout.numberList[4].thisNumber.interactable);
		Assert.Equal(4, layout.numberList[4].numberTarget);
	}

	[Fact]
	public void ADragOverAFilledSlotWithNothingSelectedTakesItsNumberOutKeepingCrossingDigits()
	{
		var game = new Game();
		LevelLayout layout = game.Open("First Steps", 0);
		game.Place(layout, 1);
		game.Place(layout, 2);
		// Clicking Background after 29 clears the selection, so no tile is lit.
		game.Do("click Number 29", "click Background");
		Assert.DoesNotContain(layout.tileList, t => t.thisTile && t.thisTile.colors.normalColor.Equals(GM.instance.getPackTheme(GM.themeColours.ButtonSelected)));
		// With 81 in "0 1" and 841 in "0 3 6", a drag over tiles 3 to 6 takes 841 out. Tile 0
		// keeps its 8 because "0 1" still uses it.
		game.Drag(layout.tileList[3].transform.position, layout.tileList[6].transform.position);
		game.Do("wait 1");
		Assert.Equal("81#......", game.Tiles(layout));
		Assert.True(layout.numberList[2].thisNumber.interactable);
		Assert.False(layout.numberList[1].thisNumber.interactable);
	}

	[Fact]
	public void TheLastLevelShowsTheLastLevelObjectAndNotNext()
	{
		var game = new Game();
		LevelLayout layout = game.Open("First Steps", 12);
		game.Solve(layout);
		Assert.True(GM.instance.packs[0].isLevelCompleted(12));
		Assert.True(game.Shown("Last Level"));
		Assert.False(game.Shown("Next"));
	}

	[Fact]
	public void KeyPricesAreZeroForFreeOneForAPackAndMinusOneOtherwise()
	{
		new Game();
		// A free item costs 0 keys and a pack id costs 1. A key bundle or an unknown id gives -1.
		Assert.Equal(0, Store.GetAmountForItem("free"));
		Assert.Equal(1, Store.GetAmountForItem("pack015"));
		Assert.Equal(-1, Store.GetAmountForItem(StoreAssets.PURCHASE_KEYS_SMALL_ID));
		Assert.Equal(-1, Store.GetAmountForItem("no such item"));
	}

	[Fact]
	public void BackFromTheLevelListAsksToRateAtExactlyOneThenFiveCompletedPacksOnceEachAndNeverOnceRated()
	{
		var game = new Game();
		// asks completes every level of the given packs, goes into First Steps and back, reports
		// whether the rate question appeared and answers No.
		bool asks(params int[] complete)
		{
			foreach (int p in complete)
				for (int level = 0; level < GM.instance.packs[p].numLevels; level++) GM.instance.packs[p].setLevelCompleted(level, true);
			game.Do("click First Steps/Play", "click Back");
			bool asked = game.Text("Question") == "Would you like to rate the game?";
			game.Do("click No");
			return asked;
		}
		// Two packs completed at once skip the prompt. The later blocks show it comes only at
		// exactly one and exactly five completed packs, once each.
		Assert.False(asks(1, 2));

		game = new Game();
		Assert.False(asks());
		Assert.True(asks(1));
		Assert.False(asks());
		Assert.False(asks(2, 3, 4, 5, 6));

		game = new Game();
		Assert.True(asks(1));
		Assert.False(asks(2, 3, 4));
		Assert.True(asks(5));
		Assert.False(asks(6));

		game = new Game();
		game.Do("click Rate");
		Assert.False(asks(1));
	}

	[Fact]
	public void ASwipeOverFivePercentOfAPageMovesOnePageLessSnapsBackAndNeverPastTheLast()
	{
		var game = new Game();
		// Five percent of a 1200-pixel page is 60, so an 80-pixel drag moves from dot 3 to dot 4.
		game.Do("wait 3", "drag 700 340 620 340", "wait 2");
		Assert.Equal(4, game.Dot("Menu Scroll Dots"));
		// A 40-pixel drag is under 60, so the page snaps back and dot 4 stays lit.
		game.Do("drag 700 340 660 340", "wait 2");
		Assert.Equal(4, game.Dot("Menu Scroll Dots"));
		// A 1180-pixel drag moves only one page, to dot 5, the last of the six dots, where Blank 2
		// sits at 640.
		game.Do("drag 1230 340 50 340", "wait 2");
		Assert.Equal(5, game.Dot("Menu Scroll Dots"));
		Assert.Equal(640, game.At("Blank 2").x);
	}
}
