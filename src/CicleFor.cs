/*
 * A clickable repeat-count button that cycles through 1 to 5 and shows the matching cached sprite.
 * It writes 90 plus the count into the first slot of the active control window's selected
 * algorithm list. A press sets the Animator's "Clicked" flag, which ClickedRelease clears.
 */
using UnityEngine;

public class CicleFor : MonoBehaviour {
	
	public enum ButtonStates
	{
		StartClick,
		EndClick,
		Normal
	}
	public ButtonStates	ButtonState = ButtonStates.Normal;
	public GameFlow		MainFlow;
	public int SetCicle = 1;
	
	public void SetSpriteNumber () {
		// Values outside 1 to 5 leave the current sprite unchanged.
		switch (SetCicle)
		{
		case 1:	GetComponent<SpriteRenderer>().sprite = ResourcesCache.Algorithm_For_1;
		break;		
		case 2:	GetComponent<SpriteRenderer>().sprite = ResourcesCache.Algorithm_For_2;
		break;
		case 3:	GetComponent<SpriteRenderer>().sprite = ResourcesCache.Algorithm_For_3;
		break;
		case 4:	GetComponent<SpriteRenderer>().sprite = ResourcesCache.Algorithm_For_4;
		break;
		case 5:	GetComponent<SpriteRenderer>().sprite = ResourcesCache.Algorithm_For_5;
		break;
		}
	}
	// Use this for initialization
	void Start () {
		MainFlow = GameObject.Find("GameFlow").GetComponent<GameFlow>();
	}
	
	// Update is called once per frame
	void Update () {				
		if (Input.GetMouseButtonDown(0)) 
		{
			Vector3 ScreenMousePos = MainFlow.InterfaceCamera.ScreenToWorldPoint (Input.mousePosition);
			Vector2 MousePos = new Vector2 (ScreenMousePos.x, ScreenMousePos.y);
			// Tests all layers but returns a single collider, so another collider at the same
			// point can take the click.
			Collider2D col = Physics2D.OverlapPoint (MousePos);
			if (col && col.GetComponent<Collider2D>().gameObject==this.gameObject) {
				if (ResourcesCache.SoundOn == true)	MainFlow.GetComponent<AudioSource>().PlayOneShot(ResourcesCache.Click);				
				GetComponent<Animator>().SetBool ("Clicked", true);
				SetCicle++;
				// Wraps after 5, so clicks go 1, 2, 3, 4, 5, 1; a count of 3 stores 93.
				if (SetCicle>5)	SetCicle = 1;
				SetSpriteNumber ();		
				MainFlow.ActiveControlWindow.SelectedAlgorithmList[0]=90+SetCicle;
			}
		}
	}
	
	public void ClickedRelease ()
	{
		GetComponent<Animator>().SetBool ("Clicked", false);	
	}
}
