/**
 * Splitter:
 * Used to split or distribute light over 2 directions - Left and Right
 * NOTE: Default Splitter connected upon placement
 * CAUTION: Whenever make changes here, we need to update others too like V2_ToolSpitter3Way.cs
 ***/
using UnityEngine;
using System;
using System.Linq;                                                  // Provides LINQ query operations

/// <summary>
/// Splits incoming light into two channels once a simulation turns this tool's input on.
/// </summary>
public class V2_ToolSplitter : MonoBehaviour {
    public bool isSendingLight;
    /// <summary>
    /// Sibling controller that provides the simulate state, the incoming color and the palette.
    /// </summary>
    V2_ToolController c_ToolControl;

    /// <summary>
    /// Filled in hierarchy order: index 0 takes the left output and index 1 the right.
    /// </summary>
    public MapBlockColor[] myColorizer;
    /// <summary>
    /// Filled in hierarchy order: indices 0–1 carry the left color and 2–3 the right. Index 3 must
    /// exist.
    /// </summary>
    public ParticleSystem[] myParSystem;
	// Use this for initialization
	void Start () {
        c_ToolControl = gameObject.GetComponent<V2_ToolController>();
        myColorizer = gameObject.GetComponentsInChildren<MapBlockColor>();
        myParSystem = gameObject.GetComponentsInChildren<ParticleSystem>();
	}
    /// <summary>
    /// Polls each physics step until the tool is simulating and its input is lit.
    /// </summary>
    void FixedUpdate()
    {
        // Shoot out the Light on Activation
        if (c_ToolControl.isSimulating && c_ToolControl.lightOnF && !isSendingLight)
        {
            // Set before sending, so light goes out only once, and this class never clears the
            // flag.
            isSendingLight = true;
            SendLight();
        }
    }
    /// <summary>
    /// Colors the four particle systems by input color ID, plays them, and hands each channel's
    /// color ID to its colorizer.
    /// </summary>
    void SendLight()
    {
        // Get the ColorID that was sent to the Tool
        int colorID = c_ToolControl.colorID_F.ColorToID();

        // Set the Particle Colors Accordingly
        switch (colorID)
        {
            // Single colors 0–2 go to both channels unchanged.
            case 0: // Red
                myParSystem[0].startColor = c_ToolControl.colR;
                myParSystem[1].startColor = c_ToolControl.colR;
                myParSystem[2].startColor = c_ToolControl.colR;
                myParSystem[3].startColor = c_ToolControl.colR;
                break;
            case 1: // Green
                myParSystem[0].startColor = c_ToolControl.colG;
                myParSystem[1].startColor = c_ToolControl.colG;
                myParSystem[2].startColor = c_ToolControl.colG;
                myParSystem[3].startColor = c_ToolControl.colG;
                break;
            case 2: // Blue
                myParSystem[0].startColor = c_ToolControl.colB;
                myParSystem[1].startColor = c_ToolControl.colB;
                myParSystem[2].startColor = c_ToolControl.colB;
                myParSystem[3].startColor = c_ToolControl.colB;
                break;
            // Input ID 3 sends colY to the left pair and colC to the right pair.
            case 3: // White
                myParSystem[0].startColor = c_ToolControl.colY;
                myParSystem[1].startColor = c_ToolControl.colY;
                myParSystem[2].startColor = c_ToolControl.colC;
                myParSystem[3].startColor = c_ToolControl.colC;
                break;
            // Input ID 4 sends colX to all four particle systems.
            case 4: // Black
                myParSystem[0].startColor = c_ToolControl.colX;
                myParSystem[1].startColor = c_ToolControl.colX;
                myParSystem[2].startColor = c_ToolControl.colX;
                myParSystem[3].startColor = c_ToolControl.colX;
                break;
            // Input IDs 5–7 send the first named color to the left pair and the second to the
            // right pair.
            case 5: // R/G
                myParSystem[0].startColor = c_ToolControl.colR;
                myParSystem[1].startColor = c_ToolControl.colR;
                myParSystem[2].startColor = c_ToolControl.colG;
                myParSystem[3].startColor = c_ToolControl.colG;
                break;
            case 6: // R/B
                myParSystem[0].startColor = c_ToolControl.colR;
                myParSystem[1].startColor = c_ToolControl.colR;
                myParSystem[2].startColor = c_ToolControl.colB;
                myParSystem[3].startColor = c_ToolControl.colB;
                break;
            case 7: // G/B
                myParSystem[0].startColor = c_ToolControl.colG;
                myParSystem[1].startColor = c_ToolControl.colG;
                myParSystem[2].startColor = c_ToolControl.colB;
                myParSystem[3].startColor = c_ToolControl.colB;
                break;

        }
        // Plays even when the input ID matched no case, keeping whatever colors the particle
        // systems already had.
        foreach (ParticleSystem part in myParSystem)
        {
            part.Play();
        }

        // Left
        myColorizer[0].colorID = myParSystem[0].startColor.ColorToID();
        // The left channel's colorizer gets directID "R", and the right channel's gets "L" below.
        myColorizer[0].directID = "R";
        myColorizer[0].isColoring = true;

        // Right
        myColorizer[1].colorID = myParSystem[2].startColor.ColorToID();
        myColorizer[1].directID = "L";
        myColorizer[1].isColoring = true;

        // Sound setting "s_soundeffects", defaulting to 1 (on), gates the audio.
        if (Convert.ToBoolean(PlayerPrefs.GetInt("s_soundeffects", 1)))
            audio.Play();
    }
}
