using UnityEngine;

/// <summary>
/// Has no behaviour of its own in the code shown.
/// </summary>
public class DoorPanelBlock : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
