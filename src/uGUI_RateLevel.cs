/*
 * Lets the player give the current level one to five stars and post that rating to the server.
 * Start localizes the labels and wires the buttons. Each star button sets rating and fills the
 * stars up to its own. Rate starts the RateLevel coroutine, which sends the level ID and rating
 * and then updates the panel according to the reply.
 */
using UnityEngine;
using System.Collections;
using SmartLocalization;

public class uGUI_RateLevel : MonoBehaviour {
	
	public UnityEngine.UI.Text tx_Title, tx_RateString, tx_Submit, tx_Cancel, tx_GoToMenu, tx_Rating;
	public UnityEngine.UI.Button b_Cancel, b_Submit, b_GoToMenu, b_1Star, b_2Star, b_3Star, b_4Star, b_5Star;
	public GameObject p_RateLevel, p_Rating, img_Yielding;
	private string urlRate = "http://levels.example/Iridescence/IridescenceDB.php?Func=RateLevel";
	/// <summary>
	/// Stays 0 until a star is pressed; Submit sends nothing while it is 0.
	/// </summary>
	private int rating;
	private LevelManager myLevel;
	private LanguageManager langManager;
	/// <summary>
	/// Filled and Empty differ only in alpha, 1 against 0.5, so unselected stars show at half
	/// opacity.
	/// </summary>
	Color Filled = new Color(1f, 1f, 1f, 1f);
	Color Empty = new Color(1f, 1f, 1f, 0.5f);

	// Use this for initialization
	void Start () {
		myLevel = GameObject.Find("LevelManager(Clone)").GetComponent<LevelManager>();
		langManager = LanguageManager.Instance;
		
		tx_Title.text = langManager.GetTextValue("Text.RateLevel");
		tx_RateString.text = langManager.GetTextValue("String.Rate");
		tx_Submit.text = langManager.GetTextValue("Button.Submit");
		tx_Cancel.text = langManager.GetTextValue("Button.Cancel");
		tx_GoToMenu.text = langManager.GetTextValue("Button.GoToMenu");
		
		// While a submit is pending, Cancel hides only the progress panel, stops the request
		// coroutine and lets Submit be pressed again.
		b_Cancel.onClick.AddListener(() => {
			if (p_Rating.activeInHierarchy){
				p_Rating.SetActive(false);
				StopAllCoroutines();
				b_Submit.interactable = true;
			} else {
				p_RateLevel.SetActive(false);
			}
		});
		
		b_GoToMenu.onClick.AddListener(() => {
			Destroy(myLevel.gameObject);
			Application.LoadLevel(0);
		});
		
		b_Submit.onClick.AddListener(Rate);
		
		// Each star handler sets rating to its number and fills that star and all lower ones, e.g.
		// pressing 3 fills stars 1 to 3 and dims 4 and 5; pressing a lower star afterwards lowers
		// the rating.
		b_1Star.onClick.AddListener(() => {
			rating = 1;
			b_1Star.image.color = Filled;
			b_2Star.image.color = Empty;
			b_3Star.image.color = Empty;
			b_4Star.image.color = Empty;
			b_5Star.image.color = Empty;
		});
		
		b_2Star.onClick.AddListener(() => {
			rating = 2;
			b_1Star.image.color = Filled;
			b_2Star.image.color = Filled;
			b_3Star.image.color = Empty;
			b_4Star.image.color = Empty;
			b_5Star.image.color = Empty;
		});
		
		b_3Star.onClick.AddListener(() => {
			rating = 3;
			b_1Star.image.color = Filled;
			b_2Star.image.color = Filled;
			b_3Star.image.color = Filled;
			b_4Star.image.color = Empty;
			b_5Star.image.color = Empty;
		});
		
		b_4Star.onClick.AddListener(() => {
			rating = 4;
			b_1Star.image.color = Filled;
			b_2Star.image.color = Filled;
			b_3Star.image.color = Filled;
			b_4Star.image.color = Filled;
			b_5Star.image.color = Empty;
		});
		
		b_5Star.onClick.AddListener(() => {
			rating = 5;
			b_1Star.image.color = Filled;
			b_2Star.image.color = Filled;
			b_3Star.image.color = Filled;
			b_4Star.image.color = Filled;
			b_5Star.image.color = Filled;
		});
	}
		
	/// <summary>
	/// Sends the rating held when Submit is pressed, together with the current level's ID.
	/// </summary>
	void Rate () {
		if (rating == 0) return;
		// The level ID is read when Submit is pressed, not when the panel opened.
		StartCoroutine(RateLevel(myLevel.levelID, rating));
	}
	
	IEnumerator RateLevel (string id, int rate) {
		string postUrl = "http://levels.example/Iridescence/NewIridescenceDB.php";
        WWWForm postForm = new WWWForm();
        
        postForm.AddField("Func", "RateLevel");
		postForm.AddField("ID", id);
        postForm.AddField("Rate", rate);
		
		// Submit is disabled before the yield, so repeated taps can't start a second request while
		// one is pending.
		WWW postRequest = new WWW(postUrl, postForm);
		p_Rating.SetActive(true);
		img_Yielding.animation.Play();
		b_Submit.interactable = false;
		
		yield return postRequest;
        
        // After a connection error Submit is enabled again, so the player can retry.
        if (postRequest.error != null){
			print(postRequest.error);
			tx_Rating.text = langManager.GetTextValue("ERROR.ConnectionFailed");
			img_Yielding.animation.Stop();
			b_Submit.interactable = true;
		} else {
			// The reply text is only printed, never checked: any response without an error counts
			// as rated, and with Submit and Cancel hidden, GoToMenu is the only way out.
			print(postRequest.text);
			tx_Rating.text = "Rated!";
			img_Yielding.animation.Stop();
			b_Submit.gameObject.SetActive(false);
			b_Cancel.gameObject.SetActive(false);
			b_GoToMenu.gameObject.SetActive(true);
		} 
	}
}
