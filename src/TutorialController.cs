/*
 * Runs a numbered sequence of tutorial dialogue on the menu scene and on four tutorial maps. Start
 * builds the dialogue box from a prefab, picks the first step for the current map, hides the tools
 * not yet taught and wires the box's button to SkipDialogue. GetText turns tutStep into the full
 * localized line in realDialogue and clears the visible text, and DisplayText then types that line
 * out one letter at a time. A tap first finishes the typing and then either advances the step or
 * closes the box. Update reopens the box at the map's closing step the first time the
 * level-complete panel becomes active.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using SmartLocalization;

public class TutorialController : MonoBehaviour {
    /// <summary>
    /// Cached singleton from Start; every GetText call reads its strings through it.
    /// </summary>
    LanguageManager langManager;

    public GameObject UICanvas;                 // Where to Dump the Dialogue Box Prefab
    public GameObject Dialogue;                  // Dialogue Box Prefab Instantiation
    public GameObject NPCDialogue;
    /// <summary>
    /// Created at step 3, moved at step 4 and destroyed at step 6 through cachedHighlight.
    /// </summary>
    public GameObject TutotialHighlight;        // Highlight Prefab. Used for Instantiation
    /// <summary>
    /// Only set at step 3, so steps 4 and 6 rely on step 3 having run earlier in the same scene.
    /// </summary>
    public GameObject cachedHighlight;          // Cached Instantiation of Highlight Prefab

    public GameObject b_Simulate;               // Cached Reference to Simulate Button
    public GameObject p_SidebarTools;
    public GameObject p_LevelComplete;
    public GameObject b_Reflector;              // Cached Reference to Reflector Button
    public GameObject b_Mixer;                  // Cached Reference to Mixer Button
    public GameObject b_Splitter;               // Cached Reference to Splitter Button
    Text tx_Dialogue;                           // Cached Reference to Dialogue Text
    Button b_Dialogue;                          // Cached Reference to Dialogue Button
    RawImage img_Continue;                      // Cached Reference to Continue Image

    LevelGenerator myLevel;

    /// <summary>
    /// Step index: -1 is the menu intro, 0–7 map 01_T, 8–12 map 02_T, 13–18 map 03_T and 19–24 map
    /// 04_T. GetText uses it to pick the text, and SkipDialogue uses it to decide whether to
    /// advance or close.
    /// </summary>
    int tutStep = 0;                                   

    // Tick for Level Completes for Tuts
    bool t1_CompleteTick;   // T1
    /// <summary>
    /// Each of these flags, like the one above, is set once its map's completion dialogue has
    /// started, so Update does not restart it every frame while the panel stays active.
    /// </summary>
    bool t2_CompleteTick;   // T2
    bool t3_CompleteTick;   // T3
    bool t4_CompleteTick;   // T4

    /// <summary>
    /// Full text of the current step. DisplayText types it into tx_Dialogue, and an exact match
    /// between the two is how Update and SkipDialogue tell that typing has finished.
    /// </summary>
    string realDialogue;

    void Start()
    {
        langManager = LanguageManager.Instance;

        // Any scene other than index 0 gets the tutorial only if its map is one of the four below.
        if (Application.loadedLevel != 0)
        {
            myLevel = GameObject.Find("Game Controller").GetComponent<LevelGenerator>();

            if (myLevel.mapName == "01_T" || myLevel.mapName == "02_T" || myLevel.mapName == "03_T" || myLevel.mapName == "04_T")
            {
                Dialogue = Instantiate(NPCDialogue) as GameObject;
                Dialogue.transform.SetParent(UICanvas.transform, false);
                tx_Dialogue = Dialogue.GetComponentInChildren<Text>();
                b_Dialogue = Dialogue.GetComponentInChildren<Button>();
                // Index 1 takes the second RawImage among the prefab's children, so the prefab
                // needs at least two of them.
                img_Continue = Dialogue.GetComponentsInChildren<RawImage>()[1];

                // Set Starting Dialogue
                switch (myLevel.mapName)
                {
                    case "01_T":
                        // Each case starts at the first step of its map's block and hides the
                        // tools that map has not yet introduced. 01_T hides the Simulate button
                        // and the tool sidebar, and step 6 turns the Simulate button back on.
                        tutStep = 0;
                        b_Simulate.SetActive(false);
                        p_SidebarTools.SetActive(false);

                        break;
                    case "02_T":
                        // Map 02_T starts at step 8 with only the Reflector left visible.
                        tutStep = 8;
                        b_Mixer.SetActive(false);
                        b_Splitter.SetActive(false);

                        break;
                    case "03_T":
                        // Map 03_T starts at step 13 with only the Mixer left visible.
                        tutStep = 13;
                        b_Reflector.SetActive(false);
                        b_Splitter.SetActive(false);

                        break;
                    case "04_T":
                        // Map 04_T starts at step 19 with only the Splitter left visible.
                        tutStep = 19;
                        b_Reflector.SetActive(false);
                        b_Mixer.SetActive(false);

                        break;
                }
                // Every tap on the box goes to SkipDialogue: one tap finishes the typing, and the
                // next advances or closes.
                b_Dialogue.onClick.AddListener(() => SkipDialogue());
                ShowDialogue();
                Debug.Log("Showing");
            }
                   
            else
            {
                // Removes this component only, not its GameObject.
                Destroy(this);
                Debug.Log("Destroying");
            }
        }
        else if (Application.loadedLevel == 0 && PlayerPrefs.GetInt("hasPlayed", 0) == 0) // Start-up Tutorial for Campaign
        {
            Dialogue = Instantiate(NPCDialogue) as GameObject;
            Dialogue.transform.SetParent(UICanvas.transform, false);
            tx_Dialogue = Dialogue.GetComponentInChildren<Text>();
            b_Dialogue = Dialogue.GetComponentInChildren<Button>();
            img_Continue = Dialogue.GetComponentsInChildren<RawImage>()[1];
            // -1 is the intro step, which a single tap closes. It is shown only while "hasPlayed"
            // is 0, which is also the default when the key was never saved.
            tutStep = -1;

            b_Dialogue.onClick.AddListener(() => SkipDialogue());
            ShowDialogue();
        }
        // Destroy thyselves
        else
            Destroy(this);
    }
    
        /// <summary>
        /// Per frame, this toggles the continue marker and watches for level completion on the
        /// tutorial maps.
        /// </summary>
        void Update()
        {
            // Start may have destroyed this component; Destroy only takes effect after this frame.
            if (tx_Dialogue == null)
                return;

            // Show Tap to Continue when text is Shown
            if (tx_Dialogue.text == realDialogue)
                img_Continue.gameObject.SetActive(true);
            else
                img_Continue.gameObject.SetActive(false);

            // On the menu scene myLevel and p_LevelComplete are never used, because this block is
            // skipped.
            if (Application.loadedLevel != 0)
            {
                // T1
                if (p_LevelComplete.activeInHierarchy == true && myLevel.mapName == "01_T" && t1_CompleteTick == false)
                {
                    // The box may have been hidden by a closing step, so it is reactivated before
                    // the completion text starts.
                    Dialogue.SetActive(true);
                    // Jumps straight to 01_T's completion line, whatever step was showing. Step 7
                    // is a closing step, so the next full tap hides the box.
                    tutStep = 7;
                    GetText(tutStep);
                    // Stops any typing still running, because two DisplayText runs would append
                    // letters to the same text.
                    StopAllCoroutines();
                    StartCoroutine("DisplayText");

                    t1_CompleteTick = true;
                }

                // T2
                if (p_LevelComplete.activeInHierarchy == true && myLevel.mapName == "02_T" && t2_CompleteTick == false)
                {
                    Dialogue.SetActive(true);
                    // Completion line of map 02_T, handled the same way as the 01_T block above.
                    tutStep = 12;
                    GetText(tutStep);
                    StopAllCoroutines();
                    StartCoroutine("DisplayText");


                    t2_CompleteTick = true;
                }

                // T3
                if (p_LevelComplete.activeInHierarchy == true && myLevel.mapName == "03_T" && t3_CompleteTick == false)
                {
                    Dialogue.SetActive(true);
                    // Completion line of map 03_T.
                    tutStep = 18;
                    GetText(tutStep);
                    StopAllCoroutines();
                    StartCoroutine("DisplayText");


                    t3_CompleteTick = true;
                }

                // T4
                if (p_LevelComplete.activeInHierarchy == true && myLevel.mapName == "04_T" && t4_CompleteTick == false)
                {
                    Dialogue.SetActive(true);
                    // Completion line of map 04_T.
                    tutStep = 24;
                    GetText(tutStep);
                    StopAllCoroutines();
                    StartCoroutine("DisplayText");


                    t4_CompleteTick = true;
                }

            }
        }

        /// <summary>
        /// Handles a tap on the dialogue button in one of two stages, depending on whether the
        /// current line is still typing.
        /// </summary>
        void SkipDialogue()
        {
            // Split Up Actions First. If Already Shown Full Text, Then Proceed towards Next Dialogue
			// Note: (-1) is used for Intro Dialogue only

            // If Text is still appearing
            if (tx_Dialogue.text != realDialogue)
            {
                Debug.Log("Skipping Dialogue Animation");
                // First stage: shows the whole line at once. The match with realDialogue then
                // makes the next tap take the else branch.
                tx_Dialogue.text = realDialogue;
                // Stopping by name works here because DisplayText is always started with its
                // string name.
                StopCoroutine("DisplayText");
            }
            else
            {
                // We skip stepping here in the specific tutorial steps
                switch (tutStep)
                {
                    // Intro
                    case -1:
                        // Closing steps (-1, 6, 7, 11, 12, 17, 18, 23, 24) hide the box and leave
                        // tutStep unchanged. For example, after step 6 the box stays closed until
                        // the level is completed, and Update then moves to step 7.
                        Dialogue.SetActive(false);
                        break;
                    // Simulate Hightlight
                    case 6:
                        Dialogue.SetActive(false);
                        break;
                    // Level 1 Complete
                    case 7:
                        Dialogue.SetActive(false);
                        break;

                    // Level 2
                    case 11:
                        Dialogue.SetActive(false);
                        break;
                    case 12:
                        Dialogue.SetActive(false);
                        break;

                    // Level 3
                    case 17:
                        Dialogue.SetActive(false);
                        break;
                    case 18:
                        Dialogue.SetActive(false);
                        break;

                    // Level 4
                    case 23:
                        Dialogue.SetActive(false);
                        break;
                    case 24:
                        Dialogue.SetActive(false);
                        break;
                    // Advance Tutorial
                    default:
                        Debug.Log("Dialogue Done, Moving On");
                        // Any other step moves one forward, for example from 2 to 3, which also
                        // creates the highlight in GetText.
                        tutStep++;
                        GetText(tutStep);
                        // No stop is needed here, because this branch is reached only after the
                        // text is fully shown.
                        StartCoroutine("DisplayText");
                        break;
                }
            }
        }

    /// <summary>
    /// Used from Start to show whatever step tutStep was set to.
    /// </summary>
    void ShowDialogue()
    {
        GetText(tutStep);
        StartCoroutine("DisplayText");
    }

    void GetText(int step)
    {
        // Clearing first lets DisplayText append from empty, and the mismatch with realDialogue
        // hides the continue marker until typing ends.
        tx_Dialogue.text = string.Empty;

        // Steps with no case, such as 25, leave realDialogue unchanged, so the previous line would
        // be typed out again.
        switch (step)
        {

            // Intro
            case -1:
                // Each case joins localized pieces with fixed words and punctuation written
                // directly in the code.
                realDialogue = langManager.GetTextValue("Tutorial.Intro");
                break;


            // T1
            case 0:
                realDialogue = langManager.GetTextValue("Tutorial.Part1_1") + " Iridescence Labs! " + langManager.GetTextValue("Tutorial.Part1_2") + " IR1-D3SC_3NCE. " + langManager.GetTextValue("Tutorial.Part1_3") + "...";
                break;
            case 1:
                realDialogue = langManager.GetTextValue("Tutorial.Part2_1") + ".";
                break;
            case 2:
                realDialogue = langManager.GetTextValue("Tutorial.Part3_1") + " 'Emitter' " + langManager.GetTextValue("Tutorial.Part3_2") + " 'Receiver'.";
                break;
            case 3:
                // Placed at (0, 0.9, -2). Step 4 moves the same object to z = 2 instead of
                // creating a second one.
                cachedHighlight = Instantiate(TutotialHighlight, new Vector3(0, 0.9f, -2), Quaternion.identity) as GameObject;
                realDialogue = langManager.GetTextValue("Tutorial.Part4_1") + " 'Emitter'. " + langManager.GetTextValue("Tutorial.Part4_2") + ". " + langManager.GetTextValue("Tutorial.Part4_3") + ".";
                break;
            case 4:
                cachedHighlight.transform.position = new Vector3(0, 0.9f, 2);
                realDialogue = langManager.GetTextValue("Tutorial.Part5_1") + " 'Receiver'. " + langManager.GetTextValue("Tutorial.Part5_2") + ".";
                break;
            case 5:
                realDialogue = langManager.GetTextValue("Tutorial.Part6_1") + ".";
                break;

            // Simulate Highlight
            case 6:
                // Brings back the Simulate button that Start hid for map 01_T.
                b_Simulate.SetActive(true);
                // Removes the highlight created at step 3.
                Destroy(cachedHighlight);
                realDialogue = langManager.GetTextValue("Tutorial.Part7_1") + ".";
                break;

            // Level Complete
            case 7:
                realDialogue = langManager.GetTextValue("Tutorial.Part8_1") + "! " + langManager.GetTextValue("Tutorial.Part8_2") + ".";
                break;


            // T2
            case 8:
                realDialogue = langManager.GetTextValue("Tutorial.Part9_1") + ". " + langManager.GetTextValue("Tutorial.Part9_2") + " 'Reflector'.";
                break;
            case 9:
                realDialogue = langManager.GetTextValue("Tutorial.Part10_1") + " 'Reflector' " + langManager.GetTextValue("Tutorial.Part10_2") + ".";
                break;
            case 10:
                realDialogue = langManager.GetTextValue("Tutorial.Part11_1") + " 'Emitter' " + langManager.GetTextValue("Tutorial.Part11_2") + " 'Receiver' " + langManager.GetTextValue("Tutorial.Part11_3") + " 'Receiver'.";
                break;
            case 11:
                realDialogue = langManager.GetTextValue("Tutorial.Part12_1") + " 'Abort' " + langManager.GetTextValue("Tutorial.Part12_2") + ".";
                break;
            case 12:
                realDialogue = langManager.GetTextValue("Tutorial.Part13_1") + "! " + langManager.GetTextValue("Tutorial.Part13_2") + ".";
                break;

            // T3
            case 13:
                realDialogue = langManager.GetTextValue("Tutorial.Part14_1") + "..." + langManager.GetTextValue("Tutorial.Part14_2") + " 'Mixer'.";
                break;
            case 14:
                realDialogue = langManager.GetTextValue("Tutorial.Part15_1") + " 'Mixer' " + langManager.GetTextValue("Tutorial.Part15_2") + ".";
                break;
            case 15:
                realDialogue = langManager.GetTextValue("Tutorial.Part16_1") + ".";
                break;
            case 16:
                realDialogue = langManager.GetTextValue("Tutorial.Part17_1") + ".";
                break;
            case 17:
                realDialogue = langManager.GetTextValue("Tutorial.Part18_1") + "! " + langManager.GetTextValue("Tutorial.Part18_2") + " 'Mixer' " + langManager.GetTextValue("Tutorial.Part18_3") + " 'Emitters' " + langManager.GetTextValue("Tutorial.Part18_4") + " 'Mixer's' " + langManager.GetTextValue("Tutorial.Part18_5") + " 'Receiver' " + langManager.GetTextValue("Tutorial.Part18_6") + "!";
                break;
            case 18:
                realDialogue = langManager.GetTextValue("Tutorial.Part19_1") + "! " + langManager.GetTextValue("Tutorial.Part19_2") + ".";
                break;

            // T4
            case 19:
                realDialogue = langManager.GetTextValue("Tutorial.Part20_1") + " 'Splitter'. " + langManager.GetTextValue("Tutorial.Part20_2") + ".";
                break;
            case 20:
                realDialogue = langManager.GetTextValue("Tutorial.Part21_1") + " 'Splitter' " + langManager.GetTextValue("Tutorial.Part21_2") + ". " + langManager.GetTextValue("Tutorial.Part21_3") + " 'Splitter'.";
                break;
            case 21:
                realDialogue = langManager.GetTextValue("Tutorial.Part22_1") + ".";
                break;
            case 22:
                realDialogue = langManager.GetTextValue("Tutorial.Part23_1") + ".";
                break;
            case 23:
                realDialogue = langManager.GetTextValue("Tutorial.Part24_1") + " 'Splitter' " + langManager.GetTextValue("Tutorial.Part24_2") + " 'Emitter' " + langManager.GetTextValue("Tutorial.Part24_3") + " 'Receivers' " + langManager.GetTextValue("Tutorial.Part24_4") + ". " + langManager.GetTextValue("Tutorial.Part24_5") + ".";
                break;
            case 24:
                realDialogue = langManager.GetTextValue("Tutorial.Part25_1") + "! " + langManager.GetTextValue("Tutorial.Part25_2") + ". " + langManager.GetTextValue("Tutorial.Part25_3") + "!";
                break;
        }
    }

    // Displays Dialogue
    IEnumerator DisplayText()
    {
        // Appends one character every 0.1 seconds, so a 40-character line takes about 4 seconds
        // unless a tap completes it.
        foreach (char letter in realDialogue)
        {
            tx_Dialogue.text += letter;
            yield return new WaitForSeconds(0.1f);
        }
    }
}
