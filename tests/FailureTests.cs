/*
 * Checks what happens when a simulated level fails: the buttons on the failure panel, what each of
 * them keeps on the board, the reset-key count, and the counter that decides when an ad plays.
 * Each test seeds PlayerPrefs through Play, drives the game with command lists, and inspects the
 * screen text that Do returns, reading PlayerPrefs directly for persisted numbers. The shared
 * intoTheBlock sequence ends one second after Simulate, before the panel appears, so every failure
 * path waits a further 1.1 seconds before touching the panel.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FailureTests
{

    /// <summary>01_5 with its reflector one tile too low: the green beam is turned into the block.</summary>
    static readonly string[] intoTheBlock = Play.Steps(Play.Open("5", 1), Play.Place("b_LightReflector", -1, -2, 1), new[] { "click b_Simulate", "wait 1" });
    /// <summary>
    /// Continues a board whose tools already solve the level; three seconds of simulation is enough
    /// to reach the completion screen here.
    /// </summary>
    static readonly string[] solved = { "click b_Simulate", "wait 3" };

    [Fact]
    public void AnExplosionFailsTheLevelAndAnAdLetsThePlayerRearrangeTheToolsAndReplay()
    {
        // hasPlayed=1 skips the first-run intro dialogue, which would otherwise cover the menu
        // that the commands click through.
        using (var game = new Play("hasPlayed=1"))
        {
            // The panel must still be absent after intoTheBlock's one-second wait, which pins the
            // delay between the failure and the panel.
            Assert.DoesNotContain("p_LevelFailed", game.Do(intoTheBlock));
            string failed = game.Do("wait 1.1");
            // Without full access the panel offers exactly these three buttons in this order; the
            // reset-key button is missing.
            Assert.Contains("p_LevelFailed\n  [b_MainMenu_LF] Main Menu\n  [b_Reset_LF] Reset\n  [b_AdRearrange_LF] Watch an Ad to Rearrange\n", failed);
            string rearranged = game.Do("click b_AdRearrange_LF");
            Assert.Contains("> Ad shown and watched to the end", rearranged);
            Assert.DoesNotContain("p_LevelFailed", rearranged);
            // After the ad, the misplaced reflector (F>) is still at -1 -2 next to the block at 1
            // -2, whereas Reset clears it.
            Assert.Equal("F> B", Play.Cell(rearranged, -1, -2) + " " + Play.Cell(rearranged, 1, -2));
            // The kept reflector is selected, moved one tile up to -1 -1 (the tile where the
            // ad-counter test's solve places its reflector) and then simulated to completion.
            string done = game.Do(Play.Steps(new[] { "tap -1 -2", "click b_Move", "tap -1 -1", "click b_Finalize" }, solved));
            Assert.Contains("Completed!", done);
            // The first completion of this level raises o_Points from unset to 3.
            Assert.Equal(3, PlayerPrefs.GetInt("o_Points"));
            // Replaying with the same configuration completes the level again, but o_Points stays
            // at 3, so a repeat earns no further official stars.
            string again = game.Do(Play.Steps(new[] { "click b_ReplayWithConfig" }, solved));
            Assert.Contains("tx_LevelComplete: Level '1' In 5x5 Completed!", again);
            Assert.Equal(3, PlayerPrefs.GetInt("o_Points"));
        }
    }

    [Fact]
    public void ResetReloadsTheLevelWithoutThePlayersTools()
    {
        using (var game = new Play("hasPlayed=1"))
        {
            // Same failure path, but the plain Reset button is chosen instead of the ad.
            string reset = game.Do(Play.Steps(intoTheBlock, new[] { "wait 1.1", "click b_Reset_LF" }));
            Assert.DoesNotContain("p_LevelFailed", reset);
            // Spent falls back to $0 because the placed reflector is removed together with its
            // cost.
            Assert.Contains("Spent: $0", reset);
            // '.' is the emptied tile where the reflector stood; the block at 1 -2 belongs to the
            // level and remains.
            Assert.Equal(". B", Play.Cell(reset, -1, -2) + " " + Play.Cell(reset, 1, -2));
        }
    }

    [Fact]
    public void AResetKeyIsOfferedOnlyWithFullAccessAndCountsDown()
    {
        // FullAccess wraps the Play, so the item is owned before the game starts, and is taken
        // back only after the game's data folder is deleted.
        using (new FullAccess())
        using (var game = new Play("hasPlayed=1", "r_Keys=2"))
        {
            string failed = game.Do(Play.Steps(intoTheBlock, new[] { "wait 1.1" }));
            // The label shows the saved r_Keys count, here 2.
            Assert.Contains("[b_ResetKey_LF] Use Reset Key (2 left)", failed);
            string kept = game.Do("click b_ResetKey_LF");
            // Using a key lowers r_Keys in the saved prefs at once, from 2 to 1.
            Assert.Equal(1, PlayerPrefs.GetInt("r_Keys"));
            Assert.DoesNotContain("p_LevelFailed", kept);
            // A reset key keeps the player's reflector, just as the ad rearrange does.
            Assert.Equal("F>", Play.Cell(kept, -1, -2));
            // Simulating the unchanged board fails again; 2.1 seconds covers the same 1 + 1.1
            // delay as the first failure.
            Assert.Contains("[b_ResetKey_LF] Use Reset Key (1 left)", game.Do("click b_Simulate", "wait 2.1"));
            // At 0 keys the button stays listed but disabled rather than hidden.
            Assert.Contains("[b_ResetKey_LF] Use Reset Key (0 left) (disabled)", game.Do("click b_ResetKey_LF", "click b_Simulate", "wait 2.1"));
        }
    }

    [Fact]
    public void WithoutFullAccessAnAdFollowsEveryFifthCompletionOrResetCountedAcrossStarts()
    {
        // A complete solve of the same level: the reflector is placed at -1 -1 and turned three
        // times.
        string[] solve = Play.Steps(Play.Open("5", 1), Play.Place("b_LightReflector", -1, -1, 3), solved);
        // s_AdsLeft counts down once per completion or reset. Starting from 2, the first solve
        // brings it to 1 without an ad.
        using (var game = new Play("hasPlayed=1", "s_AdsLeft=2"))
        {
            Assert.DoesNotContain("> Ad", game.Do(solve));
            Assert.Equal(1, PlayerPrefs.GetInt("s_AdsLeft"));
            // Restart keeps the data folder, so the count of 1 survives. The next solve reaches
            // the ad, and the counter is reloaded to 5.
            game.Restart();
            Assert.Contains("> Ad shown and watched to the end", game.Do(solve));
            Assert.Equal(5, PlayerPrefs.GetInt("s_AdsLeft"));
        }
        using (var game = new Play("hasPlayed=1", "s_AdsLeft=1"))
        {
            // A reset from the failure panel counts like a completion: starting from 1, it plays
            // the ad and reloads the counter to 5.
            Assert.Contains("> Ad shown and watched to the end", game.Do(Play.Steps(intoTheBlock, new[] { "wait 1.1", "click b_Reset_LF" })));
            Assert.Equal(5, PlayerPrefs.GetInt("s_AdsLeft"));
        }
        using (new FullAccess())
        using (var game = new Play("hasPlayed=1", "s_AdsLeft=1"))
        {
            // With full access no ad plays, and s_AdsLeft is left untouched at 1 instead of being
            // counted down.
            Assert.DoesNotContain("> Ad", game.Do(solve));
            Assert.Equal(1, PlayerPrefs.GetInt("s_AdsLeft"));
        }
    }

    [Fact]
    public void WhileTestingAnOwnLevelRearrangeKeepsTheToolsAndClearsTheRun()
    {
        using (var game = new Play("hasPlayed=1"))
        {
            // Writes an unpublished 5x5 own level with three tools into Levels; each tool is given
            // as "toolID x z yaw colourID" for LevelXml.
            game.SaveLevel("Levels", "blocked.xml", "Blocked", "notset", 5, "1 0 -2 0 0", "6 0 0 0 0", "2 2 2 270 0");
            // Loads that file through the level editor, starts a test run, places a reflector at
            // -2 2, and waits 2.1 seconds so the failure panel is up.
            string failed = game.Do("click b_LevelEditor", "click b_LoadExisting", "click b_ReloadLevels", "click b_Load", "click b_Menu", "click b_TestLevel",
                "click b_LightReflector", "tap -2 2", "click b_Simulate", "wait 2.1");
            // While an own level is being tested, the panel swaps the ad and reset buttons for
            // editor-specific ones.
            Assert.Contains("p_LevelFailed\n  [b_Editor_LF] Go To Editor\n  [b_Rearrange_LF] Rearrange\n", failed);
            // After the failed run, the cell at 0 0 shows '*'.
            Assert.Equal("*", Play.Cell(failed, 0, 0));
            string rearranged = game.Do("click b_Rearrange_LF");
            Assert.DoesNotContain("p_LevelFailed", rearranged);
            // Rearrange restores the level's tool at 0 0 (B) and keeps the player's reflector at
            // -2 2 with its facing.
            Assert.Equal("B F^", Play.Cell(rearranged, 0, 0) + " " + Play.Cell(rearranged, -2, 2));
            // The run is cleared: Simulate is offered again, so the board can be started over.
            Assert.Contains("[b_Simulate] Simulate", rearranged);
        }
    }
}
