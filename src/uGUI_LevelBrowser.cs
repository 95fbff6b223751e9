/*
 * Browses levels hosted on a remote server. Sort and search buttons start a coroutine that posts a
 * form with the current page, and PopulateLevels turns the pipe-separated reply into list entries.
 * Clicking an entry records its ID and fetches its details for PopulateLevelInfo. The viewer's
 * Play and Download buttons then fetch the level data and pass it to a new LevelManager instance.
 * Every StartCoroutine call is preceded by CancelRequest, so at most one request coroutine runs at
 * a time. The page number and actionID are shared between the request coroutines and the paging
 * buttons, so Prev and Next replay whichever query ran last, while isYielding blocks paging during
 * a pending list request.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using SmartLocalization;

public class uGUI_LevelBrowser : MonoBehaviour {
    //Public variables and references.
    public Text tx_Title, tx_PageCount, tx_LevelName, tx_LevelDesc, tx_LevelSize, tx_LevelBudget, tx_LevelPlays, tx_LevelRating, tx_Yielding, tx_Newest, tx_TopRated, tx_MostPlayed, tx_Play, tx_Download, tx_Next, tx_Prev, tx_VersionAlert;
    public Image img_Yielding;
    public Button b_Close, b_CloseLV, b_Newest, b_TopRated, b_MostPlayed, b_Search, b_Prev, b_Next, b_Play, b_Download, b_Yielding;
    public InputField fieldSearch;
    public GameObject p_LevelBrowser, p_LevelViewer, p_Yielding, obj_LevelManager, objNavButtons, objWindowContents, objLevelBrowserEntry;
    /// <summary>
    /// page is 1-based and is sent as the Page form field. actionID records which list query ran
    /// last (0 initial, 1 newest, 2 top rated, 3 most played, 4 search) so the paging buttons can
    /// repeat it.
    /// </summary>
    public int page = 1, actionID;
    //Private variables and references.
    private RectTransform scrollRect;
    private LanguageManager langManager;
    /// <summary>
    /// Mirrors the PlayerPrefs key hasCheckedLifetime_Custom. It is 0 until PopulateLevels has run
    /// once and 1 afterwards, so lifetime points for played levels are only credited while the
    /// first list is being built.
    /// </summary>
    private int hasCheckedLifetime;
    private bool isYielding;
    /// <summary>
    /// levelID is set by the last entry button clicked and is read by Play and Download.
    /// cachedSearch keeps the last search term so paging can resend it after the field has been
    /// cleared.
    /// </summary>
    private string levelID, levelName, cachedSearch;

    string urlDownload = "http://levelserver.example/Iridescence/IridescenceDB.php?Func=";

    //Use this for initialization.
    void Start () {
        langManager = LanguageManager.Instance;
        hasCheckedLifetime = PlayerPrefs.GetInt("hasCheckedLifetime_Custom", 0);

        //Set the texts.
        tx_Title.text = langManager.GetTextValue("Button.LevelBrowser");
        tx_Newest.text = langManager.GetTextValue("Button.Newest");
        tx_TopRated.text = langManager.GetTextValue("Button.TopRated");
        tx_MostPlayed.text = langManager.GetTextValue("Button.MostPlayed");
        tx_Play.text = langManager.GetTextValue("Button.Play");
        tx_Download.text = langManager.GetTextValue("Button.Download");
        tx_Next.text = langManager.GetTextValue("Button.Next");
        tx_Prev.text = langManager.GetTextValue("Button.Previous");
        tx_VersionAlert.text = langManager.GetTextValue("String.VersionWarning");

        //Get the scrollRect.
        scrollRect = objWindowContents.GetComponent<RectTransform>();

        //Add listener for the close button.
        b_Close.onClick.AddListener(() =>
        {
            // Stopping the request before hiding the browser keeps a late reply from repopulating
            // or reopening panels.
            CancelRequest();
            p_LevelBrowser.SetActive(false);
        });

        //Add listener for the close level-viewer button.
        b_CloseLV.onClick.AddListener(() =>
        {
            p_LevelViewer.SetActive(false);
        });

        b_Newest.onClick.AddListener(() =>
        {
            // Choosing a new sort always restarts at the first page.
            page = 1;
            CancelRequest();
            StartCoroutine(www_GetNewest());
        });

        b_TopRated.onClick.AddListener(() =>
        {
            page = 1;
            CancelRequest();
            StartCoroutine(www_GetTopRated());
        });

        b_MostPlayed.onClick.AddListener(() =>
        {
            page = 1;
            CancelRequest();
            StartCoroutine(www_GetMostPlayed());
        });

        b_Search.onClick.AddListener(() =>
        {
            // The search button toggles between two modes: either the input field is shown, or the
            // three sort buttons are shown.
            if (fieldSearch.gameObject.activeInHierarchy == true)
            {
                fieldSearch.gameObject.SetActive(false);
                b_Newest.gameObject.SetActive(true);
                b_TopRated.gameObject.SetActive(true);
                b_MostPlayed.gameObject.SetActive(true);
                // Closing the field with empty text only restores the sort buttons and sends no
                // request. A non-empty term starts a search from page 1.
                if (fieldSearch.text != string.Empty)
                {
                    page = 1;
                    CancelRequest();
                    StartCoroutine(www_SearchLevel(fieldSearch.text));
                }
            } else {
                fieldSearch.gameObject.SetActive(true);
                b_Newest.gameObject.SetActive(false);
                b_TopRated.gameObject.SetActive(false);
                b_MostPlayed.gameObject.SetActive(false);
                // Clearing on open means each search starts from an empty field. The term survives
                // only in cachedSearch.
                fieldSearch.text = string.Empty;
            }
        });

        //Add listener for the previous page button.
        b_Prev.onClick.AddListener(() =>
        {
            // Paging is ignored while a list request is pending, so page cannot drift ahead of the
            // reply being shown.
            if (isYielding == false)
            {
                // There is no lower bound check here because Update disables this button on page
                // 1.
                page--;
                CancelRequest();
                // Replays the query recorded in actionID with the new page number. For a search,
                // the stored cachedSearch is resent, not the field text.
                switch (actionID)
                {
                case 0:
                    StartCoroutine(www_GetInitial());
                    break;
                case 1:
                    StartCoroutine(www_GetNewest());
                    break;
                case 2:
                    StartCoroutine(www_GetTopRated());
                    break;
                case 3:
                    StartCoroutine(www_GetMostPlayed());
                    break;
                case 4:
                    StartCoroutine(www_SearchLevel(cachedSearch));
                    break;
                }
            }
        });

        //Add listener for the next page button.
        b_Next.onClick.AddListener(() =>
        {
            if (isYielding == false)
            {
                // Update only enables Next when the current page filled the container, so this can
                // step past the last page only when that page was full.
                page++;
                CancelRequest();
                switch (actionID)
                {
                case 0:
                    StartCoroutine(www_GetInitial());
                    break;
                case 1:
                    StartCoroutine(www_GetNewest());
                    break;
                case 2:
                    StartCoroutine(www_GetTopRated());
                    break;
                case 3:
                    StartCoroutine(www_GetMostPlayed());
                    break;
                case 4:
                    StartCoroutine(www_SearchLevel(cachedSearch));
                    break;
                }
            }
        });

        // Add listener for the play level button.
        b_Play.onClick.AddListener(() =>
        {
            CancelRequest();
            // levelID comes from the last entry clicked in PopulateLevels. An action of 0 plays
            // the level and 1 downloads it.
            StartCoroutine(www_GetLevelData(levelID, 0));
        });

        // Add listener for the download level button.
        b_Download.onClick.AddListener(() =>
        {
            CancelRequest();
            StartCoroutine(www_GetLevelData(levelID, 1));
        });

        // Add listener for the yielding panel's close button.
        b_Yielding.onClick.AddListener(() =>
        {
            // Besides CancelRequest, this is the only way to clear the panel after an error or a
            // finished download, since the close button is hidden while waiting.
            isYielding = false;
            p_Yielding.SetActive(false);
        });
    }
	
	// Update is called once per frame
	void Update () {
        // The page label and button states are recomputed every frame instead of after each
        // request.
        tx_PageCount.text = page.ToString();
        if (page == 1)
        {
            b_Prev.interactable = false;
        } else {
            b_Prev.interactable = true;
        }
        // The count includes any NavButtons child that PopulateLevels keeps. For example, nine
        // entries plus NavButtons make ten children, which disables Next.
        if (objWindowContents.transform.childCount <= 10)
        {
            b_Next.interactable = false;
        } else {
            b_Next.interactable = true;
        }
    }

    /// <summary>
    /// Public entry point that reloads the initial list at the current page without resetting page.
    /// </summary>
    public void GetInitial()
    {
        CancelRequest();
        StartCoroutine(www_GetInitial());
    }

    public void PopulateLevels(string[] results)
    {
        //Clear previous levels.
        for (int i = 0; i < objWindowContents.transform.childCount; i++)
        {
            if (objWindowContents.transform.GetChild(i).gameObject.name != "NavButtons")
            {
                Destroy(objWindowContents.transform.GetChild(i).gameObject);
            }
        }

        //Iterating through each level while generating a new UI panel for it.
        Int32 counter = 0;
        GameObject cachedObject = null;
        Int32 currentSibling = 0;
        foreach (string item in results)
        {
            if (item == "L" && counter == 0)
            {
                cachedObject = Instantiate(objLevelBrowserEntry) as GameObject;
                cachedObject.transform.SetParent(objWindowContents.transform, false);
                // currentSibling starts at 0 and rises per entry, so entries keep reply order and
                // sit ahead of any remaining children such as NavButtons.
                cachedObject.transform.SetSiblingIndex(currentSibling);
                currentSibling++;
                counter = 1;
            } else {
                //Iterate through each panel button and populate them with data from the array.
                switch (counter)
                {
                case 1:
                    // The entry prefab's Text components are read by order: index 0 is the name, 1
                    // the description and 2 the ID. The first Button found is the play button.
                    Text txName = cachedObject.GetComponentsInChildren<Text>()[0];
                    txName.text = item;
                    counter = 2;
                    break;
                case 2:
                    Text txDesc = cachedObject.GetComponentsInChildren<Text>()[1];
                    txDesc.text = item;
                    counter = 3;
                    break;
                case 3:
                    Text txID = cachedObject.GetComponentsInChildren<Text>()[2];
                    Button buttonPlay = cachedObject.GetComponentInChildren<Button>();
                    // Because each entry's listener closes over its own copy of the ID, clicking
                    // any entry selects that entry even after later tokens are read.
                    string cachedID = item; //Dont want it to overwrite on every callback.
                    txID.text = "Level ID: " + cachedID;
                    // Per-level state read from the PlayerPrefs key "c_Level_" plus the ID,
                    // defaulting to 0 when nothing is stored. A value outside 0 to 4 matches no
                    // case and leaves the prefab's colour.
                    Int32 colorCache = PlayerPrefs.GetInt("c_Level_" + cachedID, 0);
                    switch (colorCache)
                    {
                    case 0://Unplayed
                        buttonPlay.image.color = new Color(1, 1, 1);
                        break;
                    case 1://Easy
                        buttonPlay.image.color = new Color(0, 1, 1);
                        // While hasCheckedLifetime is 0, each played level adds points by its
                        // state. For example, a first list with states 1, 3 and 4 adds 1 + 3 + 1 =
                        // 5 points.
                        if (hasCheckedLifetime == 0)
                        {
                            Gamefile.AddLifetimePoints(1);
                        }
                        break;
                    case 2://Medium
                        buttonPlay.image.color = new Color(1, 0, 1);
                        if (hasCheckedLifetime == 0)
                        {
                            Gamefile.AddLifetimePoints(2);
                        }
                        break;
                    case 3://Hard
                        buttonPlay.image.color = new Color(1, 1, 0);
                        if (hasCheckedLifetime == 0)
                        {
                            Gamefile.AddLifetimePoints(3);
                        }
                        break;
                    case 4://Complete
                        buttonPlay.image.color = new Color(0, 0.5f, 1);
                        if (hasCheckedLifetime == 0)
                        {
                            Gamefile.AddLifetimePoints(1);
                        }
                        break;
                    }
                    // Clicking records levelID for the viewer's Play and Download buttons, then
                    // loads the level's details.
                    buttonPlay.onClick.AddListener(() =>
                    {
                        levelID = cachedID;
                        CancelRequest();
                        StartCoroutine(www_GetLevelInfo(cachedID));
                    });
                    // Resets to waiting for the next "L" marker.
                    counter = 0;
                    break;
                }
            }
        }
        // Set only after the whole loop finishes, so the first populated list is credited in full.
        // Saving it to PlayerPrefs keeps later lists, and later sessions, from crediting again.
        hasCheckedLifetime = 1;
        PlayerPrefs.SetInt("hasCheckedLifetime_Custom", 1);
        // Scrolls the list back to the top so a new page is not shown at the old scroll offset.
        scrollRect.anchoredPosition = new Vector2(scrollRect.anchoredPosition.x, 0);
    }

    public void PopulateLevelInfo(string[] results)
    {
        // Index 0 holds the ID and is not shown. A reply with fewer than nine fields throws
        // IndexOutOfRangeException on these reads.
        tx_LevelName.text = results[1];
        tx_LevelDesc.text = results[2];
        tx_LevelPlays.text = langManager.GetTextValue("Text.Plays") + ": " + results[3];
        tx_LevelRating.text = langManager.GetTextValue("Text.Rating") + ": " + results[4] + " (" + results[5] + " " + langManager.GetTextValue("Text.Votes") + ")";
        // The size field is printed twice, so a value of 8 shows as "8x8".
        tx_LevelSize.text = langManager.GetTextValue("Text.Size") + ": " + results[6] + "x" + results[6];
        tx_LevelBudget.text = langManager.GetTextValue("Text.Objective") + ": " + langManager.GetTextValue("String.Objective") + " $" + results[7];
        // Convert.ToInt32 throws if the version field is not a number, and then the viewer is not
        // opened.
        Int32 versionCache = System.Convert.ToInt32(results[8]);
        // Levels from this game's version or lower can be played or downloaded; newer ones only
        // show the version warning.
        if (versionCache <= Gamefile.gameVersion)
        {
            b_Play.gameObject.SetActive(true);
            b_Download.gameObject.SetActive(true);
            tx_VersionAlert.gameObject.SetActive(false);
        } else {
            b_Play.gameObject.SetActive(false);
            b_Download.gameObject.SetActive(false);
            tx_VersionAlert.gameObject.SetActive(true);
        }
        // The viewer opens in both branches. Only the available buttons differ.
        p_LevelViewer.SetActive(true);
    }

    public void CancelRequest()
    {
        // StopAllCoroutines halts every coroutine this behaviour started, which here means the
        // request coroutines, so a reply arriving afterwards is never processed.
        StopAllCoroutines();
        isYielding = false;
        p_Yielding.SetActive(false);
        // The error paths hide the spinner image. Restoring it here means the next request shows
        // it again.
        img_Yielding.gameObject.SetActive(true);
    }

    //RETURN LEVEL NAMES
    IEnumerator www_GetInitial()
    {
        // actionID is set before the request is sent, so Prev and Next repeat this query even if
        // it fails.
        actionID = 0;
        string postUrl = "http://levelserver.example/Iridescence/NewIridescenceDB.php";

        WWWForm postForm = new WWWForm();
        postForm.AddField("Func", "GetLevelList");
        postForm.AddField("FuncA", "GetInitial");
        postForm.AddField("Page", page);

        WWW postRequest = new WWW(postUrl, postForm);

        //Yielding panel.
        p_Yielding.SetActive(true);
        tx_Yielding.text = "Loading...";
        // The close button is hidden while waiting, so the panel can only be dismissed through
        // CancelRequest until the reply or error arrives.
        b_Yielding.gameObject.SetActive(false);
        isYielding = true;

        // On error the yielding panel stays open and isYielding stays true until CancelRequest
        // runs or the close button hides the panel.
        yield return postRequest;
        if (postRequest.error != null)
        {
            Debug.Log(postRequest.error);
            tx_Yielding.text = langManager.GetTextValue("ERROR.ConnectionFailed");
            img_Yielding.gameObject.SetActive(false);
            b_Yielding.gameObject.SetActive(true);
        } else {
            Debug.Log(postRequest.text);
            isYielding = false;
            p_Yielding.SetActive(false);

            // Backslashes are stripped before the reply is split on pipes. The resulting tokens go
            // to PopulateLevels, which replaces the current entries.
            string[] results = postRequest.text.Replace("\\", string.Empty).Split(new char[] { '|' });
            PopulateLevels(results);
        }
    }

    IEnumerator www_GetNewest()
    {
        // Same flow as www_GetInitial, except that FuncA asks for the newest levels.
        actionID = 1;
        string postUrl = "http://levelserver.example/Iridescence/NewIridescenceDB.php";

        WWWForm postForm = new WWWForm();
        postForm.AddField("Func", "GetLevelList");
        postForm.AddField("FuncA", "GetNewest");
        postForm.AddField("Page", page);

        WWW postRequest = new WWW(postUrl, postForm);

        //Yielding panel.
        p_Yielding.SetActive(true);
        tx_Yielding.text = "Loading...";
        b_Yielding.gameObject.SetActive(false);
        isYielding = true;

        yield return postRequest;
        if (postRequest.error != null)
        {
            Debug.Log(postRequest.error);
            tx_Yielding.text = langManager.GetTextValue("ERROR.ConnectionFailed");
            img_Yielding.gameObject.SetActive(false);
            b_Yielding.gameObject.SetActive(true);
        } else {
            Debug.Log(postRequest.text);
            isYielding = false;
            p_Yielding.SetActive(false);

            string[] results = postRequest.text.Replace("\\", string.Empty).Split(new char[] { '|' });
            PopulateLevels(results);
        }
    }

    IEnumerator www_GetTopRated()
    {
        // Same flow as www_GetInitial, except that FuncA asks for the top-rated levels.
        actionID = 2;
        string postUrl = "http://levelserver.example/Iridescence/NewIridescenceDB.php";

        WWWForm postForm = new WWWForm();
        postForm.AddField("Func", "GetLevelList");
        postForm.AddField("FuncA", "GetTopRated");
        postForm.AddField("Page", page);

        WWW postRequest = new WWW(postUrl, postForm);

        //Yielding panel.
        p_Yielding.SetActive(true);
        tx_Yielding.text = "Loading...";
        b_Yielding.gameObject.SetActive(false);
        isYielding = true;

        yield return postRequest;
        if (postRequest.error != null)
        {
            Debug.Log(postRequest.error);
            tx_Yielding.text = langManager.GetTextValue("ERROR.ConnectionFailed");
            img_Yielding.gameObject.SetActive(false);
            b_Yielding.gameObject.SetActive(true);
        } else {
            Debug.Log(postRequest.text);
            isYielding = false;
            p_Yielding.SetActive(false);

            string[] results = postRequest.text.Replace("\\", string.Empty).Split(new char[] { '|' });
            PopulateLevels(results);
        }
    }

    IEnumerator www_GetMostPlayed()
    {
        // Same flow as www_GetInitial, except that FuncA asks for the most-played levels.
        actionID = 3;
        string postUrl = "http://levelserver.example/Iridescence/NewIridescenceDB.php";

        WWWForm postForm = new WWWForm();
        postForm.AddField("Func", "GetLevelList");
        postForm.AddField("FuncA", "GetMostPlayed");
        postForm.AddField("Page", page);

        WWW postRequest = new WWW(postUrl, postForm);

        //Yielding panel.
        p_Yielding.SetActive(true);
        tx_Yielding.text = "Loading...";
        b_Yielding.gameObject.SetActive(false);
        isYielding = true;

        yield return postRequest;
        if (postRequest.error != null)
        {
            Debug.Log(postRequest.error);
            tx_Yielding.text = langManager.GetTextValue("ERROR.ConnectionFailed");
            img_Yielding.gameObject.SetActive(false);
            b_Yielding.gameObject.SetActive(true);
        } else {
            Debug.Log(postRequest.text);
            isYielding = false;
            p_Yielding.SetActive(false);

            string[] results = postRequest.text.Replace("\\", string.Empty).Split(new char[] { '|' });
            PopulateLevels(results);
        }
    }

    IEnumerator www_SearchLevel(string search)
    {
        actionID = 4;
        // Stored so that paging can resend the same term with the new page.
        cachedSearch = search;
        string postUrl = "http://levelserver.example/Iridescence/NewIridescenceDB.php";

        WWWForm postForm = new WWWForm();
        postForm.AddField("Func", "SearchLevel");
        // A search uses Func SearchLevel with the term, in place of the GetLevelList and FuncA
        // pair.
        postForm.AddField("Search", search);
        postForm.AddField("Page", page);

        WWW postRequest = new WWW(postUrl, postForm);

        //Yielding panel.
        p_Yielding.SetActive(true);
        tx_Yielding.text = "Loading...";
        b_Yielding.gameObject.SetActive(false);
        isYielding = true;

        yield return postRequest;
        if (postRequest.error != null)
        {
            Debug.Log(postRequest.error);
            tx_Yielding.text = langManager.GetTextValue("ERROR.ConnectionFailed");
            img_Yielding.gameObject.SetActive(false);
            b_Yielding.gameObject.SetActive(true);
        } else {
            Debug.Log(postRequest.text);
            isYielding = false;
            p_Yielding.SetActive(false);

            string[] results = postRequest.text.Replace("\\", string.Empty).Split(new char[] { '|' });
            PopulateLevels(results);
        }
    }

    //RETURN LEVEL [ID, NAME, DESC, PLAYS, RATING, RATINGS, SIZE, BUDGET, VERSION]
    IEnumerator www_GetLevelInfo(string id)
    {
        string postUrl = "http://levelserver.example/Iridescence/NewIridescenceDB.php";

        WWWForm postForm = new WWWForm();
        postForm.AddField("Func", "GetLevelInfo");
        // actionID is left unchanged, so paging after viewing a level still repeats the last list
        // query.
        postForm.AddField("ID", id);

        WWW postRequest = new WWW(postUrl, postForm);

        //Yielding panel.
        p_Yielding.SetActive(true);
        tx_Yielding.text = "Loading...";
        b_Yielding.gameObject.SetActive(false);
        isYielding = true;

        yield return postRequest;
        if (postRequest.error != null)
        {
            Debug.Log(postRequest.error);
            tx_Yielding.text = langManager.GetTextValue("ERROR.ConnectionFailed");
            img_Yielding.gameObject.SetActive(false);
            b_Yielding.gameObject.SetActive(true);
        } else {
            Debug.Log(postRequest.text);
            isYielding = false;
            p_Yielding.SetActive(false);

            string[] results = postRequest.text.Replace("\\", string.Empty).Split(new char[] { '|' });
            // The reply fields are read by fixed index, in the order given in the comment above
            // this method.
            PopulateLevelInfo(results);
        }
    }

    //RETURN LEVEL DATA
    IEnumerator www_GetLevelData(string id, int action)
    {
        string postUrl = "http://levelserver.example/Iridescence/NewIridescenceDB.php";

        WWWForm postForm = new WWWForm();
        postForm.AddField("Func", "GetLevelData");
        postForm.AddField("ID", id);

        WWW postRequest = new WWW(postUrl, postForm);

        //Yielding panel.
        p_Yielding.SetActive(true);
        // Only the panel text differs between play and download. The close button stays hidden in
        // both cases until the reply arrives.
        if (action == 0)
        {
            b_Yielding.gameObject.SetActive(false);
            tx_Yielding.text = "Loading...";
        } else {
            b_Yielding.gameObject.SetActive(false);
            tx_Yielding.text = "Downloading...";
        }

        yield return postRequest;
        if (postRequest.error != null)
        {
            Debug.Log(postRequest.error);
            tx_Yielding.text = langManager.GetTextValue("ERROR.ConnectionFailed");
            img_Yielding.gameObject.SetActive(false);
            b_Yielding.gameObject.SetActive(true);
        } else {
            //We must process the result. Because PHP converts characters for us, we need to un-convert some characters before we get level XML file.
            string result = postRequest.text.Replace("\\", string.Empty);
            Debug.Log(result);

            if (action == 0)
            {
                // Play path: a new LevelManager instance is created from the prefab and given the
                // ID, the name shown by PopulateLevelInfo and the XML. It is then loaded through
                // XmlToLevelPlayer with argument 2.
                GameObject objLevelManager = Instantiate(obj_LevelManager) as GameObject;
                LevelManager myLevel = objLevelManager.GetComponent<LevelManager>();
                myLevel.levelID = id;
                myLevel.levelName = tx_LevelName.text;
                myLevel.levelXML = result;
                myLevel.XmlToLevelPlayer(result, 2);
            }

            if (action == 1)
            {
                // Download path: builds the same LevelManager setup but stores the level through
                // DownloadedLevelToXml instead of playing it.
                GameObject objLevelManager = Instantiate(obj_LevelManager) as GameObject;
                LevelManager myLevel = objLevelManager.GetComponent<LevelManager>();
                myLevel.levelID = id;
                myLevel.levelName = tx_LevelName.text;
                myLevel.levelXML = result;
                myLevel.DownloadedLevelToXml();
                // Success is reported in the yielding panel, and its close button is shown so the
                // user can dismiss it.
                tx_Yielding.text = "Downloaded!";
                img_Yielding.gameObject.SetActive(false);
                b_Yielding.gameObject.SetActive(true);
            }          
        }
    }
}
