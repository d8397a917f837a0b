/*
 * Each frame this checks for a left click on this button's own 2D collider. A hit plays the click
 * animation and sound, and in the normal flow state it switches GameFlow between fast and normal
 * speed and swaps the sprite. It also slides the button left or right when told to hide or unhide.
 */
using UnityEngine;

public class IncreseTimeButton : MonoBehaviour {

	public GameFlow MainFlow;

	public enum ButtonStates {Normal, HideButton, UnHideButton};
	public ButtonStates ButtonState;

	void Update () {
		// Returning here while paused stops both clicks and any hide or unhide slide in progress.
		if (MainFlow.IsPaused) {
			return;
		}
		if (Input.GetMouseButtonDown(0)){
			Vector3 mousepos = MainFlow.InterfaceCamera.ScreenToWorldPoint (Input.mousePosition);
			Vector2 tapPoint = new Vector2 (mousepos.x, mousepos.y);

			Collider2D colliderPos = Physics2D.OverlapPoint (tapPoint);
			if (colliderPos){

				if (colliderPos.GetComponent<Collider2D> ().gameObject == gameObject) {
					
					GetComponent<Animator>().SetBool("Clicked", true);

					if (ResourcesCache.SoundOn){
						MainFlow.GetComponent<AudioSource>().PlayOneShot(ResourcesCache.Click);
					}

					// In any other flow state the tap still animates and clicks, but the speed
					// stays the same.
					if (MainFlow.GameFlowState == GameFlow.GameFlowStates.NormalState){
						if (!MainFlow.IsSpeed){
							GetComponent<SpriteRenderer>().sprite = ResourcesCache.FastSpeed;
							MainFlow.FastSpeed();
						}
						else{
							GetComponent<SpriteRenderer>().sprite = ResourcesCache.NormalSpeed;
							MainFlow.NormalSpeed();
						}
					}
				}
			}				
		}	

		if (ButtonState == ButtonStates.HideButton){
			Vector3 localPosition = transform.localPosition;
			Vector3 newPosition = new Vector3(-0.93f, localPosition.y, localPosition.z);
			// The button moves at most 20 units per second of smoothed frame time. For example, a
			// 0.016 s step moves 0.32 units, so 0.5 units takes two frames.
			transform.localPosition = Vector3.MoveTowards(localPosition, newPosition, Time.smoothDeltaTime * 20);
			if (Vector3.Distance(transform.localPosition, newPosition) <= 0.0001f){
				ButtonState = ButtonStates.Normal;
			}
		}

		if (ButtonState == ButtonStates.UnHideButton){
			Vector3 localPosition = transform.localPosition;
			Vector3 newPosition = new Vector3(1.015942f, localPosition.y, localPosition.z);
			transform.localPosition = Vector3.MoveTowards(localPosition, newPosition, Time.smoothDeltaTime * 20);
			if (Vector3.Distance(transform.localPosition, newPosition) <= 0.0001f){
				ButtonState = ButtonStates.Normal;
			}
		}
	}

	/// <summary>
	/// Clears the Clicked flag that Update sets on a tap.
	/// </summary>
	public void ClickedRelease(){
		GetComponent<Animator>().SetBool("Clicked", false);
	}
}
