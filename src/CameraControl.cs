/*
 * Rotates the CameraLook object when the pointer is dragged across this UI element. Start sizes
 * the 2D collider to the rect. Update starts a pan only when a press lands on this collider and
 * follows the pointer in world space. It turns drag distance into yaw and pitch, and RoatateCamera
 * steps toward that target. Panning and GameFlow's MainCameraCameraIsMove flag are cleared on
 * release. They are also cleared while a method is selected, the game is paused, a tutorial is
 * active or two or more touches are down.
 */
using UnityEngine;

public class CameraControl : MonoBehaviour 
{
	public GameObject CameraLook;
	public Camera CurrentCamera;
	private bool		_Panning;
	public	GameFlow	MainFlow;	
	Vector2 		StartMovePoint, EndMovePoint;		
	float			MovingVectorDistance;
	Quaternion 		NewRotation;
	float 			RotateSpeed;

	// Use this for initialization
	void Start () {
		GetComponent<BoxCollider2D>().size = new Vector2 (GetComponent<RectTransform> ().rect.width, GetComponent<RectTransform> ().rect.height);
	}

	// Update is called once per frame
	void Update () {
		if (MainFlow.SelectedMethod == null && MainFlow.IsPaused == false && MainFlow.ActiveTutorial == null && Input.touchCount<2) {
 
			if (_Panning==true) {
                Vector3 ScreenMousePos = CurrentCamera.ScreenToWorldPoint (Input.mousePosition);
                EndMovePoint = new Vector2 (ScreenMousePos.x, ScreenMousePos.y);
            }
			
			if (Input.GetMouseButtonDown(0) && _Panning==false) 
			{
				Vector3 ScreenMousePos = CurrentCamera.ScreenToWorldPoint (Input.mousePosition);
                StartMovePoint = new Vector2 (ScreenMousePos.x, ScreenMousePos.y);
                EndMovePoint = new Vector2 (ScreenMousePos.x, ScreenMousePos.y);
				// Only colliders on layer 11 are tested; if another layer-11 collider is found at
				// the point, no pan starts.
				int layerMask = 1 << 11;
				Collider2D col = Physics2D.OverlapPoint (StartMovePoint, layerMask);
				if (col && col.GetComponent<Collider2D>().gameObject==this.gameObject) {
					_Panning=true;
					MainFlow.MainCameraCameraIsMove = true;
				}
			}
		
			if (_Panning) {
                MovingVectorDistance = Vector3.Distance (EndMovePoint, StartMovePoint);
				// Drags shorter than 0.05 world units do not rotate.
				if (MovingVectorDistance>=0.05f)
				{
					RotateSpeed = MovingVectorDistance;						
					float yaw = CameraLook.transform.rotation.eulerAngles.y;
					float pitch = CameraLook.transform.rotation.eulerAngles.x;								
					if (StartMovePoint.x>EndMovePoint.x)	
						{
						// Each world unit of horizontal drag turns 10.5 degrees; for example, 0.2
						// units to the left lowers yaw by 2.1 degrees.
						yaw-=(StartMovePoint.x-EndMovePoint.x)*10.5f;
					} else 
					{
						yaw+=(EndMovePoint.x-StartMovePoint.x)*10.5f;
					}					

					if (StartMovePoint.y>EndMovePoint.y)	
						{	
						pitch+= (StartMovePoint.y-EndMovePoint.y)*10.5f;
					} else 
					{
						pitch-= (EndMovePoint.y-StartMovePoint.y)*10.5f;																		
					}
					// eulerAngles reports 0 to 360, so this range keeps pitch between -20 and -1
					// degrees.
					pitch = Mathf.Clamp(pitch, 340f, 359f);
					NewRotation = Quaternion.Euler( pitch, yaw, CameraLook.transform.rotation.eulerAngles.z);												
					RoatateCamera();
				}
			}

			if (Input.GetMouseButtonUp(0)) 
			{	
				_Panning= false;	
				MainFlow.MainCameraCameraIsMove = false;
			}
		} else
		{
			_Panning= false;	
			MainFlow.MainCameraCameraIsMove = false;
		}
	}
	private void RoatateCamera ()
	{
	    // Turns at most 10 degrees per frame. Resetting StartMovePoint to the current pointer
	    // makes the next frame's turn come only from movement since this step.
	    CameraLook.transform.rotation = Quaternion.RotateTowards (CameraLook.transform.rotation, NewRotation, 10);
            Vector3 ScreenMousePos = CurrentCamera.ScreenToWorldPoint (Input.mousePosition);
            StartMovePoint = new Vector2 (ScreenMousePos.x, ScreenMousePos.y);
	}
	
}
