using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Older tool script for the light block. Clicking it on scene 1 opens the tool editor, and the
/// simulation flag is toggled by Simulate and Shutdown.
/// </summary>
public class ToolBlock : MonoBehaviour 
{
    //common values that every tool gets
	public bool isSimulating;	// Have we been told to simulate?
    public bool mouseLeft;      // has the mouse left the button?
    public LayerMask layerTools;

    // References :)
    private GameObject MainUI;
    
    // Reference other scripts so they can set things :)
    private uGUI_ToolEditor c_ToolEditor;

	void Start() 
	{
		// Setup reference to UI to open controls
        MainUI = GameObject.Find("UIController");	// Find the UI

		// Uses Main UI pulled earlier to grab needed script components :)
        c_ToolEditor = MainUI.GetComponent<uGUI_ToolEditor>();
	}

    private void OnMouseDown()
    {
        mouseLeft = false;  // mouse back in button
    }

    /// <summary>
    /// Touch uses finger 0's ID for the UI check; the mouse uses the no-argument overload. Either
    /// way, a release over UI, after the pointer left, or outside scene 1 does nothing.
    /// </summary>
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
            // Every object tagged "Tool" must have a _ToolIdentifier and, for IDs 1 to 6, the
            // matching Tool* component, or this throws.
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
        
        // Only material slot 0 is tinted. The block has no second mesh material, unlike the
        // emitter.
        renderer.materials[0].color = Color.green;   // Primary Green

        // Send this object to the main UI and slide it up
        c_ToolEditor.SendToEditor(this.gameObject);
    }

    // Change the tile color to normal because we left
    public void LeaveEditMode()
    {
        // Restores the grey (0.5, 0.5, 0.5) tint that edit mode replaced with green.
        renderer.materials[0].color = new Color(0.5f, 0.5f, 0.5f);    //primary Grey
    }

    // Called if we are simulating lights. Will make us immune to changes.
    public void Simulate()		// Start the simulation if the player wants to
    {
        isSimulating = true;
    }
    public void Shutdown()
    {
        isSimulating = false;
    }
}
