/*
 * Runs the settings window and some app-wide startup. Awake applies the saved language, or the
 * system language on first run, and creates the GlobalController object if none exists. Start
 * localizes labels, adds one button per supported language, and restores the sound and UI-scale
 * settings. It then wires theme, toggle and slider handlers that write straight to PlayerPrefs.
 * Last, it starts a coroutine that asks a remote server for its version and appends the answer to
 * the version line.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using System.Collections;
using SmartLocalization;

public class uGUI_Settings : MonoBehaviour {

    public Text tx_Title;
    public Text tx_VersionInfo;
    public Text tx_Theme;
    public Text tx_Language;
    public Text tx_SoundEffects;
    public Text tx_UIScale;
    public Text tx_NumScale;
    public Text tx_LanguageEntry;

    public Button b_Close;
    public Button b_ThemeGreyscale;
    public Button b_ThemeRed;
    public Button b_ThemeGreen;
    public Button b_ThemeBlue;
    public Button b_Languages;

    public Toggle tg_SoundEffects;
    public Slider sl_UIScale;

    public GameObject p_Settings;
    public GameObject p_Languages;
    public GameObject obj_LanguageEntry;
    public GameObject obj_LanguageContainer;
    public GameObject obj_GlobalController;

    ThemeController c_ThemeController;
    LanguageManager langManager;
    CanvasScaler canvasScaler;

    /// <summary>
    /// Awake runs before any Start in the same scene, so the language is set and GlobalController
    /// exists before uGUI_SelectLevel.Start needs them.
    /// </summary>
    void Awake ()
    {
        langManager = LanguageManager.Instance;
        LanguageManager.SetDontDestroyOnLoad();

        // "notset" marks a first run. The supported system language is applied, and its code is
        // saved so later runs take the else branch.
        if (PlayerPrefs.GetString("language", "notset") == "notset")
        {
            langManager.ChangeLanguage(langManager.GetSupportedSystemLanguage());
            PlayerPrefs.SetString("language", langManager.CurrentlyLoadedCulture.languageCode);
        }
        else { langManager.ChangeLanguage(PlayerPrefs.GetString("language")); }

        if(!GameObject.Find("GlobalController"))
        {
            GameObject globalController = Instantiate(obj_GlobalController) as GameObject;
            // Instantiate appends "(Clone)" to the name, and lookups use
            // GameObject.Find("GlobalController"), so the object is renamed to match.
            globalController.name = "GlobalController";
        }
    }

    void Start ()
    {
        // Requires an object named "UIController" that has a ThemeController and a CanvasScaler
        // among its children.
        GameObject con = GameObject.Find("UIController");

        c_ThemeController = con.GetComponent<ThemeController>();
        canvasScaler = con.GetComponentInChildren<CanvasScaler>();
        tx_Title.text = langManager.GetTextValue("Button.Settings");
        tx_VersionInfo.text = langManager.GetTextValue("String.GameVersion") + ": " + Gamefile.gameVersion + " (" + Gamefile.bundleVersion + ")";
        tx_Theme.text = langManager.GetTextValue("Text.Theme") + ":";
        tx_Language.text = langManager.GetTextValue("Text.Language") + ":";
        tx_SoundEffects.text = langManager.GetTextValue("Text.SoundEffects") + ":";
        tx_UIScale.text = "UI " + langManager.GetTextValue("Text.UIScale") + ":";
        foreach(var lang in langManager.GetSupportedLanguages())
        {
            GameObject language = Instantiate(obj_LanguageEntry) as GameObject;
            Button langButton = language.GetComponent<Button>();
            var langCode = lang.languageCode;
            // The click saves the chosen code and reloads scene 0, so Awake applies it on the next
            // load.
            langButton.onClick.AddListener(() =>
            {
                PlayerPrefs.SetString("language", langCode);
                Application.LoadLevel(0);
            });
            language.GetComponentInChildren<Text>().text = lang.nativeName;
            language.transform.SetParent(obj_LanguageContainer.transform, false);
        }
        tg_SoundEffects.isOn = Convert.ToBoolean(PlayerPrefs.GetInt("s_soundeffects", 1));
        float startScale = 1f;
        // For example, a dpi of 400 starts at 1.25 with a slider max of 1.5. A dpi of 640 or more
        // matches no range, so the scale stays 1 and the slider max stays as set in the inspector.
        if (Screen.dpi >= 0 && Screen.dpi < 320) { startScale = 1; sl_UIScale.maxValue = 1.25f; }
        if (Screen.dpi >= 320 && Screen.dpi < 480) { startScale = 1.25f; sl_UIScale.maxValue = 1.5f; }
        if (Screen.dpi >= 480 && Screen.dpi < 640) { startScale = 2; sl_UIScale.maxValue = 2.25f; }
        // A stored scale wins over the dpi default. These values are set before the listeners
        // below are added, so they trigger no PlayerPrefs write; the scaler and label are
        // therefore updated by hand.
        sl_UIScale.value = PlayerPrefs.GetFloat("uiScale", startScale);
        canvasScaler.scaleFactor = PlayerPrefs.GetFloat("uiScale", startScale);
        tx_NumScale.text = sl_UIScale.value.ToString("F2");
        tx_LanguageEntry.text = langManager.CurrentlyLoadedCulture.nativeName;
        b_Close.onClick.AddListener(() =>
        {
            p_Settings.SetActive(false);
        });
        b_ThemeGreyscale.onClick.AddListener(() =>
        {
            c_ThemeController.themeSelected = "Greyscale";
            c_ThemeController.UpdateTheme();
            PlayerPrefs.SetString("s_ThemeSelected", "Greyscale");
        });
        b_ThemeRed.onClick.AddListener(() =>
        {
            c_ThemeController.themeSelected = "Red";
            c_ThemeController.UpdateTheme();
            PlayerPrefs.SetString("s_ThemeSelected", "Red");
        });
        b_ThemeGreen.onClick.AddListener(() =>
        {
            c_ThemeController.themeSelected = "Green";
            c_ThemeController.UpdateTheme();
            PlayerPrefs.SetString("s_ThemeSelected", "Green");
        });
        b_ThemeBlue.onClick.AddListener(() =>
        {
            c_ThemeController.themeSelected = "Blue";
            c_ThemeController.UpdateTheme();
            PlayerPrefs.SetString("s_ThemeSelected", "Blue");
        });
        b_Languages.onClick.AddListener(() =>
        {
            p_Languages.SetActive(!p_Languages.activeInHierarchy);
        });
        tg_SoundEffects.onValueChanged.AddListener((bool value) => {
            PlayerPrefs.SetInt("s_soundeffects", Convert.ToInt32(value));
        });
        sl_UIScale.onValueChanged.AddListener((float myFloat) => {
            tx_NumScale.text = myFloat.ToString("F2");
            canvasScaler.scaleFactor = myFloat;
            PlayerPrefs.SetFloat("uiScale", myFloat);
        });
        // The coroutine is started by its method name.
        StartCoroutine("www_GetVersion");
    }

    IEnumerator www_GetVersion()
    {
        string postUrl = "http://levelserver.example/Iridescence/NewIridescenceDB.php";
        WWWForm postForm = new WWWForm();
        postForm.AddField("Func", "GetVersion");
        WWW postRequest = new WWW(postUrl, postForm);
        yield return postRequest;
        // On a request error the server version shows as "...", so the line still appears.
        if (postRequest.error != null) { Debug.Log(postRequest.error); tx_VersionInfo.text += "\n" + langManager.GetTextValue("String.ServerVersion") + ": ..."; }
        else { tx_VersionInfo.text += "\n" + langManager.GetTextValue("String.ServerVersion") + ": " + postRequest.text; }
    }
} // End Class //
