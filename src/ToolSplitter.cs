/*
 * Splits an incoming beam in two. After another tool registers itself in lightSources, Update
 * polls LookForLight along the front ray, and a match sets this tool's colorID from that source
 * and calls SendLight. SendLight turns the one input color into a left and a right output color
 * and stores them in colorID_L and colorID_R. It also marks each tool hit by the side rays with
 * the output it should take and registers itself with those tools. WaitForLight then waits for the
 * incoming particles before both beams play, while editing and Shutdown follow the reflector's
 * pattern with every per-side component doubled.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class ToolSplitter : MonoBehaviour
{	
	public bool isSimulating = false;
	public bool mouseLeft = false;
	public bool lightReached = false;
	public bool lightPresent = false;
	public bool lightFound = false;
	public GameObject lightSource;
	/// <summary>
	/// Lists only tools that have aimed their ray at this one; a ray hit on anything else is
	/// ignored.
	/// </summary>
	public List<GameObject> lightSources = new List<GameObject>();
	private _ToolIdentifier myID;
	private MapBlockColor myColorizer_L;
	private MapBlockColor myColorizer_R;
	private ParticleSystem myParSystem_L;
	private ParticleSystem myParSystem_R;
	public LayerMask layerTools;
	
	// UI elements
	private GameObject MainUI;
	private uGUI_ToolEditor c_ToolEditor;
	
	// Colors
	private Color cR = new Color(255,0,0);
	private Color cG = new Color(0,255,0);
	private Color cB = new Color(0,0,255);
	private Color cW = new Color(255,255,255);
	private Color cBl = new Color(0,0,0);
	
	void Start()
	{	
		MainUI = GameObject.Find("UIController");
		c_ToolEditor = MainUI.GetComponent<uGUI_ToolEditor>();
		myID = GetComponent<_ToolIdentifier>();
		// GetComponentsInChildren is called once per line; the first and second MapBlockColor
		// found, and the first and second ParticleSystem below, become the left and right sides,
		// so at least two of each must exist as children.
		myColorizer_L = GetComponentsInChildren<MapBlockColor>()[0];
		myColorizer_R = GetComponentsInChildren<MapBlockColor>()[1];
		myParSystem_L = GetComponentsInChildren<ParticleSystem>()[0];
		myParSystem_R = GetComponentsInChildren<ParticleSystem>()[1];
	}
	
	void Update()
	{	
		// Polls every frame until a registered source lines up with the front ray.
		if ( lightPresent && !lightFound ) { LookForLight(); }
	}
	
	void OnMouseDown ()
	{
		mouseLeft = false;
	}
	
	void OnMouseUp()
	{
		// TOUCH CHECK
		if ( Input.touchCount > 0 )
		{	
			// A click opens the editor only when it is off the UI, the pointer has not left the
			// tool, the scene index is 2 and no simulation runs.
			if ( !EventSystem.current.IsPointerOverGameObject( Input.GetTouch(0).fingerId ) && !mouseLeft && Application.loadedLevel == 2 && !isSimulating )
			{
				EnterEditMode();
			}
		}
		else
		{
			// MOUSE CHECK
			if ( !EventSystem.current.IsPointerOverGameObject() && !mouseLeft && Application.loadedLevel == 2 && !isSimulating )
			{
				EnterEditMode();
			}
		}
	}
	
	void OnMouseExit()
	{
		mouseLeft = true;
	}
	
	void OnParticleCollision(GameObject other)
	{
		// Only particles whose system is parented to the chosen source set lightReached.
		GameObject particle = other.transform.parent.gameObject;
		if ( lightSource && particle.GetInstanceID() == lightSource.GetInstanceID() )
		{
			lightReached = true;
		}
	}
	
	void EnterEditMode()
	{	
		// Cancel other tools
		GameObject[] tools = GameObject.FindGameObjectsWithTag("Tool");
		// Every tagged tool, this one included, is reset before this one is tinted green, so the
		// order of these two steps matters.
		foreach ( GameObject obj in tools )
		{
			_ToolIdentifier id = obj.GetComponent<_ToolIdentifier>();
			
			switch ( id.toolID )
			{
				case 1:
					obj.GetComponent<ToolEmitter>().LeaveEditMode();
					break;
				case 2:
					obj.GetComponent<ToolReceiver>().LeaveEditMode();
					break;
				case 3:
					obj.GetComponent<ToolReflector>().LeaveEditMode();
					break;
				case 4:
					obj.GetComponent<ToolMixer>().LeaveEditMode();
					break;
				case 5:
					obj.GetComponent<ToolSplitter>().LeaveEditMode();
					break;
				case 6:
					obj.GetComponent<ToolBlock>().LeaveEditMode();
					break;
			}
			
		}
		
		// Set own to editmode
		this.renderer.materials[0].color = Color.green;
		this.renderer.materials[1].color = Color.green;	
		c_ToolEditor.SendToEditor(gameObject);
	}
	
	// Revert back
	public void LeaveEditMode()
	{
		this.renderer.materials[0].color = Color.white;
		this.renderer.materials[1].color = Color.white;	
	}
	
	// Start
	public void Simulate()
	{
		isSimulating = true;
	}
	
	// Stop
	public void Shutdown()
	{
		// Clears both sides, meaning splitter links, particle systems and colorizers, and stops a
		// pending WaitForLight.
		isSimulating = false;
		lightReached = false;
		lightPresent = false;
		lightFound = false;
		lightSource = null;
		lightSources.Clear();
		myID.splitterID = 0;
		myID.splitterID2 = 0;
		myID.aSplitter = null;
		myID.aSplitter2 = null;
		
		myParSystem_L.Stop();
		myParSystem_L.Clear();
		myParSystem_R.Stop();
		myParSystem_R.Clear();
		
		myColorizer_L.gameObject.SetActive(true);
		myColorizer_R.gameObject.SetActive(true);
		myColorizer_L.Shutdown();
		myColorizer_R.Shutdown();
		StopAllCoroutines();
	}
	
	// Look for light
	public void LookForLight()
	{	
		// Light is accepted only from the front, half a unit above the pivot and within 100 units.
		Ray rayF = new Ray(new Vector3(transform.position.x, transform.position.y + 0.5f, transform.position.z), transform.forward);
		RaycastHit hit;
		
		// Front ray
		if ( Physics.Raycast(rayF, out hit, 100.0f, layerTools.value) )
		{
			foreach ( GameObject source in lightSources )
			{
				if (hit.transform.gameObject.GetInstanceID() == source.GetInstanceID())
				{
					lightSource = hit.transform.gameObject;
					_ToolIdentifier id = lightSource.GetComponent<_ToolIdentifier>();
					// A splitter upstream hands this tool colorID_L when splitterID is 0 and
					// colorID_R when it is 1.
					if ( id.toolID == 5 ) {
						switch ( myID.splitterID )
						{
							case 0:
								myID.colorID = id.colorID_L;
								break;
							case 1:
								myID.colorID = id.colorID_R;
								break;
						}
					} else {
						myID.colorID = id.colorID;
					}

					// lightFound stops further polling from Update.
					lightFound = true;
					SendLight();
				}
			}
		}
	}
	
	// Send light
	public void SendLight()
	{	
		// Make rays for splitting
		switch ( myID.colorID )
		{
			// Cases 0 to 4 send the same color out of both sides, while cases 5, 6 and 7 each
			// split into two of the ids 0, 1 and 2; for example, colorID 6 leaves as 0 on the left
			// and 2 on the right. Any other id leaves both colors and outputs unchanged.
			case 0:
				myParSystem_L.startColor = cR;
				myParSystem_R.startColor = cR;
				myID.colorID_L = 0;
				myID.colorID_R = 0;
				break;
			case 1:
				myParSystem_L.startColor = cG;
				myParSystem_R.startColor = cG;
				myID.colorID_L = 1;
				myID.colorID_R = 1;
				break;
			case 2:
				myParSystem_L.startColor = cB;
				myParSystem_R.startColor = cB;
				myID.colorID_L = 2;
				myID.colorID_R = 2;
				break;
			case 3:
				myParSystem_L.startColor = cW;
				myParSystem_R.startColor = cW;
				myID.colorID_L = 3;
				myID.colorID_R = 3;
				break;
			case 4:
				myParSystem_L.startColor = cBl;
				myParSystem_R.startColor = cBl;
				myID.colorID_L = 4;
				myID.colorID_R = 4;
				break;
			case 5:
				myParSystem_L.startColor = cR;
				myParSystem_R.startColor = cG;
				myID.colorID_L = 0;
				myID.colorID_R = 1;
				break;	
			case 6:
				myParSystem_L.startColor = cR;
				myParSystem_R.startColor = cB;
				myID.colorID_L = 0;
				myID.colorID_R = 2;
				break;	
			case 7:
				myParSystem_L.startColor = cG;
				myParSystem_R.startColor = cB;
				myID.colorID_L = 1;
				myID.colorID_R = 2;
				break;	
		}
		
		// Check for tools
		Ray rayL = new Ray(new Vector3(transform.position.x, transform.position.y + 0.5f, transform.position.z), -transform.right);
		Ray rayR = new Ray(new Vector3(transform.position.x, transform.position.y + 0.5f, transform.position.z), transform.right);
		RaycastHit hitL;
		RaycastHit hitR;
		
		// Left hit!
		if ( Physics.Raycast(rayL, out hitL, 100.0f, layerTools.value ) )
		{
			// The first splitter to reach a tool fills aSplitter and splitterID, and a second
			// fills aSplitter2 and splitterID2. The left ray writes 1 and the right ray writes 0,
			// the value the receiving side's LookForLight reads to choose colorID_R or colorID_L.
			_ToolIdentifier id = hitL.transform.gameObject.GetComponent<_ToolIdentifier>();
			if ( id.aSplitter == null ) {
				id.aSplitter = gameObject;			
				id.splitterID = 1;
			} else {
				id.aSplitter2 = gameObject;
				id.splitterID2 = 1;
			}
			
			// The hit tool is flagged lightPresent and this object is appended to its
			// lightSources; toolID 1 and unlisted ids get nothing.
			switch ( id.toolID )
			{					
				case 1:
					break;
				case 2:
					ToolReceiver receiverControlL = hitL.transform.gameObject.GetComponent<ToolReceiver>();
					receiverControlL.lightPresent = true;
					receiverControlL.lightSources.Add(gameObject);
					break;
				case 3:
					ToolReflector reflectorControlL = hitL.transform.gameObject.GetComponent<ToolReflector>();
					reflectorControlL.lightPresent = true;
					reflectorControlL.lightSources.Add(gameObject);
					break;
				case 4:
					ToolMixer mixerControlL = hitL.transform.gameObject.GetComponent<ToolMixer>();
					mixerControlL.lightPresent = true;
					mixerControlL.lightSources.Add(gameObject);
					break;
				case 5:
					ToolSplitter splitterControlL = hitL.transform.gameObject.GetComponent<ToolSplitter>();
					splitterControlL.lightPresent = true;
					splitterControlL.lightSources.Add(gameObject);
					break;
			}
		}
		
		// Right hit!
		if ( Physics.Raycast(rayR, out hitR, 100.0f, layerTools.value ) )
		{
			// Same marking as for the left ray, but writing 0.
			_ToolIdentifier id = hitR.transform.gameObject.GetComponent<_ToolIdentifier>();
			if ( id.aSplitter == null ) {
				id.aSplitter = gameObject;			
				id.splitterID = 0;
			} else {
				id.aSplitter2 = gameObject;
				id.splitterID2 = 0;
			}
			
			switch ( id.toolID )
			{					
				case 1:
					break;
				case 2:
					ToolReceiver receiverControlL = hitR.transform.gameObject.GetComponent<ToolReceiver>();
					receiverControlL.lightPresent = true;
					receiverControlL.lightSources.Add(gameObject);
					break;
				case 3:
					ToolReflector reflectorControlL = hitR.transform.gameObject.GetComponent<ToolReflector>();
					reflectorControlL.lightPresent = true;
					reflectorControlL.lightSources.Add(gameObject);
					break;
				case 4:
					ToolMixer mixerControlL = hitR.transform.gameObject.GetComponent<ToolMixer>();
					mixerControlL.lightPresent = true;
					mixerControlL.lightSources.Add(gameObject);
					break;
				case 5:
					ToolSplitter splitterControlL = hitR.transform.gameObject.GetComponent<ToolSplitter>();
					splitterControlL.lightPresent = true;
					splitterControlL.lightSources.Add(gameObject);
					break;
			}
		}
		
		// Started by name; StopAllCoroutines in Shutdown stops it either way.
		StartCoroutine("WaitForLight");
	}
	
	// Wait for light
	IEnumerator WaitForLight()
	{
		// Polls once per frame until this splitter's own input light arrives.
		while(!lightReached)
		{
			yield return null;
		}
		
		// Both sides start together, each colorizer taking its own output color from SendLight.
		myParSystem_L.Play();
		myColorizer_L.colorID = myID.colorID_L;
		myColorizer_L.directID = string.Empty;
		myColorizer_L.isColoring = true;
		myParSystem_R.Play();
		myColorizer_R.colorID = myID.colorID_R;
		myColorizer_R.directID = string.Empty;
		myColorizer_R.isColoring = true;
				
		// Sound effects play unless the stored preference is 0.
		if ( Convert.ToBoolean(PlayerPrefs.GetInt("s_soundeffects", 1)) )
		{
			audio.Play();
		}
	}
}
