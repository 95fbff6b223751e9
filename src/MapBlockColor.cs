/*
 * Moves a colouring marker away from its parent tool each frame and paints the map blocks it
 * passes over. In each Update while isColoring, it steps along the axis named by directID at the
 * speed of the parent's particle system, then casts down 10 units. Hitting another tool hides the
 * marker; hitting a free map block either gives an uncoloured block this colour or, on a colour
 * clash, spawns one explosion. Shutdown puts it back above the parent, ready to start again.
 */
using UnityEngine;

public class MapBlockColor : MonoBehaviour {
	
	public int colorID;
	public string directID;
	public bool isColoring;
	public bool isExploding;
	
	public LayerMask layTool;
	public LayerMask layMapBlock;

    private GameObject rootObject;
	public GameObject objExplosion;

    ParticleSystem myParSys;
	
	// Use this for initialization
	void Start () {
		rootObject = transform.parent.gameObject;
        myParSys = rootObject.GetComponentInChildren<ParticleSystem>();
	}
	
	// Update is called once per frame
	void Update () {
		
		if(isColoring){
			switch (directID) {
			case "F":
				// Translate moves in local space by speed times frame time, e.g. startSpeed 6 at
				// 60 frames per second moves 0.1 units per frame.
				transform.Translate(Vector3.forward * (myParSys.startSpeed * Time.deltaTime));
				break;
			case "B":
				transform.Translate(Vector3.back * (myParSys.startSpeed * Time.deltaTime));
				break;
			case "L":
				transform.Translate(Vector3.left * (myParSys.startSpeed * Time.deltaTime));
				break;
			case "R":
				transform.Translate(Vector3.right * (myParSys.startSpeed * Time.deltaTime));
				break;
			}
			
			Ray testRay = new Ray(transform.position, Vector3.down);
			RaycastHit testRayCast;

			if (Physics.Raycast(testRay, out testRayCast, 10f, layTool.value)){
				if(testRayCast.transform.gameObject.GetInstanceID() != rootObject.GetInstanceID()){
                    if(!isExploding)
                    {
                        gameObject.SetActive(false);
                    }
				}
			} else if (Physics.Raycast(testRay, out testRayCast, 10f, layMapBlock.value)){
				
				GameObject testRayCastObject = testRayCast.transform.gameObject;
                MapBlock mb = testRayCastObject.GetComponentInChildren<MapBlock>();

				if(!mb.inUse){
                    if(mb.colorID == -1){
                        mb.colorID = colorID;
                        
					} else {
                        if(mb.colorID != colorID){
							Transform blockTransform = mb.GetComponent<Transform>();
							if(!isExploding){
								isExploding = true;
								Instantiate(objExplosion, new Vector3(blockTransform.position.x, 1.3f, blockTransform.position.z), Quaternion.identity);
							}
						}
					}
				}
			}
		}
	}
	
	public void Shutdown(){
		colorID = -1;
		directID = string.Empty;
		isColoring = false;
		isExploding = false;
		transform.localPosition = new Vector3(0, 2.6f, 0);
	}
}
