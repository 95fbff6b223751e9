// Unity's part of the game, not the game's: the three scenes (0 main menu, 1 level editor, 2 level
// player) and the prefabs the scripts instantiate, built in code as the engine's scene files would
// hold them. Panels, and the buttons the scripts show later, start hidden. Art is left blank.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scenes builds each scene and the prefabs in code. BuildPrefabs fills the prefab dictionary that
/// every call to Build hands to Layout.Wire, so BuildPrefabs has to run before any scene is built.
/// Build turns the layout texts below into objects, adjusts a few components and then wires the
/// scripts' fields.
/// </summary>
static class Scenes
{
    /// <summary>
    /// Tools go on ToolLayer and map blocks on MapBlockLayer. MapBlockColor receives the matching
    /// masks 1 &lt;&lt; 8 = 256 and 1 &lt;&lt; 9 = 512.
    /// </summary>
    public const int ToolLayer = 8, MapBlockLayer = 9;

    /// <summary>
    /// Help is indented four spaces, which is depth 2, so wherever it is appended, p_Help becomes a
    /// child of Canvas. Indents must never skip a level, because Layout.Build looks up the parent
    /// at index depth in its stack.
    /// </summary>
    const string Help = @"
    -p_Help
      tx_Title
      b_Close ""X""
      tx_Emitter
      tx_Receiver
      tx_Reflector
      tx_Mixer
      tx_Mixer3Way
      tx_Splitter
      tx_Splitter3Way";

    /// <summary>
    /// Several panels repeat names such as tx_Title, b_Close and b_Cancel. Wire resolves them
    /// through each script's own panel, and commands can pick one with a path like
    /// "p_Settings/b_Close". Names with '~' get spaces, so the camera is "Main Camera".
    /// </summary>
    const string MainMenu = @"
Main~Camera +Camera #MainCamera
UIController +uGUI_MainMenu +uGUI_Settings +ThemeController +uGUI_SelectLevel +uGUI_LoadExisting +uGUI_NewLevel +uGUI_LevelBrowser +uGUI_PlayerStore +uGUI_InAppStore +uGUI_Help +GoogleAPI +TutorialController
  Canvas +CanvasScaler
    p_Stars
      tx_OStars
      tx_CStars
      tx_PStars
      tx_RKeys
    p_MainMenuButtons
      b_SelectLevel
      b_LevelBrowser
      b_LevelEditor
      -b_Store ""Player Store""
      b_Help
      b_Settings
      -b_RateGame tx_RateGame
    -p_LevelEditorButtons
      b_CreateNew tx_New
      b_LoadExisting tx_Load
      b_Cancel tx_Cancel
    b_OpenStore tx_OpenStore
    -p_InAppStore
      tx_PurchaseFullAccessInfo
      b_PurchaseFullAccess tx_PurchaseFullAccess
      -b_CloseApp tx_CloseApp
      tx_Debug
    b_GooglePlay ""Google Play""
    -obj_ButtonContainer
      b_SignIn tx_SignIn
      b_Achievements tx_Achievements
      b_Leaderboards tx_Leaderboards
      b_SignOut tx_SignOut
    -p_Settings
      tx_Title
      b_Close ""X""
      tx_VersionInfo
      tx_Theme
      b_ThemeGreyscale ""Greyscale""
      b_ThemeRed ""Red""
      b_ThemeGreen ""Green""
      b_ThemeBlue ""Blue""
      tx_Language
      b_Languages tx_LanguageEntry
      -p_Languages
        obj_LanguageContainer
      tx_SoundEffects
      tg_SoundEffects
      tx_UIScale
      sl_UIScale
      tx_NumScale" + Help + @"
    -p_SelectLevel
      tx_Title
      b_Close ""X""
      b_Official tx_Official
      b_MyLevels tx_MyLevels
      b_Downloaded tx_DownloadedLevels
      p_Official
        b_T ""Tutorials""
        -contT
        b_5 ""5x5""
        -cont5
        b_7 ""7x7""
        -cont7
        b_9 ""9x9""
        -cont9
        b_11 ""11x11""
        -cont11
        b_13 ""13x13""
        -cont13
        b_15 ""15x15""
        -cont15
        b_17 ""17x17""
        -cont17
        b_19 ""19x19""
        -cont19
        b_21 ""21x21""
        -cont21
        b_23 ""23x23""
        -cont23
        b_25 ""25x25""
        -cont25
      -p_MyLevels
        obj_WindowCont_MyLevels
      -p_Downloaded
        obj_WindowCont_Downloaded
    -p_CreateNew
      tx_Title
      b_Close ""X""
      tx_Name
      if_Name
      tx_Desc
      if_Desc
      tx_Size
      sl_Size
      b_CreateLevel tx_CreateLevel
      tx_DebugText
    -p_LoadExisting
      tx_Title
      b_Close ""X""
      obj_WindowCont
        b_ReloadLevels ""Reload""
      -obj_MessageBox_Delete
        tx_MessageBox_Delete
        b_MessageBox_Delete_Yes tx_MessageBox_Delete_Yes
        b_MessageBox_Delete_No tx_MessageBox_Delete_No
    -p_LevelBrowser
      tx_Title
      b_Close ""X""
      b_Newest tx_Newest
      b_TopRated tx_TopRated
      b_MostPlayed tx_MostPlayed
      -fieldSearch :Input
      b_Search ""Search""
      objWindowContents
        NavButtons
          b_Prev tx_Prev
          tx_PageCount
          b_Next tx_Next
      -p_LevelViewer
        b_CloseLV ""X""
        tx_LevelName
        tx_LevelDesc
        tx_LevelPlays
        tx_LevelRating
        tx_LevelSize
        tx_LevelBudget
        b_Play tx_Play
        b_Download tx_Download
        -tx_VersionAlert
      -p_Yielding
        img_Yielding
        tx_Yielding
        b_Yielding ""OK""
    -p_PlayerStore
      tx_Title
      b_Close ""X""
      tx_OStars_S
      b_AddOP ""+""
      tx_CStars_S
      b_AddCP ""+""
      -img_RKeys
        tx_RKeys_S
      b_AddRK ""+""
      tx_Item01Description
      b_BuyWithOP tx_Item01BuyOP ""5 official stars""
      b_BuyWithCP tx_Item01BuyCP ""15 custom stars""
      -p_ConfirmPurchase
        tx_ConfirmPurchase
        b_Confirm tx_Confirm
        b_Cancel tx_Cancel
    -obj_MessageBox_Rate
      tx_MessageBox_Rate_Msg
      b_MessageBox_Rate_Yes tx_MessageBox_Rate_Yes
      b_MessageBox_Rate_Later tx_MessageBox_Rate_Later
      b_MessageBox_Rate_No tx_MessageBox_Rate_No
    -obj_MessageBox_Quit
      tx_MessageBox_Quit_Msg
      b_MessageBox_Quit_Yes tx_MessageBox_Quit_Yes
      b_MessageBox_Quit_No tx_MessageBox_Quit_No";

    /// <summary>
    /// string.Format fills two slots. {0} adds LevelChecker to Game Controller and {1} adds the
    /// player-only scripts to UIController. The layout has no other braces, which string.Format
    /// would otherwise treat as slots. Player or Editor text is appended after Canvas at depth 2.
    /// </summary>
    const string Board = @"
Game~Controller +LevelGenerator {0}+MapPlacement
Map~Ground
PerspCamera +Camera +CameraRotateAround #MainCamera
-OrthoCamera +Camera +CameraPanAround
UIController +AudioSource +uGUI_SidebarTools +uGUI_ToolEditor {1}
  Canvas +CanvasScaler";

    /// <summary>
    /// Each tool button gets a RawImage on top of its Image, which `show` lists as &lt;name&gt;.
    /// The quoted text becomes the button's label. p_PublishLevel and p_RateLevel each hold their
    /// own b_Cancel and b_GoToMenu.
    /// </summary>
    const string Player = @"
    tx_Budget
    p_SidebarTools
      b_LightReflector +RawImage ""Reflector""
      tx_ReflectorCost ""$50""
      b_LightMixer +RawImage ""Mixer""
      -p_MixerList
        b_LightMixer2Way +RawImage ""2-Way Mixer""
        b_LightMixer3Way +RawImage ""3-Way Mixer""
      tx_MixerCost ""$125 / $175""
      b_LightSplitter +RawImage ""Splitter""
      -p_SplitterList
        b_LightSplitter2Way +RawImage ""2-Way Splitter""
        b_LightSplitter3Way +RawImage ""3-Way Splitter""
      tx_SplitterCost ""$300 / $400""
    b_Simulate ""Simulate""
    -b_Abort ""Abort""
    -b_CancelPlacement tx_CancelPlacement
    b_Camera ""Camera""
    b_Help ""Help""
    b_Menu ""Menu""
    -p_Menu
      b_GoToMenu tx_GoToMenu
      b_GoToEditor tx_GoToEditor
      b_ResetLevel tx_ResetLevel
      b_Return tx_Return
    -p_ToolEditor
      b_Move ""Move""
      b_Rotate ""Rotate""
      b_Destroy ""Destroy""
      b_Finalize ""Done""" + Help + @"
    -p_LevelComplete
      tx_LevelComplete
      img_Objective1
        tx_Objective1
      img_Objective2
        tx_Objective2
      img_Objective3
        tx_Objective3
      b_MainMenu_LC tx_MainMenu_LC
      -b_NextLevel_LC tx_NextLevel
      -b_Publish_LC tx_Publish
      -b_Rate tx_Rate
      b_ReplayWithConfig tx_ReplayWithConfig
    -p_LevelFailed
      b_MainMenu_LF tx_MainMenu_LF
      b_Reset_LF tx_Reset
      -b_Editor_LF tx_Editor
      -b_Rearrange_LF tx_Rearrange
      b_AdRearrange_LF tx_AdRearrange
      -b_ResetKey_LF tx_UseResetKey
    -p_PublishLevel
      tx_Title
      tx_Name
      fieldName :Input
      tx_Desc
      fieldDesc :Input
      tx_Debug
      b_Publish tx_Publish
      -b_Rearrange tx_Rearrange
      b_Cancel tx_Cancel
      -b_GoToMenu tx_GoToMenu
      -p_Publishing
        img_Yielding +Animation
        tx_Publishing
    -p_RateLevel
      tx_Title
      tx_RateString
      b_1Star ""1""
      b_2Star ""2""
      b_3Star ""3""
      b_4Star ""4""
      b_5Star ""5""
      b_Submit tx_Submit
      b_Cancel tx_Cancel
      -b_GoToMenu tx_GoToMenu
      -p_Rating
        img_Yielding +Animation
        tx_Rating";

    /// <summary>
    /// b_Red, b_Green and b_Blue use :Toggle, which overrides the button kind their b_ prefix would
    /// give. As toggles, they get a child label named "Label".
    /// </summary>
    const string Editor = @"
    p_SidebarTools
      b_LightEmitter +RawImage ""Emitter""
      b_LightReceiver +RawImage ""Receiver""
      b_LightBlock +RawImage ""Block""
    -b_CancelPlacement tx_CancelPlacement
    b_Camera ""Camera""
    b_Menu ""Menu""
    -p_Menu
      b_TestLevel tx_TestLevel
      b_QuickSave tx_QuickSave
      b_SaveQuit tx_SaveQuit
      b_Return tx_Return
    -p_ToolEditor
      b_Move ""Move""
      b_Rotate ""Rotate""
      b_Color ""Colour""
      -p_ColorPicker
        b_Red :Toggle ""Red""
        b_Green :Toggle ""Green""
        b_Blue :Toggle ""Blue""
      b_Destroy ""Destroy""
      b_Finalize ""Done""";

    /// <summary>Each script's own panel, where its fields are looked for first.</summary>
    static readonly Dictionary<string, string> panels = new Dictionary<string, string>
    {
        { "uGUI_Settings", "p_Settings" }, { "uGUI_SelectLevel", "p_SelectLevel" }, { "uGUI_LoadExisting", "p_LoadExisting" },
        { "uGUI_NewLevel", "p_CreateNew" }, { "uGUI_LevelBrowser", "p_LevelBrowser" }, { "uGUI_PlayerStore", "p_PlayerStore" },
        { "uGUI_InAppStore", "p_InAppStore" }, { "uGUI_Help", "p_Help" }, { "uGUI_PublishLevel", "p_PublishLevel" },
        { "uGUI_RateLevel", "p_RateLevel" }, { "uGUI_ToolEditor", "p_ToolEditor" },
    };

    /// <summary>Fields whose object has another name.</summary>
    static readonly Dictionary<string, string> aliases = new Dictionary<string, string>
    {
        { "uGUI_LevelBrowser.objNavButtons", "NavButtons" }, { "TutorialController.UICanvas", "Canvas" },
        { "TutorialController.b_Reflector", "b_LightReflector" }, { "TutorialController.b_Mixer", "b_LightMixer" },
        { "TutorialController.b_Splitter", "b_LightSplitter" }, { "LevelChecker.p_Publish", "p_PublishLevel" },
        { "LevelChecker.p_Rate", "p_RateLevel" }, { "LevelGenerator.objMapGround", "Map Ground" },
    };

    /// <summary>
    /// This field stays null until BuildPrefabs runs, and every Build reads it.
    /// </summary>
    static Dictionary<string, GameObject> prefabs;

    public static void Build(int level)
    {
        if (level == 0)
        {
            // Scene 0 is the main menu, and any other index builds a board scene.
            Layout.Build(MainMenu);
            // The size slider is set to whole numbers from 5 to 25 starting at 5, the same range
            // as the official lists cont5 to cont25.
            Slider size = Layout.Find("sl_Size").GetComponent<Slider>();
            size.minValue = 5;
            size.maxValue = 25;
            size.wholeNumbers = true;
            size.value = 5;
            Layout.Find("sl_UIScale").GetComponent<Slider>().minValue = 0.5f;
        }
        else
        {
            // Only index 2 gets LevelChecker, the player scripts and the Player layout, and every
            // other nonzero index gets the Editor layout. For index 1 the first line becomes
            // "Game~Controller +LevelGenerator +MapPlacement".
            Layout.Build(string.Format(Board, level == 2 ? "+LevelChecker " : "",
                level == 2 ? "+uGUI_PublishLevel +uGUI_RateLevel +uGUI_Help +TutorialController" : "") + (level == 2 ? Player : Editor));
            // The perspective camera sits at (0, 12, -10) and is pitched 50 degrees down. The
            // orthographic camera, which starts inactive, looks straight down from height 20 with
            // size 8.
            Layout.Find("PerspCamera").transform.position = new Vector3(0, 12, -10);
            Layout.Find("PerspCamera").transform.eulerAngles = new Vector3(50, 0, 0);
            Camera ortho = Layout.Find("OrthoCamera").GetComponent<Camera>();
            ortho.transform.position = new Vector3(0, 20, 0);
            ortho.transform.eulerAngles = new Vector3(90, 0, 0);
            ortho.orthographic = true;
            ortho.orthographicSize = 8;
            // The objective images exist only in the Player layout, so Find returns null in the
            // editor and they are skipped. Their 30% alpha makes `show` print them with a tint.
            foreach (string name in new[] { "img_Objective1", "img_Objective2", "img_Objective3" })
            {
                GameObject objective = Layout.Find(name);
                if (objective != null) objective.GetComponent<Image>().color = new Color(1, 1, 1, 0.3f);
            }
        }
        // Wiring runs last, so every object of the scene already exists when fields are matched by
        // name.
        Layout.Wire(prefabs, aliases, panels);
    }

    // ---- prefabs ----

    public static void BuildPrefabs()
    {
        // A new dictionary is made on each call, so calling again replaces every prefab.
        prefabs = new Dictionary<string, GameObject>();
        using (Engine.AssetScope())
        {
            // One Explosion object is shared by every tool script and every paint child that has
            // an objExplosion field.
            GameObject explosion = new GameObject("Explosion", typeof(Explosion), typeof(AudioSource)) { tag = "Explosion" };
            // The arguments after explosion are the paint count, then one beam yaw per entry. The
            // emitter gets one paint and two beams at yaw 0. The receiver and block get no paint
            // and no beams. Tool IDs run 1 to 8 and match the letters ScreenText indexes from
            // "?ERFMSBWT": 1 E, 2 R, 3 F, 4 M, 5 S, 6 B, 7 W, 8 T.
            var emitter = Tool("LightEmitter", 1, typeof(V2_ToolEmitter), explosion, 1, 0, 0);
            var receiver = Tool("LightReceiver", 2, typeof(V2_ToolReceiver), explosion, 0);
            var block = Tool("LightBlock", 6, typeof(V2_ToolBlock), explosion, 0);
            // Emitter, receiver and block are kept in variables because LevelManager is also given
            // them directly below.
            Add("objLightEmitter", emitter);
            Add("objLightReceiver", receiver);
            Add("objLightBlock", block);
            Add("objLightReflector", Tool("LightReflector", 3, typeof(V2_ToolReflector), explosion, 2, 0, 0, 0, 0));
            Add("objLightMixer2Way", Tool("LightMixer2Way", 4, typeof(V2_ToolMixer), explosion, 1, 0, 0));
            Add("objLightMixer3Way", Tool("LightMixer3Way", 7, typeof(V2_ToolMixer3Way), explosion, 1, 0, 0));
            // The 2-way splitter gets two paints and four beams, two at yaw 90 and two at 270. The
            // 3-way splitter adds two more beams at 180 and a third paint.
            Add("objLightSplitter2Way", Tool("LightSplitter2Way", 5, typeof(V2_ToolSplitter), explosion, 2, 90, 90, 270, 270));
            Add("objLightSplitter3Way", Tool("LightSplitter3Way", 8, typeof(V2_ToolSpitter3Way), explosion, 3, 90, 90, 270, 270, 180, 180));

            // The map block is built here rather than by Tool, so it has no V2_ToolController and
            // no Tool tag.
            var mapBlock = new GameObject("MapBlock", typeof(BoxCollider), typeof(Renderer), typeof(MapBlock)) { tag = "MapBlock", layer = MapBlockLayer };
            Add("objMapBlock", mapBlock);

            // LevelManager's three fields are set here rather than by Wire.
            var manager = new GameObject("LevelManager").AddComponent<LevelManager>();
            manager.obj_Emitter = emitter;
            manager.obj_Receiver = receiver;
            manager.obj_Block = block;
            Add("obj_LevelManager", manager.gameObject);

            // Layout.Build returns the top-level objects, and each layout here has exactly one.
            Add("obj_GlobalController", Layout.Build("GlobalController +MyGlobals +UnityAdController +InitStore")[0]);
            Add("obj_LanguageEntry", Layout.Build("LanguageEntry :Button")[0]);
            // Wire tries "Script.field" before the bare field name. So uGUI_SelectLevel and
            // uGUI_LoadExisting get different prefabs for the same field name obj_LevelEntry.
            Add("uGUI_SelectLevel.obj_LevelEntry", Layout.Build("LevelEntry :Button")[0]);
            // "\n  " starts a child line one level deeper, so tx_Name and b_Play become children
            // of LevelEntry.
            Add("obj_LevelEntry_MyLevels", Layout.Build("LevelEntry\n  tx_Name\n  b_Play \"Play\"")[0]);
            Add("obj_LevelEntry_Delete", Layout.Build("LevelEntry\n  tx_Name\n  b_Play \"Play\"\n  b_Delete \"Delete\"")[0]);
            Add("uGUI_LoadExisting.obj_LevelEntry", Layout.Build("LevelEntry\n  tx_Name\n  b_Load \"Load\"\n  b_Delete \"Delete\"")[0]);
            Add("objLevelBrowserEntry", Layout.Build("LevelBrowserEntry\n  tx_Name\n  tx_Desc\n  tx_ID\n  b_View \"View\"")[0]);
            // The token tx_Dialogue is the first bare word after the name, so it names the
            // button's label. img_Continue is its RawImage child.
            Add("NPCDialogue", Layout.Build("Dialogue :Button +RawImage tx_Dialogue\n  img_Continue :RawImage")[0]);
            // ScreenText reports root objects named "Highlight(Clone)" as the highlight position.
            Add("TutotialHighlight", new GameObject("Highlight"));
        }
    }

    /// <summary>
    /// A repeated key overwrites the earlier prefab.
    /// </summary>
    static void Add(string key, GameObject prefab) { prefabs[key] = prefab; }

    /// <summary>
    /// A tool: tagged Tool on the tools' layer with a tile-sized collider, two materials, a sound,
    /// V2_ToolController and its own script; particle beams turned by the given yaws, and paints.
    /// </summary>
    static GameObject Tool(string name, int toolID, Type script, GameObject explosion, int paints, params float[] beams)
    {
        var go = new GameObject(name, typeof(BoxCollider), typeof(Renderer), typeof(AudioSource)) { tag = "Tool", layer = ToolLayer };
        // At scale 0.4, a collider size of 2.5 spans 2.5 × 0.4 = 1 world unit, one tile. The
        // block's 1.125 spans 0.45.
        go.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
        // The block is as small as the side colliders V2_ToolController shrinks for it (45%).
        go.GetComponent<BoxCollider>().size = toolID == 6 ? new Vector3(1.125f, 1.125f, 1.125f) : new Vector3(2.5f, 2.5f, 2.5f);
        // The block gets a single grey material, and every other tool gets two default materials.
        go.GetComponent<Renderer>().materials = toolID == 6
            ? new[] { new Material { color = new Color(0.5f, 0.5f, 0.5f) } } : new[] { new Material(), new Material() };
        var controller = go.AddComponent<V2_ToolController>();
        controller.toolID = toolID;
        // "Colliders" is an empty child, handed to the controller as objColliders.
        controller.objColliders = Child(go, "Colliders");
        Component own = go.AddComponent(script);
        // objExplosion is set only on scripts that declare a public field with that name; GetField
        // returns null otherwise.
        var explosionField = script.GetField("objExplosion");
        if (explosionField != null) explosionField.SetValue(own, explosion);
        // Each yaw creates a separate Beam child with a ParticleSystem, turned about the y axis.
        // For example, 90 points it toward +x.
        foreach (float yaw in beams)
            Child(go, "Beam", typeof(ParticleSystem)).transform.localRotation = Quaternion.Euler(0, yaw, 0);
        for (int i = 0; i < paints; i++)
        {
            var paint = Child(go, "Paint", typeof(MapBlockColor));
            // A local height of 2.6 under the 0.4 scale puts each paint 1.04 units above the tool.
            paint.transform.localPosition = new Vector3(0, 2.6f, 0);
            var colorizer = paint.GetComponent<MapBlockColor>();
            colorizer.layTool = 1 << ToolLayer;
            colorizer.layMapBlock = 1 << MapBlockLayer;
            colorizer.objExplosion = explosion;
        }
        return go;
    }

    static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        var go = new GameObject(name, components);
        // Passing false keeps the new child's local transform as-is instead of preserving a world
        // position.
        go.transform.SetParent(parent.transform, false);
        return go;
    }
}
