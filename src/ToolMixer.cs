/*
 * Combines two beams into one: light arriving from this tool's left and right sides becomes a
 * single mixed beam sent forward. An upstream tool's SendLight sets lightPresent and appends
 * itself to lightSources. Update then calls LookForLight until a listed source is found on each
 * side. SendLight then picks the mixed color, hands light to the tool ahead, and starts a
 * coroutine. That coroutine waits for particles from both sources (OnParticleCollision) before
 * either coloring or exploding. Shutdown clears all of this state so the next simulation starts
 * fresh.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ToolMixer : MonoBehaviour {

	public bool					isSimulating;
	/// <summary>
	/// Cleared on press and set when the pointer exits, so a release opens the editor only if the
	/// pointer stayed on this tool since the press.
	/// </summary>
	public bool					mouseLeft;
	/// <summary>
	/// Set by OnParticleCollision when particles from that side's source touch this tool; both
	/// coroutines wait until both flags are true.
	/// </summary>
	public bool					lightReached_L;
	public bool					lightReached_R;
	/// <summary>
	/// Set from outside by an upstream tool's SendLight; Update searches for light only while this
	/// is true.
	/// </summary>
	public bool					lightPresent;
	public bool					lightFound_L;
	public bool					lightFound_R;
	/// <summary>
	/// Sources that have announced light to this tool; a raycast hit counts only if it is one of
	/// these objects.
	/// </summary>
	public List<GameObject> 	lightSources = new List<GameObject>();
	public GameObject 			objExplosion;
	public GameObject			lightSource_L;
	public GameObject			lightSource_R;

	/// <summary>
	/// Particle start colors chosen in SendLight from the combined pair of incoming colors.
	/// </summary>
	private Color 				cR = new Color(255, 0,   0  );
	private Color 				cG = new Color(0,   255, 0  );
	private Color 				cB = new Color(0,   0,   255);
	private Color 				cW = new Color(255, 255, 255);
	private Color 				cY = new Color(255, 255, 0  );
	private Color 				cP = new Color(255, 0,   255);
	private Color 				cT = new Color(0,   255, 255);

	private _ToolIdentifier 	myID;
	private MapBlockColor 		myColorizer;
	private ParticleSystem 		myParSystem;
	public LayerMask			layerTools;

	private GameObject			MainUI;
	private uGUI_ToolEditor		c_ToolEditor;

	// Use this for initialization
	void Start () {
	
		MainUI = GameObject.Find ("UIController");
		c_ToolEditor = MainUI.GetComponent<uGUI_ToolEditor> ();

		myID = GetComponent<_ToolIdentifier> ();

		myColorizer = GetComponentInChildren<MapBlockColor> ();

		myParSystem = GetComponentInChildren<ParticleSystem>();
	}
	
	// Update is called once per frame
	void Update () {
	
		// Runs every frame until both sides have found a source; SendLight is reached only from
		// LookForLight, once both flags are set.
		if (lightPresent) {
			if(!lightFound_L){
				LookForLight();
			}

			if(!lightFound_R){
				LookForLight();
			}
		}
	}

	void OnMouseDown()
	{
		mouseLeft = false;
	}
	
	void OnMouseUp()
	{
		
		// With touches, the over-UI test uses the first touch's finger id; otherwise it tests the
		// mouse pointer. A release over UI, after the pointer left, outside scene index 2 or
		// during simulation does nothing.
		if (Input.touchCount > 0) {
			
			if(!EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId)){
				if(!mouseLeft){
					
					if(Application.loadedLevel == 2){
						
						if(!isSimulating){
							EnterEditMode();
						}
					}
				}
			}
		} else {
			
			if(!EventSystem.current.IsPointerOverGameObject()){
				if(!mouseLeft){
					
					if(Application.loadedLevel == 2){
						
						if(!isSimulating){
							EnterEditMode();
						}
					}
				}
			}
		}
	}
	
	void OnMouseExit()
	{
		mouseLeft = true;
	}

	void OnParticleCollision(GameObject other)
	{
		// Particles that hit belong to a child of the emitting tool, so the parent object is
		// compared with the source found on each side.
		GameObject hitToolL = other.transform.parent.gameObject;

		if(lightSource_L){
			if(hitToolL.GetInstanceID()==lightSource_L.GetInstanceID()){
				lightReached_L = true;
			}
		}

		if(lightSource_R){
			if(hitToolL.GetInstanceID()==lightSource_R.GetInstanceID()){
				lightReached_R = true;
			}
		}
	}

	void EnterEditMode()
	{
		// Every tagged tool, this one included, is un-highlighted through its own LeaveEditMode by
		// toolID before this tool turns green; toolIDs outside 1-6 are skipped.
		GameObject[] tools = GameObject.FindGameObjectsWithTag("Tool");
		
		foreach(GameObject tool in tools){
			
			_ToolIdentifier toolID = tool.GetComponent<_ToolIdentifier>();
			
			switch(toolID.toolID){
				
				case 1:
				tool.GetComponent<ToolEmitter>().LeaveEditMode();
				break;
				
				case 2:
				tool.GetComponent<ToolReceiver>().LeaveEditMode();
				break;
				
				case 3:
				tool.GetComponent<ToolReflector>().LeaveEditMode();
				break;
				
				case 4:
				tool.GetComponent<ToolMixer>().LeaveEditMode();
				break;

				case 5:
				tool.GetComponent<ToolSplitter>().LeaveEditMode();
				break;
				
				case 6:
				tool.GetComponent<ToolBlock>().LeaveEditMode();
				break;
			}
		}
		
		renderer.materials[0].color = Color.green;
		renderer.materials[1].color = Color.green;
		
		c_ToolEditor.SendToEditor(gameObject);
	}

	public void LeaveEditMode()
	{
		renderer.materials[0].color = Color.white;
		renderer.materials[1].color = Color.white;
	}

	public void Simulate()
	{
		isSimulating = true;
	}

	public void Shutdown()
	{
		isSimulating = false;
		lightReached_L = false;
		lightReached_R = false;
		lightPresent = false;
		lightFound_L = false;
		lightFound_R = false;
		lightSource_L = null;
		lightSource_R = null;
		lightSources.Clear();

		// Splitter links are cleared so the next run's splitter assignment starts empty.
		myID.splitterID = 0;
		myID.splitterID2 = 0;
		myID.aSplitter = null;
		myID.aSplitter2 = null;

		StopAllCoroutines ();

		// Stop plus Clear removes particles already in flight; the colorizer object is reactivated
		// before its own Shutdown runs.
		myParSystem.Stop();
		myParSystem.Clear();
		myColorizer.gameObject.SetActive(true);
		myColorizer.Shutdown();
		

		StopAllCoroutines ();
	}

	public void LookForLight()
	{
		// Both rays start half a unit above the pivot and look sideways, up to 100 units, hitting
		// only layerTools.
		Ray ray_L = new Ray(new Vector3(transform.position.x, transform.position.y + 0.5f, transform.position.z), -transform.right);
		Ray ray_R = new Ray(new Vector3(transform.position.x, transform.position.y + 0.5f, transform.position.z),  transform.right);
		
		RaycastHit hit_L;
		RaycastHit hit_R;
		
		if (Physics.Raycast(ray_L, out hit_L, 100f, layerTools.value)) {
			foreach(GameObject lightGO in lightSources){
				// A hit counts only when the object is a listed source; an unlisted tool in the
				// way blocks the side.
				if(hit_L.transform.gameObject.GetInstanceID()==lightGO.GetInstanceID()){

					lightSource_L = hit_L.transform.gameObject;
					_ToolIdentifier toolID_L = lightSource_L.GetComponent<_ToolIdentifier>();
					// A splitter has two outputs: splitterID (for aSplitter) or splitterID2 (for
					// aSplitter2) picks colorID_L on 0 or colorID_R on 1. aSplitter2 is checked
					// second, so it wins if both refer to the hit object. Any other value leaves
					// colorID_L unchanged, yet the side is still marked found.
					if(toolID_L.toolID == 5){ //*****CHECK FOR SPLITTER ID********

						if(myID.aSplitter!=null){
							if(lightSource_L.GetInstanceID() == myID.aSplitter.GetInstanceID()){
								switch(myID.splitterID){
								
								case 0:
									myID.colorID_L = toolID_L.colorID_L;
									break;
								
								case 1:
									myID.colorID_L = toolID_L.colorID_R;
									break;
								}
							}
						}

						if(myID.aSplitter2!=null){
							if(lightSource_L.GetInstanceID() == myID.aSplitter2.GetInstanceID()){
								switch(myID.splitterID2){
									
								case 0:
									myID.colorID_L = toolID_L.colorID_L;
									break;
									
								case 1:
									myID.colorID_L = toolID_L.colorID_R;
									break;
								}
							}
						}

					} else { //*****CHECK FOR NORMAL ID****************************
						myID.colorID_L = toolID_L.colorID;
					}

					lightFound_L = true;
				}
			}
		}
		
		if (Physics.Raycast(ray_R, out hit_R, 100f, layerTools.value)) {
			foreach(GameObject lightGO in lightSources){
				if(hit_R.transform.gameObject.GetInstanceID()==lightGO.GetInstanceID()){

					lightSource_R = hit_R.transform.gameObject;
					_ToolIdentifier toolID_R = lightSource_R.GetComponent<_ToolIdentifier>();

					// Same splitter output selection as the left side, writing colorID_R.
					if(toolID_R.toolID == 5){ //*****CHECK FOR SPLITTER ID********

						if(myID.aSplitter!=null){
							if(lightSource_R.GetInstanceID() == myID.aSplitter.GetInstanceID()){
								switch(myID.splitterID){
									
								case 0:
									myID.colorID_R = toolID_R.colorID_L;
									break;
									
								case 1:
									myID.colorID_R = toolID_R.colorID_R;
									break;
								}
							}
						}
						
						if(myID.aSplitter2!=null){
							if(lightSource_R.GetInstanceID() == myID.aSplitter2.GetInstanceID()){
								switch(myID.splitterID2){
									
								case 0:
									myID.colorID_R = toolID_R.colorID_L;
									break;
									
								case 1:
									myID.colorID_R = toolID_R.colorID_R;
									break;
								}
							}
						}

					} else { //*****CHECK FOR NORMAL ID****************************
						myID.colorID_R = toolID_R.colorID;
					}

					lightFound_R = true;
				}
			}
		}

		if (lightFound_L && lightFound_R) {
			SendLight();
		}
	}

	public void SendLight()
	{
		// Each side adds one letter only for colorID 0, 1 or 2. Example: L=0, R=2 gives "rb",
		// purple, colorID 6; "br" gives the same, so side order does not matter. L=5 (yellow from
		// another mixer) and R=0 gives just "r", which falls to default: white, colorID 3.
		string rgb = string.Empty;

		switch(myID.colorID_L){
			case 0:
				rgb += "r";
				break;
			case 1:
				rgb += "g";
				break;
			case 2:
				rgb += "b";
				break;
		}

		switch(myID.colorID_R){
		case 0:
			rgb += "r";
			break;
		case 1:
			rgb += "g";
			break;
		case 2:
			rgb += "b";
			break;
		}

		Debug.Log (rgb);

		switch(rgb)
		{
		case "rr":
			myParSystem.startColor = cR;
			myID.colorID = 0;
			break;
		case "rg":
			myParSystem.startColor = cY;
			myID.colorID = 5;
			break;
		case "rb":
			myParSystem.startColor = cP;
			myID.colorID = 6;
			break;
		case "gg":
			myParSystem.startColor = cG;
			myID.colorID = 1;
			break;
		case "gr":
			myParSystem.startColor = cY;
			myID.colorID = 5;
			break;
		case "gb":
			myParSystem.startColor = cT;	
			myID.colorID = 7;
			break;
		case "bb":
			myParSystem.startColor = cB;
			myID.colorID = 2;
			break;
		case "br":
			myParSystem.startColor = cP;
			myID.colorID = 6;
			break;
		case "bg":
			myParSystem.startColor = cT;
			myID.colorID = 7;
			break;
		default:
			myParSystem.startColor = cW;
			myID.colorID = 3;
			break;
		}

		// The forward ray passes the mixed light on. Emitters (1) are ignored; tools 2-5 get
		// lightPresent and this tool as a source, which starts their own search in Update.
		Ray ray = new Ray(new Vector3(transform.position.x, transform.position.y + 0.5f, transform.position.z), transform.forward);
		
		RaycastHit hit;

		if (Physics.Raycast(ray, out hit, 100f, layerTools.value)) {
			
			GameObject hitTool = hit.transform.gameObject;
			
			_ToolIdentifier toolID = hitTool.GetComponent<_ToolIdentifier>();
			
			switch(toolID.toolID){
				
			case 1:
				break;
				
			case 2:
				ToolReceiver recieverScript = hitTool.GetComponent<ToolReceiver>();
				recieverScript.lightPresent = true;
				recieverScript.lightSources.Add(gameObject);
				break;
				
			case 3:
				ToolReflector reflectorScript = hitTool.GetComponent<ToolReflector>();
				reflectorScript.lightPresent = true;
				reflectorScript.lightSources.Add(gameObject);
				break;
				
				case 4:
				ToolMixer mixerScript = hitTool.GetComponent<ToolMixer>();
				mixerScript.lightPresent = true;
				mixerScript.lightSources.Add(gameObject);
				break;
				
				case 5:
				ToolSplitter splitterScript = hitTool.GetComponent<ToolSplitter>();
				splitterScript.lightPresent = true;
				splitterScript.lightSources.Add(gameObject);
				break;
			}
		}

		// Only the default case sets colorID 3, so it marks a mix with an unmatched color.
		if (myID.colorID == 3) {
			StartCoroutine("WaitForLight_Invalid");
		} else {
			StartCoroutine("WaitForLight_Valid");
		}
	}

	IEnumerator WaitForLight_Valid()
	{
		
		// Polls once per frame; nothing happens until particles from both sources have arrived.
		while (!lightReached_L || !lightReached_R) {
			yield return null;
		}

			myParSystem.Play();
			myColorizer.colorID = myID.colorID;
			myColorizer.directID = string.Empty;
			myColorizer.isColoring = true;

			// The sound setting defaults to 1 (on) when the key has never been saved.
			if(System.Convert.ToBoolean(PlayerPrefs.GetInt("s_soundeffects",1))){
				audio.Play();
			}
	}

	IEnumerator WaitForLight_Invalid()
	{
		while (!lightReached_L || !lightReached_R) {
			yield return null;
		}

			// The explosion appears only after both beams physically reach this tool.
			GameObject kaboom = (GameObject) Instantiate(objExplosion, transform.position, Quaternion.identity);
	}
}
