/*
 * Runs the main menu. Start fills every label from the language manager, marks the player as
 * having played, refreshes the leaderboards, decides whether to show the rate prompt, and wires
 * the buttons that open and close the menu panels. Update runs every frame: it copies the saved
 * star and key counts into the labels and handles the Escape key. The saved "hasRated" value holds
 * the rating state: 0 means no answer yet, 1 means rated, and 2 means "later". EnableProFeatures
 * shows the store button and the reset-key icon.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class uGUI_MainMenu : MonoBehaviour {

	// Text references.
	public Text tx_OStars, 
				tx_CStars, 
				tx_PStars, 
                tx_RKeys,
				tx_OStars_S, 
				tx_CStars_S, 
                tx_RKeys_S,
				tx_New, 
				tx_Load, 
				tx_Cancel, 
				tx_RateGame,
				tx_MessageBox_Quit_Msg,
				tx_MessageBox_Quit_Yes,
				tx_MessageBox_Quit_No,
				tx_MessageBox_Rate_Msg,
				tx_MessageBox_Rate_Yes,
				tx_MessageBox_Rate_No,
				tx_MessageBox_Rate_Later;
		
	// Button references.
	public Button 	b_SelectLevel, 
					b_LevelBrowser, 
					b_LevelEditor, 
					b_Store, 
					b_Help, 
					b_Settings, 
					b_CreateNew, 
					b_LoadExisting, 
					b_Cancel, 
					b_RateGame,
					// Message Box buttons
					b_MessageBox_Quit_Yes,
					b_MessageBox_Quit_No,
					b_MessageBox_Rate_Yes,
                    b_MessageBox_Rate_No,
                    b_MessageBox_Rate_Later;

    // Image references.
    public Image img_RKeys;

	// GameObject references.
	public GameObject p_MainMenuButtons, 
					p_LevelEditorButtons, 
					p_Settings, 
					p_CreateNew, 
					p_LoadExisting, 
					p_SelectLevel, 
					p_LevelBrowser, 
					p_PlayerStore, 
					p_Help,
					// Message Box panels
					obj_MessageBox_Quit,
					obj_MessageBox_Rate;

	// Multi-language support.
	private LanguageManager langManager;

	// Use this for initialization
	private void Start () {

		langManager = LanguageManager.Instance;

		// All text.
		b_SelectLevel.GetComponentInChildren<Text>().text	= langManager.GetTextValue("Button.SelectLevel");
		b_LevelBrowser.GetComponentInChildren<Text>().text	= langManager.GetTextValue("Button.LevelBrowser");
		b_LevelEditor.GetComponentInChildren<Text>().text	= langManager.GetTextValue("Button.LevelEditor");
		// The store label is set only if the button is active and enabled when Start runs.
		if (b_Store.isActiveAndEnabled)	b_Store.GetComponentInChildren<Text>().text	= langManager.GetTextValue("Button.PlayerStore");
		b_Help.GetComponentInChildren<Text>().text			= langManager.GetTextValue("Button.Help");
		b_Settings.GetComponentInChildren<Text>().text		= langManager.GetTextValue("Button.Settings");
		tx_New.text 	= langManager.GetTextValue("Button.CreateLevel");
		tx_Load.text 	= langManager.GetTextValue("Button.LoadExisting");
		tx_Cancel.text 	= langManager.GetTextValue("Button.Cancel");

		tx_MessageBox_Quit_Msg.text		= langManager.GetTextValue("String.ApplicationQuit");
		tx_MessageBox_Quit_Yes.text		= langManager.GetTextValue("Button.Confirm");
		tx_MessageBox_Quit_No.text		= langManager.GetTextValue("Button.Cancel");

		// Update the google leaderboards.
		
		if (PlayerPrefs.GetInt("o_Points") > 0 || PlayerPrefs.GetInt("c_Points") > 0) {
			// This sets "hasPlayed" once either score is above zero; nothing here sets it back to
			// 0.
			PlayerPrefs.SetInt("hasPlayed", 1);
        }

        // This runs on every Start, after the "hasPlayed" check, whatever the scores are.
        GoogleAPI.UpdateLeaderboards();

        // Message Box Rate
        tx_MessageBox_Rate_Msg.text		= langManager.GetTextValue("String.MessageBox_Rate");
		tx_MessageBox_Rate_Yes.text		= langManager.GetTextValue("Text.Yes");
		tx_MessageBox_Rate_No.text		= langManager.GetTextValue("Text.No");
		tx_MessageBox_Rate_Later.text	= langManager.GetTextValue("Text.Later");

		// "Rate (Early)"
		tx_RateGame.text = langManager.GetTextValue("Button.Rate");
		
		// HasRated = 2: Clicked later
		if (PlayerPrefs.GetInt("hasRated", 0) == 2) {
            // Enable early rate button
            b_RateGame.gameObject.SetActive(true);
		} else {
            // Disable early rate button
            b_RateGame.gameObject.SetActive(false);
        }

		// Active if "hasRated" == 0
		if (PlayerPrefs.GetInt("hasRated", 0) == 0) {
			// Show rate message box 
			if (PlayerPrefs.GetInt("o_Points") >= 20) {
				// The prompt appears only while "hasRated" is 0 and the official points are at
				// least 20. For example, with 25 points and no answer yet, it shows. Answering No
				// leaves "hasRated" at 0, so the prompt appears again on the next Start.
				obj_MessageBox_Rate.SetActive(true);
			}	
		}

		// This early button is visible only when "hasRated" is 2. Clicking it sets the value to 1,
		// so the button is hidden from the next Start on.
		b_RateGame.onClick.AddListener(() => {
			PlayerPrefs.SetInt("hasRated", 1);
			Application.OpenURL("market://details?id=com.JaltelioInteractive.Iridescence");
		});
		
		b_MessageBox_Rate_Yes.onClick.AddListener(() => {
			
			// Set the int
			PlayerPrefs.SetInt("hasRated", 1);
			
			// Hide message
			obj_MessageBox_Rate.SetActive(false);

			// Show Google Play
			Application.OpenURL("market://details?id=com.JaltelioInteractive.Iridescence");
		});

		b_MessageBox_Rate_No.onClick.AddListener(() => {

			// Hide message
			obj_MessageBox_Rate.SetActive(false);
		});

		// Setting 2 stops the prompt from opening automatically and shows the early rate button on
		// the next Start.
		b_MessageBox_Rate_Later.onClick.AddListener(() => {

			// Set the int
			PlayerPrefs.SetInt("hasRated", 2);

			// Hide message
			obj_MessageBox_Rate.SetActive(false);
		});

        // Buttons
		b_SelectLevel.onClick.AddListener(() => p_SelectLevel.SetActive(true));
		b_LevelBrowser.onClick.AddListener(() => {
			p_LevelBrowser.SetActive(true);
			// The page is reset to 1 before GetInitial is called, so the browser always opens on
			// its first page.
			GetComponent<uGUI_LevelBrowser>().page = 1;
			GetComponent<uGUI_LevelBrowser>().GetInitial();
		});
		// This and the Cancel listener swap the two button panels, so after either click only one
		// of them is visible.
		b_LevelEditor.onClick.AddListener(() => {
			p_MainMenuButtons.SetActive(false);
			p_LevelEditorButtons.SetActive(true);
		});
		b_Store.onClick.AddListener(() => p_PlayerStore.SetActive(true));
		b_Help.onClick.AddListener(() => p_Help.SetActive(true));
		b_Settings.onClick.AddListener(() => p_Settings.SetActive(true));
		b_CreateNew.onClick.AddListener(() => p_CreateNew.SetActive(true));
		b_LoadExisting.onClick.AddListener(() => p_LoadExisting.SetActive(true));
		b_Cancel.onClick.AddListener(() => {
			p_MainMenuButtons.SetActive(true);
			p_LevelEditorButtons.SetActive(false);
		});

		// Message Box Quit
		b_MessageBox_Quit_Yes.onClick.AddListener(() => Application.Quit());
		b_MessageBox_Quit_No.onClick.AddListener(() => {

			// Hide message
			obj_MessageBox_Quit.SetActive(false);
		});
	
	}

	// Update is called once per frame
	private void Update () {
		
		// Update star count.
		tx_OStars.text = PlayerPrefs.GetInt("o_Points", 0).ToString();
		// These values are read every frame, so changes made elsewhere, such as store purchases,
		// show up without a refresh call.
		tx_CStars.text = PlayerPrefs.GetInt("c_Points", 0).ToString();
		tx_PStars.text = PlayerPrefs.GetInt("p_Points", 0).ToString();
        tx_RKeys.text = PlayerPrefs.GetInt("r_Keys", 0).ToString();

		// Small version for title screen.
		tx_OStars_S.text = PlayerPrefs.GetInt("o_Points", 0).ToString();
		tx_CStars_S.text = PlayerPrefs.GetInt("c_Points", 0).ToString();
        tx_RKeys_S.text = PlayerPrefs.GetInt("r_Keys", 0).ToString();

        // Listen for the back button on Android.
        if (Input.GetKeyDown(KeyCode.Escape)) {

			// Check if click event exists in GameObject
			GameObject backButton = GameObject.Find("b_Close");

			// GameObject.Find returns only active objects, so Escape triggers the b_Close of an
			// open panel if there is one. Otherwise it opens the quit box.
			if (backButton) {

				// Trigger the button's OnClick event.
				backButton.GetComponent<Button>().onClick.Invoke();
			} else {

				// Show message
				obj_MessageBox_Quit.SetActive(true);
			}
        }
	}

	// Unlocks Pro features.
	public void EnableProFeatures () {
		// Both of these stay hidden until this method is called.
		b_Store.gameObject.SetActive(true);
        img_RKeys.gameObject.SetActive(true);
    }
}
