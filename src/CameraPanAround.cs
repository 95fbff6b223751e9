/*
 * Pans and zooms an orthographic camera. Each frame it first pulls the x and z position back into
 * the range -10 to 10, then moves or resizes the camera from input. In the editor, a left-mouse
 * drag translates the camera and the scroll wheel steps orthographicSize by one. On devices, a
 * one-finger drag pans at half speed and a two-finger pinch changes the size by 0.1 per pixel of
 * change in finger distance.
 */
using UnityEngine;

public class CameraPanAround : MonoBehaviour {
	private float xSpeed = 10.0f;

	private float ySpeed = 10.0f;
	
	public bool inputDetected = false;
	/// <summary>
	/// Public and set on every device frame: true while two or more touches are down.
	/// </summary>
	public bool isZooming = false;

	private float currTouchDist = 0;
	private float lastTouchDist = 0;
	private float zoomFactor = 0;
	private Vector2 currTouch1;
	private Vector2 currTouch2;
	private Vector2 lastTouch1;
	private Vector2 lastTouch2;
	
	private Vector3 currMousePos;

	private Transform myTrans;

	void Start ()
	{
		myTrans = transform;
	}
	
	void Update ()
	{
		// Clamping runs before this frame's translate, so the camera can sit past ±10 for one
		// frame before it is pulled back.
		if(myTrans.position.x > 10 || myTrans.position.x < -10)
		{
			if(myTrans.position.x > 10)
			{
				myTrans.position = new Vector3(10f, myTrans.position.y, myTrans.position.z);
			}else
			{
				myTrans.position = new Vector3(-10f, myTrans.position.y, myTrans.position.z);
			}
		}
		if(myTrans.position.z > 10 || myTrans.position.z < -10)
		{
			if(myTrans.position.z > 10)
			{
				myTrans.position = new Vector3(myTrans.position.x, myTrans.position.y, 10f);
			}else
			{
				myTrans.position = new Vector3(myTrans.position.x, myTrans.position.y, -10f);
			}
		}
		
		if(Application.isEditor)
		{
			if (Input.GetMouseButton(0)) 
			{
				transform.Translate(-Input.GetAxisRaw("Mouse X") * Time.deltaTime * xSpeed, -Input.GetAxisRaw("Mouse Y") * Time.deltaTime * ySpeed, 0);
			} 
			
			
			// A scroll step is allowed while the size is at least 4 or at most 15, so the size can
			// reach 3 or 16.
			if (camera.orthographicSize >= 4 && Input.GetAxis("Mouse ScrollWheel") > 0) 
			{
				camera.orthographicSize--;
			}
			if (camera.orthographicSize <= 15 && Input.GetAxis("Mouse ScrollWheel") < 0) 
			{
				camera.orthographicSize++;
			}
			
		}else
		{
			if (Input.touchCount > 0) 
			{
					if (Input.GetTouch(0).phase == TouchPhase.Moved) 
					{
						Vector2 delta = Input.GetTouch(0).deltaPosition;
						transform.Translate(-delta.x * Time.deltaTime * xSpeed/2, -delta.y * Time.deltaTime * ySpeed/2, 0);
					}
			}

			// The single-finger pan above still runs with two touches, so a pinch can also pan the
			// camera.
			if (Input.touchCount > 1) 
			{
					isZooming = true;
					
					if(Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(1).phase == TouchPhase.Moved)
					{
						currTouch1 = Input.GetTouch(0).position;
						currTouch2 = Input.GetTouch(1).position;
						
						// The previous positions are rebuilt from deltaPosition, so the distance
						// change covers only this frame.
						lastTouch1 = currTouch1 - Input.GetTouch(0).deltaPosition;
						lastTouch2 = currTouch2 - Input.GetTouch(1).deltaPosition;
						
						currTouchDist = Vector2.Distance(currTouch1, currTouch2);
						lastTouchDist = Vector2.Distance(lastTouch1, lastTouch2);
					} else
					{
						// Fingers that did not move this frame do not zoom.
						lastTouchDist = currTouchDist;
					}


			} else 
			{
				isZooming = false;
			}
			if(isZooming)
			{
					// Example: fingers spreading from 100 to 120 pixels give -20, which lowers the
					// size by 2 and zooms in. The limits are checked before the change, so one
					// step can pass 4 or 15.
					zoomFactor = lastTouchDist - currTouchDist;
					
					//zoom in
					if(zoomFactor < 0 && camera.orthographicSize > 4)
					{
						camera.orthographicSize += zoomFactor * 0.1f;
					}
					//zoom out
					if(zoomFactor > 0 && camera.orthographicSize < 15)
					{
						camera.orthographicSize += zoomFactor * 0.1f;
					}
			}
		}
	}
}   
