using UnityEngine;

/// <summary>
/// Holds only the BridgeEnter flag for other code to read.
/// </summary>
public class BridgeBlock : MonoBehaviour {

    public bool BridgeEnter;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
