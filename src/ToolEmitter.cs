using System;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;

/// <summary>
/// Older emitter tool. It shows its colour texture, and when simulating it plays sound and
/// particles, registers itself with the tool directly above, then starts tile colouring after a
/// delay.
/// </summary>
public class ToolEmitter : MonoBehaviour 
{	
    //common values that every tool gets
	public bool isSimulating;	// Have we been told to simulate?
    public bool mouseLeft;      // has the mouse left the button?
    private _ToolIdentifier myID;
    private MapBlockColor myColorizer;
    private ParticleSystem myParSystem;
    public LayerMask layerTools;

    // References :)
    private GameObject MainUI;
    
    // Reference other scripts so they can set things :)
    private uGUI_ToolEditor c_ToolEditor;

    /// <summary>
    /// Color takes 0–1 floats, so 255 is well above full intensity. Only the ratio of the channels
    /// matches the named colour.
    /// </summary>
    private Color cR = new Color(255, 0, 0);
    private Color cG = new Color(0, 255, 0);
    private Color cB = new Color(0, 0, 255);
    private Color cW = new Color(255, 255, 255);
    private Color cBl = new Color(0, 0, 0);
    private Color cY = new Color(255, 255, 0);
    private Color cP = new Color(255, 0, 255);
    private Color cT = new Color(0, 255, 255);

	void Start() 
	{
		// Setup reference to UI to open controls
        MainUI = GameObject.Find("UIController");	// Find the UI

		// Uses Main UI pulled earlier to grab needed script components :)
        c_ToolEditor = MainUI.GetComponent<uGUI_ToolEditor>();

        myID = GetComponent<_ToolIdentifier>();
        myColorizer = GetComponentInChildren<MapBlockColor>();
        myParSystem = GetComponentInChildren<ParticleSystem>();

        // Grab textures based on its color and load chosen corresponding mesh/prefabs
        switch (myID.colorID)
        {
            case 0:
                renderer.material.mainTexture = Resources.Load("LightEmitter_Emitter_R") as Texture;
                break;
            case 1:
                renderer.material.mainTexture = Resources.Load("LightEmitter_Emitter_G") as Texture;
                break;
            case 2:
                renderer.material.mainTexture = Resources.Load("LightEmitter_Emitter_B") as Texture;
                break;
            case 3:
                renderer.material.mainTexture = Resources.Load("LightEmitter_Emitter_W") as Texture;
                break;
            case 4:
                renderer.material.mainTexture = Resources.Load("LightEmitter_Emitter_Bl") as Texture;
                break;
            case 5:
                renderer.material.mainTexture = Resources.Load("LightEmitter_Emitter_Y") as Texture;
                break;
            case 6:
                renderer.material.mainTexture = Resources.Load("LightEmitter_Emitter_P") as Texture;
                break;
            case 7:
                renderer.material.mainTexture = Resources.Load("LightEmitter_Emitter_T") as Texture;
                break;
                    
        }
	}

    private void OnMouseDown()
    {
        mouseLeft = false;  // mouse back in button
    }

    private void OnMouseUp()
    {
        // If the mouse was lifted up (not clicked)
        if (Input.touchCount > 0)
        {
            if (!EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId) &&
                !mouseLeft && Application.loadedLevel == 1)    // and the mouse did not leave the button and it's level 1
            {
                EnterEditMode();    // Go into Edit Mode     
            }
        }

        else if (!EventSystem.current.IsPointerOverGameObject() &&
                    !mouseLeft && Application.loadedLevel == 1)    // and the mouse did not leave the button and it's level 1
        {
            EnterEditMode();    // Go into Edit Mode     
        }
    }

    private void OnMouseExit()
    {
        mouseLeft = true;   // mouse has left button
    }

    // Change tile material based on it's state
    private void EnterEditMode()
    {
        // First, grab every object in the scene tagged "Tool"
        GameObject[] tools = GameObject.FindGameObjectsWithTag("Tool");

        // Send every tool back to normal.
        foreach (GameObject tool in tools)
        {
            _ToolIdentifier toolID = tool.GetComponent<_ToolIdentifier>();  // Grab its script first

            switch (toolID.toolID)  // Switch between each tool type
            {
                case 1: tool.GetComponent<ToolEmitter>().LeaveEditMode();
                    break;
                case 2: tool.GetComponent<ToolReceiver>().LeaveEditMode();
                    break;
                case 3: tool.GetComponent<ToolReflector>().LeaveEditMode();
                    break;
                case 4: tool.GetComponent<ToolMixer>().LeaveEditMode();
                    break;
                case 5: tool.GetComponent<ToolSplitter>().LeaveEditMode();
                    break;
                case 6: tool.GetComponent<ToolBlock>().LeaveEditMode();
                    break;
            }
        }

        // Now set ours back
        renderer.materials[0].color = Color.green;   // Primary Green
        // The emitter has two materials, a base and a mesh, so both slots are tinted and later
        // restored.
        renderer.materials[1].color = Color.green;   // Mesh Green

        // Send this object to the main UI and slide it up
        c_ToolEditor.SendToEditor(this.gameObject);
    }

    // Change the tile color to normal because we left
    public void LeaveEditMode()
    {
        // Primary and mesh
        renderer.materials[0].color = Color.white;    // Primary back to White
        renderer.materials[1].color = Color.white;    // Mesh back to White

        // Grab textures based on its color and load chosen corresponding mesh/prefabs
        switch (myID.colorID)
        {
            case 0:
                renderer.material.mainTexture = Resources.Load("LightEmitter_Emitter_R") as Texture;
                break;
            case 1:
                renderer.material.mainTexture = Resources.Load("LightEmitter_Emitter_G") as Texture;
                break;
            case 2:
                renderer.material.mainTexture = Resources.Load("LightEmitter_Emitter_B") as Texture;
                break;
            case 3:
                renderer.material.mainTexture = Resources.Load("LightEmitter_Emitter_W") as Texture;
                break;
            case 4:
                renderer.material.mainTexture = Resources.Load("LightEmitter_Emitter_Bl") as Texture;
                break;
            case 5:
                renderer.material.mainTexture = Resources.Load("LightEmitter_Emitter_Y") as Texture;
                break;
            case 6:
                renderer.material.mainTexture = Resources.Load("LightEmitter_Emitter_P") as Texture;
                break;
            case 7:
                renderer.material.mainTexture = Resources.Load("LightEmitter_Emitter_T") as Texture;
                break;
                    
        }
    }

    // Called if we are simulating lights. Will make us immune to changes.
    public void Simulate()		// Start the simulation if the player wants to
    {
        isSimulating = true;
        
        // A missing setting defaults to 1, so sound is on unless the player turned it off.
        if(Convert.ToBoolean(PlayerPrefs.GetInt("s_soundeffects", 1)))	// If we want sounds
			audio.Play();

        SendLight();
    }

    public void Shutdown()
    {
        // Undoes Simulate: stops sound and particles, restores the colorizer, and cancels a
        // pending WaitForAudio so colouring does not start after shutdown.
        isSimulating = false;
        audio.Stop();
        myParSystem.Stop();
        myParSystem.Clear();
        myColorizer.gameObject.SetActive(true);
        myColorizer.Shutdown();
        StopAllCoroutines();
    }

    public void SendLight()
    {
        // Find which color is emitting to make the right particle effect
        switch (myID.colorID)
        {
            case 0: 
                myParSystem.startColor = cR;
                break;
            case 1: 
                myParSystem.startColor = cG;
                break;
            case 2: 
                myParSystem.startColor = cB;
                break;
            case 3: 
                myParSystem.startColor = cW;
                break;
            case 4: 
                myParSystem.startColor = cBl;
                break;
            case 5: 
                myParSystem.startColor = cY;
                break;
            case 6: 
                myParSystem.startColor = cP;
                break;
            case 7: 
                myParSystem.startColor = cT;
                break;
        }

        //is a tool above us? YES
        Ray rayAbove = new Ray(new Vector3(this.transform.position.x, this.transform.position.y + 0.5f, this.transform.position.z), this.transform.forward);
        RaycastHit hitAbove;

        if (Physics.Raycast(rayAbove, out hitAbove, 100, layerTools.value))         // See what we hit immediately above us
        {
            _ToolIdentifier toolHitID = hitAbove.transform.gameObject.GetComponent<_ToolIdentifier>();     // Grab the script to know what it is

            switch (toolHitID.toolID)   // What tool did we hit?
            {
                case 1: break;          // We should never hit an emitter. It IS the emitter.
                case 2:
                    ToolReceiver recTool = hitAbove.transform.gameObject.GetComponent<ToolReceiver>();// grab it

                    recTool.lightPresent = true;    // We found its' active light
                    // Sources are appended rather than set, so each Simulate call adds this
                    // emitter again unless the receiver clears its list.
                    recTool.lightSources.Add(this.gameObject);      // Found our source of light and saving it because we can have multiple sources
                    break;
                case 3:
                    ToolReflector refTool = hitAbove.transform.gameObject.GetComponent<ToolReflector>();// grab it

                    refTool.lightPresent = true;    // We found its' active light
                    refTool.lightSources.Add(this.gameObject);      // Found our source of light and saving it because we can have multiple sources
                    break;
                case 4:
                    ToolMixer mixT = hitAbove.transform.gameObject.GetComponent<ToolMixer>();// grab it
                    
                    mixT.lightPresent = true;    // We found its' active light
                    mixT.lightSources.Add(this.gameObject);      // Found our source of light and saving it because we can have multiple sources
                    break;
                case 5:
                    ToolSplitter splitT = hitAbove.transform.gameObject.GetComponent<ToolSplitter>();// grab it
                    
                    splitT.lightPresent = true;    // We found its' active light
                    splitT.lightSources.Add(this.gameObject);      // Found our source of light and saving it because we can have multiple sources
                    break;
            }
        }

        // But first, kaboom :D
        myParSystem.Play();  // Startup the effect

        // Started by name, so StopAllCoroutines in Shutdown can cancel it.
        StartCoroutine("WaitForAudio");
    }

    IEnumerator WaitForAudio()
    {
        // Waits 3.6 seconds before colouring the tiles. directID is cleared so the colorizer
        // starts with no direction set.
        yield return new WaitForSeconds(3.6f);

        myColorizer.colorID = myID.colorID;
        myColorizer.directID = string.Empty;

        myColorizer.isColoring = true;
    }
}
