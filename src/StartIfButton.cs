/*
 * Each frame this checks for a left click on this object's own 2D collider. A hit plays the click
 * sound, stores this object's world position in GameFlow.IfAddPosition, and starts the click
 * animation. It has no pause check.
 */
using UnityEngine;

public class StartIfButton : MonoBehaviour {

	public GameFlow MainFlow;

	public enum ButtonStates{StartClick, EndClick, Normal};
	public ButtonStates ButtonState = ButtonStates.Normal;
	// Use this for initialization
	void Start () {
		// If no object named GameFlow exists, Find returns null and GetComponent throws.
		MainFlow = GameObject.Find ("GameFlow").GetComponent<GameFlow> ();
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetMouseButtonDown(0)){

			Vector3 mousepos = MainFlow.InterfaceCamera.ScreenToWorldPoint (Input.mousePosition);
			Vector2 tapPoint = new Vector2 (mousepos.x, mousepos.y);

			Collider2D colliderPos = Physics2D.OverlapPoint (tapPoint);
			if (colliderPos){

				if (colliderPos.GetComponent<Collider2D> ().gameObject == gameObject) {
					if (ResourcesCache.SoundOn){
						MainFlow.GetComponent<AudioSource>().PlayOneShot(ResourcesCache.Click);
					}

					// This is the world position, not the local one, so any parent offsets are
					// included.
					MainFlow.IfAddPosition = transform.position;

					GetComponent<Animator>().SetBool("Clicked", true);
				}
			}
		}	
	}

	public void ClickedRelease(){
		GetComponent<Animator>().SetBool("Clicked", false);
	}
}
