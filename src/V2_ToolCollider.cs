/*
 * Feeds hits on a tool's side colliders into the V2_ToolController on the root object. The
 * collider's object name picks the side, and the first particle system to hit that side sets its
 * light flag and records its start color.
 */
using UnityEngine;

public class V2_ToolCollider : MonoBehaviour
{	
	private V2_ToolController c_ToolControl;
	
	// Use this for initialization
	void Start()
	{
		c_ToolControl = gameObject.transform.root.GetComponent<V2_ToolController>();
	}
	
	void OnParticleCollision(GameObject particleSystem)
	{
		ParticleSystem particles = particleSystem.GetComponent<ParticleSystem>();
		
		switch ( gameObject.name )
		{
			case "fCollider":
				if ( !c_ToolControl.lightOnF )
				{	
					c_ToolControl.lightOnF = true;
					// Later hits on this side are ignored while the flag stays true.
					c_ToolControl.colorID_F = particles.startColor;
				}
				break;
			case "bCollider":
				if ( !c_ToolControl.lightOnB )
				{	
					c_ToolControl.lightOnB = true;
					c_ToolControl.colorID_B = particles.startColor;
				}
				break;
			case "lCollider":
				if ( !c_ToolControl.lightOnL )
				{	
					c_ToolControl.lightOnL = true;
					c_ToolControl.colorID_L = particles.startColor;
				}
				break;
			case "rCollider":
				if ( !c_ToolControl.lightOnR )
				{	
					c_ToolControl.lightOnR = true;
					c_ToolControl.colorID_R = particles.startColor;
				}
				break;
		}
	}
}
