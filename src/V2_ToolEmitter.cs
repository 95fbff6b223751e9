/*
 * Drives an emitter tool. Once its V2_ToolController is simulating, it emits one particle burst in
 * the colorID color, plays its sound if enabled, and after a delay starts its child colorizer in
 * direction F. The isSendingLight latch limits this to once per run; V2_ToolController.Shutdown
 * clears it and stops the coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class V2_ToolEmitter : MonoBehaviour
{
	public bool isSendingLight;
	
	private V2_ToolController c_ToolControl;
	
	public MapBlockColor myColorizer;
	public ParticleSystem[] myParSystem;
	

	void Start ()
	{
		c_ToolControl = this.GetComponent<V2_ToolController>();
		
		myColorizer = this.GetComponentInChildren<MapBlockColor>();
		myParSystem = this.GetComponentsInChildren<ParticleSystem>();
	}

	
	/// <summary>
	/// Fires on the first physics step with isSimulating true; later steps see the latch and do
	/// nothing.
	/// </summary>
	void FixedUpdate ()
	{
		if(c_ToolControl.isSimulating && !isSendingLight)
		{
			isSendingLight = true;
			SendLight();
		}
	}
	
	void SendLight()
	{
		// Needs at least two child particle systems. A colorID outside 0–7 leaves their start
		// colors unchanged but still plays them.
		switch(c_ToolControl.colorID)
		{
			case 0: // RED
				myParSystem[0].startColor = c_ToolControl.colR;
				myParSystem[1].startColor = c_ToolControl.colR;
				break;
			
			case 1: // GREEN
				myParSystem[0].startColor = c_ToolControl.colG;
				myParSystem[1].startColor = c_ToolControl.colG;
				break;
				
			case 2: // BLUE
				myParSystem[0].startColor = c_ToolControl.colB;
				myParSystem[1].startColor = c_ToolControl.colB;
				break;
				
			case 3: // WHITE
				myParSystem[0].startColor = c_ToolControl.colW;
				myParSystem[1].startColor = c_ToolControl.colW;
				break;
				
			case 4: // BLACK
				myParSystem[0].startColor = c_ToolControl.colX;
				myParSystem[1].startColor = c_ToolControl.colX;
				break;
			
			case 5: // YELLOW
				myParSystem[0].startColor = c_ToolControl.colY;
				myParSystem[1].startColor = c_ToolControl.colY;
				break;
			
			case 6: // MAGENTA
				myParSystem[0].startColor = c_ToolControl.colP;
				myParSystem[1].startColor = c_ToolControl.colP;
				break;
			
			case 7: // CYAN
				myParSystem[0].startColor = c_ToolControl.colC;
				myParSystem[1].startColor = c_ToolControl.colC;
				break;
		}
		myParSystem[0].Play();
		myParSystem[1].Play();
		
		// Sound plays unless the s_soundeffects preference is stored as 0; a missing key counts as
		// on.
		if(System.Convert.ToBoolean(PlayerPrefs.GetInt("s_soundeffects", 1)))
		{
			this.audio.Play();
		}
		
		StartCoroutine(WaitForAudio());
	}
	
	IEnumerator WaitForAudio()
	{
		// The colorizer starts 3.6 s after the burst, using the colorID held at that moment.
		yield return new WaitForSeconds(3.6f);
		myColorizer.colorID 				= c_ToolControl.colorID;
		myColorizer.directID 				= "F";
		myColorizer.isColoring 				= true;
	}
}
