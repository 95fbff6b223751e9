/*
 * Three-input mixer. Once simulating with left, right and back all lit, it checks whether the
 * three input IDs between them include 0, 1 and 2. If so it emits colW and starts its colorizer
 * facing F; otherwise it spawns objExplosion.
 */
using UnityEngine;

public class V2_ToolMixer3Way : MonoBehaviour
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
		// The back side must be lit too, and the latch limits the check to once per run.
		if(c_ToolControl.isSimulating && (c_ToolControl.lightOnL && c_ToolControl.lightOnR && c_ToolControl.lightOnB) && !isSendingLight)
		{
			isSendingLight = true;
			SendLight();
		}
	}
	
	void SendLight()
	{
		int lID = ColorExtension.ColorToID(c_ToolControl.colorID_L);
		int rID = ColorExtension.ColorToID(c_ToolControl.colorID_R);
		int bID = ColorExtension.ColorToID(c_ToolControl.colorID_B);
		// Example: inputs 0, 1, 2 in any side order set all three flags and give white; 0, 0, 2
		// lack 1 and explode. Duplicates and IDs above 2 never add a flag.
		bool isR, isG, isB;
		if(lID == 0 || rID == 0 || bID == 0)
		{
			isR = true;
		}
		else
		{
			isR = false;
		}
		if(lID == 1 || rID == 1 || bID == 1)
		{
			isG = true;
		}
		else
		{
			isG = false;
		}
		if(lID == 2 || rID == 2 || bID == 2)
		{
			isB = true;
		}
		else
		{
			isB = false;
		}
		
		if(isR && isG && isB)
		{
			myParSystem[0].startColor = c_ToolControl.colW;
			myParSystem[1].startColor = c_ToolControl.colW;
			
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
