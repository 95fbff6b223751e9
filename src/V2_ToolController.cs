/*
 * Holds the shared state of one placed tool (type number, own color, light and color arriving on
 * each side, simulation flag), which the per-type tool components on the same object read every
 * physics step. Start builds four side trigger boxes and, for emitters and receivers, picks a
 * color texture. A mouse or touch release selects the tool for editing when the loaded level and
 * tool type allow it: every other tagged tool's highlight is cleared, then this object goes to the
 * editor UI. Simulate raises the flag the other components wait for. Shutdown lowers it, clears
 * each side's light and resets the matching component so a later Simulate starts over.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.EventSystems;


public class V2_ToolController : MonoBehaviour
{
		// INSPECTOR VARIABLES
		
		public int toolID;
		public int blockID;
		/// <summary>
		/// Index into the 0–7 color switches here and in V2_ToolEmitter; for a receiver it is the
		/// color its front input must match.
		/// </summary>
		public int colorID;
		public float distanceFromPoint;
		
		/// <summary>
		/// Color of light arriving on each side; the mixers, receiver and reflector turn these into
		/// IDs with ColorExtension.ColorToID or copy them straight into particle start colors.
		/// </summary>
		public Color colorID_F;
		public Color colorID_B;
		public Color colorID_L;
		public Color colorID_R;
		
		/// <summary>
		/// True when the pointer left the tool between press and release; OnMouseUp then ignores
		/// the release.
		/// </summary>
		public bool mouseLeft;
		
		/// <summary>
		/// The type components need these set before they emit; Shutdown clears all four.
		/// </summary>
		public bool lightOnF;
		public bool lightOnB;
		public bool lightOnL;
		public bool lightOnR;
		/// <summary>
		/// Read every FixedUpdate by the type components; set only by Simulate and cleared by
		/// Shutdown here.
		/// </summary>
		public bool isSimulating;
		
		/// <summary>
		/// Parent for the four side boxes; if unassigned, Start makes none and only logs a warning.
		/// </summary>
		public GameObject objColliders;
		
		/// <summary>
		/// Palette the emitter and mixers copy into particle start colors; as public serialized
		/// fields, values set in the inspector replace these defaults.
		/// </summary>
		public Color colR = new Color (1, 0, 0);
		public Color colG = new Color (0, 1, 0);
		public Color colB = new Color (0, 0, 1);
		public Color colY = new Color (1, 1, 0);
		public Color colP = new Color (1, 0, 1);
		public Color colC = new Color (0, 1, 1);
		public Color colW = new Color (1, 1, 1);
		public Color colX = new Color (0, 0, 0);

		
	
	// PRIVATE VARIABLES
			
		private BoxCollider fCollider;
		private BoxCollider bCollider;
		private BoxCollider rCollider;
		private BoxCollider lCollider;
		
		private uGUI_ToolEditor c_ToolEditor;




	
	/// <summary>
	/// Builds the side boxes first, then applies the emitter or receiver texture; there is no other
	/// setup, so a tool of any other type keeps its material as authored.
	/// </summary>
	void Start ()
	{
		// GameObject.Find returns null if no object is named UIController, and the GetComponent
		// call then throws, so Start stops before any boxes are built.
		GameObject goUIController	= GameObject.Find("UIController");
		c_ToolEditor				= goUIController.GetComponent<uGUI_ToolEditor>();
		
		
		// CREATE COLLIDERS
		
		if(objColliders)
		{
			// Each side box is a child of objColliders that keeps its local transform
			// (worldPositionStays false). It sits on built-in layer 2, Ignore Raycast, so it stays
			// out of raycasts such as those behind OnMouse events. Each is offset half a unit
			// toward its side: F +z, B −z, L −x, R +x, all raised 0.5 in y.
			GameObject localF							= new GameObject("fCollider");
			localF.transform.SetParent(objColliders.transform, false);
			localF.layer 								= 2;
			localF.AddComponent<V2_ToolCollider>();
			fCollider 								= localF.AddComponent(typeof(BoxCollider)) as BoxCollider;
			fCollider.center                       	= new Vector3(0, 0.5f, 0.5f);
			fCollider.size                         	= new Vector3(2.5f, 2.5f, 2.5f);
			
			GameObject localB 						= new GameObject("bCollider");
			localB.transform.SetParent(objColliders.transform, false);
			localB.layer 							= 2;
			localB.AddComponent<V2_ToolCollider>();
			bCollider 								= localB.AddComponent(typeof(BoxCollider)) as BoxCollider;
			bCollider.center                       	= new Vector3(0, 0.5f, -0.5f);
			bCollider.size                         	= new Vector3(2.5f, 2.5f, 2.5f);
			
			GameObject localL 						= new GameObject("lCollider");
			localL.transform.SetParent(objColliders.transform, false);
			localL.layer 							= 2;
			localL.AddComponent<V2_ToolCollider>();
			lCollider 								= localL.AddComponent(typeof(BoxCollider)) as BoxCollider;
			lCollider.center                       	= new Vector3(-0.5f, 0.5f, 0);
			lCollider.size                         	= new Vector3(2.5f, 2.5f, 2.5f);
			
			GameObject localR 						= new GameObject("rCollider");
			localR.transform.SetParent(objColliders.transform, false);
			localR.layer 							= 2;
			localR.AddComponent<V2_ToolCollider>();
			rCollider 								= localR.AddComponent(typeof(BoxCollider)) as BoxCollider;
			rCollider.center                       	= new Vector3(0.5f, 0.5f, 0);
			rCollider.size                         	= new Vector3(2.5f, 2.5f, 2.5f);
			
			
			// SCALE DOWN COLLIDERS FOR TOOLBLOCK
			
			if(toolID == 6)
			{
				// Scaling the child transform scales its box too: the 2.5 size becomes a
				// 1.125-unit cube, and the 0.5 offsets shrink to 0.225.
				Vector3 smallColScale = new Vector3(0.45f, 0.45f, 0.45f);
				fCollider.transform.localScale 	= smallColScale;
				bCollider.transform.localScale 	= smallColScale;
				lCollider.transform.localScale 	= smallColScale;
				rCollider.transform.localScale 	= smallColScale;
			}
		}
		else
		{
			Debug.LogWarning(this.gameObject.name + " could not create colliders.");
		}
		
		
		// SET SIDE COLOR FOR EMITTER
		
		if(toolID == 1)
		{
			// Only colorID 0–7 set a texture; any other value keeps the material's current one.
			// The same table appears in LeaveEditMode, so the two must change together.
			switch(colorID)
			{
				case 0: // RED
					renderer.material.mainTexture = Resources.Load("LightEmitter_Emitter_R") as Texture;
					break;
				
				case 1: // GREEN
					renderer.material.mainTexture = Resources.Load("LightEmitter_Emitter_G") as Texture;
					break;
					
				case 2: // BLUE
					renderer.material.mainTexture = Resources.Load("LightEmitter_Emitter_B") as Texture;
					break;
					
				case 3: // WHITE
					renderer.material.mainTexture = Resources.Load("LightEmitter_Emitter_W") as Texture;
					break;
					
				case 4: // BLACK
					renderer.material.mainTexture = Resources.Load("LightEmitter_Emitter_Bl") as Texture;
					break;
					
				case 5: // YELLOW
					renderer.material.mainTexture = Resources.Load("LightEmitter_Emitter_Y") as Texture;
					break;
					
				case 6: // MAGENTA
					renderer.material.mainTexture = Resources.Load("LightEmitter_Emitter_P") as Texture;
					break;
					
				case 7: // CYAN
					renderer.material.mainTexture = Resources.Load("LightEmitter_Emitter_T") as Texture;
					break;
			}
		}
		
		
		// SET SIDE COLOR FOR RECEIVER
		
		if(toolID == 2)
		{
			// Same lookup as the emitter branch, using the LightReceiver texture names.
			switch(colorID)
			{
				case 0: // RED
					renderer.material.mainTexture = Resources.Load("LightReceiver_Receiver_R") as Texture;
					break;
				
				case 1: // GREEN
					renderer.material.mainTexture = Resources.Load("LightReceiver_Receiver_G") as Texture;
					break;
					
				case 2: // BLUE
					renderer.material.mainTexture = Resources.Load("LightReceiver_Receiver_B") as Texture;
					break;
					
				case 3: // WHITE
					renderer.material.mainTexture = Resources.Load("LightReceiver_Receiver_W") as Texture;
					break;
					
				case 4: // BLACK
					renderer.material.mainTexture = Resources.Load("LightReceiver_Receiver_Bl") as Texture;
					break;
					
				case 5: // YELLOW
					renderer.material.mainTexture = Resources.Load("LightReceiver_Receiver_Y") as Texture;
					break;
					
				case 6: // MAGENTA
					renderer.material.mainTexture = Resources.Load("LightReceiver_Receiver_P") as Texture;
					break;
					
				case 7: // CYAN
					renderer.material.mainTexture = Resources.Load("LightReceiver_Receiver_T") as Texture;
					break;
			}
		}
	}


	
	/// <summary>
	/// A release selects the tool only if the press began on it, the pointer never left it and the
	/// release was not over a UI element.
	/// </summary>
	void OnMouseUp()
	{
		// On mobile the UI check uses touch 0's finger id; with no touch active the release is
		// ignored.
		if(Application.isMobilePlatform)
		{
			if(Input.touchCount>0)
			{
				if(!EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId) && !mouseLeft)
				{
					// Level index 1 lets only types 1, 2 and 6 be edited; index 2 allows types 3,
					// 4, 5, 7 and 8, and only while not simulating. Any other level or type does
					// nothing.
					if(Application.loadedLevel == 1)
					{
						if(toolID == 1 || toolID == 2 || toolID == 6)
						{
							EnterEditMode();
						}
					}
					
					if(Application.loadedLevel == 2 && !isSimulating)
					{
						if(toolID == 3 || toolID == 4 || toolID == 5 || toolID == 7 || toolID == 8)
						{
							EnterEditMode();
						}
					}
				}
			}
		}
		else
		{
			// Desktop path makes the same checks, using the default pointer for the UI test.
			if(!EventSystem.current.IsPointerOverGameObject() && !mouseLeft)
			{
				if(Application.loadedLevel == 1)
				{
					if(toolID == 1 || toolID == 2 || toolID == 6)
					{
						EnterEditMode();
					}
				}
				
				if(Application.loadedLevel == 2 && !isSimulating)
				{
					if(toolID == 3 || toolID == 4 || toolID == 5 || toolID == 7 || toolID == 8)
					{
						EnterEditMode();
					}
				}
			}
		}
	}
	
	void OnMouseDown()
	{
		// Reset on each press, so only an exit between press and release cancels the click.
		mouseLeft = false;
	}
	
	void OnMouseExit()
	{
		mouseLeft = true;
	}


	
	void EnterEditMode()
	{
		// Every object tagged Tool must carry a V2_ToolController, or GetComponent returns null
		// and the loop throws. The loop also calls LeaveEditMode on this tool; the highlight below
		// comes after it, so the previous selection is cleared before this one turns green.
		GameObject[] gos	= GameObject.FindGameObjectsWithTag("Tool");
		foreach(GameObject go in gos)
		{
			V2_ToolController c_ToolController = go.GetComponent<V2_ToolController>();
			c_ToolController.LeaveEditMode();
		}
		
		// Non-toolblock tools tint two material slots and so need at least two; the toolblock
		// tints only slot 0, in a darker green.
		if(toolID != 6)
		{
			renderer.materials[0].color 	= Color.green;
			renderer.materials[1].color 	= Color.green;
		}
		else
		{
			renderer.materials[0].color 	= new Color(0, 0.5f, 0);
		}
		
		// The editor receives the whole GameObject, so it can reach this controller and its
		// sibling components.
		c_ToolEditor.SendToEditor(this.gameObject);
	}
	
	/// <summary>
	/// Restores the untinted look, white or mid grey for the toolblock, and reapplies the texture
	/// for the current colorID.
	/// </summary>
	public void LeaveEditMode()
	{
		if(toolID != 6)
		{
			renderer.materials[0].color 	= Color.white;
			renderer.materials[1].color		= Color.white;	
		}
		else
		{
			renderer.materials[0].color 	= new Color(0.5f, 0.5f, 0.5f);
		}
		
		if(toolID == 1)
		{
			switch(colorID)
			{
				case 0: // RED
					renderer.material.mainTexture = Resources.Load("LightEmitter_Emitter_R") as Texture;
					break;
				
				case 1: // GREEN
					renderer.material.mainTexture = Resources.Load("LightEmitter_Emitter_G") as Texture;
					break;
					
				case 2: // BLUE
					renderer.material.mainTexture = Resources.Load("LightEmitter_Emitter_B") as Texture;
					break;
					
				case 3: // WHITE
					renderer.material.mainTexture = Resources.Load("LightEmitter_Emitter_W") as Texture;
					break;
					
				case 4: // BLACK
					renderer.material.mainTexture = Resources.Load("LightEmitter_Emitter_Bl") as Texture;
					break;
					
				case 5: // YELLOW
					renderer.material.mainTexture = Resources.Load("LightEmitter_Emitter_Y") as Texture;
					break;
					
				case 6: // MAGENTA
					renderer.material.mainTexture = Resources.Load("LightEmitter_Emitter_P") as Texture;
					break;
					
				case 7: // CYAN
					renderer.material.mainTexture = Resources.Load("LightEmitter_Emitter_T") as Texture;
					break;
			}
		}
		
		if(toolID == 2)
		{
			switch(colorID)
			{
				case 0: // RED
					renderer.material.mainTexture = Resources.Load("LightReceiver_Receiver_R") as Texture;
					break;
				
				case 1: // GREEN
					renderer.material.mainTexture = Resources.Load("LightReceiver_Receiver_G") as Texture;
					break;
					
				case 2: // BLUE
					renderer.material.mainTexture = Resources.Load("LightReceiver_Receiver_B") as Texture;
					break;
					
				case 3: // WHITE
					renderer.material.mainTexture = Resources.Load("LightReceiver_Receiver_W") as Texture;
					break;
					
				case 4: // BLACK
					renderer.material.mainTexture = Resources.Load("LightReceiver_Receiver_Bl") as Texture;
					break;
					
				case 5: // YELLOW
					renderer.material.mainTexture = Resources.Load("LightReceiver_Receiver_Y") as Texture;
					break;
					
				case 6: // MAGENTA
					renderer.material.mainTexture = Resources.Load("LightReceiver_Receiver_P") as Texture;
					break;
					
				case 7: // CYAN
					renderer.material.mainTexture = Resources.Load("LightReceiver_Receiver_T") as Texture;
					break;
			}
		}
	}
	


	/// <summary>
	/// Only raises the flag; each type component reacts on its next FixedUpdate.
	/// </summary>
	public void Simulate()
	{
		isSimulating	= true;
	}
	
	/// <summary>
	/// Each type component emits only when its latch is false, so clearing those latches here is
	/// what lets the next Simulate run again. A toolID outside 1–8 gets only the flag resets.
	/// </summary>
	public void Shutdown()
	{
		isSimulating	= false;
		lightOnF 		= false;
		lightOnB		= false;
		lightOnL		= false;
		lightOnR 		= false;
		
		switch(toolID)
		{
			case 1: // EMITTER
				ShutdownEmitter();
				break;
			
			case 2: // RECEIVER
				ShutdownReceiver();
				break;
				
			case 3: // REFLECTOR
				ShutdownReflector();
				break;
				
			case 4: // MIXER
				ShutdownMixer();
				break;
				
			case 5: // SPLITTER
				ShutdownSplitter();
				break;
			
			case 6: // TOOLBLOCK
				ShutdownToolBlock();
				break;
			
			case 7: // MIXER 3-WAY
				ShutdownMixer3Way();
				break;
				
			case 8: // SPLITTER 3-WAY
				ShutdownSplitter3Way();
				break;
		}
	}
	
	
	/// <summary>
	/// StopAllCoroutines cancels a pending WaitForAudio, which would otherwise start the colorizer
	/// again up to 3.6 s after this reset.
	/// </summary>
	void ShutdownEmitter()
	{
		V2_ToolEmitter c_ToolEmitter = this.GetComponent<V2_ToolEmitter>();
		c_ToolEmitter.isSendingLight = false;
		
		c_ToolEmitter.myColorizer.gameObject.SetActive(true);
		c_ToolEmitter.myColorizer.Shutdown();
		c_ToolEmitter.StopAllCoroutines();
		
		c_ToolEmitter.audio.Stop();
		foreach(ParticleSystem parsys in c_ToolEmitter.myParSystem)
		{
			parsys.Stop();
			parsys.Clear();
		}
	}
	
	void ShutdownReceiver()
	{
		V2_ToolReceiver c_ToolReceiver = this.GetComponent<V2_ToolReceiver>();
		c_ToolReceiver.isLookingForLight = false;
		// Undoes the registration made by LookForLight; the Contains check skips a receiver that
		// never matched.
		if(c_ToolReceiver.c_LevelChecker.myReceivers.Contains(c_ToolReceiver))
		{
			c_ToolReceiver.c_LevelChecker.myReceivers.Remove(c_ToolReceiver);
		}
	}
	
	void ShutdownReflector()
	{
		V2_ToolReflector c_ToolReflector = this.GetComponent<V2_ToolReflector>();
		c_ToolReflector.isSendingLight_F = false;
		c_ToolReflector.isSendingLight_B = false;
		c_ToolReflector.isSendingLight_L = false;
		c_ToolReflector.isSendingLight_R = false;
		
		// Every colorizer and particle system found in Start is reset, whichever sides fired.
		foreach(MapBlockColor mapCol in c_ToolReflector.myColorizer)
		{
			mapCol.gameObject.SetActive(true);
			mapCol.Shutdown();
		}
		
		foreach(ParticleSystem parsys in c_ToolReflector.myParSystem)
		{
			parsys.Stop();
			parsys.Clear();
		}
	}
	
	void ShutdownMixer()
	{
		// Same reset as the emitter apart from the coroutine and audio steps.
		V2_ToolMixer c_ToolMixer = this.GetComponent<V2_ToolMixer>();
		c_ToolMixer.isSendingLight = false;
		
		c_ToolMixer.myColorizer.gameObject.SetActive(true);
		c_ToolMixer.myColorizer.Shutdown();
		
		foreach(ParticleSystem parsys in c_ToolMixer.myParSystem)
		{
			parsys.Stop();
			parsys.Clear();
		}
	}
	
	void ShutdownSplitter()
	{
		V2_ToolSplitter c_ToolSplitter = this.GetComponent<V2_ToolSplitter>();
		c_ToolSplitter.isSendingLight = false;
		
		foreach(MapBlockColor mapCol in c_ToolSplitter.myColorizer)
		{
			mapCol.gameObject.SetActive(true);
			mapCol.Shutdown();
		}
		
		foreach(ParticleSystem parsys in c_ToolSplitter.myParSystem)
		{
			parsys.Stop();
			parsys.Clear();
		}
	}
	
	/// <summary>
	/// Only clears isExploding on V2_ToolBlock; no visuals are reset here.
	/// </summary>
	void ShutdownToolBlock()
	{
		V2_ToolBlock c_ToolBlock = this.GetComponent<V2_ToolBlock>();
		c_ToolBlock.isExploding = false;
	}
	
	void ShutdownMixer3Way()
	{
		V2_ToolMixer3Way c_ToolMixer3Way = this.GetComponent<V2_ToolMixer3Way>();
		c_ToolMixer3Way.isSendingLight = false;
		
		c_ToolMixer3Way.myColorizer.gameObject.SetActive(true);
		c_ToolMixer3Way.myColorizer.Shutdown();
		
		foreach(ParticleSystem parsys in c_ToolMixer3Way.myParSystem)
		{
			parsys.Stop();
			parsys.Clear();
		}
	}
	
	void ShutdownSplitter3Way()
	{
		V2_ToolSpitter3Way c_ToolSplitter3Way = this.GetComponent<V2_ToolSpitter3Way>();
		c_ToolSplitter3Way.isSendingLight = false;
		
		foreach(MapBlockColor mapCol in c_ToolSplitter3Way.myColorizer)
		{
			mapCol.gameObject.SetActive(true);
			mapCol.Shutdown();
		}
		
		foreach(ParticleSystem parsys in c_ToolSplitter3Way.myParSystem)
		{
			parsys.Stop();
			parsys.Clear();
		}
	}
}
