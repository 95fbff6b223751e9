using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using SmartLocalization;

/// <summary>
/// Sells 3 reset keys for either 5 official stars or 15 custom stars, with a confirmation step
/// before the purchase.
/// </summary>
public class uGUI_PlayerStore : MonoBehaviour {

	//Boolen to check which score to use to buy the reset key.
	private bool buyingWithOP;

	// Text references.
	public Text tx_Title,
				tx_Item01Description,
				tx_Item01BuyOP,
				tx_Item01BuyCP,
				tx_Confirm,
				tx_Cancel,
				tx_ConfirmPurchase;

	// Button references.
	public Button b_Close,
				b_BuyWithOP,
				b_BuyWithCP,
				b_Confirm,
				b_Cancel,
				b_AddOP,
				b_AddCP,
				b_AddRK;

	// Game Object references.
	public GameObject 	p_PlayerStore,
						p_ConfirmPurchase;

	// Multi-language support.
	private LanguageManager langManager;

	// Use this for initialization
	private void Start () {

		langManager = LanguageManager.Instance;

		tx_Title.text = langManager.GetTextValue("Button.PlayerStore");
		tx_Item01Description.text = langManager.GetTextValue("String.Description_ResetKey") + ".";
		tx_ConfirmPurchase.text = langManager.GetTextValue("String.ConfirmPurchase");
		tx_Confirm.text = langManager.GetTextValue("Button.Confirm");
		tx_Cancel.text = langManager.GetTextValue("Button.Cancel");
		
		b_Close.onClick.AddListener(() => p_PlayerStore.SetActive(false));
		b_BuyWithOP.onClick.AddListener(() => {

			// Player store is a bit "safer" with booleans.
			buyingWithOP = true;

			// Enable confirm purchase prompt and buttons.
			p_ConfirmPurchase.SetActive(true);
		});

		b_BuyWithCP.onClick.AddListener(() => {

			// Player store is a bit "safer" with booleans.
			buyingWithOP = false;

			// Enable confirm purchase prompt and buttons.
			p_ConfirmPurchase.SetActive(true);
		});

		// The cost charged depends on which buy button opened the prompt. It must match the
		// thresholds in Update: 5 official or 15 custom.
		b_Confirm.onClick.AddListener(() => {
	
			// Remove the stars needed from either the official score or custom score.

			if (buyingWithOP) {
				Gamefile.AddOfficialPoints(-5);
			} else {
				Gamefile.AddCustomPoints(-15);
			}

			// Give 3 reset keys to the player.
			Gamefile.AddResetKeys(3);
			
			// Disable confirm purchase prompt and buttons.
			p_ConfirmPurchase.SetActive(false);
		});

		b_Cancel.onClick.AddListener(() => {

			// Player store is a bit "safer" with booleans.
			buyingWithOP = false;

			// Disable confirm purchase prompt and buttons.
			p_ConfirmPurchase.SetActive(false);
		});

		// These buttons do nothing when clicked.
		b_AddOP.onClick.AddListener(() => {
			return;
		});

		b_AddCP.onClick.AddListener(() => {
			return;
		});

		b_AddRK.onClick.AddListener(() => {
			return;
		});
	}

	// Update is called once per frame
	private void Update () {

		// Official Points Store button - Interactable.
		if (PlayerPrefs.GetInt("o_Points") >= 5) {
			// Buying is allowed only when the player has enough stars, so that a purchase cannot
			// take the balance below zero.
			b_BuyWithOP.interactable = true;
		} else {
			b_BuyWithOP.interactable = false;
		}

		// Custom Points Store button - Interactable.
		if (PlayerPrefs.GetInt("c_Points") >= 15) {
			b_BuyWithCP.interactable = true;
		} else {
			b_BuyWithCP.interactable = false;
		}
	}
}
