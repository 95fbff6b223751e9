/*
 * Checks light reaching a receiver's front. The first time it is lit in a run, a matching color ID
 * registers it in the Game Controller's LevelChecker list; a mismatch spawns objExplosion.
 */
using UnityEngine;

public class V2_ToolReceiver : MonoBehaviour
{
	public bool isLookingForLight;
	
	private V2_ToolController c_ToolControl;
	public GameObject objExplosion;
	public LevelChecker c_LevelChecker;
	
	void Start ()
	{
		c_ToolControl = this.GetComponent<V2_ToolController>();
		c_LevelChecker = GameObject.Find("Game Controller").GetComponent<LevelChecker>();
	}

	
	void FixedUpdate ()
	{
		if(c_ToolControl.isSimulating && c_ToolControl.lightOnF && !isLookingForLight)
		{
			isLookingForLight = true;
			LookForLight();
		}
	}
	
	void LookForLight()
	{
		int colID = ColorExtension.ColorToID(c_ToolControl.colorID_F);
		if(c_ToolControl.colorID == colID)
		{
			// Contains keeps the list free of duplicates.
			if(!c_LevelChecker.myReceivers.Contains(this))
			{
				c_LevelChecker.myReceivers.Add(this);
			}
		}
		else
		{
			Instantiate(objExplosion, this.transform.position, Quaternion.identity);
		}
	}
}
