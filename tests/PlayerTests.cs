/*
 * Drives the game through Play, a session seeded with PlayerPrefs "key=value" entries. Its Do
 * method runs click, tap and wait steps and returns a text dump of the screen. Each test checks
 * that dump, single tiles read with Play.Cell, and stored prefs. The tests cover the level list
 * with its stars and tints, tool prices and refunds, moving and turning a placed tool, and
 * finishing levels with their objectives and points. They also cover the ways a run fails and
 * aborting a run.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerTests
{

    [Fact]
    public void SelectLevelGroupsNumbersAndTintsOfficialLevelsCreditsLifetimePointsOnceAndOpensOne()
    {
        // The stored 5x5 results are 3 and 1, and the first tutorial holds 4; these drive the
        // tints and the star total checked below.
        using (var game = new Play("hasPlayed=1", "o_Level01_5=3", "o_Level02_5=1", "o_Level01_T=4"))
        {
            string list = game.Do("click b_SelectLevel", "click b_T", "click b_5");
            Assert.Contains("contT\n      [LevelEntry(Clone)] 1 (tint (0.00, 0.50, 1.00))\n      [LevelEntry(Clone)] 2\n", list);
            // Entries with a stored result are tinted and the next one is left plain. In 5x5 the
            // result 3 gives yellow and 1 gives cyan, while the finished tutorial gets its own
            // blue.
            Assert.Contains("[LevelEntry(Clone)] 4\n    [b_5] 5x5\n    cont5\n      [LevelEntry(Clone)] 1 (tint (1.00, 1.00, 0.00))\n"
                + "      [LevelEntry(Clone)] 2 (tint (0.00, 1.00, 1.00))\n      [LevelEntry(Clone)] 3\n", list);
            // Five stars is 3 plus 1 from the 5x5 levels plus one for the tutorial. The tutorial's
            // stored 4 counts as a single point, as the tutorial tests also expect.
            Assert.Contains("tx_PStars: 5\n", list);
            // Level 2 of 5x5 opens with nothing spent against its $125 goal.
            string level = game.Do("click cont5/2");
            Assert.Contains("tx_Budget: Spent: $0  -  Goal: $125", level);
            Assert.Equal("Er>", Play.Cell(level, -2, 2));
            // Going back to the menu must still show 5, so the stored results are not added a
            // second time.
            Assert.Contains("tx_PStars: 5\n", game.Do("click b_Menu", "click b_GoToMenu"));
        }
    }

    [Fact]
    public void ToolsCostTheirPriceAndGiveItBackWhenDestroyedAndMoveAndTurn()
    {
        using (var game = new Play("hasPlayed=1"))
        {
            // Each group button is clicked before its two variants are placed; all five tools go
            // along row 3, from x 3 down to -1.
            string board = game.Do(Play.Steps(Play.Open("7", 1), Play.Place("b_LightReflector", 3, 3), new[] { "click b_LightMixer" },
                Play.Place("b_LightMixer2Way", 2, 3), Play.Place("b_LightMixer3Way", 1, 3), new[] { "click b_LightSplitter" },
                Play.Place("b_LightSplitter2Way", 0, 3), Play.Place("b_LightSplitter3Way", -1, 3)));
            Assert.Contains("Spent: $1050  -  Goal: $100", board);
            Assert.Equal("F^ M^ W^ S^ T^", string.Join(" ", new[] { 3, 2, 1, 0, -1 }.Select(x => Play.Cell(board, x, 3))));
            // Destroying the three-way splitter at (-1, 3) drops the spending from $1050 to $650,
            // so it refunds its $400 price.
            Assert.Contains("Spent: $650", game.Do("tap -1 3", "click b_Destroy"));
            // The reflector is turned once, from ^ to >, and moved one tile down; neither step
            // changes the spending.
            board = game.Do("tap 3 3", "click b_Rotate", "click b_Move", "tap 3 2", "click b_Finalize");
            Assert.Equal(".", Play.Cell(board, 3, 3));
            Assert.Equal("F>", Play.Cell(board, 3, 2));
            Assert.Equal(".", Play.Cell(board, -1, 3));
            Assert.Contains("Spent: $650  -  Goal: $100", board);
        }
    }

    [Fact]
    public void EveryKindOfToolPassesTheLightOnToCompleteTheLastLevel()
    {
        using (var game = new Play("hasPlayed=1"))
        {
            // Level 5 of 25x25, with all five tools placed, some given an extra argument, and
            // eight seconds to run.
            string done = game.Do(Play.Steps(Play.Open("25", 5), new[] { "click b_LightMixer", "click b_LightSplitter" },
                Play.Place("b_LightSplitter3Way", 5, 1, 2), Play.Place("b_LightMixer3Way", -5, 8, 1), Play.Place("b_LightMixer2Way", -1, -4),
                Play.Place("b_LightReflector", -11, -4), Play.Place("b_LightSplitter2Way", -1, -10), Play.Place("b_LightReflector", -5, -10, 2),
                new[] { "click b_Simulate", "wait 8" }));
            Assert.Contains("tx_LevelComplete: Level '5' In 25x25 Completed!", done);
            Assert.DoesNotContain("p_LevelFailed", done);
            // No next-level button appears after this level.
            Assert.DoesNotContain("b_NextLevel_LC", done);
            Assert.Equal("r", Play.Cell(done, -1, -9));
            Assert.Equal("m", Play.Cell(done, -1, -2));
        }
    }

    [Fact]
    public void CompletingAwardsEachObjectiveOnceAndNextLevelFollowsTheOfficialOrder()
    {
        using (var game = new Play("hasPlayed=1"))
        {
            // One reflector solves level 1 of 5x5 cheaply enough to meet all three objectives,
            // including the $50 one.
            string[] solve = Play.Steps(Play.Place("b_LightReflector", -1, -1, 3), new[] { "click b_Simulate", "wait 3" });
            string done = game.Do(Play.Steps(Play.Open("5", 1), solve));
            Assert.Contains("p_LevelComplete\n  tx_LevelComplete: Level '1' In 5x5 Completed!\n  img_Objective1\n    tx_Objective1: Complete the level.\n"
                + "  img_Objective2\n    tx_Objective2: Spend at most $75\n  img_Objective3\n    tx_Objective3: Spend at most $50\n", done);
            Assert.Equal(3, PlayerPrefs.GetInt("o_Level01_5"));
            Assert.Equal(3, PlayerPrefs.GetInt("o_Points"));
            // Replaying the same set-up and solving again leaves both point counts at 3, so
            // objectives already held are not credited twice.
            game.Do("click b_ReplayWithConfig", "click b_Simulate", "wait 3");
            Assert.Equal(3, PlayerPrefs.GetInt("o_Points"));
            Assert.Equal(3, PlayerPrefs.GetInt("p_Points"));
            // Next level leads to level 2, known by its $125 goal.
            Assert.Contains("Goal: $125", game.Do("click b_NextLevel_LC"));
        }
    }

    [Fact]
    public void OnlyTheObjectivesWithinTheSpentBudgetAreAwarded()
    {
        using (var game = new Play("hasPlayed=1"))
        {
            // A two-way mixer and a reflector cost $175, over the $125 goal.
            string done = game.Do(Play.Steps(Play.Open("5", 2), new[] { "click b_LightMixer" }, Play.Place("b_LightMixer2Way", 0, 2, 2),
                Play.Place("b_LightReflector", -2, -2), new[] { "click b_Simulate", "wait 3" }));
            Assert.Contains("Spent: $175  -  Goal: $125", done);
            // The $175 spend meets the $188 objective, so it is drawn plain, while the third
            // objective is drawn at 0.30 alpha as not won.
            Assert.Contains("img_Objective2\n    tx_Objective2: Spend at most $188\n  img_Objective3 (tint (1.00, 1.00, 1.00, 0.30))", done);
            Assert.Equal(2, PlayerPrefs.GetInt("o_Level02_5"));
            Assert.Equal(2, PlayerPrefs.GetInt("o_Points"));
        }
    }

    [Fact]
    public void ABlockAReceiverOfAnotherColourAndTwoColoursMeetingOnATileExplode()
    {
        using (var game = new Play("hasPlayed=1"))
        {
            // The placed reflector sends the light into a block at (1, -2), which shows as * after
            // one second; the failed panel follows about a second later.
            string block = game.Do(Play.Steps(Play.Open("5", 1), Play.Place("b_LightReflector", -1, -2, 1), new[] { "click b_Simulate", "wait 1" }));
            Assert.Equal("*", Play.Cell(block, 1, -2));
            Assert.Contains("p_LevelFailed", game.Do("wait 1.1"));
            // Level 5 of 5x5 is run with no tools, and its light reaches a receiver of another
            // colour at (-2, 0).
            string receiver = game.Do(Play.Steps(new[] { "click b_MainMenu_LF" }, Play.Open("5", 5), new[] { "click b_Simulate", "wait 1" }));
            Assert.Equal("*", Play.Cell(receiver, -2, 0));
            // The extra wait lets the failed panel appear, as it did after 1.1 s above, so its
            // b_MainMenu_LF button can be clicked.
            string meeting = game.Do(Play.Steps(new[] { "wait 2", "click b_MainMenu_LF" }, Play.Open("5", 2), new[] { "click b_Simulate", "wait 4" }));
            // With no tools in level 2, the two colours meet at (0, 2), which explodes while the
            // tiles on either side keep their paint.
            Assert.Equal("r * b", string.Join(" ", new[] { -1, 0, 1 }.Select(x => Play.Cell(meeting, x, 2))));
        }
    }

    [Fact]
    public void AbortStopsTheRunClearsThePaintAndPutsTheSidebarBack()
    {
        using (var game = new Play("hasPlayed=1"))
        {
            string running = game.Do(Play.Steps(Play.Open("5", 1), Play.Place("b_LightReflector", -1, -1), new[] { "click b_Simulate", "wait 4" }));
            // Four seconds in, tiles on the path are painted and the sidebar is replaced by the
            // Abort button.
            Assert.Equal("g g", Play.Cell(running, -1, 0) + " " + Play.Cell(running, -2, -1));
            Assert.Contains("[b_Abort] Abort", running);
            Assert.DoesNotContain("p_SidebarTools", running);
            string stopped = game.Do("click b_Abort", "wait 2");
            // Two seconds after the abort, the same tiles are blank again.
            Assert.Equal(". .", Play.Cell(stopped, -1, 0) + " " + Play.Cell(stopped, -2, -1));
            Assert.Contains("p_SidebarTools", stopped);
            Assert.Contains("[b_Simulate] Simulate", stopped);
            Assert.DoesNotContain("b_Abort", stopped);
        }
    }
}
