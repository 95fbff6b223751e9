using UnityEngine;

/// <summary>
/// Handles map-side tool placement: highlights valid tiles while a tool is selected, then spawns or
/// moves a tool onto the clicked tile and adds its cost to the checker's tCount.
/// </summary>
public class MapPlacement : MonoBehaviour 
{
	/// <summary>
	/// 0 means move the tool held by the tool editor; 1 to 8 pick a prefab in PlaceObject. The
	/// sidebar highlight switches use the same numbering.
	/// </summary>
	public int toolID;
	public bool toolSelected;		// If there's a tool selected already.
	public bool constantSelection;	// Keeps the tool selected. Depends on player settings.
	/// <summary>
	/// Set once the tile highlight has been run for the current selection, so Update does not
	/// search every MapBlock again each frame.
	/// </summary>
	public bool checkedPlacement;	// If clicked once, execute.
	public GameObject objLightEmitter;			// Light Emitter Prefab
	public GameObject objLightReceiver;			// Light Receiver Prefab
	public GameObject objLightReflector;		// Light Reflector Prefab
	public GameObject objLightMixer2Way;		// Light Mixer 2-Way Prefab
	public GameObject objLightMixer3Way;		// Light Mixer 3-Way Prefab
	public GameObject objLightSplitter2Way;		// Light Splitter 2-Way Prefab
	public GameObject objLightSplitter3Way;		// Light Splitter 3-Way Prefab
	public GameObject objLightBlock;			// Light Block Prefab

    // References :)
    private GameObject MainUI;
    
	// for validity checks :)
	private LevelChecker myChecker;
    
	// Reference other scripts so they can set things :)
    private uGUI_ToolEditor c_ToolEditor;
	private uGUI_SidebarTools c_SidebarTools;

	/// <summary>
	/// Fixed reference point. Each placed tool stores its distance to this point in
	/// distanceFromPoint, so moving it means recomputing that value.
	/// </summary>
	public Vector3 distanceCheck = new Vector3(100.0f, 125.0f, 150.0f);

	void Start() 
	{
		// Setup reference to UI to open controls
        MainUI = GameObject.Find("UIController");	// Find the UI
		// Start assumes objects named "UIController" and "Game Controller" exist in the scene. If
		// either is missing, this throws and the references stay null.
		myChecker = GameObject.Find("Game Controller").GetComponent<LevelChecker>();

		// Uses Main UI pulled earlier to grab needed script components :)
        c_ToolEditor = MainUI.GetComponent<uGUI_ToolEditor>();
		c_SidebarTools = MainUI.GetComponent<uGUI_SidebarTools>();
	}

	void Update()
	{
		// Runs only on the first frame after a selection. checkedPlacement must be cleared
		// elsewhere for a new selection to be highlighted again.
		if (toolSelected && !checkedPlacement)	// If a tool is selected and isn't already checking, check for valid placement
		{
			CheckValidPlacement();
			checkedPlacement = true;
		}

		// Resets the level's icons to white every frame, before the tool switch below recolours
		// the selected one. Because this runs first, the highlight wins within the same frame.
		if (Application.loadedLevel == 1)	// If it's the first level, make sure all icons are white first
		{
			c_SidebarTools.b_LightEmitter.GetComponent<UnityEngine.UI.RawImage>().color = Color.white;
			c_SidebarTools.b_LightReceiver.GetComponent<UnityEngine.UI.RawImage>().color = Color.white;
			c_SidebarTools.b_LightBlock.GetComponent<UnityEngine.UI.RawImage>().color = Color.white;
		}

		if (Application.loadedLevel == 2)	// If it's the second level, make sure all icons are white first
		{
			c_SidebarTools.b_LightReflector.GetComponent<UnityEngine.UI.RawImage>().color = Color.white;
			c_SidebarTools.b_LightMixer2Way.GetComponent<UnityEngine.UI.RawImage>().color = Color.white;
			c_SidebarTools.b_LightMixer3Way.GetComponent<UnityEngine.UI.RawImage>().color = Color.white;
			c_SidebarTools.b_LightSplitter2Way.GetComponent<UnityEngine.UI.RawImage>().color = Color.white;
			c_SidebarTools.b_LightSplitter3Way.GetComponent<UnityEngine.UI.RawImage>().color = Color.white;
		}

		// If it's supposed to be constant, cycle through until you press the same button or something else
		if (constantSelection)
		{
			// Cyan marks a sticky selection and yellow a one-shot one. Both switches must use the
			// same toolID numbering as PlaceObject.
			switch(toolID)
			{
			case 1:
				c_SidebarTools.b_LightEmitter.GetComponent<UnityEngine.UI.RawImage>().color = Color.cyan;
				break;
			case 2:
				c_SidebarTools.b_LightReceiver.GetComponent<UnityEngine.UI.RawImage>().color = Color.cyan;
				break;
			case 3:
				c_SidebarTools.b_LightReflector.GetComponent<UnityEngine.UI.RawImage>().color = Color.cyan;
				break;
			case 4:
				c_SidebarTools.b_LightMixer2Way.GetComponent<UnityEngine.UI.RawImage>().color = Color.cyan;
				break;
			case 5:
				c_SidebarTools.b_LightSplitter2Way.GetComponent<UnityEngine.UI.RawImage>().color = Color.cyan;
				break;
			case 6:
				c_SidebarTools.b_LightBlock.GetComponent<UnityEngine.UI.RawImage>().color = Color.cyan;
				break;
			case 7:
				c_SidebarTools.b_LightMixer3Way.GetComponent<UnityEngine.UI.RawImage>().color = Color.cyan;
				break;
			case 8:
				c_SidebarTools.b_LightSplitter3Way.GetComponent<UnityEngine.UI.RawImage>().color = Color.cyan;
				break;
			}
		}
		// If it's just temporary, change the button color to yellow
		else
		{
			switch(toolID)
			{
			case 1:
				c_SidebarTools.b_LightEmitter.GetComponent<UnityEngine.UI.RawImage>().color = Color.yellow;
				break;
			case 2:
				c_SidebarTools.b_LightReceiver.GetComponent<UnityEngine.UI.RawImage>().color = Color.yellow;
				break;
			case 3:
				c_SidebarTools.b_LightReflector.GetComponent<UnityEngine.UI.RawImage>().color = Color.yellow;
				break;
			case 4:
				c_SidebarTools.b_LightMixer2Way.GetComponent<UnityEngine.UI.RawImage>().color = Color.yellow;
				break;
			case 5:
				c_SidebarTools.b_LightSplitter2Way.GetComponent<UnityEngine.UI.RawImage>().color = Color.yellow;
				break;
			case 6:
				c_SidebarTools.b_LightBlock.GetComponent<UnityEngine.UI.RawImage>().color = Color.yellow;
				break;
			case 7:
				c_SidebarTools.b_LightMixer3Way.GetComponent<UnityEngine.UI.RawImage>().color = Color.yellow;
				break;
			case 8:
				c_SidebarTools.b_LightSplitter3Way.GetComponent<UnityEngine.UI.RawImage>().color = Color.yellow;
				break;
			}
		}
	}

	/// <summary>
	/// Asks every MapBlock to mark whether it can take the selected tool. Every object tagged
	/// "MapBlock" must carry a MapBlock component.
	/// </summary>
	private void CheckValidPlacement()
	{
		GameObject[] blocks = GameObject.FindGameObjectsWithTag("MapBlock");	// Find everything tagged "MapBlock"

		foreach (GameObject block in blocks)		// For every object we found... get its script
		{
			MapBlock mapBlock = block.GetComponent<MapBlock>();

			mapBlock.CheckIfValid();					// Check whether the block is a valid placement
		}
	}

	public void UncheckValidPlace()
	{
		GameObject[] blocks = GameObject.FindGameObjectsWithTag("MapBlock");	// Find everything tagged "MapBlock"

		foreach (GameObject block in blocks)		// For every object we found... get its script
		{
			MapBlock mapBlock = block.GetComponent<MapBlock>();

			mapBlock.UncheckIfValid();				// Resets the block check coloration
		}
	}

	/// <summary>
	/// Places the selected tool on the given tile, or moves the tool being edited there when toolID
	/// is 0.
	/// </summary>
	public void PlaceObject(GameObject block)
	{
		if (toolID == 0)	// We're gonna move a tool. So let's give it a place
		{
			GameObject obj = c_ToolEditor.editableObject;		// Grab it from the variable
			
			// Frees the old tile before moving. It matches by blockID, so every tile whose ID
			// equals the tool's current blockID is cleared.
			GameObject[] blocks = GameObject.FindGameObjectsWithTag("MapBlock");
			foreach (GameObject unusedBlock in blocks)		// Go through all blocks, and clear the object
			{												// that we are about to move. See if our block
				MapBlock mapBlock = unusedBlock.GetComponent<MapBlock>();

				if (mapBlock.blockID == obj.GetComponent<V2_ToolController>().blockID)	// See if the object's block ID matches
				{
					mapBlock.inUse = false;												// clear it
				}
			}

			// Tool 6, the light block, sits at y 1.0. All other tools sit at y 0.9. This matches
			// the heights used when creating new tools below.
			if (obj.GetComponent<V2_ToolController>().toolID == 6)
			{
				obj.transform.position = new Vector3(block.transform.position.x, 1.0f, block.transform.position.z);	// Set the position
				obj.GetComponent<V2_ToolController>().blockID = block.GetComponent<MapBlock>().blockID;				// Set the object's block ID variable
				obj.GetComponent<V2_ToolController>().distanceFromPoint = Vector3.Distance(obj.transform.position, distanceCheck);
			}
			else
			{
				obj.transform.position = new Vector3(block.transform.position.x, 0.9f, block.transform.position.z);	// Set the position
				obj.GetComponent<V2_ToolController>().blockID = block.GetComponent<MapBlock>().blockID;				// Set the object's block ID variable
				obj.GetComponent<V2_ToolController>().distanceFromPoint = Vector3.Distance(obj.transform.position, distanceCheck);
			}
		}
		else				// Otherwise, create a new tool from the selected toolID
		{
			// Generate a game object we can use from any prefab
			GameObject newTool;

			// Instantiate the prefab for the selected tool
			switch(toolID)
			{
			case 1:
				newTool = Instantiate(objLightEmitter, 	// Object prefab
				                      new Vector3(block.transform.position.x, 0.9f, block.transform.position.z),				// Position
				                      Quaternion.identity) as GameObject;		// No rotation
				break;
			case 2:
				newTool = Instantiate(objLightReceiver, 	// Object prefab
				                      new Vector3(block.transform.position.x, 0.9f, block.transform.position.z),				// Position
				                      Quaternion.identity) as GameObject;		// No rotation
				break;
			case 3:
				newTool = Instantiate(objLightReflector, 	// Object prefab
				                      new Vector3(block.transform.position.x, 0.9f, block.transform.position.z),				// Position
				                      Quaternion.identity) as GameObject;		// No rotation
				// Each tool type adds a fixed cost: reflector 50, 2-way mixer 125, 2-way splitter
				// 300, 3-way mixer 175, 3-way splitter 400. Emitter, receiver and block add
				// nothing. Moving a tool adds nothing.
				myChecker.tCount += 50;														// Increase the transform count
				break;
			case 4:
				newTool = Instantiate(objLightMixer2Way, 	// Object prefab
				                      new Vector3(block.transform.position.x, 0.9f, block.transform.position.z),				// Position
				                      Quaternion.identity) as GameObject;		// No rotation
				myChecker.tCount += 125;														// Increase the transform count
				break;
			case 5:
				newTool = Instantiate(objLightSplitter2Way, // Object prefab
				                      new Vector3(block.transform.position.x, 0.9f, block.transform.position.z),				// Position
				                      Quaternion.identity) as GameObject;		// No rotation
				myChecker.tCount += 300;														// Increase the transform count
				break;
			case 6:
				newTool = Instantiate(objLightBlock, 		// Object prefab
				                      new Vector3(block.transform.position.x, 1.0f, block.transform.position.z),				// Position
				                      Quaternion.identity) as GameObject;		// No rotation
				break;
			case 7:
				newTool = Instantiate(objLightMixer3Way, 	// Object prefab
				                      new Vector3(block.transform.position.x, 0.9f, block.transform.position.z),				// Position
				                      Quaternion.identity) as GameObject;		// No rotation
				myChecker.tCount += 175;														// Increase the transform count
				break;
			case 8:
				newTool = Instantiate(objLightSplitter3Way, // Object prefab
				                      new Vector3(block.transform.position.x, 0.9f, block.transform.position.z),				// Position
				                      Quaternion.identity) as GameObject;		// No rotation
				myChecker.tCount += 400;														// Increase the transform count
				break;
			default:
				// For an unknown toolID, an empty GameObject is created with no V2_ToolController.
				// GetComponent below then returns null.
				newTool = new GameObject();
				break;
			}

			V2_ToolController newToolController = newTool.GetComponent<V2_ToolController>();
			newToolController.toolID = toolID;													// Set them now
			newToolController.blockID = block.GetComponent<MapBlock>().blockID;					// Set the block ID
			newToolController.distanceFromPoint = Vector3.Distance(newTool.transform.position, distanceCheck);	// Set the distance from the check point
		}

		// Set back to nothing for placement
		if(!constantSelection)
		{
			toolID = 0;
			toolSelected = false;
			UncheckValidPlace();
		}
		else
		{
			CheckValidPlacement();
		}
	}
}
