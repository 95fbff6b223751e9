/*
 * Builds the level-selection window: Start localizes the labels, wires the tab and category
 * buttons, then fills three lists. Built-in levels come from XML text assets under
 * Resources/Levels. Each is sorted by a substring of its asset name into one of twelve collapsible
 * category containers, numbered within its category, tinted by a stored result, and inserted into
 * the shared MyGlobals level lists. User and downloaded levels are read from *.xml files in
 * persistent-data folders and rebuilt from scratch whenever their tab opens. Each entry button
 * spawns a LevelManager prefab and hands it the file name plus a source code of 0, 1 or 3.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using SmartLocalization;
using Assets.Scripts.User_Interface.Main_Menu;

public class uGUI_SelectLevel : MonoBehaviour {

    public Text tx_Title;
    public Text tx_Official;
    public Text tx_MyLevels;
    public Text tx_DownloadedLevels;

    public Button b_Close;
    public Button b_Official;
    public Button b_MyLevels;
    public Button b_Downloaded;
    public Button b_T;
    public Button b_5;
    public Button b_7;
    public Button b_9;
    public Button b_11;
    public Button b_13;
    public Button b_15;
    public Button b_17;
    public Button b_19;
    public Button b_21;
    public Button b_23;
    public Button b_25;
    

    public GameObject p_SelectLevel;
    public GameObject p_Official;
    public GameObject p_MyLevels;
    public GameObject p_Downloaded;
    public GameObject contT;
    public GameObject cont5;
    public GameObject cont7;
    public GameObject cont9;
    public GameObject cont11;
    public GameObject cont13;
    public GameObject cont15;
    public GameObject cont17;
    public GameObject cont19;
    public GameObject cont21;
    public GameObject cont23;
    public GameObject cont25;
    public GameObject obj_WindowCont_MyLevels;
    public GameObject obj_WindowCont_Downloaded;
    
    public GameObject obj_LevelEntry;
    public GameObject obj_LevelEntry_MyLevels;
    public GameObject obj_LevelEntry_Delete;
    public GameObject obj_LevelManager;

    SmartLocalization.LanguageManager langManager;

    /// <summary>
    /// Next display number for each category. Each starts at 1 and only grows; the shown code calls
    /// LoadLevels once, from Start.
    /// </summary>
    int countT = 1, count5 = 1, count7 = 1, count9 = 1, count11 = 1, count13 = 1, count15 = 1, count17 = 1, count19 = 1, count21 = 1, count23 = 1, count25 = 1;
    /// <summary>
    /// Copy of the persisted "hasCheckedLifetime" flag. While it is 0, LoadLevels credits lifetime
    /// points for every stored result. LoadLevels then sets it to 1 here and in PlayerPrefs, so
    /// later runs do not credit the same results again.
    /// </summary>
    int hasCheckedLifetime = 0;

    void Start ()
    {
        langManager = LanguageManager.Instance;
        hasCheckedLifetime = PlayerPrefs.GetInt("hasCheckedLifetime", 0);
        tx_Title.text = langManager.GetTextValue("Button.SelectLevel");
        tx_Official.text = langManager.GetTextValue("Button.OfficialLevels");
        tx_MyLevels.text = langManager.GetTextValue("Button.MyLevels");
        tx_DownloadedLevels.text = langManager.GetTextValue("Button.DownloadedLevels");
        b_Close.onClick.AddListener(() =>
        {
            p_SelectLevel.SetActive(false);
        });
        b_Official.onClick.AddListener(() =>
        {
            tx_Title.text = langManager.GetTextValue("Button.SelectLevel");
            p_Official.SetActive(true);
            p_MyLevels.SetActive(false);
            p_Downloaded.SetActive(false);
        });
        // The list is rebuilt on every click, so level files added since the last build show up.
        b_MyLevels.onClick.AddListener(() =>
        {
            tx_Title.text = langManager.GetTextValue("Button.MyLevels");
            LoadMyLevels();
            p_Official.SetActive(false);
            p_MyLevels.SetActive(true);
            p_Downloaded.SetActive(false);
        });
        b_Downloaded.onClick.AddListener(() =>
        {
            tx_Title.text = langManager.GetTextValue("Button.DownloadedLevels");
            LoadDownloadedLevels();
            p_Official.SetActive(false);
            p_MyLevels.SetActive(false);
            p_Downloaded.SetActive(true);
            LoadDownloadedLevels();
        });
        // activeInHierarchy is read, not activeSelf, so a container whose parent is inactive
        // counts as hidden and the click activates it.
        b_T.onClick.AddListener(() =>
        {
            contT.SetActive(!contT.activeInHierarchy);
        });
        b_5.onClick.AddListener(() =>
        {
            cont5.SetActive(!cont5.activeInHierarchy);
        });
        b_7.onClick.AddListener(() =>
        {
            cont7.SetActive(!cont7.activeInHierarchy);
        });
        b_9.onClick.AddListener(() =>
        {
            cont9.SetActive(!cont9.activeInHierarchy);
        });
        b_11.onClick.AddListener(() =>
        {
            cont11.SetActive(!cont11.activeInHierarchy);
        });
        b_13.onClick.AddListener(() =>
        {
            cont13.SetActive(!cont13.activeInHierarchy);
        });
        b_15.onClick.AddListener(() =>
        {
            cont15.SetActive(!cont15.activeInHierarchy);
        });
        b_17.onClick.AddListener(() =>
        {
            cont17.SetActive(!cont17.activeInHierarchy);
        });
        b_19.onClick.AddListener(() =>
        {
            cont19.SetActive(!cont19.activeInHierarchy);
        });
        b_21.onClick.AddListener(() =>
        {
            cont21.SetActive(!cont21.activeInHierarchy);
        });
        b_23.onClick.AddListener(() =>
        {
            cont23.SetActive(!cont23.activeInHierarchy);
        });
        b_25.onClick.AddListener(() =>
        {
            cont25.SetActive(!cont25.activeInHierarchy);
        });
        // All three lists are built up front, so each is ready whichever tab is chosen first.
        LoadLevels();
        LoadMyLevels();
        LoadDownloadedLevels();
    }

    void LoadLevels()
    {
        // Requires an object named exactly "GlobalController" with a MyGlobals component, which
        // uGUI_Settings.Awake creates when it is missing; otherwise Find returns null and this
        // line throws.
        MyGlobals myGlobals = GameObject.Find("GlobalController").GetComponent<MyGlobals>();
        // The order LoadAll returns the assets in decides the numbering within each category.
        TextAsset[] TextFiles = Resources.LoadAll<TextAsset>("Levels");

        foreach (TextAsset levelAsset in TextFiles)
        {
            GameObject level = Instantiate(obj_LevelEntry) as GameObject;
            Text my_Text = level.GetComponentInChildren<Text>();
            Button my_Button = level.GetComponentInChildren<Button>();
            
            // Declared inside the loop, so each button's listener captures its own name and number
            // rather than the last iteration's.
            string xmlName = levelAsset.name;
            string levelNumber = string.Empty;

            my_Text.text = xmlName;
            // The stored result picks the tint and, until lifetime credit has been given once, the
            // points. For example, 3 gives yellow and 3 points, and 4 gives blue and 1 point.
            // Values outside 0–4 match no case, so the prefab's color stays and nothing is
            // credited.
            int levelResult = PlayerPrefs.GetInt("o_Level" + xmlName, 0);
            switch (levelResult)
            {
                case 0:
                    my_Button.image.color = new Color(1, 1, 1);
                    break;
                case 1:
                    my_Button.image.color = new Color(0, 1, 1);
                    if (hasCheckedLifetime == 0) { Gamefile.AddLifetimePoints(1); }
                    break;
                case 2:
                    my_Button.image.color = new Color(1, 0, 1);
                    if (hasCheckedLifetime == 0) { Gamefile.AddLifetimePoints(2); }
                    break;
                case 3:
                    my_Button.image.color = new Color(1, 1, 0);
                    if (hasCheckedLifetime == 0) { Gamefile.AddLifetimePoints(3); }
                    break;
                case 4:
                    my_Button.image.color = new Color(0, 0.5f, 1);
                    if (hasCheckedLifetime == 0) { Gamefile.AddLifetimePoints(1); }
                    break;
            }

            // The first matching substring wins, so a name holding both "_T" and "_5" goes to T. A
            // name matching none keeps its asset name as its label, is never parented into a
            // container, and is not added to the MyGlobals lists.
            if (levelAsset.name.Contains("_T"))
            {
                // The level goes just before its category marker, which keeps levels in load
                // order. For example, with [cataT, cata5], level A is inserted at 0, giving [A,
                // cataT, cata5]. Level B then finds cataT at 1, giving [A, B, cataT, cata5]. The
                // marker must be present, because IndexOf returns -1 and Insert(-1, …) throws. The
                // number goes into listLevelsNumber at the same index, keeping the two lists
                // aligned as long as they were aligned before.
                int i = myGlobals.listLevels.IndexOf("cataT");
                if (!myGlobals.hasRemovedCata) { myGlobals.listLevels.Insert(i, levelAsset.name); myGlobals.listLevelsNumber.Insert(i, countT.ToString()); }
                level.transform.SetParent(contT.transform, false);
                // The label is replaced by the number within the category; levelNumber keeps that
                // value for the click handler.
                my_Text.text = countT.ToString();
                levelNumber = my_Text.text;
                countT++;
            }
            else if (levelAsset.name.Contains("_5"))
            {
                int i = myGlobals.listLevels.IndexOf("cata5");
                if (!myGlobals.hasRemovedCata) { myGlobals.listLevels.Insert(i, levelAsset.name); myGlobals.listLevelsNumber.Insert(i, count5.ToString()); }
                level.transform.SetParent(cont5.transform, false);
                my_Text.text = count5.ToString();
                levelNumber = my_Text.text;
                count5++;
            }
            else if (levelAsset.name.Contains("_7"))
            {
                int i = myGlobals.listLevels.IndexOf("cata7");
                if (!myGlobals.hasRemovedCata) { myGlobals.listLevels.Insert(i, levelAsset.name); myGlobals.listLevelsNumber.Insert(i, count7.ToString()); }
                level.transform.SetParent(cont7.transform, false);
                my_Text.text = count7.ToString();
                levelNumber = my_Text.text;
                count7++;
            }
            else if (levelAsset.name.Contains("_9"))
            {
                int i = myGlobals.listLevels.IndexOf("cata9");
                if (!myGlobals.hasRemovedCata) { myGlobals.listLevels.Insert(i, levelAsset.name); myGlobals.listLevelsNumber.Insert(i, count9.ToString()); }
                level.transform.SetParent(cont9.transform, false);
                my_Text.text = count9.ToString();
                levelNumber = my_Text.text;
                count9++;
            }
            else if (levelAsset.name.Contains("_11"))
            {
                int i = myGlobals.listLevels.IndexOf("cata11");
                if (!myGlobals.hasRemovedCata) { myGlobals.listLevels.Insert(i, levelAsset.name); myGlobals.listLevelsNumber.Insert(i, count11.ToString()); }
                level.transform.SetParent(cont11.transform, false);
                my_Text.text = count11.ToString();
                levelNumber = my_Text.text;
                count11++;
            }
            else if (levelAsset.name.Contains("_13"))
            {
                int i = myGlobals.listLevels.IndexOf("cata13");
                if (!myGlobals.hasRemovedCata) { myGlobals.listLevels.Insert(i, levelAsset.name); myGlobals.listLevelsNumber.Insert(i, count13.ToString()); }
                level.transform.SetParent(cont13.transform, false);
                my_Text.text = count13.ToString();
                levelNumber = my_Text.text;
                count13++;
            }
            else if (levelAsset.name.Contains("_15"))
            {
                int i = myGlobals.listLevels.IndexOf("cata15");
                if (!myGlobals.hasRemovedCata) { myGlobals.listLevels.Insert(i, levelAsset.name); myGlobals.listLevelsNumber.Insert(i, count15.ToString()); }
                level.transform.SetParent(cont15.transform, false);
                my_Text.text = count15.ToString();
                levelNumber = my_Text.text;
                count15++;
            }
            else if (levelAsset.name.Contains("_17"))
            {
                int i = myGlobals.listLevels.IndexOf("cata17");
                if (!myGlobals.hasRemovedCata) { myGlobals.listLevels.Insert(i, levelAsset.name); myGlobals.listLevelsNumber.Insert(i, count17.ToString()); }
                level.transform.SetParent(cont17.transform, false);
                my_Text.text = count17.ToString();
                levelNumber = my_Text.text;
                count17++;
            }
            else if (levelAsset.name.Contains("_19"))
            {
                int i = myGlobals.listLevels.IndexOf("cata19");
                if (!myGlobals.hasRemovedCata) { myGlobals.listLevels.Insert(i, levelAsset.name); myGlobals.listLevelsNumber.Insert(i, count19.ToString()); }
                level.transform.SetParent(cont19.transform, false);
                my_Text.text = count19.ToString();
                levelNumber = my_Text.text;
                count19++;
            }
            else if (levelAsset.name.Contains("_21"))
            {
                int i = myGlobals.listLevels.IndexOf("cata21");
                if (!myGlobals.hasRemovedCata) { myGlobals.listLevels.Insert(i, levelAsset.name); myGlobals.listLevelsNumber.Insert(i, count21.ToString()); }
                level.transform.SetParent(cont21.transform, false);
                my_Text.text = count21.ToString();
                levelNumber = my_Text.text;
                count21++;
            }
            else if (levelAsset.name.Contains("_23"))
            {
                int i = myGlobals.listLevels.IndexOf("cata23");
                if (!myGlobals.hasRemovedCata) { myGlobals.listLevels.Insert(i, levelAsset.name); myGlobals.listLevelsNumber.Insert(i, count23.ToString()); }
                level.transform.SetParent(cont23.transform, false);
                my_Text.text = count23.ToString();
                levelNumber = my_Text.text;
                count23++;
            }
            else if (levelAsset.name.Contains("_25"))
            {
                int i = myGlobals.listLevels.IndexOf("cata25");
                if (!myGlobals.hasRemovedCata) { myGlobals.listLevels.Insert(i, levelAsset.name); myGlobals.listLevelsNumber.Insert(i, count25.ToString()); }
                level.transform.SetParent(cont25.transform, false);
                my_Text.text = count25.ToString();
                levelNumber = my_Text.text;
                count25++;
            }

            // Clicking spawns a fresh LevelManager, loads the built-in level by asset name with
            // source code 0, and passes the displayed number along.
            my_Button.onClick.AddListener(() =>
            {
                GameObject loader = Instantiate(obj_LevelManager) as GameObject;
                LevelManager levelLoader = loader.GetComponent<LevelManager>();
                levelLoader.XmlToLevelPlayer(xmlName, 0);
                levelLoader.levelNumber = levelNumber;
            });
        }
        // Lifetime credit is marked done after the first full pass, so it is counted once and not
        // again on later runs.
        hasCheckedLifetime = 1;
        PlayerPrefs.SetInt("hasCheckedLifetime", 1);
        // The markers are removed only once. hasRemovedCata then stops later calls on the same
        // MyGlobals from inserting the levels a second time, because without the markers IndexOf
        // would return -1.
        if (!myGlobals.hasRemovedCata)
        {
            myGlobals.listLevels.Remove("cataT"); myGlobals.listLevels.Remove("cata5"); myGlobals.listLevels.Remove("cata7"); myGlobals.listLevels.Remove("cata9"); myGlobals.listLevels.Remove("cata11");
            myGlobals.listLevels.Remove("cata13"); myGlobals.listLevels.Remove("cata15"); myGlobals.listLevels.Remove("cata17"); myGlobals.listLevels.Remove("cata19"); myGlobals.listLevels.Remove("cata21");
            myGlobals.listLevels.Remove("cata23"); myGlobals.listLevels.Remove("cata25"); myGlobals.listLevelsNumber.Remove("cataT"); myGlobals.listLevelsNumber.Remove("cata5"); myGlobals.listLevelsNumber.Remove("cata7");
            myGlobals.listLevelsNumber.Remove("cata9"); myGlobals.listLevelsNumber.Remove("cata11"); myGlobals.listLevelsNumber.Remove("cata13"); myGlobals.listLevelsNumber.Remove("cata15"); myGlobals.listLevelsNumber.Remove("cata17");
            myGlobals.listLevelsNumber.Remove("cata19"); myGlobals.listLevelsNumber.Remove("cata21"); myGlobals.listLevelsNumber.Remove("cata23"); myGlobals.listLevelsNumber.Remove("cata25");
            myGlobals.hasRemovedCata = true;
        }
    }

    /// <summary>
    /// Lists user-made levels from persistentDataPath/Levels; the folder is created first, so
    /// GetFiles does not fail on a first run.
    /// </summary>
    void LoadMyLevels()
    {
        string path = Application.persistentDataPath + "/Levels/";
        if (!Directory.Exists(path)) { Directory.CreateDirectory(path); }

        DirectoryInfo dir = new DirectoryInfo(path);
        FileInfo[] info = dir.GetFiles("*.xml");

        // Destroy is deferred to the end of the frame, so childCount stays fixed during this loop
        // and every old entry is removed before the new ones appear.
        for (int i = 0; i < obj_WindowCont_MyLevels.transform.childCount; i++)
        {
            GameObject Dchild = obj_WindowCont_MyLevels.transform.GetChild(i).gameObject;
            Destroy(Dchild);
        }

        foreach (FileInfo levelFile in info)
        {
            GameObject levelEntry = Instantiate(obj_LevelEntry_MyLevels) as GameObject;
            Text MyItemText = levelEntry.GetComponentInChildren<Text>();
            Button[] MyItemButtons = levelEntry.GetComponentsInChildren<Button>();
            // The first Button found in the prefab's child order acts as the play button.
            Button Levelbutton = MyItemButtons[0];

            // The label shows the level name from the file's contents, while the click handler
            // passes only the file name, not the full path.
            var model = Gamefile.GetLevelInfo(levelFile.FullName);
            string xmlName = levelFile.Name;
            MyItemText.text = model.Name;

            levelEntry.transform.SetParent(obj_WindowCont_MyLevels.transform, false);
            Levelbutton.onClick.AddListener(() =>
            {
                GameObject loader = Instantiate(obj_LevelManager) as GameObject;
                LevelManager levelLoader = loader.GetComponent<LevelManager>();
                // User levels are loaded with source code 1.
                levelLoader.XmlToLevelPlayer(xmlName, 1);
            });
        }
    }

    /// <summary>
    /// Same rebuild as LoadMyLevels, but for persistentDataPath/Downloaded, with a result tint and
    /// a delete button on each entry.
    /// </summary>
    void LoadDownloadedLevels()
    {
        string path = Application.persistentDataPath + "/Downloaded/";
        if (!Directory.Exists(path)) { Directory.CreateDirectory(path); }

        DirectoryInfo dir = new DirectoryInfo(path);
        FileInfo[] info = dir.GetFiles("*.xml");

        for (int i = 0; i < obj_WindowCont_Downloaded.transform.childCount; i++)
        {
            GameObject Dchild = obj_WindowCont_Downloaded.transform.GetChild(i).gameObject;
            Destroy(Dchild);

        }

        foreach (FileInfo levelFile in info)
        {
            GameObject levelEntry = Instantiate(obj_LevelEntry_Delete) as GameObject;
            Text MyItemText = levelEntry.GetComponentInChildren<Text>();
            Button[] MyItemButtons = levelEntry.GetComponentsInChildren<Button>();
            Button Levelbutton = MyItemButtons[0];
            // The prefab must contain at least two Buttons; the second in child order is used as
            // the delete button.
            Button delButton = MyItemButtons[1];

            string xmlName = levelFile.Name;
            FileInfo xmlFile = levelFile;
            var model = Gamefile.GetLevelInfo(levelFile.FullName);
            // For example, a level named "Bridge" with ID 42 is labelled "Bridge (ID: 42)".
            MyItemText.text = string.Format("{0} (ID: {1})", model.Name, model.ID);

            // The result is looked up by the level's ID under "c_Level_", not by file name, and is
            // used only for tinting; it never adds lifetime points.
            var levelResult = PlayerPrefs.GetInt("c_Level_" + model.ID, 0);
            switch (levelResult)
            {
                case 0:
                    Levelbutton.image.color = new Color(1, 1, 1);
                    break;
                case 1:
                    Levelbutton.image.color = new Color(0, 1, 1);
                    break;
                case 2:
                    Levelbutton.image.color = new Color(1, 0, 1);
                    break;
                case 3:
                    Levelbutton.image.color = new Color(1, 1, 0);
                    break;
                case 4:
                    Levelbutton.image.color = new Color(0, 0.5f, 1);
                    break;
            }

            levelEntry.transform.SetParent(obj_WindowCont_Downloaded.transform, false);
            Levelbutton.onClick.AddListener(() =>
            {
                GameObject loader = Instantiate(obj_LevelManager) as GameObject;
                LevelManager levelLoader = loader.GetComponent<LevelManager>();
                // Downloaded levels are loaded with source code 3.
                levelLoader.XmlToLevelPlayer(xmlName, 3);
            });
            // Deletes the file, then rebuilds the whole list, which also destroys the entry that
            // was clicked.
            delButton.onClick.AddListener(() =>
            {
                xmlFile.Delete();
                LoadDownloadedLevels();
            });
        }
    }
} // End class //
