/*
 * Turns light through a quarter turn: each lit side starts one of two output channels, rotates its
 * particle systems toward the exit and starts that channel's colorizer. F and L share channel 0
 * (particle systems 0–1, colorizer 0); B and R share channel 1 (systems 2–3, colorizer 1). Each
 * side's latch stays set until V2_ToolController.Shutdown clears it.
 */
using UnityEngine;

public class V2_ToolReflector : MonoBehaviour
{
	public bool isSendingLight_F;
	public bool isSendingLight_B;
	public bool isSendingLight_L;
	public bool isSendingLight_R;
	
	private V2_ToolController c_ToolControl;
	
	public MapBlockColor[] myColorizer;
	public ParticleSystem[] myParSystem;
	
	void Start ()
	{
		c_ToolControl = this.GetComponent<V2_ToolController>();
		
		myColorizer = this.GetComponentsInChildren<MapBlockColor>();
		myParSystem = this.GetComponentsInChildren<ParticleSystem>();
	}

	
	void FixedUpdate ()
	{
		// A side fires only if neither it nor its channel partner has fired, so each channel
		// carries one beam per run. F is tested before L in the same step, so F wins when both
		// light up together; likewise B wins over R.
		if(c_ToolControl.isSimulating && c_ToolControl.lightOnF && !isSendingLight_F && !isSendingLight_L)
		{
			isSendingLight_F = true;
			SendLight("F");
		}
		
		if(c_ToolControl.isSimulating && c_ToolControl.lightOnB && !isSendingLight_B && !isSendingLight_R)
		{
			isSendingLight_B = true;
			SendLight("B");
		}
		
		if(c_ToolControl.isSimulating && c_ToolControl.lightOnL && !isSendingLight_L && !isSendingLight_F)
		{
			isSendingLight_L = true;
			SendLight("L");
		}
		
		if(c_ToolControl.isSimulating && c_ToolControl.lightOnR && !isSendingLight_R && !isSendingLight_B)
		{
			isSendingLight_R = true;
			SendLight("R");
		}
	}
	
	/// <summary>
	/// Needs at least four child particle systems and two colorizers, in the order
	/// GetComponentsInChildren returns. Input F leaves at 270° with colorizer direction L, L at 0°
	/// toward F, B at 90° toward R, and R at 180° toward B.
	/// </summary>
	void SendLight(string dirID)
	{
		if(dirID == "F")
		{
			myParSystem[0].startColor = c_ToolControl.colorID_F;
			myParSystem[1].startColor = c_ToolControl.colorID_F;
			myParSystem[0].transform.localRotation = Quaternion.Euler(0, 270, 0);
			myParSystem[1].transform.localRotation = Quaternion.Euler(0, 270, 0);
			myParSystem[0].Play();
			myParSystem[1].Play();
			
			myColorizer[0].colorID = ColorExtension.ColorToID(c_ToolControl.colorID_F);
			myColorizer[0].directID = "L";
			myColorizer[0].isColoring = true;
		}
		
		if(dirID == "B")
		{
			myParSystem[2].startColor = c_ToolControl.colorID_B;
			myParSystem[3].startColor = c_ToolControl.colorID_B;
			myParSystem[2].transform.localRotation = Quaternion.Euler(0, 90, 0);
			myParSystem[3].transform.localRotation = Quaternion.Euler(0, 90, 0);
			myParSystem[2].Play();
			myParSystem[3].Play();
			
			myColorizer[1].colorID = ColorExtension.ColorToID(c_ToolControl.colorID_B);
			myColorizer[1].directID = "R";
			myColorizer[1].isColoring = true;
		}
		
		if(dirID == "L")
		{
			myParSystem[0].startColor = c_ToolControl.colorID_L;
			myParSystem[1].startColor = c_ToolControl.colorID_L;
			myParSystem[0].transform.localRotation = Quaternion.Euler(0, 0, 0);
			myParSystem[1].transform.localRotation = Quaternion.Euler(0, 0, 0);
			myParSystem[0].Play();
			myParSystem[1].Play();
			
			myColorizer[0].colorID = ColorExtension.ColorToID(c_ToolControl.colorID_L);
			myColorizer[0].directID = "F";
			myColorizer[0].isColoring = true;
		}
		
		if(dirID == "R")
		{
			myParSystem[2].startColor = c_ToolControl.colorID_R;
			myParSystem[3].startColor = c_ToolControl.colorID_R;
			myParSystem[2].transform.localRotation = Quaternion.Euler(0, 180, 0);
			myParSystem[3].transform.localRotation = Quaternion.Euler(0, 180, 0);
			myParSystem[2].Play();
			myParSystem[3].Play();
			
			myColorizer[1].colorID = ColorExtension.ColorToID(c_ToolControl.colorID_R);
			myColorizer[1].directID = "B";
			myColorizer[1].isColoring = true;
		}
		
		// The sound plays once for each side that fires.
		if(System.Convert.ToBoolean(PlayerPrefs.GetInt("s_soundeffects", 1)))
		{
			this.audio.Play();
		}
	}
}
