/*
 * Mixes two incoming lights. Once its tool is simulating with both left and right sides lit, it
 * combines their colors a single time. It then either emits the mix and starts its colorizer
 * facing F, or spawns objExplosion.
 */
using UnityEngine;

public class V2_ToolMixer : MonoBehaviour
{
	public bool isSendingLight;
	
	private V2_ToolController c_ToolControl;
	public GameObject objExplosion;
	
	public MapBlockColor myColorizer;
	public ParticleSystem[] myParSystem;
	
	void Start ()
	{
		c_ToolControl = this.GetComponent<V2_ToolController>();
		
		myColorizer = this.GetComponentInChildren<MapBlockColor>();
		myParSystem = this.GetComponentsInChildren<ParticleSystem>();
	}

	
	void FixedUpdate ()
	{
		// The latch makes the mix run once per run, even if the inputs change afterwards.
		if(c_ToolControl.isSimulating && (c_ToolControl.lightOnL && c_ToolControl.lightOnR) && !isSendingLight)
		{
			isSendingLight = true;
			SendLight();
		}
	}
	
	void SendLight()
	{
		// Each side's ID becomes a letter, 0→r, 1→g, 2→b; any other ID adds nothing, leaving a key
		// under two letters that falls to the default case. Example: left 0 and right 1 give "rg",
		// which selects colY.
		int lID = ColorExtension.ColorToID(c_ToolControl.colorID_L);
		int rID = ColorExtension.ColorToID(c_ToolControl.colorID_R);
		string compID = string.Empty;
		switch(lID)
		{
			case 0:
				compID += "r";
				break;
				
			case 1:
				compID += "g";
				break;
			
			case 2:
				compID += "b";
				break;
		}
		
		switch(rID)
		{
			case 0:
				compID += "r";
				break;
				
			case 1:
				compID += "g";
				break;
			
			case 2:
				compID += "b";
				break;
		}
		
		// Order does not matter: rg/gr give yellow, rb/br magenta, gb/bg cyan, and equal inputs
		// pass through unchanged.
		switch(compID)
		{
			case "rr":
				myParSystem[0].startColor = c_ToolControl.colR;
				myParSystem[1].startColor = c_ToolControl.colR;
				break;
			
			case "rg":
				myParSystem[0].startColor = c_ToolControl.colY;
				myParSystem[1].startColor = c_ToolControl.colY;
				break;
				
			case "rb":
				myParSystem[0].startColor = c_ToolControl.colP;
				myParSystem[1].startColor = c_ToolControl.colP;
				break;
				
			case "gg":
				myParSystem[0].startColor = c_ToolControl.colG;
				myParSystem[1].startColor = c_ToolControl.colG;
				break;
				
			case "gr":
				myParSystem[0].startColor = c_ToolControl.colY;
				myParSystem[1].startColor = c_ToolControl.colY;
				break;
			
			case "gb":
				myParSystem[0].startColor = c_ToolControl.colC;
				myParSystem[1].startColor = c_ToolControl.colC;
				break;
			
			case "bb":
				myParSystem[0].startColor = c_ToolControl.colB;
				myParSystem[1].startColor = c_ToolControl.colB;
				break;
				
			case "br":
				myParSystem[0].startColor = c_ToolControl.colP;
				myParSystem[1].startColor = c_ToolControl.colP;
				break;
				
			case "bg":
				myParSystem[0].startColor = c_ToolControl.colC;
				myParSystem[1].startColor = c_ToolControl.colC;
				break;
			
			default:
				myParSystem[0].startColor = c_ToolControl.colW;
				myParSystem[1].startColor = c_ToolControl.colW;
				break;
		}
		
		// The result is converted back to an ID. ID 3, the value colorID switches label WHITE,
		// counts as a failed mix: it spawns the explosion with no particles, colorizer or sound.
		if(ColorExtension.ColorToID(myParSystem[0].startColor) != 3)
		{
			myParSystem[0].Play();
			myParSystem[1].Play();
			
			myColorizer.colorID = ColorExtension.ColorToID(myParSystem[0].startColor);
			myColorizer.directID = "F";
			myColorizer.isColoring = true;
			
			if(System.Convert.ToBoolean(PlayerPrefs.GetInt("s_soundeffects", 1)))
			{
				this.audio.Play();
			}
		}
		else
		{
			Instantiate(objExplosion, this.transform.position, Quaternion.identity);
		}
	}
}
