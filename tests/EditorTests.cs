/*
 * Drives the level editor and My Levels through Play's text commands (click, type, slide, toggle,
 * tap, drag, pinch, wait). The tests check the screen text Do returns, the board cells Play.Cell
 * reads and the level files written under game.Data. Each test starts a fresh Play with
 * hasPlayed=1 and disposes of it at the end, seeding level files with SaveLevel before the menus
 * are opened. Create gives the commands that make a new level of a given name and size.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class EditorTests
{
    static string[] Create(string name, int size)
    {
        return new[] { "click b_LevelEditor", "click b_CreateNew", "type if_Name " + name, "slide sl_Size " + size, "click b_CreateLevel" };
    }

    [Fact]
    public void CreateLevelNeedsANewNameKeepsSizesOddAndOpensTheEditor()
    {
        using (var game = new Play("hasPlayed=1"))
        {
            game.SaveLevel("Levels", "taken.xml", "Taken", "notset", 5);
            // Create Level is disabled before a name is typed; clicking it with a taken name shows
            // the warning instead of creating a level.
            Assert.Contains("[b_CreateLevel] Create Level (disabled)", game.Do("click b_LevelEditor", "click b_CreateNew"));
            Assert.Contains("tx_DebugText: <b>A level with this name already exists!</b>", game.Do("type if_Name Taken", "click b_CreateLevel"));
            string form = game.Do("type if_Name Canyon", "type if_Desc Deep and narrow", "slide sl_Size 8");
            // Sliding the size to 8 moves it to the odd 9, and the 9x9 board and the saved SizeX
            // and SizeY follow.
            Assert.Contains("tx_Size: Size (9x9):\n  sl_Size = 9\n  [b_CreateLevel] Create Level\n", form);
            Assert.Contains("Board 9x9", game.Do("click b_CreateLevel"));
            // The file is saved under the lowercased name, canyon.xml, with an empty Creator.
            Assert.Contains("Name=\"Canyon\" Desc=\"Deep and narrow\" Creator=\"\" SizeX=\"9\" SizeY=\"9\"",
                File.ReadAllText(Path.Combine(game.Data, "Levels", "canyon.xml")));
        }
    }

    [Fact]
    public void LoadExistingListsSavedLevelsWithTheirIdsLoadsDeletesAfterAskingAndReloads()
    {
        using (var game = new Play("hasPlayed=1"))
        {
            game.SaveLevel("Levels", "first.xml", "First", "notset", 5, "1 0 -2 0 2");
            game.SaveLevel("Levels", "second.xml", "Second", "42", 5);
            string list = game.Do("click b_LevelEditor", "click b_LoadExisting", "click b_ReloadLevels");
            string[] names = Play.Names(list);
            // A level with an ID shows it after its name, while notset shows none; the list order
            // isn't assumed, so the names are sorted here and looked up with IndexOf below.
            Assert.Equal(new[] { "First", "Second (ID: 42)" }, names.OrderBy(n => n));
            // Buttons repeated on each row are addressed as name#n, with n counting from 1, hence
            // IndexOf + 1.
            string ask = game.Do("click b_Delete#" + (System.Array.IndexOf(names, "Second (ID: 42)") + 1));
            Assert.Contains("tx_MessageBox_Delete: Delete this level?\n    'Second'", ask);
            // The file stays while the question is open and goes only after Yes.
            Assert.True(File.Exists(Path.Combine(game.Data, "Levels", "second.xml")));
            game.Do("click b_MessageBox_Delete_Yes");
            Assert.False(File.Exists(Path.Combine(game.Data, "Levels", "second.xml")));
            game.SaveLevel("Levels", "third.xml", "Third", "notset", 7);
            Assert.Equal(new[] { "First", "Third" }, Play.Names(game.Do("click b_ReloadLevels")).OrderBy(n => n));
            string first = game.Do("click b_Load#" + (System.Array.IndexOf(Play.Names(game.Do()), "First") + 1));
            Assert.Contains("== Scene 1: level editor ==", first);
            // The saved tool line "1 0 -2 0 2" comes back as Eb^ on cell (0, -2).
            Assert.Equal("Eb^", Play.Cell(first, 0, -2));
        }
        using (var game = new Play("hasPlayed=1"))
        {
            game.SaveLevel("Levels", "Copied.xml", "Copied", "notset", 5);
            // A file name with capitals, Copied.xml, is listed and loads too; with a single level,
            // plain b_Load needs no index.
            Assert.Contains("== Scene 1: level editor ==", game.Do("click b_LevelEditor", "click b_LoadExisting", "click b_ReloadLevels", "click b_Load"));
        }
    }

    [Fact]
    public void ToolsArePlacedOnFreeTilesOnlyWithTheTilesMarkedAndASecondTapKeepsTheSelection()
    {
        using (var game = new Play("hasPlayed=1"))
        {
            string placing = game.Do(Create("Board", 5).Concat(new[] { "click b_LightEmitter" }).ToArray());
            Assert.Contains("[b_LightEmitter] Emitter (tint (1.00, 0.92, 0.02))", placing);
            // With the emitter chosen, every free tile of the row y = 0 from x = -2 to 2 is marked
            // +.
            Assert.Equal("+ + + + +", string.Join(" ", Enumerable.Range(-2, 5).Select(x => Play.Cell(placing, x, 0))));
            string placed = game.Do("tap 0 -2");
            Assert.Equal("Er^ .", Play.Cell(placed, 0, -2) + " " + Play.Cell(placed, 0, 0));
            // Clicking Receiver twice leaves it chosen, so both taps place a receiver; while
            // placing, occupied tiles carry an x.
            string kept = game.Do("click b_LightReceiver", "click b_LightReceiver", "tap 0 2", "tap 1 2");
            Assert.Contains("[b_LightReceiver] Receiver (tint (0.00, 1.00, 1.00))", kept);
            Assert.Equal("Rr^x Rr^x Er^x +", Play.Cell(kept, 0, 2) + " " + Play.Cell(kept, 1, 2) + " " + Play.Cell(kept, 0, -2) + " " + Play.Cell(kept, 0, 0));
            // Tapping an occupied tile places nothing and opens the tool editor for the tool
            // there.
            string refused = game.Do("tap 0 -2");
            Assert.Equal("Er^x", Play.Cell(refused, 0, -2));
            Assert.Contains("p_ToolEditor", refused);
            string cancelled = game.Do("click b_Finalize", "click b_LightBlock", "click b_CancelPlacement");
            Assert.Equal(".", Play.Cell(cancelled, 0, 0));
            Assert.DoesNotContain("b_CancelPlacement", cancelled);
            // Cancelling clears the marks and removes the cancel button, and all three placed
            // tools remain.
            Assert.Equal(3, Regex.Matches(cancelled, "[ER]r\\^").Count);
        }
    }

    [Fact]
    public void TheToolEditorMovesTurnsColoursAndDestroysATool()
    {
        using (var game = new Play("hasPlayed=1"))
        {
            string editing = game.Do(Create("Edit", 5).Concat(new[] { "click b_LightReceiver", "tap 0 2", "tap 0 2" }).ToArray());
            Assert.Contains("p_ToolEditor\n  [b_Move] Move\n  [b_Rotate] Rotate\n  [b_Color] Colour\n  [b_Destroy] Destroy\n  [b_Finalize] Done", editing);
            // The move to (1, 1), one Rotate and the swap of red for blue turn the receiver from
            // Rr^ into Rb> and free (0, 2) for the block below.
            string moved = game.Do("click b_Move", "tap 1 1", "click b_Rotate", "click b_Color", "toggle b_Red off", "toggle b_Blue on", "click b_Finalize");
            Assert.Equal(". Rb>", Play.Cell(moved, 0, 2) + " " + Play.Cell(moved, 1, 1));
            Assert.Equal("B", Play.Cell(game.Do("click b_LightBlock", "tap 0 2"), 0, 2));
            // After Destroy, (1, 1) is empty and takes a new emitter.
            string destroyed = game.Do("tap 1 1", "click b_Destroy");
            Assert.Equal(".", Play.Cell(destroyed, 1, 1));
            Assert.Equal("E", Play.Cell(game.Do("click b_LightEmitter", "tap 1 1"), 1, 1).Substring(0, 1));
        }
    }

    [Fact]
    public void SavedLevelsAreTestedInThePlayerAndTheEditorComesBack()
    {
        using (var game = new Play("hasPlayed=1"))
        {
            // Test Level stays disabled until the level has been saved.
            Assert.Contains("[b_TestLevel] Test Level (disabled)", game.Do(Create("Saved", 5).Concat(new[] { "click b_Menu" }).ToArray()));
            // Two Rotates turn the receiver from ^ to v, which the reload at the end shows as Rrv.
            string ready = game.Do("click b_Return", "click b_LightEmitter", "tap 0 -2", "click b_LightReceiver", "tap 0 2",
                "tap 0 2", "click b_Rotate", "click b_Rotate", "click b_Finalize", "click b_Menu", "click b_QuickSave");
            Assert.Contains("[b_TestLevel] Test Level\n", ready);
            Assert.Equal(2, Regex.Matches(File.ReadAllText(Path.Combine(game.Data, "Levels", "saved.xml")), "<ToolData").Count);
            string testing = game.Do("click b_TestLevel", "click b_Simulate", "wait 3", "click b_Menu");
            // In test mode the menu asks for the level to be completed before publishing, and
            // offers Go To Editor in place of Go To Menu.
            Assert.Contains("tx_Objective1: Complete the level to publish it.", testing);
            Assert.Contains("[b_Publish_LC] Publish", testing);
            Assert.Contains("[b_GoToEditor] Go To Editor", testing);
            Assert.DoesNotContain("b_GoToMenu", testing);
            string back = game.Do("click b_GoToEditor", "click b_LightBlock", "tap 2 2", "click b_Menu", "click b_SaveQuit");
            Assert.Contains("== Scene 0: main menu ==", back);
            string loaded = game.Do("click b_LevelEditor", "click b_LoadExisting", "click b_ReloadLevels", "click b_Load");
            // The block added after testing is in the reloaded level, so Save & Quit wrote the
            // editor's later changes.
            Assert.Equal("Er^ Rrv B", Play.Cell(loaded, 0, -2) + " " + Play.Cell(loaded, 0, 2) + " " + Play.Cell(loaded, 2, 2));
        }
    }

    /// <summary>Two fingers resting on the screen for a frame; returns the screen after it.</summary>
    static string Hold(Play game)
    {
        // fingerId stays 0 for the first touch and is set to 1 for the second, giving two distinct
        // fingers that don't move.
        Input.Feed(new Touch { phase = TouchPhase.Stationary }, new Touch { fingerId = 1, phase = TouchPhase.Stationary });
        Engine.RunFrame();
        return game.Do();
    }

    [Fact]
    public void TheCameraButtonSwitchesViewsThatADragTurnsOrPansAndAPinchZooms()
    {
        using (var game = new Play("hasPlayed=1"))
        {
            Assert.Contains("Camera PerspCamera: background (0.19, 0.30, 0.47), perspective, at (0.0, 12.0, -10.0), turned 0 degrees", game.Do(Create("View", 5)));
            Assert.Contains("turned 20 degrees", game.Do("drag 10 0"));
            Assert.Contains("at (3.0, 10.5, -8.2), turned 340 degrees", game.Do("drag -10 0", "pinch 20"));
            // Two fingers held still leave the view unchanged, for the perspective camera here and
            // for the orthographic one below.
            Assert.Contains("at (3.0, 10.5, -8.2), turned 340 degrees", Hold(game));
            Assert.Contains("Camera OrthoCamera: background (0.19, 0.30, 0.47), orthographic, size 8.0, over (0.0, 0.0)", game.Do("click b_Camera"));
            // In the orthographic view a drag pans: 10 to the right moves the view to x = -1, and
            // a pinch of 20 then shrinks the size from 8 to 6.
            Assert.Contains("orthographic, size 8.0, over (-1.0, 0.0)", game.Do("drag 10 0"));
            Assert.Contains("orthographic, size 6.0, over (0.0, 0.0)", game.Do("pinch 20"));
            Assert.Contains("orthographic, size 6.0, over (0.0, 0.0)", Hold(game));
            // After the switch, the perspective camera is no longer listed.
            Assert.DoesNotContain("PerspCamera", game.Do());
        }
    }

    [Fact]
    public void MyLevelsPlaysASavedLevel()
    {
        using (var game = new Play("hasPlayed=1"))
        {
            // The tool lines "1 -3 0 90 1" and "2 3 0 270 1" come back as Eg> and Rg< on their
            // cells.
            game.SaveLevel("Levels", "mine.xml", "Mine", "notset", 7, "1 -3 0 90 1", "2 3 0 270 1");
            string level = game.Do("click b_SelectLevel", "click b_MyLevels", "click b_Play", "click b_Simulate", "wait 3");
            Assert.Equal("Eg> Rg<", Play.Cell(level, -3, 0) + " " + Play.Cell(level, 3, 0));
            Assert.Contains("tx_Objective1: Complete your level.", level);
        }
    }
}
