/*
 * Zooms by changing the camera's field of view with the mouse wheel or a two-finger pinch, clamped
 * between minScale and maxScale. SetScaleValues derives the lower limit from defaultScale, fixes
 * the upper limit at 80 and restarts the tracked value at defaultScale. While the game is
 * unpaused, Update runs both zoom paths and opens the options on Escape in level 1.
 */
using UnityEngine;
public class CameraScaller : MonoBehaviour {
	public float minScale; 	
	public float maxScale;
	public float defaultScale;
	
	float		ZoomVectorDistance;	
	Touch 		ZoomTouch1, ZoomTouch2; 
	public GameObject 	CurrentCamera;
	public GameFlow		MainFlow;	
	
	public void SetScaleValues () {
		// For example, with defaultScale 60 the zoom ranges from a field of view of 42 to 80.
		minScale = defaultScale - 18;
		maxScale = 80;
		ZoomVectorDistance = defaultScale; 		
	}
	
	void Start ()
	{
	}
	
	void Update ()
	{
		if (MainFlow.IsPaused==false)	
		{
		ZoomByMouse ();
		ZoomByTouch ();
		if (Input.GetKeyDown(KeyCode.Escape)==true&&Application.loadedLevel == 1)	GameObject.Find("ButtonOptions").GetComponent<InterfaceButton>().OpenOptions(); 	
		}
	}
	
	private void ZoomByMouse ()
	{
		if (Input.GetAxis("Mouse ScrollWheel") != 0)
		{
			
			// Scrolling forward gives a positive axis value and a smaller field of view, which
			// zooms in; one wheel unit moves it by 12.75.
			ZoomVectorDistance-=Input.GetAxis("Mouse ScrollWheel")*12.75f;
			if (ZoomVectorDistance<minScale)	ZoomVectorDistance = minScale;
			if (ZoomVectorDistance>maxScale)	ZoomVectorDistance = maxScale;
			CurrentCamera.GetComponent<Camera>().fieldOfView = ZoomVectorDistance;		
		}
	}
	private void ZoomByTouch ()
	{
		if (Input.touchCount >1)
		{
			ZoomTouch1 = Input.GetTouch(0);
			ZoomTouch2 = Input.GetTouch(1);
			Vector3 touchesPreLast = ZoomTouch1.position - ZoomTouch2.position;
			// These are the positions one frame earlier. Spreading the fingers makes the current
			// separation larger, so the field of view drops by a fifth of the pixel growth.
			Vector3 touchesLast = (ZoomTouch1.position - ZoomTouch1.deltaPosition) - (ZoomTouch2.position - ZoomTouch2.deltaPosition);
			
	        float deltaZoomDelta = (touchesPreLast.magnitude - touchesLast.magnitude)/5;
	        			
	        	ZoomVectorDistance-=deltaZoomDelta;
				if (ZoomVectorDistance<minScale)	ZoomVectorDistance = minScale;
				if (ZoomVectorDistance>maxScale)	ZoomVectorDistance = maxScale;
				CurrentCamera.GetComponent<Camera>().fieldOfView = ZoomVectorDistance;	

		}
	}
}
