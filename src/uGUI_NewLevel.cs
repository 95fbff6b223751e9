using UnityEngine;
using UnityEngine.UI;
using System.IO;
using SmartLocalization;

/// <summary>
/// Creates a new level file from a name, a description and an odd square size, then opens it.
/// </summary>
public class uGUI_NewLevel : MonoBehaviour {

	// Text references.
	public Text tx_Title, 
				tx_Size, 
				tx_Name,
				tx_Desc, 
				tx_CreateLevel, 
				tx_DebugText;

	// Field references.
	public InputField if_Name,
					if_Desc;

	// Button references.
	public Button b_Close, b_CreateLevel;

	// Slider references.
	public Slider sl_Size;

	// Game Object references.
	public GameObject obj_LevelManager, p_CreateNew;

	// Multi-language support.
	private LanguageManager langManager;

	// Use this for initialization
	private void Start () {

		langManager = LanguageManager.Instance;
		tx_Title.text 		= langManager.GetTextValue("Button.CreateLevel");
		tx_Name.text		= langManager.GetTextValue("Text.Name") + ":";
		tx_Desc.text		= langManager.GetTextValue("Text.Description") + ":";
		tx_Size.text		= langManager.GetTextValue("Text.Size") + " (" + sl_Size.value + "x" + sl_Size.value + "):";
		tx_CreateLevel.text = langManager.GetTextValue("Button.CreateLevel");
		tx_DebugText.text	= string.Empty;

		b_Close.onClick.AddListener(() => p_CreateNew.SetActive(false));
		b_CreateLevel.onClick.AddListener(() => {

			// The file name is the lowercased level name, so names that differ only in letter case
			// are treated as the same file.
			string xmlPath = Application.persistentDataPath + "/Levels/" + if_Name.text.ToLower() + ".xml";

			if (File.Exists(xmlPath)) {
				tx_DebugText.text = "<b>" + langManager.GetTextValue("String.FileExists") + "!</b>";
			} else {
                // Create new level.
                GameObject levelManager = Instantiate (obj_LevelManager) as GameObject;
                LevelManager levelManagerInstance = levelManager.GetComponent<LevelManager> ();

                // Give level a name.
                levelManagerInstance.levelName = if_Name.text;
                levelManagerInstance.levelDesc = if_Desc.text;

                // Give level a base size.
                // The saved size is square, with the same value for both axes, for example 7x7.
                levelManagerInstance.levelSizeX = (int)sl_Size.value;
                levelManagerInstance.levelSizeY = (int)sl_Size.value;

                // Export the newly created level.
                levelManagerInstance.LevelToXml ();

                // Set the level source as new.
                levelManagerInstance.mainSource = 1;

                // Play the newly created level.
                Application.LoadLevel (1);
            }
		});

		//When value changes...
		sl_Size.onValueChanged.AddListener ((myFloat) => {
			
			// Only odd numbers permitted.
			if (!IsOdd(myFloat)) {

				// Increment size by 1.
				sl_Size.value++;

				// Update the call with the new float value.
				myFloat = sl_Size.value;
			}
			
			// To display the value of the slide in the input box:
			tx_Size.text = langManager.GetTextValue("Text.Size") + " (" + myFloat + "x" + myFloat + "):";
		});
	}

	// Update is called once per frame
	private void Update () {
		
		// A level cannot be created with an empty name, because the name forms the file name.
		if (if_Name.text == string.Empty) {
			b_CreateLevel.interactable = false;
		} else {
			b_CreateLevel.interactable = true;	
		}
	}

	// Checking if our input value is Odd or Even.
	public bool IsOdd(float value) {
		// This works on whole-number slider values. An even value gives 0, for example 8 % 2 = 0.
		return value % 2 != 0;
	}
}
