/*
 * Holds a block's map position, finds the GameFlow object on start, and can destroy itself.
 */
using UnityEngine;

public class BlockToCreation : MonoBehaviour {

	public MapCoords		BlockPosition;
	public GameFlow			MainFlow;	
	
	public void DestroyBlock ()
	{
		Destroy (gameObject);
	}
	void Start () {
		if (GameObject.Find("GameFlow")!=null)	MainFlow = GameObject.Find("GameFlow").GetComponent<GameFlow>();
	}
}
