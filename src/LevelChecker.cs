/*
 * Decides when a puzzle level is solved or failed and drives the result panels that follow. Start
 * counts the receivers in the scene, localizes the button labels, fills the objective lines
 * according to the tutorial, generic and testing flags that LevelGenerator sets, and attaches the
 * panel button handlers. Update declares completion once myReceivers holds as many receivers as
 * were counted. It then starts a coroutine chain that lights each met objective half a second
 * apart and records progress in PlayerPrefs. The rearrange, reset-key, ad and replay handlers
 * repeat one cleanup that stops tools, clears block colors and explosions, and returns the sidebar
 * to setup so the same layout can run again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using System.Collections;
using System.Collections.Generic;
using Soomla.Store;
using SmartLocalization;

public class LevelChecker : MonoBehaviour {
	/// <summary>
	/// rCount is the number of V2_ToolReceiver objects present when Start runs, and completion is
	/// reached when myReceivers grows to that size. tScore is the level budget, and tCount is the
	/// amount that objectives 2 and 3 compare against it.
	/// </summary>
	public int rCount, tCount, tScore;
	/// <summary>
	/// Step index of the objective coroutine chain: each pass handles the step it finds here and
	/// then increments it, so 0, 1 and 2 are the three generic objectives.
	/// </summary>
	public int objectiveTick;
	public int curLevelIndex;
	/// <summary>
	/// levelComplete and isDestroyed each block the completion test in Update, and
	/// checkingObjectives keeps a second coroutine chain from starting. The mode flags must be set
	/// before Start reads them.
	/// </summary>
	public bool levelComplete, isDestroyed, isGeneric, isUCreated, isTesting, isTutorial, checkingObjectives;
	/// <summary>
	/// Reset-key count read from PlayerPrefs as text for the key button label; it is read again
	/// after each key is spent.
	/// </summary>
	string updated_RKeyCount = "";

	public Text tx_LevelComplete, tx_Objective1, tx_Objective2, tx_Objective3;
	public Text tx_MainMenu_LC, tx_MainMenu_LF, tx_NextLevel, tx_Publish, tx_Rate, tx_Reset, tx_Editor, tx_Rearrange, tx_AdRearrange, tx_UseResetKey, tx_ReplayWithConfig;
	public Image img_Objective1, img_Objective2, img_Objective3;
	public Button b_MainMenu_LC, b_NextLevel_LC, b_Publish_LC, b_Rate, b_MainMenu_LF, b_Reset_LF, b_Editor_LF, b_Rearrange_LF, b_AdRearrange_LF, b_ResetKey_LF, b_ReplayWithConfig;
	public GameObject p_LevelComplete, p_LevelFailed, p_Publish, p_Rate;

	MyGlobals globals;
	LevelManager myLevel;
	/// <summary>
	/// Receivers are added to this list from outside this class, and its Count reaching rCount is
	/// the win condition.
	/// </summary>
	public List<V2_ToolReceiver> myReceivers = new List<V2_ToolReceiver>();
	LanguageManager langManager;
	
	void Start () {
		// Receivers are counted once, so receivers created later are not included in rCount.
		foreach (V2_ToolReceiver rx in FindObjectsOfType<V2_ToolReceiver>()) {
			rCount++;
		}

		myLevel = GameObject.Find("LevelManager(Clone)").GetComponent<LevelManager>();
		globals = GameObject.Find("GlobalController").GetComponent<MyGlobals>();
		langManager = LanguageManager.Instance;

		tx_MainMenu_LC.text = langManager.GetTextValue("Button.MainMenu");
		tx_MainMenu_LF.text = langManager.GetTextValue("Button.MainMenu");
		tx_NextLevel.text = langManager.GetTextValue("Button.NextLevel");
		tx_Publish.text = langManager.GetTextValue("Button.Publish");
		tx_Rate.text = langManager.GetTextValue("Button.Rate");
		tx_Reset.text = langManager.GetTextValue("Button.Reset");
		tx_Editor.text = langManager.GetTextValue("Button.GoToEditor");
		tx_Rearrange.text = langManager.GetTextValue("Button.Rearrange");
		tx_AdRearrange.text = langManager.GetTextValue("Button.AdRearrange");
		tx_ReplayWithConfig.text = langManager.GetTextValue("String.ReplayCurrentConfig");
		updated_RKeyCount = PlayerPrefs.GetInt("r_Keys", 0).ToString();

		// The mode flags choose the objective lines: tutorial and testing show only the first
		// line, while generic shows all three.
		if (isTutorial) {
			tx_Objective1.text = langManager.GetTextValue("String.CompleteTutorial") + ".";
			tx_Objective2.gameObject.SetActive(false);
			tx_Objective3.gameObject.SetActive(false);
			b_NextLevel_LC.gameObject.SetActive(true);
		}

		if (isGeneric) {
			tx_Objective1.text = langManager.GetTextValue("String.CompleteLevel") + ".";
			// Objective 2 allows half again the budget, rounded by Mathf.RoundToInt, which rounds
			// halves to the even integer. A tScore of 10 shows $15, and a tScore of 3 gives 4.5
			// and shows $4. CheckGenericObj2 computes the same figure.
			tx_Objective2.text = langManager.GetTextValue("String.Objective") + " $" + Mathf.RoundToInt(tScore + (tScore * 0.5f));
			tx_Objective3.text = langManager.GetTextValue("String.Objective") + " $" + tScore;

			// The reset-key button appears only when the full_access item is owned, and it stays
			// disabled while no keys are left.
			if (StoreInventory.GetItemBalance("full_access") >= 1) {
				b_ResetKey_LF.gameObject.SetActive(true);
				if (PlayerPrefs.GetInt("r_Keys", 0) <= 0) {
					b_ResetKey_LF.interactable = false;
				}
				tx_UseResetKey.text = langManager.GetTextValue("String.ResetKey_1") + " Reset Key (" + updated_RKeyCount + " " + langManager.GetTextValue("String.ResetKey_2") + ")";
			}

			// Official levels offer Next Level, while user-created ones offer rating instead.
			if (!isUCreated) {
				b_NextLevel_LC.gameObject.SetActive(true);
			} else {
				b_Rate.gameObject.SetActive(true);
			}
		}

		if (isTesting) {
			tx_Objective1.text = langManager.GetTextValue("String.CompleteOwnLevel") + ".";
			tx_Objective2.gameObject.SetActive(false);
			tx_Objective3.gameObject.SetActive(false);
			// Only when the LevelManager itself is in testing mode does the panel switch to the
			// publish flow, swapping the menu, reset and ad buttons for Editor and Rearrange.
			if (myLevel.isTesting) {
				tx_Objective1.text = langManager.GetTextValue("String.CompleteForPublish") + ".";
				b_Publish_LC.gameObject.SetActive(true);
				b_MainMenu_LF.gameObject.SetActive(false);
				b_Reset_LF.gameObject.SetActive(false);
				b_AdRearrange_LF.gameObject.SetActive(false);
				b_Editor_LF.gameObject.SetActive(true);
				b_Rearrange_LF.gameObject.SetActive(true);
			}
		}

		// IndexOf returns -1 when the level name is not in the list, and Next Level is hidden only
		// for the last entry.
		curLevelIndex = globals.listLevels.IndexOf(myLevel.levelName);
		if (curLevelIndex == globals.listLevels.Count - 1) {
			b_NextLevel_LC.gameObject.SetActive(false);
		}
		
		b_MainMenu_LC.onClick.AddListener (() => {
			Destroy(myLevel.gameObject);
			Application.LoadLevel(0);
		});

		// The index is looked up again at click time from the current levelName, and the next
		// entry's number comes from the parallel listLevelsNumber. Past the end of the list it
		// falls back to the main menu.
		b_NextLevel_LC.onClick.AddListener (() => {
			curLevelIndex = globals.listLevels.IndexOf(myLevel.levelName);
			if (curLevelIndex != globals.listLevels.Count - 1) {
				myLevel.XmlToLevelPlayer(globals.listLevels[curLevelIndex + 1], 0);
				myLevel.levelNumber = globals.listLevelsNumber[curLevelIndex + 1];
			} else {
				Destroy(myLevel.gameObject);
				Application.LoadLevel(0);
			}
		});

		b_Publish_LC.onClick.AddListener (() => {
			p_Publish.SetActive (true);
		});

		b_Rate.onClick.AddListener (() => {
			p_Rate.SetActive (true);
		});

		b_MainMenu_LF.onClick.AddListener (() => {
			Destroy(myLevel.gameObject);
			Application.LoadLevel(0);
		});

		// Reloads scene 2 and counts one step toward the next ad.
		b_Reset_LF.onClick.AddListener (() => {
			Application.LoadLevel(2);
			UnityAdController.DecrementUntilAd("DecrementByReset");
		});

		b_Editor_LF.onClick.AddListener (() => {
			Application.LoadLevel(1);
		});

		// Undoes the failed run without reloading. Tools shut down, block colors reset to -1 and
		// leftover explosions are removed. Then the fail flag and panel are cleared, and the
		// sidebar returns to setup with Simulate shown. The three handlers below repeat this
		// cleanup.
		b_Rearrange_LF.onClick.AddListener (() => {
			var toolGOs = GameObject.FindGameObjectsWithTag("Tool");
			var blockGOs = GameObject.FindGameObjectsWithTag("MapBlock");
			var explosionGOs = GameObject.FindGameObjectsWithTag("Explosion");
			
			foreach (var go in toolGOs) {
				V2_ToolController tool = go.GetComponent<V2_ToolController>();
				tool.Shutdown();
			}
			
			foreach (GameObject go in blockGOs) {
				MapBlock mapBlock = go.GetComponent<MapBlock>();
				mapBlock.colorID = -1;
			}
			
			foreach (GameObject go in explosionGOs) {
				if (go != null) {
					Destroy(go);
				}
			}

			uGUI_SidebarTools sidebarScript = GameObject.Find("UIController").GetComponent<uGUI_SidebarTools>();
			isDestroyed = false;
			p_LevelFailed.SetActive(false);
			sidebarScript.isSimulating = false;
			sidebarScript.p_SidebarTools.SetActive(true);
			sidebarScript.b_Abort.gameObject.SetActive(false);
			sidebarScript.b_Simulate.gameObject.SetActive(true);
		});

		b_AdRearrange_LF.onClick.AddListener (() => {
			// Acts only if no ad is playing and one is ready. The cleanup runs in the callback and
			// only when the result's text is Finished, so a skipped or failed ad leaves the level
			// failed. A watched ad also resets the ad countdown.
			if (!Advertisement.isShowing && Advertisement.isReady()) {
				ShowOptions options = new ShowOptions();
				options.pause = false;
				options.resultCallback = result => {
					Debug.Log ("Callback Result: " + result.ToString());
					
					if (result.ToString () == "Finished") {
						var toolGOs = GameObject.FindGameObjectsWithTag("Tool");
						var blockGOs = GameObject.FindGameObjectsWithTag("MapBlock");
						var explosionGOs = GameObject.FindGameObjectsWithTag("Explosion");
						
						foreach (var go in toolGOs) {
							V2_ToolController tool = go.GetComponent<V2_ToolController>();
							tool.Shutdown();
						}
						
						foreach (GameObject go in blockGOs) {
							MapBlock mapBlock = go.GetComponent<MapBlock>();
							mapBlock.colorID = -1;
						}
						
						foreach (GameObject go in explosionGOs) {
							if (go != null) {
								Destroy(go);
							}
						}
						
						uGUI_SidebarTools sidebarScript = GameObject.Find("UIController").GetComponent<uGUI_SidebarTools>();
						isDestroyed = false;
						p_LevelFailed.SetActive(false);
						sidebarScript.isSimulating = false;
						sidebarScript.p_SidebarTools.SetActive(true);
						sidebarScript.b_Abort.gameObject.SetActive(false);
						sidebarScript.b_Simulate.gameObject.SetActive(true);
						UnityAdController.ResetUntilAd();
					}
				};
				Advertisement.Show(null, options);
			}
		});

		b_ResetKey_LF.onClick.AddListener (() => {
			// Spends a key before resetting; the button is disabled once none is left.
			Gamefile.AddResetKeys (-1);
			if (PlayerPrefs.GetInt("r_Keys", 0) <= 0) {
				b_ResetKey_LF.interactable = false;
			}
			// The label is rebuilt from the stored count after spending, so it shows the keys that
			// remain.
			updated_RKeyCount = PlayerPrefs.GetInt("r_Keys", 0).ToString();
			tx_UseResetKey.text = langManager.GetTextValue("String.ResetKey_1") + " Reset Key (" + updated_RKeyCount + " " + langManager.GetTextValue("String.ResetKey_2") + ")";
			var toolGOs = GameObject.FindGameObjectsWithTag("Tool");
			var blockGOs = GameObject.FindGameObjectsWithTag("MapBlock");
			var explosionGOs = GameObject.FindGameObjectsWithTag("Explosion");
			
			foreach (var go in toolGOs) {
				V2_ToolController tool = go.GetComponent<V2_ToolController>();
				tool.Shutdown();
			}
			
			foreach (GameObject go in blockGOs) {
				MapBlock mapBlock = go.GetComponent<MapBlock>();
				mapBlock.colorID = -1;
			}
			
			foreach (GameObject go in explosionGOs) {
				if (go != null) {
					Destroy(go);
				}
			}
			
			uGUI_SidebarTools sidebarScript = GameObject.Find("UIController").GetComponent<uGUI_SidebarTools>();
			isDestroyed = false;
			p_LevelFailed.SetActive(false);
			sidebarScript.isSimulating = false;
			sidebarScript.p_SidebarTools.SetActive(true);
			sidebarScript.b_Abort.gameObject.SetActive(false);
			sidebarScript.b_Simulate.gameObject.SetActive(true);
			UnityAdController.ResetUntilAd();
		});

		// Runs the same cleanup after a success, but clears levelComplete, checkingObjectives and
		// objectiveTick instead of isDestroyed. Update can then detect the next completion, and
		// the objective chain starts again from step 0.
		b_ReplayWithConfig.onClick.AddListener (() => {
			var toolGOs = GameObject.FindGameObjectsWithTag("Tool");
			var blockGOs = GameObject.FindGameObjectsWithTag("MapBlock");
			var explosionGOs = GameObject.FindGameObjectsWithTag("Explosion");
			
			foreach (var go in toolGOs) {
				V2_ToolController tool = go.GetComponent<V2_ToolController>();
				tool.Shutdown();
			}
			
			foreach (GameObject go in blockGOs) {
				MapBlock mapBlock = go.GetComponent<MapBlock>();
				mapBlock.colorID = -1;
			}
			
			foreach (GameObject go in explosionGOs) {
				if (go != null) {
					Destroy(go);
				}
			}
			
			uGUI_SidebarTools sidebarScript = GameObject.Find("UIController").GetComponent<uGUI_SidebarTools>();
			levelComplete = false;
			checkingObjectives = false;
			objectiveTick = 0;
			p_LevelComplete.SetActive(false);
			sidebarScript.isSimulating = false;
			sidebarScript.p_SidebarTools.SetActive(true);
			sidebarScript.b_Abort.gameObject.SetActive(false);
			sidebarScript.b_Simulate.gameObject.SetActive(true);
		});
	}
	
	void Update () {
		// With no receivers in the scene both counts are 0, and the level completes on the first
		// frame. levelComplete is set at once, so this block runs once per completion.
		if (rCount == myReceivers.Count && !levelComplete && !isDestroyed) {
			levelComplete = true;
			if (isTutorial) {
				tx_LevelComplete.text = "Tutorial '" + myLevel.levelNumber + "' Completed!";
			}
			if (isGeneric && !isUCreated) {
				tx_LevelComplete.text = "Level '" + myLevel.levelNumber + "' In " + myLevel.levelSizeX + "x" + myLevel.levelSizeY + " Completed!";
			}
			if (isGeneric && isUCreated) {
				tx_LevelComplete.text = "Level '" + myLevel.levelName + "' Completed!";
			}
			p_LevelComplete.SetActive(true);

			// Only the first matching mode starts a chain, since that mode sets
			// checkingObjectives. The menu and the next or publish buttons stay disabled until
			// that chain re-enables them.
			if (isTutorial && !checkingObjectives) {
				checkingObjectives = true;
				b_MainMenu_LC.interactable = false;
				b_NextLevel_LC.interactable = false;
				StartCoroutine(TutorialObjectiveCheck());
			}
			
			if (isGeneric && !checkingObjectives) {
				checkingObjectives = true;
				b_MainMenu_LC.interactable = false;
				b_NextLevel_LC.interactable = false;
				StartCoroutine(GenericObjectiveCheck());
			}

			if (isTesting && !checkingObjectives) {
				checkingObjectives = true;
				b_MainMenu_LC.interactable = false;
				b_Publish_LC.interactable = false;
				StartCoroutine(TestingObjectiveCheck());
			}
			
			// Ad
			UnityAdController.DecrementUntilAd("DecrementByComplete");
		}
	}

	/// <summary>
	/// Objective 2 step: spending within 1.5 times the budget lights the icon and raises the stored
	/// tier to 2. A point is added only if the stored tier was lower, so replays never award it
	/// twice. Official levels key progress by name under o_Level, and user-created ones by levelID
	/// under c_Level_. The chain continues to the last step whether or not this objective is met.
	/// </summary>
	void CheckGenericObj2 () {
		int extendedBudget = Mathf.RoundToInt(tScore + (tScore * 0.5f));
		if (tCount <= extendedBudget) {
			img_Objective2.color = new Color (1f, 1f, 1f, 1f);
			if (PlayerPrefs.GetInt("o_Level" + myLevel.levelName, 0) < 2 && !isUCreated) {
				PlayerPrefs.SetInt("o_Level" + myLevel.levelName, 2);
				Gamefile.AddOfficialPoints(1);
			}
			if (PlayerPrefs.GetInt("c_Level_" + myLevel.levelID, 0) < 2 && isUCreated) {
				PlayerPrefs.SetInt("c_Level_" + myLevel.levelID, 2);
				Gamefile.AddCustomPoints(1);
			}
		}
		StartCoroutine(GenericObjectiveCheck());
	}

	/// <summary>
	/// Last step: spending within the budget raises the tier to 3 in the same way, then the result
	/// buttons are re-enabled. With a non-negative budget, meeting this objective means objective 2
	/// was met too.
	/// </summary>
	void CheckGenericObj3 () {
		if (tCount <= tScore) {
			img_Objective3.color = new Color (1f, 1f, 1f, 1f);
			if (PlayerPrefs.GetInt("o_Level" + myLevel.levelName, 0) < 3 && !isUCreated) {
				PlayerPrefs.SetInt("o_Level" + myLevel.levelName, 3);
				Gamefile.AddOfficialPoints(1);
			}
			if (PlayerPrefs.GetInt("c_Level_" + myLevel.levelID, 0) < 3 && isUCreated) {
				PlayerPrefs.SetInt("c_Level_" + myLevel.levelID, 3);
				Gamefile.AddCustomPoints(1);
			}
		}
		b_MainMenu_LC.interactable = true;
		b_NextLevel_LC.interactable = true;
	}

	/// <summary>
	/// The tutorial chain has a single step. After half a second it lights objective 1 and stores
	/// tier 4, awarding a point the first time.
	/// </summary>
	IEnumerator TutorialObjectiveCheck () {
		yield return new WaitForSeconds (0.5f);
		switch (objectiveTick) {
		case 0:
			img_Objective1.color = new Color (1f, 1f, 1f, 1f);
			if (PlayerPrefs.GetInt("o_Level" + myLevel.levelName, 0) < 4) {
				PlayerPrefs.SetInt("o_Level" + myLevel.levelName, 4);
				Gamefile.AddOfficialPoints(1);
			}
			break;
		default:
			break;
		}
		b_MainMenu_LC.interactable = true;
		b_NextLevel_LC.interactable = true;
		objectiveTick ++;
	}

	/// <summary>
	/// Each pass waits half a second before acting. Starting the next pass before incrementing
	/// works because StartCoroutine runs the new pass only up to its first wait, so objectiveTick
	/// is already advanced when that pass resumes. Step 1 hands off to CheckGenericObj2, which
	/// starts the next pass, and step 2 hands off to CheckGenericObj3, which ends the chain.
	/// </summary>
	IEnumerator GenericObjectiveCheck () {
		yield return new WaitForSeconds (0.5f);
		switch (objectiveTick) {
		case 0:
			img_Objective1.color = new Color (1f, 1f, 1f, 1f);
			if (PlayerPrefs.GetInt("o_Level" + myLevel.levelName, 0) < 1 && !isUCreated) {
				PlayerPrefs.SetInt("o_Level" + myLevel.levelName, 1);
				Gamefile.AddOfficialPoints(1);
			}
			if (PlayerPrefs.GetInt("c_Level_" + myLevel.levelID, 0) < 1 && isUCreated) {
				PlayerPrefs.SetInt("c_Level_" + myLevel.levelID, 1);
				Gamefile.AddCustomPoints(1);
			}
			// Achievements are matched by substring anywhere in the name, whether or not
			// isUCreated is set. CheckAchievement13 is called on every generic completion.
			if (myLevel.levelName.Contains("_T")) {
				GoogleAPI.CheckAchievement1 ();
			}
			if (myLevel.levelName.Contains("_5")) {
				GoogleAPI.CheckAchievement2 ();
			}
			if (myLevel.levelName.Contains("_7")) {
				GoogleAPI.CheckAchievement3 ();
			}
			if (myLevel.levelName.Contains("_9")) {
				GoogleAPI.CheckAchievement4 ();
			}
			if (myLevel.levelName.Contains("_11")) {
				GoogleAPI.CheckAchievement5 ();
			}
			if (myLevel.levelName.Contains("_13")) {
				GoogleAPI.CheckAchievement6 ();
			}
			if (myLevel.levelName.Contains("_15")) {
				GoogleAPI.CheckAchievement7 ();
			}
			if (myLevel.levelName.Contains("_17")) {
				GoogleAPI.CheckAchievement8 ();
			}
			if (myLevel.levelName.Contains("_19")) {
				GoogleAPI.CheckAchievement9 ();
			}
			if (myLevel.levelName.Contains("_21")) {
				GoogleAPI.CheckAchievement10 ();
			}
			if (myLevel.levelName.Contains("_23")) {
				GoogleAPI.CheckAchievement11 ();
			}
			if (myLevel.levelName.Contains("_25")) {
				GoogleAPI.CheckAchievement12 ();
			}
			GoogleAPI.CheckAchievement13 ();
			StartCoroutine(GenericObjectiveCheck());
			break;
		case 1:
			CheckGenericObj2 ();
			break;
		case 2:
			CheckGenericObj3();
			break;
		default:
			break;
		}
		objectiveTick ++;
	}

	/// <summary>
	/// The testing chain has one step, then it re-enables Main Menu and Publish.
	/// </summary>
	IEnumerator TestingObjectiveCheck () {
		yield return new WaitForSeconds (0.5f);
		switch (objectiveTick) {
		case 0:
			img_Objective1.color = new Color (1f, 1f, 1f, 1f);
			break;
		default:
			break;
		}
		b_MainMenu_LC.interactable = true;
		b_Publish_LC.interactable = true;
		objectiveTick ++;
	}
}
