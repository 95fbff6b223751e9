/*
 * Redirects a beam during a simulation. Once another tool has added itself to lightSources, Update
 * polls LookForLight, which casts rays forward and to the left. When a ray hits a registered
 * source, LookForLight copies that source's color and calls SendLight to emit along the other
 * axis. SendLight colors the particle system, registers this object with whatever tool its
 * outgoing ray hits, and starts WaitForLight, which plays the beam only after OnParticleCollision
 * confirms that particles from the chosen source arrived. Clicking the tool outside a simulation
 * selects it for the editor, and Shutdown clears all of this state.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class ToolReflector : MonoBehaviour
{	
	/// <summary>
	/// Set by Simulate and cleared by Shutdown; while it is true, clicks no longer open the editor.
	/// </summary>
	public bool isSimulating = false;
	/// <summary>
	/// Set when the pointer exits the collider and reset on press, so a release after dragging off
	/// the tool is not treated as a click.
	/// </summary>
	public bool mouseLeft = false;
	/// <summary>
	/// Gate for WaitForLight; it is set only by a particle collision from lightSource.
	/// </summary>
	public bool lightReached = false;
	/// <summary>
	/// Set by an upstream tool's SendLight when its ray hits this one; together with lightFound it
	/// decides whether Update keeps polling.
	/// </summary>
	public bool lightPresent = false;
	/// <summary>
	/// Once true, Update stops calling LookForLight, so the incoming source is chosen once per
	/// simulation.
	/// </summary>
	public bool lightFound = false;
	public GameObject lightSource;
	/// <summary>
	/// Tools whose outgoing ray hit this one; LookForLight accepts a ray hit only on one of these.
	/// Other tools append entries and Shutdown clears them.
	/// </summary>
	public List<GameObject> lightSources = new List<GameObject>();
	private _ToolIdentifier myID;
	private MapBlockColor myColorizer;
	private ParticleSystem myParSystem;
	/// <summary>
	/// Layers tested by every raycast here; only objects on these layers can be found or lit.
	/// </summary>
	public LayerMask layerTools;
	
	// UI elements
	private GameObject MainUI;
	private uGUI_ToolEditor c_ToolEditor;
	
	// Colors
	private Color cR = new Color(255,0,0);
	/// <summary>
	/// Together with cR above, SendLight picks these eight colors by colorID 0 to 7 in declaration
	/// order.
	/// </summary>
	private Color cG = new Color(0,255,0);
	private Color cB = new Color(0,0,255);
	private Color cW = new Color(255,255,255);
	private Color cBl = new Color(0,0,0);
	private Color cY = new Color(255,255,0);
	private Color cP = new Color(255,0,255);
	private Color cT = new Color(0,255,255);
	
	/// <summary>
	/// Finds the editor through the object named UIController, which must exist in the scene; the
	/// tool itself needs a _ToolIdentifier plus a child MapBlockColor and ParticleSystem.
	/// </summary>
	void Start()
	{	
		MainUI = GameObject.Find("UIController");
		c_ToolEditor = MainUI.GetComponent<uGUI_ToolEditor>();
		myID = GetComponent<_ToolIdentifier>();
		myColorizer = GetComponentInChildren<MapBlockColor>();
		myParSystem = GetComponentInChildren<ParticleSystem>();
	}
	
	void Update()
	{	
		// Polls every frame until a registered source lines up with one of the two rays.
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
			// A click counts only when the touch is not over a UI element, the pointer did not
			// leave the tool, the loaded scene index is 2 and no simulation runs.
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
		// The collision reports the emitting particle system, and its parent is the tool that owns
		// it; comparing that parent with the chosen source ignores light from any other tool.
		GameObject particle = other.transform.parent.gameObject;
		if ( lightSource && particle.GetInstanceID() == lightSource.GetInstanceID() )
		{
			lightReached = true;
		}
	}
	
	/// <summary>
	/// Resets every tagged tool, this one included, before turning this one green, so the order of
	/// the two steps matters; the switch maps toolID 1 to 6 to a component type and skips any other
	/// id.
	/// </summary>
	void EnterEditMode()
	{	
		// Cancel other tools
		GameObject[] tools = GameObject.FindGameObjectsWithTag("Tool");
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
		// The renderer needs at least two materials, and both are tinted.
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
		// Returns the tool to its pre-simulation state; the splitter links in _ToolIdentifier are
		// cleared so a later simulation can reassign them, and StopAllCoroutines ends any
		// WaitForLight still waiting for lightReached.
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
		
		myParSystem.Stop();
		myParSystem.Clear();
		
		myColorizer.gameObject.SetActive(true);
		myColorizer.Shutdown();
		StopAllCoroutines();
	}
	
	// Look for light
	public void LookForLight()
	{	
		// Both rays start half a unit above the pivot and reach 100 units; the front and the left
		// are the two faces that can receive light.
		Ray rayF = new Ray(new Vector3(transform.position.x, transform.position.y + 0.5f, transform.position.z), transform.forward);
		Ray rayL = new Ray(new Vector3(transform.position.x, transform.position.y + 0.5f, transform.position.z), -transform.right);
		RaycastHit hitA;
		RaycastHit hitB;
		
		// Front ray
		if ( Physics.Raycast(rayF, out hitA, 100.0f, layerTools.value) )
		{
			foreach ( GameObject source in lightSources )
			{
				if (hitA.transform.gameObject.GetInstanceID() == source.GetInstanceID())
				{
					lightSource = hitA.transform.gameObject;
					_ToolIdentifier id = lightSource.GetComponent<_ToolIdentifier>();
					// From a splitter, splitterID picks which of its two output colors this tool
					// receives: 0 takes colorID_L and 1 takes colorID_R. The splitter set
					// splitterID when its ray hit this tool.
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

					// Light arriving from the front leaves through the left (direction 1).
					lightFound = true;
					SendLight(1);
				}
			}
		}
		
		// Left ray
		if ( Physics.Raycast(rayL, out hitB, 100.0f, layerTools.value) )
		{
			// This is checked after the front ray, so if both rays match a source, lightSource and
			// colorID end up taken from this hit.
			foreach ( GameObject source in lightSources )
			{
				if (hitB.transform.gameObject.GetInstanceID() == source.GetInstanceID())
				{	
					lightSource = hitB.transform.gameObject;
					_ToolIdentifier id = lightSource.GetComponent<_ToolIdentifier>();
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
					
					// Light arriving from the left leaves through the front (direction 0).
					lightFound = true;
					SendLight(0);
				}
			}
		}
	}
	
	// Send light
	public void SendLight(int dirID)
	{	
		// Find correct color
		switch ( myID.colorID )
		{
			// A colorID outside 0 to 7 leaves startColor as it was.
			case 0:
				myParSystem.startColor = cR;
				break;
			case 1:
				myParSystem.startColor = cG;
				break;
			case 2:
				myParSystem.startColor = cB;
				break;
			case 3:
				myParSystem.startColor = cW;
				break;
			case 4:
				myParSystem.startColor = cBl;
				break;
			case 5:
				myParSystem.startColor = cY;
				break;	
			case 6:
				myParSystem.startColor = cP;
				break;	
			case 7:
				myParSystem.startColor = cT;
				break;	
		}
		
		// Check for tools
		if ( dirID == 0 )
		{
			// Direction 0 emits forward with the particle system at its default rotation.
			Ray rayF = new Ray(new Vector3(transform.position.x, transform.position.y + 0.5f, transform.position.z), transform.forward);
			myParSystem.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
			RaycastHit hit;
			
			// Hit!
			if ( Physics.Raycast(rayF, out hit, 100.0f, layerTools.value ) )
			{	
				// Each receiving type is flagged lightPresent and gets this object in its
				// lightSources, which its own LookForLight needs; toolID 1 and any unlisted id get
				// nothing.
				_ToolIdentifier id = hit.transform.gameObject.GetComponent<_ToolIdentifier>();
				switch ( id.toolID )
				{					
					case 1:
						break;
					case 2:
						ToolReceiver receiverControl = hit.transform.gameObject.GetComponent<ToolReceiver>();
						receiverControl.lightPresent = true;
						receiverControl.lightSources.Add(gameObject);
						break;
					case 3:
						ToolReflector reflectorControl = hit.transform.gameObject.GetComponent<ToolReflector>();
						reflectorControl.lightPresent = true;
						reflectorControl.lightSources.Add(gameObject);
						break;
					case 4:
						ToolMixer mixerControl = hit.transform.gameObject.GetComponent<ToolMixer>();
						mixerControl.lightPresent = true;
						mixerControl.lightSources.Add(gameObject);
						break;
					case 5:
						ToolSplitter splitterControl = hit.transform.gameObject.GetComponent<ToolSplitter>();
						splitterControl.lightPresent = true;
						splitterControl.lightSources.Add(gameObject);
						break;
				}
			}
		}
		
		if ( dirID == 1 )
		{
			Ray rayL = new Ray(new Vector3(transform.position.x, transform.position.y + 0.5f, transform.position.z), -transform.right);
			// A 270 degree yaw turns the particle system from forward to the left, matching rayL.
			myParSystem.transform.localRotation = Quaternion.Euler(0.0f, 270.0f, 0.0f);
			RaycastHit hit;
			
			// Hit!
			if ( Physics.Raycast(rayL, out hit, 100.0f, layerTools.value ) )
			{
				_ToolIdentifier id = hit.transform.gameObject.GetComponent<_ToolIdentifier>();
				switch ( id.toolID )
				{					
					case 1:
						break;
					case 2:
						ToolReceiver receiverControl = hit.transform.gameObject.GetComponent<ToolReceiver>();
						receiverControl.lightPresent = true;
						receiverControl.lightSources.Add(gameObject);
						break;
					case 3:
						ToolReflector reflectorControl = hit.transform.gameObject.GetComponent<ToolReflector>();
						reflectorControl.lightPresent = true;
						reflectorControl.lightSources.Add(gameObject);
						break;
					case 4:
						ToolMixer mixerControl = hit.transform.gameObject.GetComponent<ToolMixer>();
						mixerControl.lightPresent = true;
						mixerControl.lightSources.Add(gameObject);
						break;
					case 5:
						ToolSplitter splitterControl = hit.transform.gameObject.GetComponent<ToolSplitter>();
						splitterControl.lightPresent = true;
						splitterControl.lightSources.Add(gameObject);
						break;
				}
			}
		}
		
		// The beam is not played yet; WaitForLight holds it back until this tool's own incoming
		// light has arrived.
		StartCoroutine(WaitForLight(dirID));
	}
	
	// Wait for light
	IEnumerator WaitForLight(int dirID)
	{
		// Checks lightReached once per frame; otherwise the coroutine runs until it is stopped.
		while(!lightReached)
		{
			yield return null;
		}
		
		myParSystem.Play();
		// The colorizer takes this tool's colorID, and directID is cleared.
		myColorizer.colorID = myID.colorID;
		myColorizer.directID = string.Empty;
		myColorizer.isColoring = true;
		
		// Sound plays unless the stored s_soundeffects value is 0; when the key is missing it
		// defaults to 1.
		if ( Convert.ToBoolean(PlayerPrefs.GetInt("s_soundeffects", 1)) )
		{
			audio.Play();
		}
	}
}
