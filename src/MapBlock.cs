/*
 * A clickable map tile that takes one placed tool. On release it asks the scene's MapPlacement to
 * place the selected tool on it, tracking whether it is already occupied and whether the pointer
 * left it during the press.
 */
using UnityEngine;

public class MapBlock : MonoBehaviour {

	// Publics
	public int blockID;
	/// <summary>
	/// -1 means uncoloured; MapBlockColor writes a colour here the first time a marker passes over
	/// a free block.
	/// </summary>
	public int colorID = -1;
	public bool inUse;
	public bool mouseLeft = false;
	
	// GameController and MapPlacement
	private GameObject GameController;
	private MapPlacement c_MapPlacement;
	
	// Use this for initialization
	void Start () {
		// Needs an object named Game Controller with a MapPlacement component in the scene.
		GameController = GameObject.Find("Game Controller");
		c_MapPlacement = GameController.GetComponent<MapPlacement>();
	}
	
	void OnMouseDown(){
		mouseLeft = false;
	}
	
	void OnMouseUp(){
		if(Input.touchCount > 0){
			if(!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId) && !mouseLeft && c_MapPlacement.toolSelected && !inUse){
				
				inUse = true;
				c_MapPlacement.PlaceObject(gameObject);

			}
		} else {
			if(!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject() && !mouseLeft && c_MapPlacement.toolSelected && !inUse){
				
				inUse = true;
				c_MapPlacement.PlaceObject(gameObject);
				
			}
		}
	}
	
    void OnMouseExit(){
		mouseLeft = true;
	}
	
	public void CheckIfValid(){
		if(inUse){
            //-- Shows Red indicator -//
            GetComponent<Renderer>().material.color = Color.red;
		} else {
            //-- Shows Green indicator -//
            GetComponent<Renderer>().material.color = Color.green;
		}
	}

    public void UncheckIfValid() {
        // Sets back to their coded color.
        GetComponent<Renderer>().material.color = Color.white;
    }
}
