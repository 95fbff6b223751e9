/*
 * Acts as a beam target that checks whether the light reaching it has its own color. Start and
 * LeaveEditMode show that color through a texture chosen by colorID. After an upstream tool sets
 * lightPresent and lists itself in lightSources, Update raycasts forward until a listed source is
 * hit. LookForLight then compares colors and starts a coroutine. The coroutine waits for that
 * source's particles (OnParticleCollision) and explodes only on a mismatch. Shutdown resets the
 * flags and stops pending coroutines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ToolReceiver : MonoBehaviour {

	public bool 				isExploding;
	public bool 				isSimulating;
	public bool 				mouseLeft;
	public bool 				lightReached;
	public List<GameObject> 	lightSources = new List<GameObject>();
	public bool					lightPresent;
	public bool					lightFound;
	public GameObject 			objExplosion;
	public GameObject			lightSource;

	private _ToolIdentifier 	myID;
	public LayerMask 			layerTools;

	private GameObject 			MainUI;
	private uGUI_ToolEditor		c_ToolEditor;
	private LevelChecker		lvlCheck;

	// Use this for initialization
	void Start () {

		MainUI = GameObject.Find ("UIController");
		lvlCheck = GameObject.Find ("Game Controller").GetComponent<LevelChecker> ();
		c_ToolEditor = MainUI.GetComponent<uGUI_ToolEditor> ();
		myID = GetComponent<_ToolIdentifier> ();

		// Texture names follow colorID 0-7; any other ID keeps the material's existing texture.
		switch (myID.colorID) {
			case 0:
				renderer.material.mainTexture = Resources.Load("LightReceiver_Receiver_R") as Texture;
			break;

		case 1:
			renderer.material.mainTexture = Resources.Load("LightReceiver_Receiver_G") as Texture;
			break;
			
		case 2:
			renderer.material.mainTexture = Resources.Load("LightReceiver_Receiver_B") as Texture;
			break;
			
		case 3:
			renderer.material.mainTexture = Resources.Load("LightReceiver_Receiver_W") as Texture;
			break;
			
		case 4:
			renderer.material.mainTexture = Resources.Load("LightReceiver_Receiver_Bl") as Texture;
			break;
			
		case 5:
			renderer.material.mainTexture = Resources.Load("LightReceiver_Receiver_Y") as Texture;
			break;
			
		case 6:
			renderer.material.mainTexture = Resources.Load("LightReceiver_Receiver_P") as Texture;
			break;
			
		case 7:
			renderer.material.mainTexture = Resources.Load("LightReceiver_Receiver_T") as Texture;
			break;
		}

	}
	
	// Update is called once per frame
	void Update () {

		if (lightPresent) {
			if(!lightFound){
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
		
		if (Input.touchCount > 0) {
			
			if(!EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId)){
				if(!mouseLeft){
					
					// Editing opens only in scene index 1, and unlike the mixer there is no
					// isSimulating check.
					if(Application.loadedLevel == 1){
							EnterEditMode();
					}
				}
			}
		} else {
			
			if(!EventSystem.current.IsPointerOverGameObject()){
				if(!mouseLeft){
					
					if(Application.loadedLevel == 1){
							EnterEditMode();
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
		// The colliding particles' parent is the emitting tool, compared against the single source
		// found.
		GameObject hitTool2 = other.transform.parent.gameObject;

		if(lightSource){
			if(hitTool2.GetInstanceID()==lightSource.GetInstanceID()){
				lightReached = true;
			}
		}
	}

	void EnterEditMode()
	{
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

		// Reapplies the colorID texture exactly as Start does, so the shown color follows
		// colorID's current value.
		switch (myID.colorID) {
		case 0:
			renderer.material.mainTexture = Resources.Load("LightReceiver_Receiver_R") as Texture;
			break;
			
		case 1:
			renderer.material.mainTexture = Resources.Load("LightReceiver_Receiver_G") as Texture;
			break;
			
		case 2:
			renderer.material.mainTexture = Resources.Load("LightReceiver_Receiver_B") as Texture;
			break;
			
		case 3:
			renderer.material.mainTexture = Resources.Load("LightReceiver_Receiver_W") as Texture;
			break;
			
		case 4:
			renderer.material.mainTexture = Resources.Load("LightReceiver_Receiver_Bl") as Texture;
			break;
			
		case 5:
			renderer.material.mainTexture = Resources.Load("LightReceiver_Receiver_Y") as Texture;
			break;
			
		case 6:
			renderer.material.mainTexture = Resources.Load("LightReceiver_Receiver_P") as Texture;
			break;
			
		case 7:
			renderer.material.mainTexture = Resources.Load("LightReceiver_Receiver_T") as Texture;
			break;
		}
	}

	public void Simulate()
	{
		isSimulating = true;
	}

	public void Shutdown()
	{
		isSimulating = false;
		lightReached = false;
		lightPresent = false;
		lightFound = false;
		lightSource = null;
		lightSources.Clear();

		// Stopping coroutines cancels any pending wait, so no explosion follows a reset.
		StopAllCoroutines ();
	}

	public void LookForLight()
	{
		// One ray, half a unit above the pivot along forward, up to 100 units, limited to
		// layerTools.
		Ray ray = new Ray(new Vector3(transform.position.x, transform.position.y + 0.5f, transform.position.z), transform.forward);
		
		RaycastHit hit;

		if (Physics.Raycast(ray, out hit, 100f, layerTools.value)) {
			foreach(GameObject lightGO in lightSources){
				if(hit.transform.gameObject.GetInstanceID()==lightGO.GetInstanceID()){

					lightSource = hit.transform.gameObject;
					_ToolIdentifier toolID = lightSource.GetComponent<_ToolIdentifier>();
					// splitterID picks the splitter's left (0) or right (1) output color; other
					// values give -1, which mismatches colorIDs 0-7 and leads to the invalid path.
					if(toolID.toolID == 5){ //*****CHECK FOR SPLITTER ID********
						int splitterID;
						switch(myID.splitterID){
							case 0:
							splitterID = toolID.colorID_L;
							break;

							case 1:
							splitterID = toolID.colorID_R;
							break;

							default:
							splitterID = -1;
							break;
						}

						// lightFound is set in both branches, so the search stops after the first
						// listed hit. The verdict is fixed now, but its effect waits for the
						// particles.
						if(splitterID == myID.colorID)
						{
							lightFound = true;
							StartCoroutine("WaitForLight_Valid");
						} else {
							lightFound = true;
							StartCoroutine("WaitForLight_Invalid");
						}


					} else { //*****CHECK FOR NORMAL ID****************************

						if(toolID.colorID == myID.colorID){
							lightFound = true;
							StartCoroutine("WaitForLight_Valid");
						} else {
							lightFound = true;
							StartCoroutine("WaitForLight_Invalid");
						}
					}
				}
			}
		}


	}

	IEnumerator WaitForLight_Valid()
	{
		
		// A matching color only ends the wait; nothing else happens when the light arrives.
		while (!lightReached) {
			yield return null;
		}
	}

	
	IEnumerator WaitForLight_Invalid()
	{
		while (!lightReached) {
			yield return null;
		}
		
		// A mismatched color explodes at this tool once the particles actually reach it.
		GameObject kaboom = (GameObject) Instantiate(objExplosion, transform.position, Quaternion.identity);
	}
}
