/*
 * Lets the player name, describe and upload the level being edited, then saves it again locally
 * under the ID the server returns. Start fills the input fields from LevelManager, localizes the
 * labels and wires the buttons. While the panel is shown, Update gates Publish on the name length
 * and, once per opening, checks the tools and budget to decide whether Publish or Rearrange is
 * offered. Publish writes the level to XML through LevelToXml and reads that file back to hash and
 * send it. The PublishLevel coroutine posts the form, reports the reply, and then rewrites the
 * local file using oldFileName, which Publish sets before starting it.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using System.Xml.Linq;
using SmartLocalization;

public class uGUI_PublishLevel : MonoBehaviour {

	public UnityEngine.UI.Text tx_Title, tx_Name, tx_Desc, tx_Publish, tx_Rearrange, tx_Cancel, tx_GoToMenu, tx_Publishing, tx_Debug;
	public UnityEngine.UI.Button b_Publish, b_Rearrange, b_Cancel, b_GoToMenu;
	public UnityEngine.UI.InputField fieldName, fieldDesc;
	public GameObject p_PublishLevel, p_Publishing, img_Yielding;
	private string urlPublish = "http://levels.example/Iridescence/IridescenceDB.php?Func=UploadLevel";
	private string oldFileName;
	private LevelManager myLevel;
	private LevelChecker myCheck;
	private LanguageManager langManager;
	/// <summary>
	/// hasChecked makes the tool and budget check in Update run only once per opening of the panel;
	/// hiding the panel resets both it and isInvalid.
	/// </summary>
	private bool isInvalid, hasChecked, hasPublished;
	
	// Use this for initialization
	void Start () {
		// GameObject.Find matches these exact object names; if one is absent, calling GetComponent
		// on the null result throws.
		myLevel = GameObject.Find("LevelManager(Clone)").GetComponent<LevelManager>();
		myCheck = GameObject.Find("Game Controller").GetComponent<LevelChecker>();
		langManager = LanguageManager.Instance;

		fieldName.text = myLevel.levelName;
		fieldDesc.text = myLevel.levelDesc;
		
		tx_Title.text = langManager.GetTextValue("Text.PublishLevel");
		tx_Name.text = langManager.GetTextValue("Text.Name") + ":";
		tx_Desc.text = langManager.GetTextValue("Text.Description") + ":";
		tx_Publish.text = langManager.GetTextValue("Button.Publish");
		tx_Rearrange.text = langManager.GetTextValue("Button.Rearrange");
		tx_Cancel.text = langManager.GetTextValue("Button.Cancel");
		tx_GoToMenu.text = langManager.GetTextValue("Button.GoToMenu");
		// A "full_access" balance of at least 1 clears the message; Update makes the same choice
		// again after its checks.
		if (Soomla.Store.StoreInventory.GetItemBalance("full_access") >= 1) {
			tx_Debug.text = string.Empty;
		} else {
			tx_Debug.text = langManager.GetTextValue("String.PublishMessage");
		}
				
		// Stopping the coroutine mid-request also skips its file rewrite after the yield, so the
		// local file is left as Publish wrote it.
		b_Cancel.onClick.AddListener(() => {
			if (p_Publishing.activeInHierarchy){
				p_Publishing.SetActive(false);
				StopAllCoroutines();
			} else {
				p_PublishLevel.SetActive(false);
			}
		});
		
		b_GoToMenu.onClick.AddListener(() => {
			Destroy(myLevel.gameObject);
			Application.LoadLevel(0);
		});
		
		b_Publish.onClick.AddListener(Publish);
		
		
		
		// Returns the editor to its pre-simulation state: every tool is shut down, every block's
		// colorID is set to -1, explosions are removed, the level-complete flag and panel are
		// cleared, and the sidebar shows Simulate instead of Abort.
		b_Rearrange.onClick.AddListener(() => {
			// Each tagged object is expected to carry the component; if it doesn't, GetComponent
			// returns null and the following call throws.
			GameObject[] allTools = GameObject.FindGameObjectsWithTag("Tool");
			GameObject[] allBlocks = GameObject.FindGameObjectsWithTag("MapBlock");
			GameObject[] allExplosions = GameObject.FindGameObjectsWithTag("Explosion");
						
			foreach (GameObject gObject in allTools) {
				V2_ToolController myObject = gObject.GetComponent<V2_ToolController>();
				myObject.Shutdown();
			}
			
			foreach (GameObject gObject in allBlocks) {
				MapBlock myObject = gObject.GetComponent<MapBlock>();
				myObject.colorID = -1;
			}
			
			foreach (GameObject gObject in allExplosions) {
				if (gObject) {
					Destroy(gObject);
				}
			}
			
			uGUI_SidebarTools sidebarTools = GameObject.Find("UIController").GetComponent<uGUI_SidebarTools>();
			myCheck.levelComplete = false;
			myCheck.p_LevelComplete.SetActive(false);
			p_PublishLevel.SetActive(false);
			
			sidebarTools.isSimulating = false;
			sidebarTools.p_SidebarTools.SetActive(true);
			sidebarTools.b_Abort.gameObject.SetActive(false);
			sidebarTools.b_Simulate.gameObject.SetActive(true);
		});
	}
	
	// Update is called once per frame
	void Update () {
		if (p_PublishLevel.activeInHierarchy) {
			// Runs every frame while the panel is open, e.g. the name "ab" disables Publish and
			// "abc" enables it.
			if (fieldName.text.Length < 3) {
				b_Publish.interactable = false;
			} else {
				b_Publish.interactable = true;
			}
			
			if (!hasChecked) {
				hasChecked = true;
				GameObject[] allTools = GameObject.FindGameObjectsWithTag("Tool");
				foreach (GameObject gObject in allTools) {
					V2_ToolController myObject = gObject.GetComponent<V2_ToolController>();
					
					// Only tools with toolID 3, 4 or 5 are checked, and each needs at least one of
					// its four lightOn flags set; a single failing tool marks the level invalid.
					if (myObject.toolID == 3 || myObject.toolID == 4 || myObject.toolID == 5) {
						if (myObject.lightOnF || myObject.lightOnB || myObject.lightOnL || myObject.lightOnR) {
							Debug.LogWarning(myObject.name + "(" + myObject.gameObject.GetInstanceID() + ") passed check.");
						} else {
							isInvalid = true;
						}
					}
				}
			
				// Order matters: a tCount of 200 or less wins over an invalid tool, so tCount 150
				// with a failing tool shows PublishMessage_2. Both of these cases swap Publish for
				// Rearrange.
				if (myCheck.tCount <= 200) {
					b_Publish.interactable = false;
					b_Publish.gameObject.SetActive(false);
					b_Rearrange.gameObject.SetActive(true);
					tx_Debug.text = langManager.GetTextValue("String.PublishMessage_2");
				} else if (isInvalid) {
					b_Publish.interactable = false;
					b_Publish.gameObject.SetActive(false);
					b_Rearrange.gameObject.SetActive(true);
					tx_Debug.text = langManager.GetTextValue("String.PublishMessage_4");
				} else if (Soomla.Store.StoreInventory.GetItemBalance("full_access") >= 1) {
					tx_Debug.text = string.Empty;
					b_Publish.gameObject.SetActive(true);
					b_Rearrange.gameObject.SetActive(false);
				} else {
					tx_Debug.text = langManager.GetTextValue("String.PublishMessage");
					b_Publish.gameObject.SetActive(true);
					b_Rearrange.gameObject.SetActive(false);
				}
			}
		} else {
			isInvalid = false;
			hasChecked = false;
		}
		
		// Runs whether or not the panel is open and after the name-length check, so once levelID
		// differs from "notset" (as it does after a successful publish stores the reply) Publish
		// stays disabled every frame.
		if (myLevel.levelID != "notset") {
			b_Publish.interactable = false;
			tx_Debug.text = langManager.GetTextValue("String.PublishMessage_3");
		}
	}
	
	/// <summary>
	/// oldFileName is captured before levelName is overwritten, so the coroutine can later delete
	/// the file saved under the previous name.
	/// </summary>
	void Publish () {
		LevelGenerator myGenerator = GameObject.Find("Game Controller").GetComponent<LevelGenerator>();
		var id = myLevel.levelID;
		var name = fieldName.text;
		var desc = fieldDesc.text;
		int size = myGenerator.mapSizeX;
		int budget = myCheck.tCount;
		string xml;
		
		oldFileName = myLevel.levelName;
		myLevel.levelName = name;
		myLevel.levelDesc = desc;
		// The level is treated as square: mapSizeX fills both dimensions.
		myLevel.levelSizeX = size;
		myLevel.levelSizeY = size;
		myLevel.levelBudget = budget;
		myLevel.LevelToXml();
		
		XmlDocument xDoc = new XmlDocument();
		// The path is built from the lowercased level name, the same form the coroutine uses when
		// deleting files.
		string filepath = Application.persistentDataPath + "/Levels/" + myLevel.levelName.ToLower() + ".xml";
		
		// The file is loaded twice: as an XDocument for Gamefile.GenerateHashCode and as an
		// XmlDocument whose InnerXml string is what gets posted.
		XDocument myXML = XDocument.Load(filepath);
		string newHash = Gamefile.GenerateHashCode(myXML);
		Debug.Log(newHash);
		
		xDoc.Load(filepath);
		xml = xDoc.InnerXml;
			
		StartCoroutine(PublishLevel(id, name, desc, size, budget, xml, newHash));
	}
	
	IEnumerator PublishLevel (string id, string name, string desc, int size, int budget, string xml, string hash) {
		string postUrl = "http://levels.example/Iridescence/NewIridescenceDB.php";
        WWWForm postForm = new WWWForm();
        
        postForm.AddField("Func", "UploadLevel");
        postForm.AddField("Version", Gamefile.gameVersion);
		postForm.AddField("ID", id);
        postForm.AddField("Name", name);
        postForm.AddField("Desc", desc);
        postForm.AddField("Size", size);
		postForm.AddField("Budget", budget);
        postForm.AddField("PublishedBy", SystemInfo.deviceUniqueIdentifier);
        postForm.AddField("XML", xml);
        postForm.AddField("Hash", hash);
        
		// The progress panel appears and Publish is disabled before the yield, so the form is not
		// sent again while the request is pending.
		WWW postRequest = new WWW(postUrl, postForm);
		p_Publishing.SetActive(true);
		img_Yielding.animation.Play();
		b_Publish.interactable = false;

		yield return postRequest;
		
		// On a connection error only the message changes and the panel stays open, so Cancel is
		// the way out.
		if (postRequest.error != null){
			print(postRequest.error);
			tx_Publishing.text = langManager.GetTextValue("ERROR.ConnectionFailed");
		} else if (postRequest.text == "Incorrect version"){
			print(postRequest.text);
			tx_Publishing.text = langManager.GetTextValue("String.PublishMessage_5");
			img_Yielding.gameObject.SetActive(false);
			b_Publish.gameObject.SetActive(false);
			b_Cancel.gameObject.SetActive(false);
			b_GoToMenu.gameObject.SetActive(true);
		} else if (postRequest.text == "Level already exists"){
			print(postRequest.text);
			tx_Publishing.text = langManager.GetTextValue("String.PublishMessage_3");
			img_Yielding.gameObject.SetActive(false);
			b_Publish.gameObject.SetActive(false);
			b_Cancel.gameObject.SetActive(false);
			b_GoToMenu.gameObject.SetActive(true);
		} else {
			print(postRequest.text);
			myLevel.levelID = postRequest.text;
			tx_Publishing.text = "Published!";
			tx_Debug.gameObject.SetActive(false);
			img_Yielding.animation.Stop();
			b_Publish.gameObject.SetActive(false);
			b_Cancel.gameObject.SetActive(false);
			b_GoToMenu.gameObject.SetActive(true);
		}

		// Runs whatever the outcome. The file under the old name and the one just written under the
		// new name are both deleted, so the save below recreates the level with the ID it now has;
		// LevelToXml would otherwise keep the ID already in the file.
		string filepath = Application.persistentDataPath + "/Levels/" + oldFileName.ToLower() + ".xml";
		// FileInfo.Delete does nothing when the file is absent; if the old and new names match
		// once lowercased, the second delete finds nothing.
		System.IO.FileInfo levelFile = new System.IO.FileInfo(filepath);
		levelFile.Delete();
		new System.IO.FileInfo(Application.persistentDataPath + "/Levels/" + name.ToLower() + ".xml").Delete();
		
		myLevel.levelName = name;
		myLevel.levelDesc = desc;
		myLevel.levelSizeX = size;
		myLevel.levelSizeY = size;
		myLevel.levelBudget = budget;

		// A failed save is logged through Gamefile.LogText and rethrown, which ends the coroutine.
		try {
			myLevel.LevelToXml();
		} catch (System.Exception ex) {
			Gamefile.LogText("Error: " + ex.Message);
			throw;
		}
		
	}
}
