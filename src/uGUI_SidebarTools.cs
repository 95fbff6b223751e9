using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using System;

/// <summary>
/// Sidebar for both the level editor (scene 1) and test mode (scene 2); which buttons get listeners
/// depends on the loaded scene, so buttons belonging to the other scene may be left unassigned.
/// </summary>
public class uGUI_SidebarTools : MonoBehaviour {
	private GameObject MainUI;									//UIController
	public Button b_CancelPlacement;							//Cancel a tool on the placement list
	public Button b_Menu;
	public Button b_Return;
	public Button b_Help;
	public Text tx_GoToMenu;
	public Text tx_GoToEditor;
	public Text tx_TestLevel;
	public Text tx_QuickSave;
	public Text tx_SaveQuit;
	public Text tx_ResetLevel;
	public Text tx_Return;
	public Text tx_CancelPlacement;
	public Text tx_Budget;
	public Text tx_ReflectorCost;
	public Text tx_MixerCost;
	public Text tx_SplitterCost;
	public Button b_LightEmitter;								//Buttons that can show up on the sidebar list
	public Button b_LightReceiver;								//Each sets its own tool ID in the Start() function
	public Button b_LightBlock;
	public Button b_LightReflector;
	public Button b_LightMixer;
	public Button b_LightMixer2Way;
	public Button b_LightMixer3Way;
	public Button b_LightSplitter;
	public Button b_LightSplitter2Way;
	public Button b_LightSplitter3Way;
	public Button b_TestLevel;
	public Button b_QuickSave;
	public Button b_SaveQuit;
	public Button b_GoToMenu;
	public Button b_GoToEditor;
	public Button b_ResetLevel;
	public GameObject p_Menu;
	public GameObject p_SidebarTools;
	public GameObject p_LevelComplete;
	public GameObject p_LevelFailed;
	public GameObject p_Help;
	public GameObject p_MixerList;
	public GameObject p_SplitterList;
	public Camera PerspCamera;
	public Camera OrthoCamera;
	public Button b_Camera;
	public Button b_Simulate;
	public Button b_Abort;
	/// <summary>
	/// Set by Simulate and cleared by Abort; Update reads it every frame to hide the tool list and
	/// swap Simulate for Abort.
	/// </summary>
	public bool isSimulating;									//Whether the simulation is running to know when to switch the menu

	private GameObject GameController;							//Game Controller
	private LevelManager myLevel;
	private LevelChecker myChecker;
	private MapPlacement c_MapPlacement;
	private uGUI_ToolEditor c_ToolEditor;
	private LanguageManager langManager;

	// Use this for initialization
	void Start () {
		// These lookups go by exact object name, so renaming "UIController", "Game Controller" or
		// the LevelManager clone breaks every lookup after it.
		MainUI = GameObject.Find ("UIController");
		GameController = GameObject.Find ("Game Controller");									//Look for and assing controller functions to vars
		// The LevelManager is a spawned clone that lives on across scene loads; leaving for the
		// menu destroys it explicitly.
		myLevel = GameObject.Find ("LevelManager(Clone)").GetComponent<LevelManager>();
		myChecker = GameController.GetComponent<LevelChecker>();
		c_MapPlacement = GameController.GetComponent<MapPlacement>();
		c_ToolEditor = MainUI.GetComponent<uGUI_ToolEditor>();
		langManager = LanguageManager.Instance;
		
		// Only one of the two label sets is filled, because each scene's canvas holds only its own
		// buttons.
		if (Application.loadedLevel == 1) {														//Initialize button names in the editor
			tx_TestLevel.text = langManager.GetTextValue("Button.TestLevel");
			tx_QuickSave.text = langManager.GetTextValue("Button.QuickSave");
			tx_SaveQuit.text = langManager.GetTextValue("Button.SaveQuit");
		} else {																				//...and test mode
			tx_GoToMenu.text = langManager.GetTextValue("Button.GoToMenu");
			tx_GoToEditor.text = langManager.GetTextValue("Button.GoToEditor");
			tx_ResetLevel.text = langManager.GetTextValue("Button.Reset");
		}
		tx_Return.text = langManager.GetTextValue("Button.Return");
		
		/*
		 * THE FOLLOWING BUTTON LISTENERS GUIDE THE BASIC PLACEMENT MECHANIC, WHERE THEY
		 * RESET THE CURRENT SELECTION, SET THE $toolID TO THE EQUIVALENT FOR THE SELECTED
		 * BUTTON'S CHOICE AND MAKE THE TOOL SELECTED VARIBLE EQUAL TO TRUE AFTER UNSETTING
		 * ALL TOOLS' EDIT MODE
		 */
		if (Application.loadedLevel == 1) {														//Placement buttons for the editor
			//LIGHT EMITTER
			b_LightEmitter.onClick.AddListener(() => {
				// A yellow button tint turns on constant selection, so the same tool keeps being
				// placed after each click.
				if (b_LightEmitter.GetComponent<RawImage>().color == Color.yellow) {
					c_MapPlacement.constantSelection = true;
				} else {
					c_MapPlacement.constantSelection = false;
				}
				// Tool IDs are shared with MapPlacement and V2_ToolController: 1 emitter, 2
				// receiver, 3 reflector, 4 2-way mixer, 5 2-way splitter, 6 block, 7 3-way mixer,
				// 8 3-way splitter; 0 means moving an already placed tool.
				c_MapPlacement.toolID = 1;
				c_MapPlacement.toolSelected = true;
				// Clearing checkedPlacement makes MapPlacement check the new tool's placement
				// again.
				c_MapPlacement.checkedPlacement = false;
				// The tool editor is closed and every tool leaves edit mode, so only one action is
				// active at a time.
				c_ToolEditor.p_ToolEditor.SetActive(false);
				
				GameObject[] tools = GameObject.FindGameObjectsWithTag("Tool");
				foreach (GameObject tool in tools) {
					V2_ToolController script = tool.GetComponent<V2_ToolController>();
					script.LeaveEditMode();
				}
			});
			
			//LIGHT RECEIVER
			b_LightReceiver.onClick.AddListener(() => {
				if (b_LightReceiver.GetComponent<RawImage>().color == Color.yellow) {
					c_MapPlacement.constantSelection = true;
				} else {
					c_MapPlacement.constantSelection = false;
				}
				c_MapPlacement.toolID = 2;
				c_MapPlacement.toolSelected = true;
				c_MapPlacement.checkedPlacement = false;
				c_ToolEditor.p_ToolEditor.SetActive(false);
				
				GameObject[] tools = GameObject.FindGameObjectsWithTag("Tool");
				foreach (GameObject tool in tools) {
					V2_ToolController script = tool.GetComponent<V2_ToolController>();
					script.LeaveEditMode();
				}
			});
			
			//LIGHT BLOCK
			b_LightBlock.onClick.AddListener(() => {
				if (b_LightBlock.GetComponent<RawImage>().color == Color.yellow) {
					c_MapPlacement.constantSelection = true;
				} else {
					c_MapPlacement.constantSelection = false;
				}
				c_MapPlacement.toolID = 6;
				c_MapPlacement.toolSelected = true;
				c_MapPlacement.checkedPlacement = false;
				c_ToolEditor.p_ToolEditor.SetActive(false);
				
				GameObject[] tools = GameObject.FindGameObjectsWithTag("Tool");
				foreach (GameObject tool in tools) {
					V2_ToolController script = tool.GetComponent<V2_ToolController>();
					script.LeaveEditMode();
				}
			});
			
			//TEST LEVEL
			b_TestLevel.onClick.AddListener(() => {													//Call the save data and send to level test mode
				// The level is saved before the test scene loads, and isTesting is set so the test
				// scene shows Go To Editor instead of Go To Menu.
				myLevel.LevelToXml();
				myLevel.isTesting = true;
				Application.LoadLevel(2);
			});
			
			//QUICK SAVE
			b_QuickSave.onClick.AddListener(() => {													//Just save the level and do nothing else
				myLevel.LevelToXml();
			});
			
			//SAVE AND QUIT
			b_SaveQuit.onClick.AddListener(() => {													//Save the level and return to the menu (Destroy levelmanager beforehand)
				myLevel.LevelToXml();																//so the menu doesn't crash
				// LevelManager is destroyed before the menu loads, because the menu crashes if it
				// is still there.
				Destroy(myLevel.gameObject);
				Application.LoadLevel(0);
			});
		}
		
		/*
		 * THE FOLLOWING BUTTON LISTENERS GUIDE THE BASIC PLACEMENT MECHANIC, WHERE THEY
		 * RESET THE CURRENT SELECTION, SET THE $toolID TO THE EQUIVALENT FOR THE SELECTED
		 * BUTTON'S CHOICE AND MAKE THE TOOL SELECTED VARIBLE EQUAL TO TRUE AFTER UNSETTING
		 * ALL TOOLS' EDIT MODE
		 */
		if (Application.loadedLevel == 2) {														//Placement buttons for test mode
			// Only one of the two exits is shown: back to the editor while testing a built level,
			// otherwise back to the menu.
			if (myLevel.isTesting) {
				b_GoToMenu.gameObject.SetActive(false);
			} else {
				b_GoToEditor.gameObject.SetActive(false);
			}
			
			//LIGHT REFLECTOR
			b_LightReflector.onClick.AddListener(() => {
				if (b_LightReflector.GetComponent<RawImage>().color == Color.yellow) {
					c_MapPlacement.constantSelection = true;
				} else {
					c_MapPlacement.constantSelection = false;
				}
				c_MapPlacement.toolID = 3;
				c_MapPlacement.toolSelected = true;
				c_MapPlacement.checkedPlacement = false;
				c_ToolEditor.p_ToolEditor.SetActive(false);
				
				GameObject[] tools = GameObject.FindGameObjectsWithTag("Tool");
				foreach (GameObject tool in tools) {
					V2_ToolController script = tool.GetComponent<V2_ToolController>();
					script.LeaveEditMode();
				}
			});
			
			//LIGHT MIXER
			b_LightMixer.onClick.AddListener(() => {
				// The mixer and splitter buttons only open or close their sub-lists; the 2-way and
				// 3-way entries set the actual tool.
				if (p_MixerList.activeSelf) {
					p_MixerList.SetActive(false);
				} else {
					p_MixerList.SetActive(true);
				}
			});
			
			//LIGHT 2-WAY MIXER
			b_LightMixer2Way.onClick.AddListener(() => {
				if (b_LightMixer2Way.GetComponent<RawImage>().color == Color.yellow) {
					c_MapPlacement.constantSelection = true;
				} else {
					c_MapPlacement.constantSelection = false;
				}
				c_MapPlacement.toolID = 4;
				c_MapPlacement.toolSelected = true;
				c_MapPlacement.checkedPlacement = false;
				c_ToolEditor.p_ToolEditor.SetActive(false);
				
				GameObject[] tools = GameObject.FindGameObjectsWithTag("Tool");
				foreach (GameObject tool in tools) {
					V2_ToolController script = tool.GetComponent<V2_ToolController>();
					script.LeaveEditMode();
				}
			});
			
			//LIGHT 3-WAY MIXER
			b_LightMixer3Way.onClick.AddListener(() => {
				if (b_LightMixer3Way.GetComponent<RawImage>().color == Color.yellow) {
					c_MapPlacement.constantSelection = true;
				} else {
					c_MapPlacement.constantSelection = false;
				}
				c_MapPlacement.toolID = 7;
				c_MapPlacement.toolSelected = true;
				c_MapPlacement.checkedPlacement = false;
				c_ToolEditor.p_ToolEditor.SetActive(false);
				
				GameObject[] tools = GameObject.FindGameObjectsWithTag("Tool");
				foreach (GameObject tool in tools) {
					V2_ToolController script = tool.GetComponent<V2_ToolController>();
					script.LeaveEditMode();
				}
			});
			
			//LIGHT SPLITTER
			b_LightSplitter.onClick.AddListener(() => {
				if (p_SplitterList.activeSelf) {
					p_SplitterList.SetActive(false);
				} else {
					p_SplitterList.SetActive(true);
				}
			});
			
			//LIGHT 2-WAY SPLITTER
			b_LightSplitter2Way.onClick.AddListener(() => {
				if (b_LightSplitter2Way.GetComponent<RawImage>().color == Color.yellow) {
					c_MapPlacement.constantSelection = true;
				} else {
					c_MapPlacement.constantSelection = false;
				}
				c_MapPlacement.toolID = 5;
				c_MapPlacement.toolSelected = true;
				c_MapPlacement.checkedPlacement = false;
				c_ToolEditor.p_ToolEditor.SetActive(false);
				
				GameObject[] tools = GameObject.FindGameObjectsWithTag("Tool");
				foreach (GameObject tool in tools) {
					V2_ToolController script = tool.GetComponent<V2_ToolController>();
					script.LeaveEditMode();
				}
			});
			
			//LIGHT 3-WAY SPLITTER
			b_LightSplitter3Way.onClick.AddListener(() => {
				if (b_LightSplitter3Way.GetComponent<RawImage>().color == Color.yellow) {
					c_MapPlacement.constantSelection = true;
				} else {
					c_MapPlacement.constantSelection = false;
				}
				c_MapPlacement.toolID = 8;
				c_MapPlacement.toolSelected = true;
				c_MapPlacement.checkedPlacement = false;
				c_ToolEditor.p_ToolEditor.SetActive(false);
				
				GameObject[] tools = GameObject.FindGameObjectsWithTag("Tool");
				foreach (GameObject tool in tools) {
					V2_ToolController script = tool.GetComponent<V2_ToolController>();
					script.LeaveEditMode();
				}
			});
			
			//SIMULATE/START
			b_Simulate.onClick.AddListener(() => {
				GameObject[] tools = GameObject.FindGameObjectsWithTag("Tool");					//Start simulation functions and reset several values
				foreach (GameObject tool in tools) {
					V2_ToolController script = tool.GetComponent<V2_ToolController>();
					script.LeaveEditMode();
					// Each tool leaves edit mode before Simulate, so no tool is still being edited
					// while it runs.
					script.Simulate();
				}
				c_MapPlacement.toolID = 0;
				c_MapPlacement.toolSelected = false;
				// The placement state is cleared so nothing can be placed during the simulation.
				c_MapPlacement.UncheckValidPlace();
				isSimulating = true;
			});
			
			//ABORT/STOP
			b_Abort.onClick.AddListener(() => {														//Revert to original situation and put back all buttons
				GameObject[] tools = GameObject.FindGameObjectsWithTag("Tool");						//in the Sidebar panel
				GameObject[] mapBlocks = GameObject.FindGameObjectsWithTag("MapBlock");
				foreach (GameObject tool in tools) {
					V2_ToolController script = tool.GetComponent<V2_ToolController>();
					script.Shutdown();
				}
				foreach (GameObject mapBlock in mapBlocks) {
					MapBlock script = mapBlock.GetComponent<MapBlock>();
					// A colorID of -1 clears the colour each map block picked up during the run.
					script.colorID = -1;
				}
				isSimulating = false;
				p_SidebarTools.SetActive(true);
				b_Abort.gameObject.SetActive(false);
				b_Simulate.gameObject.SetActive(true);
				b_Help.gameObject.SetActive(true);
			});
			
			//GO TO MENU
			b_GoToMenu.onClick.AddListener(() => {													//Go back to menu (Destroy Levelmanager first so the menu doesn't crash)
				Destroy(myLevel.gameObject);
				Application.LoadLevel(0);
			});
			
			//GO TO EDITOR
			b_GoToEditor.onClick.AddListener(() => {												//Go back to editor (Loadlevel wipes the Levelmanager and resets the level)
				// Loading the scene again rebuilds it from the saved level.
				Application.LoadLevel(1);
			});
			
			//RESET LEVEL
			b_ResetLevel.onClick.AddListener(() => {												//Reset the level in test mode (Loadlevel wipes the Levelmanager and resets the level)
				Application.LoadLevel(2);
			});
			
			//HELP
			b_Help.onClick.AddListener(() => {
				if (p_Help.activeInHierarchy) {
					p_Help.SetActive(false);
				} else {
					p_Help.SetActive(true);
				}
			});
		}
		
		b_Menu.onClick.AddListener(() => {															//Enables the Main Menu submenu
			p_Menu.SetActive(true);
		});
		b_Return.onClick.AddListener(() => {														//Disables the Main Menu submenu
			p_Menu.SetActive(false);
		});
		// Used both to cancel a placement and to cancel a move; Update swaps the label based on
		// toolID.
		b_CancelPlacement.onClick.AddListener(() => {												//Resets selected tool (Both equally)
			c_MapPlacement.toolID = 0;
			c_MapPlacement.toolSelected = false;
			c_MapPlacement.UncheckValidPlace();
		});
		b_Camera.onClick.AddListener(() => {
			// Flips both cameras, so exactly one stays active as long as exactly one was active at
			// start.
			PerspCamera.gameObject.SetActive(!PerspCamera.gameObject.activeInHierarchy);
			OrthoCamera.gameObject.SetActive(!OrthoCamera.gameObject.activeInHierarchy);
		});
	}

	// Update is called once per frame
	void Update () {
		// These level names hide the budget and cost labels; the check runs every frame.
		if (myLevel.levelName == "01" || myLevel.levelName == "02" || myLevel.levelName == "03" ||
		    myLevel.levelName == "04") {
			tx_Budget.gameObject.SetActive(false);
			tx_ReflectorCost.gameObject.SetActive(false);
			tx_MixerCost.gameObject.SetActive(false);
			tx_SplitterCost.gameObject.SetActive(false);
		}

		if (Application.loadedLevel == 2) {															//In test mode print the budget
			// Shows what has been spent (tCount) against the goal (tScore), e.g. "Spent: $175  -
			// Goal: $300".
			tx_Budget.text = langManager.GetTextValue("Text.Spent") + ": $" + myChecker.tCount + "  -  "
					+ langManager.GetTextValue("Text.SpentGoal") + ": $" + myChecker.tScore;
		}

		if (c_MapPlacement.toolSelected) {															//Show Cancel Move/Cancel Placement depending on the actions below
			b_CancelPlacement.gameObject.SetActive(true);
		} else {
			b_CancelPlacement.gameObject.SetActive(false);
		}
		
		// toolID 0 with a tool selected means a move, which is started from the tool editor's Move
		// button.
		if (c_MapPlacement.toolID == 0) {															//Show the correct Cancel Move/Cancel Placement depending on the action
			tx_CancelPlacement.text = langManager.GetTextValue("String.CancelMove");
		} else {
			tx_CancelPlacement.text = langManager.GetTextValue("String.CancelPlacement");
		}
		
		if (c_ToolEditor.p_ToolEditor.activeSelf) {													//Disable the general sidebar buttons when the editor's up
			b_Menu.gameObject.SetActive(false);
			b_Camera.gameObject.SetActive(false);
			// These buttons are checked for null because a canvas may not have them.
			if (b_Simulate) {
				b_Simulate.gameObject.SetActive(false);
			}
			if (b_Help) {
				b_Help.gameObject.SetActive(false);
			}
		} else {
			b_Menu.gameObject.SetActive(true);														//Otherwise enable if this script is being applied
			b_Camera.gameObject.SetActive(true);													//on the test mode/level editor canvas
			// Level "01_T" never shows Simulate here.
			if (b_Simulate && myLevel.levelName != "01_T") {
				b_Simulate.gameObject.SetActive(true);
			}
			if (b_Help) {
				b_Help.gameObject.SetActive(true);
			}
		}
		
		if (isSimulating) {																			//Hide the parts of the sidebar that are not in use while the simulation is ongoing
			p_SidebarTools.SetActive(false);
			b_Help.gameObject.SetActive(false);
			if (myLevel.levelName != "01_T") {														//Only show it if it's not the first level (tutorial replacement)
				b_Abort.gameObject.SetActive(true);
			}
			// Abort is hidden again once the checker reports isDestroyed or a result panel is up,
			// so a finished run cannot be aborted.
			if (myChecker.isDestroyed) {
				b_Abort.gameObject.SetActive(false);
			}
			if (p_LevelComplete.activeInHierarchy || p_LevelFailed.activeInHierarchy) {
				b_Abort.gameObject.SetActive(false);
			}
			
			b_Simulate.gameObject.SetActive(false);
			
			// The sound-effects setting is stored as an int, and a missing key counts as on (1);
			// the delay only applies when nothing is already playing.
			if (System.Convert.ToBoolean(PlayerPrefs.GetInt("s_soundeffects", 1))
			    && !audio.isPlaying) {															//Play the sizzling sound occasionally.
				audio.PlayDelayed(3.6f);
			}
		} else if (Application.loadedLevel == 2) {													//Stop the sound when not simulating
			audio.Stop();
		}
		
		// Testing needs at least one receiver and one emitter on the map; this is checked every
		// frame.
		if (Application.loadedLevel == 1) {															//Only enable if there's a Light Emitter and Receiver present in the map
			if (!FindObjectOfType<V2_ToolReceiver>() || !FindObjectOfType<V2_ToolEmitter>()) {
				b_TestLevel.interactable = false;
			} else {
				b_TestLevel.interactable = true;
			}
		}
	}
}
