using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Panel for editing one placed tool: move, rotate, recolour, destroy or confirm. editableObject
/// must be set through SendToEditor before any button is used.
/// </summary>
public class uGUI_ToolEditor : MonoBehaviour {
	public Button b_Move;
	public Button b_Rotate;
	public Button b_Color;
	public Button b_Destroy;
	public Button b_Finalize;
	public Toggle b_Red;
	public Toggle b_Green;
	public Toggle b_Blue;
	public GameObject p_ToolEditor;
	public GameObject p_ColorPicker;
	public GameObject editableObject;							//The placed tool that gets sent to edit

	private GameObject GameController;							//Game Controller
	private MapPlacement c_MapPlacement;
	private LevelChecker myChecker;

	// Use this for initialization
	void Awake () {
		// Hidden in Awake so the panel is already down before any Start runs, including the
		// sidebar's, which reads it.
		p_ToolEditor.SetActive(false);
	}

	void Start () {
		GameController = GameObject.Find ("Game Controller");
		c_MapPlacement = GameController.GetComponent<MapPlacement>();
		myChecker = GameController.GetComponent<LevelChecker>();
		
		b_Move.onClick.AddListener(() => {
			// toolID 0 with toolSelected set puts MapPlacement in move mode for the tool being
			// edited.
			c_MapPlacement.toolID = 0;											//Moves the selected tool and points the "for" loop in UpdateFunction()
			c_MapPlacement.toolSelected = true;									//to check the same tool again
			c_MapPlacement.checkedPlacement = false;
		});
		b_Rotate.onClick.AddListener(() => {
			editableObject.transform.Rotate(new Vector3(0, 90, 0));				//Rotates the selected tool by 90 degrees on the Y local axis
		});
		if (b_Color) {
			b_Color.onClick.AddListener(() => {
				if (p_ColorPicker.activeSelf) {
					p_ColorPicker.SetActive(false);
				} else {
					p_ColorPicker.SetActive(true);
				}
			});
		}
		b_Destroy.onClick.AddListener(() => {
			GameObject[] mapBlocks = GameObject.FindGameObjectsWithTag("MapBlock");
			V2_ToolController c_EditableObject = editableObject.GetComponent<V2_ToolController>();
			foreach (GameObject mapBlock in mapBlocks) {
				MapBlock c_MapBlock = mapBlock.GetComponent<MapBlock>();
				// Frees every map block whose blockID matches the tool's, so the spot can be used
				// again.
				if (c_MapBlock.blockID == c_EditableObject.blockID) {						//Frees the block the target tool is stuck at
					c_MapBlock.inUse = false;
				}
			}
			// Refunds the spend by tool type: reflector 50, 2-way mixer 125, 2-way splitter 300,
			// 3-way mixer 175, 3-way splitter 400; other IDs refund nothing. These must match what
			// placement charges.
			switch (c_EditableObject.toolID) {
				case 3:
					myChecker.tCount -= 50;
					break;
				case 4:
					myChecker.tCount -= 125;
					break;
				case 5:
					myChecker.tCount -= 300;
					break;
				case 7:
					myChecker.tCount -= 175;
					break;
				case 8:
					myChecker.tCount -= 400;
					break;
			}
			// The object is destroyed only after its blockID and toolID have been read.
			Destroy (editableObject);											//Destroys the target tool in the map
			p_ToolEditor.SetActive(false);										//Puts the editor down (Editing no longer possible)
			c_MapPlacement.toolID = 0;
			c_MapPlacement.toolSelected = false;
			c_MapPlacement.UncheckValidPlace();
		});
		b_Finalize.onClick.AddListener(() => {
			V2_ToolController c_EditableObject = editableObject.GetComponent<V2_ToolController>();
			p_ToolEditor.SetActive(false);										//Hides the editor
			if (b_Color) {
				p_ColorPicker.SetActive(false);									//Hides the color picker on the editor (often only for the prism editor)
			}
			c_MapPlacement.toolID = 0;
			c_MapPlacement.toolSelected = false;
			c_MapPlacement.UncheckValidPlace();
			if (Application.loadedLevel == 1) {									//Only do this if we're in the level editor
				// Toggles are read in r, g, b order, so red and blue gives "rb", never "br".
				string tempColor = string.Empty;								//Constructs a string that reads all the three toggles
				if (b_Red.isOn) {												//This time it really has to be hardcoded
					tempColor += "r";
				}
				if (b_Green.isOn) {
					tempColor += "g";
				}
				if (b_Blue.isOn) {
					tempColor += "b";
				}
				// These colorIDs are saved in the level XML: 0 r, 1 g, 2 b, 3 rgb, 5 rg, 6 rb, 7
				// gb, and 4 when no toggle is on. Changing them would misread levels that are
				// already saved.
				switch (tempColor) {											//And here's to replacing all those if statements in each script
					case "r":														//Additionally these numbers will be stored on the level XML so
						c_EditableObject.colorID = 0;								//they shouldn't be changed, or else new tools would mix with old ones
						break;
					case "g":
						c_EditableObject.colorID = 1;
						break;
					case "b":
						c_EditableObject.colorID = 2;
						break;
					case "rgb":
						c_EditableObject.colorID = 3;
						break;
					case "rg":
						c_EditableObject.colorID = 5;
						break;
					case "rb":
						c_EditableObject.colorID = 6;
						break;
					case "gb":
						c_EditableObject.colorID = 7;
						break;
					default:
						c_EditableObject.colorID = 4;
						break;
				}
			}
			c_EditableObject.LeaveEditMode();									//Unsets the tool selected through edit mode
		});
	}
	
	public void SendToEditor (GameObject tool) {
		editableObject = tool;													//Assigns the target tool so it can be used by the variables above
		// toolID is reset to 0 first so the placement submenus don't flicker.
		c_MapPlacement.toolID = 0;												//Resets the placement options so the submenus don't flicker
		p_ToolEditor.SetActive(true);											//Shows the editor panel
		if (Application.loadedLevel == 1) {										//Only do this if we're in the level editor
			V2_ToolController c_EditableObject = editableObject.GetComponent<V2_ToolController>();
			if (b_Color) {
				p_ColorPicker.SetActive(false);									//Hides the color picker on the editor
				// Blocks (toolID 6) have no colour, so the colour button is hidden for them.
				if (c_EditableObject.toolID == 6) {
					b_Color.gameObject.SetActive(false);
				} else {
					b_Color.gameObject.SetActive(true);
				}
			}
			// Inverse of the Finalize mapping; an unknown colorID leaves the toggles unchanged.
			switch (c_EditableObject.colorID) {								//Set the toggles to match the tool's color
				case 0:
					b_Red.isOn = true;											//This will call the toggle's event triggers
					b_Green.isOn = false;
					b_Blue.isOn = false;
					break;
				case 1:
					b_Red.isOn = false;
					b_Green.isOn = true;
					b_Blue.isOn = false;
					break;
				case 2:
					b_Red.isOn = false;
					b_Green.isOn = false;
					b_Blue.isOn = true;
					break;
				case 3:
					b_Red.isOn = true;
					b_Green.isOn = true;
					b_Blue.isOn = true;
					break;
				case 4:
					b_Red.isOn = false;
					b_Green.isOn = false;
					b_Blue.isOn = false;
					break;
				case 5:
					b_Red.isOn = true;
					b_Green.isOn = true;
					b_Blue.isOn = false;
					break;
				case 6:
					b_Red.isOn = true;
					b_Green.isOn = false;
					b_Blue.isOn = true;
					break;
				case 7:
					b_Red.isOn = false;
					b_Green.isOn = true;
					b_Blue.isOn = true;
					break;
			}
		}
	}
}
