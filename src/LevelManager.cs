/*
 * Saves and loads level files as XML and turns them into scene state. A level document has a root
 * Level element holding one LevelData element with the level's metadata as attributes, followed by
 * one ToolData element per placed emitter, receiver or block. LevelToXml writes the current
 * scene's tagged tools into that shape under persistent storage. The XmlTo methods read LevelData
 * into the public fields and switch scene, and the LoadTools methods read ToolData back and spawn
 * prefabs. Because the object survives scene loads, metadata set before a scene switch is still on
 * it afterwards.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Linq;

public class LevelManager : MonoBehaviour {
	
	public string levelName;						// Name of the Level
    /// <summary>
    /// Stays "notset" until read from a file; LevelToXml keeps the ID already stored in an existing
    /// file over this value.
    /// </summary>
    public string levelID = "notset";				// Unique ID for the level
    public string levelDesc;						// Level Description
    public string levelCreator = string.Empty;		// Who created this level (enter this in the leveleditor)
    public string levelNumber;						// Level Number on Menu Page
    /// <summary>
    /// Holds a whole level document as text; DownloadedLevelToXml and source 2 of
    /// LoadToolsToLevelPlayer parse this field rather than a file.
    /// </summary>
    public string levelXML;							// XML Data for loading from website to player
    public int levelSizeX;							// Size X of the map
    public int levelSizeY;							// Size Y of the map
    public int levelBudget;							// Budget of the map with blocks and toosl
    /// <summary>
    /// Records where the last level was read from, using the same codes as the source argument of
    /// XmlToLevelPlayer (0 resources, 1 Levels folder, 2 XML string, 3 Downloaded folder);
    /// XmlToLevelEditor sets it to 1.
    /// </summary>
    public int mainSource = 0;						// Public that controls the level source
	
	public bool isTesting;							// Public bool, if set as true we are using the leveldesigner to test our
													//  levels without saving.
	
	//-- Direct References --//
	
	public Vector3 masterDistance = new Vector3(100, 125, 150);
	/// <summary>
	/// Prefabs spawned for tool IDs 1, 2 and 6 respectively; each must carry a V2_ToolController,
	/// which the loaders configure right after instantiating.
	/// </summary>
	public GameObject obj_Emitter;
	public GameObject obj_Receiver;
	public GameObject obj_Block;

	// Use this for initialization
	void Start () {
		// Keeps this manager alive across Application.LoadLevel so the fields filled by the XmlTo
		// methods can still be read in the scene they open.
		DontDestroyOnLoad(gameObject);
	}
	
	/// <summary>
	/// Writes the current scene to persistentDataPath/Levels/ under the lowercased levelName plus
	/// ".xml", creating the folder first if needed. A new file gets a fresh Level root; an existing
	/// file is loaded, its stored ID copied into levelID, and its root emptied and rebuilt, so the
	/// file keeps its original ID while every other value comes from the fields and the scene.
	/// </summary>
	public void LevelToXml(){
		string xmlLocation = Application.persistentDataPath + @"/Levels/" + levelName.ToLower() + ".xml";
        string xmlDirectory = Application.persistentDataPath + @"/Levels/";

        if(!Directory.Exists(xmlDirectory))
        {
            Directory.CreateDirectory(xmlDirectory);
        }
		XmlDocument xmlFile = new XmlDocument();
		
		// Get existing tools.
		List<V2_ToolController> tool = new List<V2_ToolController>();
		// Every object tagged Tool is expected to have a V2_ToolController; the list is then
		// sorted by distanceFromPoint, ascending, so ToolData elements are written nearest first.
		GameObject[] allTools = GameObject.FindGameObjectsWithTag("Tool");
		foreach(GameObject t in allTools){
			tool.Add(t.GetComponent<V2_ToolController>());
		}
		// OrderBy is a stable sort, so tools with equal distances keep the order
		// FindGameObjectsWithTag returned.
		List<V2_ToolController> orderedList = tool.OrderBy(t => t.distanceFromPoint).ToList();

        Gamefile.LogText("Starting LevelToXML: " + xmlLocation);

		if(!File.Exists(xmlLocation)){
            Gamefile.LogText("Creating LevelXML");
			// Create LevelElement.
			XmlElement levelElement = xmlFile.CreateElement("Level");
			
			// Create LevelData, import the attributes of levelName, ID, Desc, creator, sizeX, and sizeY.
			XmlElement levelData = xmlFile.CreateElement("LevelData");
			levelData.SetAttribute("ID", levelID);
			levelData.SetAttribute("Name", levelName);
			levelData.SetAttribute("Desc", levelDesc);
			levelData.SetAttribute("Creator", levelCreator);
			levelData.SetAttribute("SizeX", levelSizeX.ToString());
			levelData.SetAttribute("SizeY", levelSizeY.ToString());
            levelData.SetAttribute("Budget", levelBudget.ToString());
			
			// And append the data to the levelElement.
			levelElement.AppendChild(levelData);
			
			// Apply Appended Data to the main document.
			xmlFile.AppendChild(levelElement);
			
			// Start Addind Tools to the list in order by child.
			foreach(V2_ToolController t in orderedList){
				Transform toolTransform = t.GetComponent<Transform>();
				// Only emitters (1), receivers (2) and blocks (6) are written; tools with any
				// other ID are left out of the file.
				if(t.toolID == 1 || t.toolID == 2 || t.toolID == 6){
					// Create ToolElement.
					XmlElement toolData = xmlFile.CreateElement("ToolData");
					toolData.SetAttribute("ToolID", t.toolID.ToString());
					toolData.SetAttribute("BlockID", t.blockID.ToString());
					toolData.SetAttribute("ColorID", t.colorID.ToString());
					// Positions are rounded to whole units, e.g. x = 3.4 is stored as "3", so a
					// reload places the tool on the integer grid.
					toolData.SetAttribute("PosX", ((Mathf.RoundToInt(toolTransform.position.x))).ToString());
					toolData.SetAttribute("PosY", ((Mathf.RoundToInt(toolTransform.position.y))).ToString());
					toolData.SetAttribute("PosZ", ((Mathf.RoundToInt(toolTransform.position.z))).ToString());
					// Unity returns Euler angles in the 0 to 360 range, so a tool turned -90
					// degrees about Y is stored as RotY 270.
					toolData.SetAttribute("RotX", ((Mathf.RoundToInt(toolTransform.rotation.eulerAngles.x))).ToString());
					toolData.SetAttribute("RotY", ((Mathf.RoundToInt(toolTransform.rotation.eulerAngles.y))).ToString());
					toolData.SetAttribute("RotZ", ((Mathf.RoundToInt(toolTransform.rotation.eulerAngles.z))).ToString());
					levelElement.AppendChild(toolData);
				}
			}
            Gamefile.LogText("File Saved: " + xmlLocation);
			Debug.Log("XML for level has been saved.");
		} else {
            Gamefile.LogText("Overwritting LevelXML");
			// Load throws if the existing file is not well-formed XML, and the Attributes lookup
			// below throws if the file has no LevelData element.
			xmlFile.Load(xmlLocation);

            XmlNodeList level = xmlFile.GetElementsByTagName("LevelData");
            XmlAttributeCollection levelAttrib = level[0].Attributes;

            // Only the ID is read back; this keeps a level's ID the same across repeated saves.
            foreach (XmlAttribute attrib in levelAttrib)
            {
                switch (attrib.Name)
                {
                    case "ID":
                        levelID = attrib.Value;
                        break;
                }
            }
			// Document Loaded. Clear Everything.
			XmlElement rootElement = xmlFile.DocumentElement;
			// RemoveAll drops both the child nodes and the attributes of the root, leaving an
			// empty Level element to refill.
			rootElement.RemoveAll();
			
			// Create LevelElement.
			XmlElement levelElement = xmlFile.CreateElement("LevelData");
			
			// Create LevelData, import the attributes of levelName, ID, Desc, creator, sizeX, and sizeY.
			levelElement.SetAttribute("ID", levelID);
			levelElement.SetAttribute("Name", levelName);
			levelElement.SetAttribute("Desc", levelDesc);
			levelElement.SetAttribute("Creator", levelCreator);
			levelElement.SetAttribute("SizeX", levelSizeX.ToString());
			levelElement.SetAttribute("SizeY", levelSizeY.ToString());
            levelElement.SetAttribute("Budget", levelBudget.ToString());
			
			// And append the data to the levelElement.
			rootElement.AppendChild(levelElement);
			
			// Start Addind Tools to the list in order by child.
			foreach(V2_ToolController t in orderedList){
				Transform toolTransform = t.GetComponent<Transform>();
				if(t.toolID == 1 || t.toolID == 2 || t.toolID == 6){
					// Create ToolElement.
					XmlElement toolData = xmlFile.CreateElement("ToolData");
					toolData.SetAttribute("ToolID", t.toolID.ToString());
					toolData.SetAttribute("BlockID", t.blockID.ToString());
					toolData.SetAttribute("ColorID", t.colorID.ToString());
					toolData.SetAttribute("PosX", ((Mathf.RoundToInt(toolTransform.position.x))).ToString());
					toolData.SetAttribute("PosY", ((Mathf.RoundToInt(toolTransform.position.y))).ToString());
					toolData.SetAttribute("PosZ", ((Mathf.RoundToInt(toolTransform.position.z))).ToString());
					toolData.SetAttribute("RotX", ((Mathf.RoundToInt(toolTransform.rotation.eulerAngles.x))).ToString());
					toolData.SetAttribute("RotY", ((Mathf.RoundToInt(toolTransform.rotation.eulerAngles.y))).ToString());
					toolData.SetAttribute("RotZ", ((Mathf.RoundToInt(toolTransform.rotation.eulerAngles.z))).ToString());
					rootElement.AppendChild(toolData);
				}
			}
            Gamefile.LogText("File Overwrite: " + xmlLocation);
			Debug.Log("XML for level has been overwritten.");
		}
		
		// Save all documents to the xml file.
		xmlFile.Save(xmlLocation);
        Gamefile.LogText("Saved!: " + xmlLocation);
	}

    /// <summary>
    /// Saves the XML text in levelXML to persistentDataPath/Downloaded/ under the lowercased
    /// levelName plus ".xml", after overwriting its first two LevelData attributes with levelID and
    /// levelName, then destroys this manager.
    /// </summary>
    public void DownloadedLevelToXml()
    {
        string xmlDirectory = Application.persistentDataPath + @"/Downloaded/";
        string xmlLocation = PathInFolder(xmlDirectory, levelName.ToLower() + ".xml");

        if (!Directory.Exists(xmlDirectory))
        {
            Directory.CreateDirectory(xmlDirectory);
        }
        XmlDocument xmlFile = new XmlDocument();
        // With no resolver, external resources referenced by the document are not fetched while it
        // is parsed.
        xmlFile.XmlResolver = null;

        xmlFile.LoadXml(levelXML);

        XmlNode node = xmlFile.SelectSingleNode("Level/LevelData");

        // Attributes are set by position, so the downloaded LevelData must list ID first and Name
        // second, the order LevelToXml writes them in.
        node.Attributes[0].Value = levelID;

        node.Attributes[1].Value = levelName;

        xmlFile.Save(xmlLocation);

        // The manager removes itself once the file is written, so it cannot be used after this
        // call.
        Destroy(gameObject);
    }

    /// <summary>
    /// Returns folder + fileName only when the combined name, resolved to a full path, still lies
    /// inside folder and names something beyond the folder itself; otherwise throws
    /// ArgumentException. With folder ".../Downloaded/", "a.xml" passes, while "../a.xml" resolves
    /// into the parent and "" resolves to the folder itself, so both throw. The folder needs its
    /// trailing slash because the result is plain concatenation.
    /// </summary>
    private static string PathInFolder(string folder, string fileName)
    {
        string folderFull = Path.GetFullPath(folder);
        string fileFull = Path.GetFullPath(Path.Combine(folder, fileName));
        if (!fileFull.StartsWith(folderFull, System.StringComparison.Ordinal) || fileFull.Length == folderFull.Length)
        {
            throw new System.ArgumentException("Level file name is not within its folder: " + fileName);
        }
        return folder + fileName;
    }

	/// <summary>
	/// Reads LevelData from persistentDataPath/Levels/ plus the lowercased level into the metadata
	/// fields and opens scene 1, labelled the level editor. The level string is used as the whole
	/// file name, so callers pass it with its extension. If the file is missing the fields are left
	/// unchanged, but mainSource is still set and the scene still switches.
	/// </summary>
	public void XmlToLevelEditor(string level){
		// Get file location and store the xml into the doc.
		string xmlLocation = Application.persistentDataPath + @"/Levels/" + level.ToLower();
		XmlDocument xmlFile = new XmlDocument();

		//  If it exists, we'll just open it up.
		if(File.Exists(xmlLocation)){
            System.Xml.Linq.XDocument doc = System.Xml.Linq.XDocument.Load(xmlLocation);
            // The file is parsed a second time as an XDocument only to log a hash from
            // Gamefile.GenerateHashCode; nothing here compares it.
            string checksum = Gamefile.GenerateHashCode(doc);
			Debug.Log(checksum);

			xmlFile.Load(xmlLocation);
			XmlNodeList levelDataNodes = xmlFile.GetElementsByTagName("LevelData");
			
			// Only the first LevelData element is read; unknown attribute names are ignored, and
			// int.Parse throws on a non-numeric SizeX, SizeY or Budget.
			XmlAttributeCollection levelAtt = levelDataNodes[0].Attributes;
			
			// Apply node information to levelManager values.
			foreach ( XmlAttribute node in levelAtt){
				switch (node.Name) {
				case "ID":
					levelID = node.Value;
					break;
				case "Name":
					levelName = node.Value;
					break;
				case "Desc":
					levelDesc = node.Value;
					break;
				case "Creator":
					levelCreator = node.Value;
					break;
				case "SizeX":
					levelSizeX = int.Parse(node.Value);
					break;
				case "SizeY":
					levelSizeY = int.Parse(node.Value);
					break;
                case "Budget":
                    levelBudget = int.Parse(node.Value);
                    break;
				}
			}
		}
        //-- Level Editor !--//--//--//
        mainSource = 1;

		Application.LoadLevel(1);
	}
	
	/// <summary>
	/// Fills the metadata fields from one of four sources and opens scene 2, labelled the player.
	/// For sources 0, 1 and 3 the level argument is a resource path or file name; for source 2 it
	/// is the XML text itself. Any other source value leaves the document empty, so the LevelData
	/// lookup below throws.
	/// </summary>
	public void XmlToLevelPlayer(string level, int source){

		XmlDocument xmlFile = new XmlDocument();
		xmlFile.XmlResolver = null;
        
        // Source: 0 = Internal, 1 = Levels Folder, 2 = From Downloaded String (LevelXML), 3 = Commmunity Folder

        if(source == 0)
        {
            mainSource = 0;
            // Resource paths take no extension and are not lowercased, unlike the file sources;
            // Resources.Load returns null when nothing matches, and inXml.text then throws.
            TextAsset inXml = Resources.Load<TextAsset>("Levels/" + level);
            xmlFile.LoadXml(inXml.text);
        }

        if (source == 1)
        {
            mainSource = 1;
            string xmlLocation = Application.persistentDataPath + @"/Levels/" + level.ToLower();
            xmlFile.Load(xmlLocation);
        }

        if(source == 2)
        {
            mainSource = 2;
            xmlFile.LoadXml(level);
        }

        if (source == 3)
        {
            mainSource = 3;
            // This is the folder DownloadedLevelToXml writes to; PathInFolder rejects names that
            // resolve outside it.
            string xmlLocation = PathInFolder(Application.persistentDataPath + @"/Downloaded/", level.ToLower());
            xmlFile.Load(xmlLocation);
        }


		XmlNodeList levelDataNodes = xmlFile.GetElementsByTagName("LevelData");
        		
		XmlAttributeCollection levelAtt = levelDataNodes[0].Attributes;
		
		// Apply node information to levelManager values.
		foreach ( XmlAttribute node in levelAtt){

            // For an XML string (source 2), the ID and Name already in the fields are kept instead
            // of those inside the document.
            if (source != 2 && node.Name == "ID")
            {
                levelID = node.Value;
            }

            if (source != 2 && node.Name == "Name")
            {
                levelName = node.Value;
            }

			switch (node.Name) {

			case "Desc":
				levelDesc = node.Value;
				break;
			case "Creator":
				levelCreator = node.Value;
				break;
			case "SizeX":
				levelSizeX = int.Parse(node.Value);
				break;
			case "SizeY":
				levelSizeY = int.Parse(node.Value);
				break;
            case "Budget":
                levelBudget = int.Parse(node.Value);
                break;
			}
		}

		//-- Load the Player !--//--//--//

		Application.LoadLevel(2);
			
	}
	
	/// <summary>
	/// Spawns the editor's tools from the ToolData elements of persistentDataPath/Levels/ plus the
	/// lowercased level, and does nothing if that file is absent. For each element it marks
	/// matching map blocks as in use, instantiates the prefab for the tool ID and copies the IDs
	/// onto its V2_ToolController.
	/// </summary>
	public void LoadToolsToLevelEditor(string level){
		// Get file location and store the xml into the doc.
		string xmlLocation = Application.persistentDataPath + @"/Levels/" + level.ToLower();
		XmlDocument xmlFile = new XmlDocument();
		
		//  If it exists, we'll just open it up.
		if(File.Exists(xmlLocation)){
			xmlFile.Load(xmlLocation);
			XmlNodeList toolDataNodes = xmlFile.GetElementsByTagName("ToolData");
			
			// For each node, let's instantiate a tool and load data.
			foreach(XmlNode n in toolDataNodes){
				// Attributes missing from an element keep these zero defaults, so a ToolData
				// without BlockID is treated as block 0.
				int useToolID = 0, useBlockID = 0, useColorID = 0;
				float usePosX = 0f, usePosY = 0f, usePosZ = 0f, useRotX = 0f, useRotY = 0f, useRotZ = 0f;
                GameObject spawnedTool;
				
				XmlAttributeCollection toolAtt = n.Attributes;
				
				// Apply node information to tool values.
				foreach(XmlAttribute att in toolAtt){
                    switch (att.Name)
                    {
                        case "ToolID":
                            useToolID = int.Parse(att.Value);
                            break;
                        case "BlockID":
                            useBlockID = int.Parse(att.Value);
                            break;
                        case "ColorID":
                            useColorID = int.Parse(att.Value);
                            break;
                        case "PosX":
                            usePosX = float.Parse(att.Value);
                            break;
                        case "PosY":
                            usePosY = float.Parse(att.Value);
                            break;
                        case "PosZ":
                            usePosZ = float.Parse(att.Value);
                            break;
                        case "RotX":
                            useRotX = float.Parse(att.Value);
                            break;
                        case "RotY":
                            useRotY = float.Parse(att.Value);
                            break;
                        case "RotZ":
                            useRotZ = float.Parse(att.Value);
                            break;
                    }

				}

				// Every MapBlock whose blockID equals the tool's BlockID is flagged inUse, so
				// MapBlock's click handling will not place another tool on it.
				MapBlock[] blocks = FindObjectsOfType<MapBlock>();
				foreach(MapBlock b in blocks){
					if(b.blockID == useBlockID){
						b.inUse = true;
					}
				}

                // Height comes from the tool type, 0.9 for emitters and receivers and 1 for
                // blocks, not from PosY; any other ID yields a bare GameObject.
                switch (useToolID)
                {
                    case 1:
                        spawnedTool = Instantiate(obj_Emitter, new Vector3(usePosX, 0.9f, usePosZ), Quaternion.identity) as GameObject;
                        break;
                    case 2:
                        spawnedTool = Instantiate(obj_Receiver, new Vector3(usePosX, 0.9f, usePosZ), Quaternion.identity) as GameObject;
                        break;
                    case 6:
                        spawnedTool = Instantiate(obj_Block, new Vector3(usePosX, 1f, usePosZ), Quaternion.identity) as GameObject;
                        break;
                    default:
                        spawnedTool = new GameObject();
                        break;
                }

                // Only the Y rotation is applied; X and Z rotation are set to zero.
                spawnedTool.transform.eulerAngles = new Vector3(0f, useRotY, 0f);

                V2_ToolController tc = spawnedTool.GetComponent<V2_ToolController>();
				tc.toolID = useToolID;
				tc.blockID = useBlockID;
				tc.colorID = useColorID;
                // Restores the sort key LevelToXml orders tools by, the distance to masterDistance
                // (100, 125, 150); a tool at (100, 0.9, 150) gets 124.1.
                tc.distanceFromPoint = Vector3.Distance(spawnedTool.transform.position, masterDistance);
			}
		}
	}
	
	/// <summary>
	/// Spawns tools for the player scene from the same four sources as XmlToLevelPlayer, with the
	/// same per-element parsing as LoadToolsToLevelEditor. Elements whose ToolID is not 1, 2 or 6
	/// are parsed and still mark blocks in use, but spawn nothing, and distanceFromPoint is not set
	/// on the spawned tools.
	/// </summary>
	public void LoadToolsToLevelPlayer (string level, int source) {
		
		// Get file location and store the xml into the doc.
        XmlDocument xmlFile = new XmlDocument();
        xmlFile.XmlResolver = null;
        
        // Source: 0 = Internal, 1 = Levels Folder, 2 = From Downloaded String (LevelXML), 3 = Commmunity Folder

        if (source == 0)
        {
            TextAsset inXml = Resources.Load<TextAsset>("Levels/" + level);
            xmlFile.LoadXml(inXml.text);
        }

        if (source == 1)
        {
            string sourceXml = Application.persistentDataPath + @"/Levels/" + level.ToLower();
            xmlFile.Load(sourceXml);
        }

        if (source == 2)
        {
            // Source 2 parses the levelXML field, not the level argument, so levelXML must already
            // hold the document.
            xmlFile.LoadXml(levelXML);
        }

        if (source == 3)
        {
            string sourceXml = PathInFolder(Application.persistentDataPath + @"/Downloaded/", level.ToLower());
            xmlFile.Load(sourceXml);
        }
		
        XmlNodeList toolDataNodes = xmlFile.GetElementsByTagName("ToolData");
			
        // For each node, let's instantiate a tool and load data.
	    foreach(XmlNode n in toolDataNodes){
			int useToolID = 0, useBlockID = 0, useColorID = 0;
			float usePosX = 0f, usePosY = 0f, usePosZ = 0f, useRotX = 0f, useRotY = 0f, useRotZ = 0f;
			
			XmlAttributeCollection toolAtt = n.Attributes;
			
			// Apply node information to tool values.
			foreach(XmlAttribute att in toolAtt){
				switch (att.Name) {
				case "ToolID":
					useToolID = int.Parse(att.Value);
					break;
				case "BlockID":
					useBlockID = int.Parse(att.Value);
					break;
				case "ColorID":
					useColorID = int.Parse(att.Value);
					break;
				case "PosX":
					usePosX = float.Parse(att.Value);
					break;
				case "PosY":
					usePosY = float.Parse(att.Value);
					break;
				case "PosZ":
					usePosZ = float.Parse(att.Value);
					break;
				case "RotX":
					useRotX = float.Parse(att.Value);
					break;
				case "RotY":
					useRotY = float.Parse(att.Value);
					break;
				case "RotZ":
					useRotZ = float.Parse(att.Value);
					break;
				}
				
			}
			
			// This scans every MapBlock in the scene once per ToolData element.
			MapBlock[] blocks = FindObjectsOfType<MapBlock>();
            foreach (MapBlock b in blocks){
                if (b.blockID == useBlockID)
                {
                    b.inUse = true;
                }
			}
            //-- Emitter --//
            if(useToolID == 1){
				GameObject spawnedTool = Instantiate(obj_Emitter, new Vector3(usePosX, 0.9f, usePosZ), Quaternion.identity) as GameObject;
                spawnedTool.transform.eulerAngles = new Vector3(0f, useRotY, 0f);
				V2_ToolController tc = spawnedTool.GetComponent<V2_ToolController>();
				tc.toolID = useToolID;
				tc.blockID = useBlockID;
				tc.colorID = useColorID;
			}
            //-- Receiver --//
            if (useToolID == 2){
				GameObject spawnedTool = Instantiate(obj_Receiver, new Vector3(usePosX, 0.9f, usePosZ), Quaternion.identity) as GameObject;
				spawnedTool.transform.eulerAngles = new Vector3(0f, useRotY, 0f);
                V2_ToolController tc = spawnedTool.GetComponent<V2_ToolController>();
				tc.toolID = useToolID;
				tc.blockID = useBlockID;
				tc.colorID = useColorID;
			}
            //-- Block --//
            if (useToolID == 6)
            {
                GameObject spawnedTool = Instantiate(obj_Block, new Vector3(usePosX, 1f, usePosZ), Quaternion.identity) as GameObject;
                spawnedTool.transform.eulerAngles = new Vector3(0f, useRotY, 0f);
                V2_ToolController tc = spawnedTool.GetComponent<V2_ToolController>();
                tc.toolID = useToolID;
                tc.blockID = useBlockID;
                tc.colorID = useColorID;
            }
		}
	}
}
