/*
 * Holds a star's map position, finds GameFlow by name at start, and can destroy itself.
 */
using UnityEngine;

public class Star : MonoBehaviour {

	public MapCoords StarPosition;
	public GameFlow MainFlow;

	public void DestroyStar () {
		Destroy (this.gameObject);
	}

	void Start(){
		if (GameObject.Find ("GameFlow") != null) {
			MainFlow = GameObject.Find ("GameFlow").GetComponent<GameFlow> ();
		}
	}
}
