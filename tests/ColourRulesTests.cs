/*
 * Lights chosen sides of mixer, splitter and receiver tools and reads what comes out. The tools
 * are instantiated from the Game Controller's MapPlacement prefabs in an opened level, and frames
 * are stepped through Engine. Lit builds and lights one tool, and Out turns its beam particle
 * systems into colour IDs. Each test joins those readings into one string and compares it with the
 * expected rules.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The tools' colour rules, driven through the game's own tool scripts on tools made from the
/// player scene's prefabs. Colour IDs: 0 red, 1 green, 2 blue, 3 white, 4 black, 5 yellow,
/// 6 magenta, 7 cyan; -1 means the tool exploded.
/// </summary>
public class ColourRulesTests
{
    static int placed;
    static readonly Color[] colours = { Color.red, Color.green, Color.blue, Color.white, Color.black, new Color(1, 1, 0), Color.magenta, Color.cyan };

    /// <summary>A tool off the board whose sides are lit with the given colours, after one fixed step.</summary>
    static V2_ToolController Lit(Func<MapPlacement, GameObject> prefab, int? front, int? left = null, int? right = null, int? back = null)
    {
        var placement = GameObject.Find("Game Controller").GetComponent<MapPlacement>();
        // x = 40 + 3 × placed, so the fourth tool made stands at x = 49; the 3-unit gap is wider
        // than Exploded's 0.5 radius, so an explosion is never credited to a neighbouring tool.
        var tool = ((GameObject)UnityEngine.Object.Instantiate(prefab(placement), new Vector3(40 + 3 * placed++, 0.9f, 40), Quaternion.identity)).GetComponent<V2_ToolController>();
        // One frame runs before simulation and the lights are switched on, then two more let the
        // tool respond.
        Engine.RunFrame();
        tool.isSimulating = true;
        if (front.HasValue) { tool.lightOnF = true; tool.colorID_F = colours[front.Value]; }
        if (left.HasValue) { tool.lightOnL = true; tool.colorID_L = colours[left.Value]; }
        if (right.HasValue) { tool.lightOnR = true; tool.colorID_R = colours[right.Value]; }
        if (back.HasValue) { tool.lightOnB = true; tool.colorID_B = colours[back.Value]; }
        Engine.RunFrame();
        Engine.RunFrame();
        return tool;
    }

    static bool Exploded(V2_ToolController tool)
    {
        return GameObject.FindGameObjectsWithTag("Explosion").Any(e => Vector3.Distance(e.transform.position, tool.transform.position) < 0.5f);
    }

    /// <summary>The colour IDs of the given beams, or -1 if the tool exploded.</summary>
    static string Out(V2_ToolController tool, params int[] beams)
    {
        var systems = tool.GetComponentsInChildren<ParticleSystem>();
        if (Exploded(tool)) return "-1";
        // A beam that is not playing reads -2, so an unlit second output shows as "0,-2".
        return string.Join(",", beams.Select(b => systems[b].isPlaying ? systems[b].startColor.ColorToID() : -2));
    }

    static Play Level() { var game = new Play("hasPlayed=1"); game.Do(Play.Open("5", 1)); return game; }

    [Fact]
    public void TheTwoWayMixerMixesTwoPrimariesAndExplodesOnAnythingElse()
    {
        using (Level())
        {
            int[,] pairs = { { 0, 0 }, { 0, 1 }, { 1, 0 }, { 0, 2 }, { 2, 0 }, { 1, 1 }, { 1, 2 }, { 2, 1 }, { 2, 2 }, { 5, 0 }, { 3, 3 } };
            // Each pair lights the left and right sides while the front stays dark; for example
            // {0, 1}, red and green, gives yellow on both outputs, "5,5", while {5, 0} explodes.
            string mixed = string.Join(" ", Enumerable.Range(0, pairs.GetLength(0)).Select(i => Out(Lit(p => p.objLightMixer2Way, null, pairs[i, 0], pairs[i, 1]), 0, 1)));
            Assert.Equal("0,0 5,5 5,5 6,6 6,6 1,1 7,7 7,7 2,2 -1 -1", mixed);
        }
    }

    [Fact]
    public void TheThreeWayMixerMakesWhiteOnlyFromRedGreenAndBlue()
    {
        using (Level())
        {
            int[,] inputs = { { 0, 1, 2 }, { 2, 0, 1 }, { 1, 2, 0 }, { 0, 0, 1 }, { 0, 1, 5 }, { 3, 3, 3 } };
            string mixed = string.Join(" ", Enumerable.Range(0, inputs.GetLength(0)).Select(i => Out(Lit(p => p.objLightMixer3Way, null, inputs[i, 0], inputs[i, 1], inputs[i, 2]), 0)));
            Assert.Equal("3 3 3 -1 -1 -1", mixed);
        }
    }

    [Fact]
    public void TheSplittersSendEachColourToTheirSides()
    {
        using (Level())
        {
            // Only the front is lit; a 2-way splitter gives white (3) out as yellow and cyan,
            // "5,7", and yellow (5) as red and green, "0,1".
            string two = string.Join(" ", Enumerable.Range(0, 8).Select(c => Out(Lit(p => p.objLightSplitter2Way, c), 0, 2)));
            Assert.Equal("0,0 1,1 2,2 5,7 4,4 0,1 0,2 1,2", two);
            string three = string.Join(" ", Enumerable.Range(0, 8).Select(c => Out(Lit(p => p.objLightSplitter3Way, c), 0, 2, 4)));
            Assert.Equal("0,0,0 1,1,1 2,2,2 0,2,1 -1 -1 -1 -1", three);
        }
    }

    [Fact]
    public void AReceiverAcceptsOnlyItsOwnColourOnItsFront()
    {
        using (Level())
        {
            var checker = GameObject.Find("Game Controller").GetComponent<LevelChecker>();
            V2_ToolController[] tools = { Lit(p => Receiver(p, 5), 5), Lit(p => Receiver(p, 5), 0), Lit(p => Receiver(p, 5), null, 5, 5, 5) };
            // The three receivers get yellow on the front, red on the front, and yellow on the
            // other three sides: only the first joins the LevelChecker's receivers and only the
            // second explodes.
            Assert.Equal(new[] { true, false, false }, tools.Select(t => checker.myReceivers.Contains(t.GetComponent<V2_ToolReceiver>())));
            Assert.Equal(new[] { false, true, false }, tools.Select(Exploded));
        }
    }

    /// <summary>The receiver prefab, set to expect the colour.</summary>
    static GameObject Receiver(MapPlacement placement, int colour)
    {
        // Sets the colour on the prefab itself, so every receiver instantiated from it afterwards,
        // in this test or a later one, expects that colour.
        placement.objLightReceiver.GetComponent<V2_ToolController>().colorID = colour;
        return placement.objLightReceiver;
    }
}
