/*
 * Blocks light: while its V2_ToolController is simulating, the first fixed step in which any of
 * the four sides is lit spawns objExplosion at its position, and isExploding keeps this from
 * happening again.
 */
using UnityEngine;

public class V2_ToolBlock : MonoBehaviour
{
	public bool isExploding = false;
	
	private V2_ToolController c_ToolControl;
	public GameObject objExplosion;

	// Use this for initialization
	void Start()
	{
		c_ToolControl = GetComponent<V2_ToolController>();
	}
	
	void FixedUpdate()
	{
		if ( c_ToolControl.isSimulating && !isExploding )
		{
			if ( c_ToolControl.lightOnF || c_ToolControl.lightOnB || c_ToolControl.lightOnL || c_ToolControl.lightOnR )
			{
				isExploding = true;	
				Instantiate (objExplosion, transform.position, Quaternion.identity);
			}
		}
	}
}
