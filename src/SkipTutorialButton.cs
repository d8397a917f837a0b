/*
 * Ends the tutorial when its own 2D collider is clicked: it removes the tutorial hand and the
 * tutorial object, lets Tutorial finish up and unpauses GameFlow.
 */
using UnityEngine;

public class SkipTutorialButton : MonoBehaviour {

	public GameObject MainTutorialObject;

	private GameFlow MainFlow;

	void Start () 
	{
		MainFlow = GameObject.Find("GameFlow").GetComponent<GameFlow>();
	}

	void Update () 
	{
		if (Input.GetMouseButtonDown(0))
		{
			Vector3 MouseWorldPos = (MainFlow.InterfaceCamera.ScreenToWorldPoint(Input.mousePosition));
			Vector2 MouseWorldPos2 = new Vector2(MouseWorldPos.x, MouseWorldPos.y);

			Collider2D HitCollider = Physics2D.OverlapPoint(MouseWorldPos2);

			if (HitCollider && HitCollider.GetComponent<Collider2D>().gameObject == this.gameObject)
			{
				if (MainFlow.TutorialHand != null)
					Destroy(MainFlow.TutorialHand);

				Destroy(MainTutorialObject);

				// Destroy takes effect only after the current frame, so the Tutorial component can
				// still be reached here.
				MainTutorialObject.GetComponent<Tutorial>().CheckTutorialEnd();

				MainFlow.IsPaused = false;
			}
		}
	}
}
