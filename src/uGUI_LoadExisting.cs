using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System;
using Assets.Scripts.User_Interface.Main_Menu;
using SmartLocalization;

/// <summary>
/// Lists saved level files as buttons, each with a load and a delete button, and asks for
/// confirmation before deleting a file.
/// </summary>
public class uGUI_LoadExisting : MonoBehaviour {

	// Text references.
	public Text tx_Title, 
				tx_MessageBox_Delete,
				tx_MessageBox_Delete_Yes,
				tx_MessageBox_Delete_No;

	// Button references.
	public Button b_Close, 
				b_ReloadLevels,
				b_MessageBox_Delete_Yes,
				b_MessageBox_Delete_No;

	// Game Object references.
	public GameObject p_LoadExisting, 
					obj_WindowCont, 
					obj_LevelEntry, 
					obj_LevelManager,
					obj_MessageBox_Delete;

	// Save a reference to the file to delete.
	private FileInfo fileToDelete;

	// Multi-language support.
	private LanguageManager langManager;

	// Use this for initialization
	private void Start () {

		langManager = LanguageManager.Instance;
		tx_Title.text	= langManager.GetTextValue("Button.LoadExisting");

		tx_MessageBox_Delete.text 		= langManager.GetTextValue("String.FileDelete");
		tx_MessageBox_Delete_Yes.text	= langManager.GetTextValue("Button.Confirm");
		tx_MessageBox_Delete_No.text	= langManager.GetTextValue("Button.Cancel");

		b_Close.onClick.AddListener(() => p_LoadExisting.SetActive(false));	
		b_ReloadLevels.onClick.AddListener(() => LoadLevels());
		// The file to delete is set only by a row's delete button, so this assumes the box opens
		// from there. After deleting, the list is rebuilt so the removed file's row goes away.
		b_MessageBox_Delete_Yes.onClick.AddListener(() => { 
			fileToDelete.Delete();
			fileToDelete = null;
			LoadLevels();
			obj_MessageBox_Delete.SetActive(false);
		});
		b_MessageBox_Delete_No.onClick.AddListener(() => { 
			fileToDelete = null;
			obj_MessageBox_Delete.SetActive(false);
		});
		LoadLevels();
	}

	// Read the contents of the Levels directory.
	private void LoadLevels () {

		// Find the Levels folder path.
		string p = Application.persistentDataPath + "/Levels/";

		// Create the folder if the path does not exist.
		if (!Directory.Exists(p)) Directory.CreateDirectory(p);

		// Contents of the Levels folder.
		DirectoryInfo info = new DirectoryInfo(p);

		// List all XML files.
		FileInfo[] files = info.GetFiles("*.xml");

		// Every child except the reload button is destroyed, so the reload button stays in the
		// list while rows are rebuilt. Destroy takes effect at the end of the frame, so removing
		// children inside this loop does not shift the indices.
		for (int i = 0; i < obj_WindowCont.transform.childCount; i++)
		{		
			GameObject child = obj_WindowCont.transform.GetChild(i).gameObject;
			if (child.name != "b_ReloadLevels")
			{
				Destroy(child);
			}
		}

		// Create a new button prefab for each level.
		foreach (FileInfo file in files) {

			// Set up new button.
			GameObject le = Instantiate(obj_LevelEntry) as GameObject;
			// The prefab is expected to hold at least two buttons, load first and delete second.
			// With fewer, the index below throws.
			Text leText = le.GetComponentInChildren<Text>();
			Button[] leButtons = le.GetComponentsInChildren<Button>();

			// Get the buttons.
			Button leLoadButton = leButtons[0];
			Button leDeleteButton = leButtons[1];

			// Populate file name property.
			string xmlName = file.Name;
			// Copied into per-iteration locals so that each row's listeners capture their own file
			// rather than a shared loop variable.
			FileInfo xmlFile = file;

			// Populate button name.
			LevelModel levelModel = Gamefile.GetLevelInfo(file.FullName);
			// "notset" marks a level without an ID, so no ID suffix is shown. For example, a level
			// with ID 12 shows "Name (ID: 12)".
			string levelID = (levelModel.ID != "notset") ? 
							(string.Format("(ID: {0})", levelModel.ID)) : string.Empty;
			leText.text = string.Format("{0} {1}", levelModel.Name, levelID);

			// Set button parent to container.
			le.transform.SetParent(obj_WindowCont.transform, false);

			// Add the listener.
			leLoadButton.onClick.AddListener(() => { 

				// Create a new level manager object.
				GameObject levelManager = Instantiate(obj_LevelManager) as GameObject;
				LevelManager levelManagerInstance = levelManager.GetComponent<LevelManager>();

				// Load the level.
				levelManagerInstance.XmlToLevelEditor(xmlName);
			});

			// The confirmation text is rebuilt each time so that it names this row's level,
			// replacing whatever name was shown before.
			leDeleteButton.onClick.AddListener(() => {

				// Show the delete confirmation.
				tx_MessageBox_Delete.text = langManager.GetTextValue("String.FileDelete")
                                            + "\n'" + levelModel.Name + "'";

				// Ask user if they are certain.
				obj_MessageBox_Delete.SetActive(true);

				// Save a reference to the file to delete.
				fileToDelete = xmlFile;
			});

		}
	}

}
