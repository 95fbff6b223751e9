/*
 * Runs a Google Play Games panel. It localizes the button labels, signs in at start, and wires
 * buttons to toggle the panel, sign in or out, and open the achievements or leaderboard screens.
 * After a successful sign-in it checks twelve level-based achievements plus one for holding all
 * twelve, and posts the lifetime point total to a leaderboard. Progress is read from PlayerPrefs,
 * and each achievement's completion is stored there, so it is reported until one report succeeds.
 * Update keeps the visible buttons in line with the connection flag.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using GooglePlayGames;

public class GoogleAPI : MonoBehaviour {

    private LanguageManager langManager;
	public Text tx_SignIn;
	public Text tx_Achievements;
	public Text tx_Leaderboards;
	public Text tx_SignOut;
	public Button b_GooglePlay;
	public Button b_SignIn;
	public Button b_Achievements;
	public Button b_Leaderboards;
	public Button b_SignOut;
	/// <summary>
	/// Parent of the four action buttons; Update adjusts them only while it is active in the
	/// hierarchy.
	/// </summary>
	public GameObject obj_ButtonContainer;
	/// <summary>
	/// This component's own record of sign-in state, set by the Authenticate callbacks and by
	/// sign-out. The achievement and leaderboard buttons query the platform's local user directly
	/// instead.
	/// </summary>
	bool isConnected;
	/// <summary>
	/// Set after the first achievement pass, so UpdateAchievements runs its checks at most once per
	/// component instance, even across later sign-ins.
	/// </summary>
	bool hasInitChecked;

	void Start() {
        // Labels are set only here, once at start.
        langManager = LanguageManager.Instance;
        tx_SignIn.text = langManager.GetTextValue("Button.GoogleAPI_SignIn");
        tx_Achievements.text = langManager.GetTextValue("Button.GoogleAPI_Achievements");
        tx_Leaderboards.text = langManager.GetTextValue("Button.GoogleAPI_Leaderboards");
        tx_SignOut.text = langManager.GetTextValue("Button.GoogleAPI_SignOut");

		// Sign-in is tried as soon as the panel starts. On success the achievement and leaderboard
		// checks run, and they need an authenticated user to report anything.
		PlayGamesPlatform.Instance.Authenticate((bool success) => {
			if (success) {
				isConnected = true;
				UpdateAchievements();
				UpdateLeaderboards();
			}else{
				isConnected = false;
			}
		});

		b_GooglePlay.onClick.AddListener (delegate {
			// Flips the container on each press. activeInHierarchy is also false when a parent is
			// inactive, and in that case the press activates the container.
			if(obj_ButtonContainer.activeInHierarchy){
				obj_ButtonContainer.SetActive(false);
			} else {
				obj_ButtonContainer.SetActive(true);
			}
		});

		b_SignIn.onClick.AddListener (delegate {
			// Same flow as the start-up sign-in, but UpdateAchievements does nothing if a pass
			// already ran on this instance.
			PlayGamesPlatform.Instance.Authenticate((bool success) => {
				if (success) {
					isConnected = true;
					UpdateAchievements();
					UpdateLeaderboards();
				}else{
					isConnected = false;
				}
			});
		});

		b_Achievements.onClick.AddListener (delegate {
			// Pressing while signed out does nothing.
			if(PlayGamesPlatform.Instance.localUser.authenticated) {
				PlayGamesPlatform.Instance.ShowAchievementsUI();
			}
		});
		
		b_Leaderboards.onClick.AddListener (delegate {
			if(PlayGamesPlatform.Instance.localUser.authenticated) {
				PlayGamesPlatform.Instance.ShowLeaderboardUI();
			}
		});
		
		b_SignOut.onClick.AddListener (delegate {
			// Only the local flag is cleared; stored achievement flags and points stay.
			PlayGamesPlatform.Instance.SignOut();
			isConnected = false;
		});
	}

	void Update() {
		// Each frame while the panel is open: signed out shows only Sign In, and signed in shows
		// the other three buttons.
		if(obj_ButtonContainer.activeInHierarchy){
			if(isConnected){
				b_SignIn.gameObject.SetActive(false);
				b_Achievements.gameObject.SetActive(true);
				b_Leaderboards.gameObject.SetActive(true);
				b_SignOut.gameObject.SetActive(true);
			} else {
				b_SignIn.gameObject.SetActive(true);
				b_Achievements.gameObject.SetActive(false);
				b_Leaderboards.gameObject.SetActive(false);
				b_SignOut.gameObject.SetActive(false);
			}
		}
	}

    /// <summary>
    /// Achievement 13 reads the completion flags that checks 1 to 12 write in their report
    /// callbacks, so it counts only flags already stored when it runs. Flags stored by callbacks
    /// that finish afterwards are seen only by a later pass, which needs a new instance because of
    /// hasInitChecked.
    /// </summary>
    public void UpdateAchievements() {
        if (!hasInitChecked) {
            CheckAchievement1();
            CheckAchievement2();
            CheckAchievement3();
            CheckAchievement4();
            CheckAchievement5();
            CheckAchievement6();
            CheckAchievement7();
            CheckAchievement8();
            CheckAchievement9();
            CheckAchievement10();
            CheckAchievement11();
            CheckAchievement12();
            CheckAchievement13();

            hasInitChecked = true;
        }
    }

    public static void UpdateLeaderboards() {
        // Points are read as an int and widened to long for the report. A total of 15 is not
        // posted; 16 is.
        long currentLP = PlayerPrefs.GetInt("p_Points", 0);
        if (currentLP > 15 && PlayGamesPlatform.Instance.localUser.authenticated) {
            // The result is ignored, so a failed post is sent again only on the next call.
            PlayGamesPlatform.Instance.ReportScore(currentLP, "LEADERBOARD_ID_LIFETIME_POINTS", (bool success) => {
            });
        }
    }

    /// <summary>
    /// Needs a positive _T value for each of four levels, a signed-in user and no stored completion
    /// flag. Full progress (100) is reported, and only a successful report stores the flag, so a
    /// failed one is tried again on the next call.
    /// </summary>
    public static void CheckAchievement1() {
        int m1_tier1 = PlayerPrefs.GetInt("o_Level01_T", 0);
        int m2_tier1 = PlayerPrefs.GetInt("o_Level02_T", 0);
        int m3_tier1 = PlayerPrefs.GetInt("o_Level03_T", 0);
        int m4_tier1 = PlayerPrefs.GetInt("o_Level04_T", 0);
        if (m1_tier1 > 0 && m2_tier1 > 0 && m3_tier1 > 0 && m4_tier1 > 0 && PlayGamesPlatform.Instance.localUser.authenticated == true && PlayerPrefs.GetInt("ach_Complete_1", 0) < 1) {
            PlayGamesPlatform.Instance.ReportProgress("ACHIEVEMENT_ID_1", 100.0f, (bool success) => {
                if (success) {
                    PlayerPrefs.SetInt("ach_Complete_1", 1);
                }
            });
        }
    }

    /// <summary>
    /// Same pattern over five levels with the _5 keys; any level left at the default 0 blocks it.
    /// </summary>
    public static void CheckAchievement2() {
        int m1_tier1 = PlayerPrefs.GetInt("o_Level01_5", 0);
        int m2_tier1 = PlayerPrefs.GetInt("o_Level02_5", 0);
        int m3_tier1 = PlayerPrefs.GetInt("o_Level03_5", 0);
        int m4_tier1 = PlayerPrefs.GetInt("o_Level04_5", 0);
        int m5_tier1 = PlayerPrefs.GetInt("o_Level05_5", 0);
        if (m1_tier1 > 0 && m2_tier1 > 0 && m3_tier1 > 0 && m4_tier1 > 0 && m5_tier1 > 0 && PlayGamesPlatform.Instance.localUser.authenticated == true && PlayerPrefs.GetInt("ach_Complete_2", 0) < 1) {
            PlayGamesPlatform.Instance.ReportProgress("ACHIEVEMENT_ID_2", 100.0f, (bool success) => {
                if (success) {
                    PlayerPrefs.SetInt("ach_Complete_2", 1);
                }
            });
        }
    }

    /// <summary>
    /// Five levels with the _7 keys. The suffix rises by two for each later achievement, up to _25
    /// for achievement 12.
    /// </summary>
    public static void CheckAchievement3() {
        int m1_tier1 = PlayerPrefs.GetInt("o_Level01_7", 0);
        int m2_tier1 = PlayerPrefs.GetInt("o_Level02_7", 0);
        int m3_tier1 = PlayerPrefs.GetInt("o_Level03_7", 0);
        int m4_tier1 = PlayerPrefs.GetInt("o_Level04_7", 0);
        int m5_tier1 = PlayerPrefs.GetInt("o_Level05_7", 0);
        if (m1_tier1 > 0 && m2_tier1 > 0 && m3_tier1 > 0 && m4_tier1 > 0 && m5_tier1 > 0 && PlayGamesPlatform.Instance.localUser.authenticated == true && PlayerPrefs.GetInt("ach_Complete_3", 0) < 1) {
            PlayGamesPlatform.Instance.ReportProgress("ACHIEVEMENT_ID_3", 100.0f, (bool success) => {
                if (success) {
                    PlayerPrefs.SetInt("ach_Complete_3", 1);
                }
            });
        }
    }

    /// <summary>
    /// Five levels with the _9 keys; each check reports under the ID and flag that carry its own
    /// number.
    /// </summary>
    public static void CheckAchievement4() {
        int m1_tier1 = PlayerPrefs.GetInt("o_Level01_9", 0);
        int m2_tier1 = PlayerPrefs.GetInt("o_Level02_9", 0);
        int m3_tier1 = PlayerPrefs.GetInt("o_Level03_9", 0);
        int m4_tier1 = PlayerPrefs.GetInt("o_Level04_9", 0);
        int m5_tier1 = PlayerPrefs.GetInt("o_Level05_9", 0);
        if (m1_tier1 > 0 && m2_tier1 > 0 && m3_tier1 > 0 && m4_tier1 > 0 && m5_tier1 > 0 && PlayGamesPlatform.Instance.localUser.authenticated == true && PlayerPrefs.GetInt("ach_Complete_4", 0) < 1) {
            PlayGamesPlatform.Instance.ReportProgress("ACHIEVEMENT_ID_4", 100.0f, (bool success) => {
                if (success) {
                    PlayerPrefs.SetInt("ach_Complete_4", 1);
                }
            });
        }
    }

    /// <summary>
    /// Uses the _11 keys of levels 01 to 05; its flag ach_Complete_5 is one of the twelve
    /// CheckAchievement13 requires.
    /// </summary>
    public static void CheckAchievement5() {
        int m1_tier1 = PlayerPrefs.GetInt("o_Level01_11", 0);
        int m2_tier1 = PlayerPrefs.GetInt("o_Level02_11", 0);
        int m3_tier1 = PlayerPrefs.GetInt("o_Level03_11", 0);
        int m4_tier1 = PlayerPrefs.GetInt("o_Level04_11", 0);
        int m5_tier1 = PlayerPrefs.GetInt("o_Level05_11", 0);
        if (m1_tier1 > 0 && m2_tier1 > 0 && m3_tier1 > 0 && m4_tier1 > 0 && m5_tier1 > 0 && PlayGamesPlatform.Instance.localUser.authenticated == true && PlayerPrefs.GetInt("ach_Complete_5", 0) < 1) {
            PlayGamesPlatform.Instance.ReportProgress("ACHIEVEMENT_ID_5", 100.0f, (bool success) => {
                if (success) {
                    PlayerPrefs.SetInt("ach_Complete_5", 1);
                }
            });
        }
    }

    /// <summary>
    /// Uses the _13 keys; a value stored as 0 counts as not reached, the same as a missing key.
    /// </summary>
    public static void CheckAchievement6() {
        int m1_tier1 = PlayerPrefs.GetInt("o_Level01_13", 0);
        int m2_tier1 = PlayerPrefs.GetInt("o_Level02_13", 0);
        int m3_tier1 = PlayerPrefs.GetInt("o_Level03_13", 0);
        int m4_tier1 = PlayerPrefs.GetInt("o_Level04_13", 0);
        int m5_tier1 = PlayerPrefs.GetInt("o_Level05_13", 0);
        if (m1_tier1 > 0 && m2_tier1 > 0 && m3_tier1 > 0 && m4_tier1 > 0 && m5_tier1 > 0 && PlayGamesPlatform.Instance.localUser.authenticated == true && PlayerPrefs.GetInt("ach_Complete_6", 0) < 1) {
            PlayGamesPlatform.Instance.ReportProgress("ACHIEVEMENT_ID_6", 100.0f, (bool success) => {
                if (success) {
                    PlayerPrefs.SetInt("ach_Complete_6", 1);
                }
            });
        }
    }

    /// <summary>
    /// Uses the _15 keys; once ach_Complete_7 is 1, no further report is sent.
    /// </summary>
    public static void CheckAchievement7() {
        int m1_tier1 = PlayerPrefs.GetInt("o_Level01_15", 0);
        int m2_tier1 = PlayerPrefs.GetInt("o_Level02_15", 0);
        int m3_tier1 = PlayerPrefs.GetInt("o_Level03_15", 0);
        int m4_tier1 = PlayerPrefs.GetInt("o_Level04_15", 0);
        int m5_tier1 = PlayerPrefs.GetInt("o_Level05_15", 0);
        if (m1_tier1 > 0 && m2_tier1 > 0 && m3_tier1 > 0 && m4_tier1 > 0 && m5_tier1 > 0 && PlayGamesPlatform.Instance.localUser.authenticated == true && PlayerPrefs.GetInt("ach_Complete_7", 0) < 1) {
            PlayGamesPlatform.Instance.ReportProgress("ACHIEVEMENT_ID_7", 100.0f, (bool success) => {
                if (success) {
                    PlayerPrefs.SetInt("ach_Complete_7", 1);
                }
            });
        }
    }

    /// <summary>
    /// Uses the _17 keys; the flag is written from the callback, so it exists only after the
    /// platform confirms success.
    /// </summary>
    public static void CheckAchievement8() {
        int m1_tier1 = PlayerPrefs.GetInt("o_Level01_17", 0);
        int m2_tier1 = PlayerPrefs.GetInt("o_Level02_17", 0);
        int m3_tier1 = PlayerPrefs.GetInt("o_Level03_17", 0);
        int m4_tier1 = PlayerPrefs.GetInt("o_Level04_17", 0);
        int m5_tier1 = PlayerPrefs.GetInt("o_Level05_17", 0);
        if (m1_tier1 > 0 && m2_tier1 > 0 && m3_tier1 > 0 && m4_tier1 > 0 && m5_tier1 > 0 && PlayGamesPlatform.Instance.localUser.authenticated == true && PlayerPrefs.GetInt("ach_Complete_8", 0) < 1) {
            PlayGamesPlatform.Instance.ReportProgress("ACHIEVEMENT_ID_8", 100.0f, (bool success) => {
                if (success) {
                    PlayerPrefs.SetInt("ach_Complete_8", 1);
                }
            });
        }
    }

    /// <summary>
    /// Uses the _19 keys; being signed out skips the check without storing anything.
    /// </summary>
    public static void CheckAchievement9() {
        int m1_tier1 = PlayerPrefs.GetInt("o_Level01_19", 0);
        int m2_tier1 = PlayerPrefs.GetInt("o_Level02_19", 0);
        int m3_tier1 = PlayerPrefs.GetInt("o_Level03_19", 0);
        int m4_tier1 = PlayerPrefs.GetInt("o_Level04_19", 0);
        int m5_tier1 = PlayerPrefs.GetInt("o_Level05_19", 0);
        if (m1_tier1 > 0 && m2_tier1 > 0 && m3_tier1 > 0 && m4_tier1 > 0 && m5_tier1 > 0 && PlayGamesPlatform.Instance.localUser.authenticated == true && PlayerPrefs.GetInt("ach_Complete_9", 0) < 1) {
            PlayGamesPlatform.Instance.ReportProgress("ACHIEVEMENT_ID_9", 100.0f, (bool success) => {
                if (success) {
                    PlayerPrefs.SetInt("ach_Complete_9", 1);
                }
            });
        }
    }

    /// <summary>
    /// Uses the _21 keys of levels 01 to 05 and reports under ACHIEVEMENT_ID_10.
    /// </summary>
    public static void CheckAchievement10() {
        int m1_tier1 = PlayerPrefs.GetInt("o_Level01_21", 0);
        int m2_tier1 = PlayerPrefs.GetInt("o_Level02_21", 0);
        int m3_tier1 = PlayerPrefs.GetInt("o_Level03_21", 0);
        int m4_tier1 = PlayerPrefs.GetInt("o_Level04_21", 0);
        int m5_tier1 = PlayerPrefs.GetInt("o_Level05_21", 0);
        if (m1_tier1 > 0 && m2_tier1 > 0 && m3_tier1 > 0 && m4_tier1 > 0 && m5_tier1 > 0 && PlayGamesPlatform.Instance.localUser.authenticated == true && PlayerPrefs.GetInt("ach_Complete_10", 0) < 1) {
            PlayGamesPlatform.Instance.ReportProgress("ACHIEVEMENT_ID_10", 100.0f, (bool success) => {
                if (success) {
                    PlayerPrefs.SetInt("ach_Complete_10", 1);
                }
            });
        }
    }

    /// <summary>
    /// Uses the _23 keys; the &amp;&amp; chain stops at the first level value that is not positive.
    /// </summary>
    public static void CheckAchievement11() {
        int m1_tier1 = PlayerPrefs.GetInt("o_Level01_23", 0);
        int m2_tier1 = PlayerPrefs.GetInt("o_Level02_23", 0);
        int m3_tier1 = PlayerPrefs.GetInt("o_Level03_23", 0);
        int m4_tier1 = PlayerPrefs.GetInt("o_Level04_23", 0);
        int m5_tier1 = PlayerPrefs.GetInt("o_Level05_23", 0);
        if (m1_tier1 > 0 && m2_tier1 > 0 && m3_tier1 > 0 && m4_tier1 > 0 && m5_tier1 > 0 && PlayGamesPlatform.Instance.localUser.authenticated == true && PlayerPrefs.GetInt("ach_Complete_11", 0) < 1) {
            PlayGamesPlatform.Instance.ReportProgress("ACHIEVEMENT_ID_11", 100.0f, (bool success) => {
                if (success) {
                    PlayerPrefs.SetInt("ach_Complete_11", 1);
                }
            });
        }
    }

    /// <summary>
    /// Uses the _25 keys and is the last level-based check before the combined one.
    /// </summary>
    public static void CheckAchievement12() {
        int m1_tier1 = PlayerPrefs.GetInt("o_Level01_25", 0);
        int m2_tier1 = PlayerPrefs.GetInt("o_Level02_25", 0);
        int m3_tier1 = PlayerPrefs.GetInt("o_Level03_25", 0);
        int m4_tier1 = PlayerPrefs.GetInt("o_Level04_25", 0);
        int m5_tier1 = PlayerPrefs.GetInt("o_Level05_25", 0);
        if (m1_tier1 > 0 && m2_tier1 > 0 && m3_tier1 > 0 && m4_tier1 > 0 && m5_tier1 > 0 && PlayGamesPlatform.Instance.localUser.authenticated == true && PlayerPrefs.GetInt("ach_Complete_12", 0) < 1) {
            PlayGamesPlatform.Instance.ReportProgress("ACHIEVEMENT_ID_12", 100.0f, (bool success) => {
                if (success) {
                    PlayerPrefs.SetInt("ach_Complete_12", 1);
                }
            });
        }
    }

    /// <summary>
    /// Besides the twelve flags, it needs a signed-in user and no stored ach_Complete_13, and
    /// stores that flag only when the report succeeds.
    /// </summary>
    public static void CheckAchievement13() {
        //Complete all other achievements.
        int m1_tier1 = PlayerPrefs.GetInt("ach_Complete_1", 0);
        int m2_tier1 = PlayerPrefs.GetInt("ach_Complete_2", 0);
        int m3_tier1 = PlayerPrefs.GetInt("ach_Complete_3", 0);
        int m4_tier1 = PlayerPrefs.GetInt("ach_Complete_4", 0);
        int m5_tier1 = PlayerPrefs.GetInt("ach_Complete_5", 0);
        int m6_tier1 = PlayerPrefs.GetInt("ach_Complete_6", 0);
        int m7_tier1 = PlayerPrefs.GetInt("ach_Complete_7", 0);
        int m8_tier1 = PlayerPrefs.GetInt("ach_Complete_8", 0);
        int m9_tier1 = PlayerPrefs.GetInt("ach_Complete_9", 0);
        int m10_tier1 = PlayerPrefs.GetInt("ach_Complete_10", 0);
        int m11_tier1 = PlayerPrefs.GetInt("ach_Complete_11", 0);
        int m12_tier1 = PlayerPrefs.GetInt("ach_Complete_12", 0);
        if(m1_tier1 > 0 && m2_tier1 > 0 && m3_tier1 > 0 && m4_tier1 > 0 && m5_tier1 > 0 && m6_tier1 > 0 && m7_tier1 > 0 && m8_tier1 > 0 && m9_tier1 > 0 && m10_tier1 > 0 && m11_tier1 > 0 && m12_tier1 > 0 && PlayGamesPlatform.Instance.localUser.authenticated == true && PlayerPrefs.GetInt("ach_Complete_13", 0) < 1) {
            PlayGamesPlatform.Instance.ReportProgress("ACHIEVEMENT_ID_13", 100.0f, (bool success) => {
                if (success) {
                    PlayerPrefs.SetInt("ach_Complete_13", 1);
                }
            });
        }
    }
}
