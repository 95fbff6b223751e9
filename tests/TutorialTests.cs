/*
 * Plays the tutorials from the level list through Play, advancing each dialogue by clicking it.
 * Each test checks the screen dump for the dialogue text, which tool and Simulate buttons are
 * shown, and which tiles are highlighted. After the first tutorial it also checks the stored
 * result and points.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialTests
{
    /// <summary>
    /// Prefix of a dialogue node in the dump; the text after it is the line currently shown.
    /// </summary>
    const string Dialogue = "[Dialogue(Clone)] ";

    [Fact]
    public void TheFirstTutorialTalksThroughItsStepsToItsClosingDialogue()
    {
        using (var game = new Play("hasPlayed=1"))
        {
            // The tutorial opens on its dialogue with no sidebar and no Simulate button, so the
            // player can only read on.
            string start = game.Do("click b_SelectLevel", "click b_T", "click contT/1");
            Assert.Contains(Dialogue + "W\n", start);
            Assert.DoesNotContain("p_SidebarTools", start);
            Assert.DoesNotContain("b_Simulate", start);
            Assert.Contains("Let me show you around... <img_Continue>", game.Do("click Dialogue(Clone)"));
            Assert.Contains(Dialogue + "Y\n", game.Do("click Dialogue(Clone)"));
            // Four more lines lead to the emitter, which is highlighted at (0, -2); the following
            // line moves the highlight to (0, 2).
            string emitter = game.Do("wait 10", "click Dialogue(Clone)", "wait 10", "click Dialogue(Clone)", "wait 10");
            Assert.Contains(Dialogue + "This is an 'Emitter'.", emitter);
            Assert.Contains("Highlight over 0 -2", emitter);
            Assert.Contains("Highlight over 0 2", game.Do("wait 10", "click Dialogue(Clone)"));
            string simulate = game.Do("wait 10", "click Dialogue(Clone)", "wait 10", "click Dialogue(Clone)", "wait 10");
            Assert.Contains(Dialogue + "Press Simulate to send the light on its way.", simulate);
            Assert.Contains("[b_Simulate] Simulate", simulate);
            Assert.DoesNotContain("Highlight", simulate);
            // Running the level completes the tutorial; its stored result is 4, yet it adds a
            // single point.
            string done = game.Do("wait 10", "click Dialogue(Clone)", "click b_Simulate", "wait 3", "click Dialogue(Clone)");
            Assert.Contains("tx_LevelComplete: Tutorial '1' Completed!", done);
            Assert.Contains(Dialogue + "Well done! The first test is complete. <img_Continue>", done);
            Assert.Equal(4, PlayerPrefs.GetInt("o_Level01_T"));
            Assert.Equal(1, PlayerPrefs.GetInt("o_Points"));
            // Clicking the closing line removes the dialogue.
            Assert.DoesNotContain("Dialogue", game.Do("click Dialogue(Clone)"));
        }
    }

    [Fact]
    public void EachLaterTutorialShowsOnlyTheToolItTeachesAndStartsAtItsOwnStep()
    {
        using (var game = new Play("hasPlayed=1"))
        {
            var firstWords = new[] { "Light only travels", "Some receivers want", "The last tool is the" };
            var tools = new[] { "b_LightReflector", "b_LightMixer", "b_LightSplitter" };
            for (int t = 0; t < 3; t++)
            {
                // Tutorials 2 to 4 are contT/2 to contT/4; one click passes the opening line to
                // reach each one's own first step.
                string screen = game.Do("click b_SelectLevel", "click b_T", "click contT/" + (t + 2), "click Dialogue(Clone)");
                Assert.Contains(Dialogue + firstWords[t], screen);
                // Compares which of the three tool buttons appear: only the one at index t.
                Assert.Equal(new[] { t == 0, t == 1, t == 2 }, tools.Select(b => screen.Contains("[" + b + "]")));
                // Returning to the menu makes the next pass start from the same screen.
                game.Do("click b_Menu", "click b_GoToMenu");
            }
        }
    }
}
