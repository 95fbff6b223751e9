/*
 * Counts levels down to a full-screen ad and shows the ad once the count reaches zero. The count
 * is kept in the "s_AdsLeft" player preference, defaulting to 5, and is lowered by
 * DecrementUntilAd unless the "full_access" item is owned. When the last decrement came from a
 * level completion, Update shows the ad at once. When it came from a reset, OnLevelWasLoaded waits
 * for the next scene load. Both paths set the count back to 5.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdController : MonoBehaviour {
    
	public static int levelsUntilAd;
    public static bool justReset;
    void Awake()
    {
        // Keeps the object alive across scene loads, so OnLevelWasLoaded and Update keep running.
        DontDestroyOnLoad(this);

        if (Advertisement.isSupported)
        {
            Advertisement.allowPrecache = true;
            Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", false);
            // The saved count is loaded only on supported platforms; elsewhere it stays at the
            // static default of 0.
            levelsUntilAd = PlayerPrefs.GetInt("s_AdsLeft", 5);
        }
        else
        {
            Debug.Log("Platform not supported.");
        }


    }
    void OnLevelWasLoaded()
    {
        // Reset path: waits for the next scene load before showing the ad.
        if (levelsUntilAd <= 0 && Advertisement.isShowing == false && Advertisement.isReady() && justReset == true)
        {
            ShowOptions optionsLevel = new ShowOptions();
            optionsLevel.pause = false;
            optionsLevel.resultCallback = delegate(ShowResult result)
            {
                Debug.Log("Callback Result: " + result.ToString());
                if (result.ToString() == "Skipped")
                {
                }
                if (result.ToString() == "Finished")
                {

                }
                return;
            };
            Advertisement.Show(null, optionsLevel);
            Debug.Log("Attempting to Show Ad");
            // Resetting here stops the next frame from showing the ad again.
            levelsUntilAd = 5;
            PlayerPrefs.SetInt("s_AdsLeft", levelsUntilAd);
        }
    }
    void Update()
    {
        // Same as the scene-load path, but for a count that was lowered by a level completion.
        if (levelsUntilAd <= 0 && Advertisement.isShowing == false && Advertisement.isReady() && justReset == false)
        {
            ShowOptions optionsLevel = new ShowOptions();
            optionsLevel.pause = false;
            optionsLevel.resultCallback = delegate(ShowResult result)
            {
                Debug.Log("Callback Result: " + result.ToString());
                if (result.ToString() == "Skipped")
                {
                }
                if (result.ToString() == "Finished")
                {

                }
                return;
            };
            Advertisement.Show(null, optionsLevel);
            Debug.Log("Attempting to Show Ad");
            levelsUntilAd = 5;
            PlayerPrefs.SetInt("s_AdsLeft", levelsUntilAd);
        }
    }

    public static void DecrementUntilAd(string action) //[params: "DecrementByComplete" or "DecrementByReset"]
    {

        // A balance below 1 means the item was never bought, and owners never have the count
        // lowered.
        if (Soomla.Store.StoreInventory.GetItemBalance("full_access") < 1)
        {
            if (action == "DecrementByComplete")
            {
                justReset = false;
                // Starting from the default of 5, the fifth decrement reaches 0 and triggers the
                // ad.
                levelsUntilAd--;
                PlayerPrefs.SetInt("s_AdsLeft", levelsUntilAd);
                Debug.Log("Levels left until Ad: " + levelsUntilAd + " Decrement by level complete.");
            }
            if (action == "DecrementByReset")
            {
                justReset = true;   // To Avoid "Ad on Reloading Scene"
                levelsUntilAd--;
                PlayerPrefs.SetInt("s_AdsLeft", levelsUntilAd);
                Debug.Log("Levels left until Ad: " + levelsUntilAd + " Decrement by level reset.");
            }
        }
    }
    public static void ResetUntilAd()       // Reset the Ad Counter
    {
        justReset = false;
        levelsUntilAd = 5;
        PlayerPrefs.SetInt("s_AdsLeft", levelsUntilAd);
        Debug.Log("Levels left until Ad has been reset");
    }
}
