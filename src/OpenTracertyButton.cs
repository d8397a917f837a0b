/*
 * When the state is UnHideButton, the button slides each frame to its shown x-position and then
 * returns to Normal. Other states leave it where it is.
 */
using UnityEngine;

public class OpenTracertyButton : MonoBehaviour {

	public enum ButtonStates {Normal, HideButton, UnHideButton};
	public ButtonStates ButtonState;

	void Start () { 
	
	}
	
	// Update is called once per frame
	void Update () {
		if (ButtonState == ButtonStates.UnHideButton){
			Vector3 localPosition = transform.localPosition;
			Vector3 newPosition = new Vector3(1.015942f, localPosition.y, localPosition.z);
			transform.localPosition = Vector3.MoveTowards(localPosition, newPosition, Time.smoothDeltaTime * 20);
			// Once it is within 0.0001 units of the target, the slide ends and the state no longer
			// moves the button.
			if (Vector3.Distance(transform.localPosition, newPosition) <= 0.0001f){
				ButtonState = ButtonStates.Normal;
			}
		}
	}
		
}
