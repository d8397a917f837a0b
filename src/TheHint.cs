/*
 * Shows a hint: SetHint picks hint 0 the very first time, then a random one after that, refreshes
 * the localised text and clears the NewHint animator flag. Update sets NewHint again on a press on
 * this object (layer 8) or 10 seconds after SetHint.
 */
using UnityEngine;

public class TheHint : MonoBehaviour {
	
	public GameObject HintText;

	float HintStartTime;
	public void SetHint()
	{
		int HintTicket = PlayerPrefs.GetInt ("ShowAlgorithmHint", 1);
		int ResultNumber = 0;

		if(HintTicket == 1)
		{
			ResultNumber = 0;
			PlayerPrefs.SetInt("ShowAlgorithmHint", 0);
		}
		else
		{
			// Integer Random.Range excludes its maximum, so IDs run from Hint_0 to Hint_24.
			ResultNumber = Random.Range (0, 25);
		}

		GetComponent<Animator>().SetBool("NewHint", false);

		HintText.GetComponent<LocText>().LangID = "Hint_"+ResultNumber.ToString();
		HintText.GetComponent<LocText>().RefreshText();
		HintText.GetComponent<MultilineText>().AlignText();
		HintStartTime = Time.time;
	}
	
	// Update is called once per frame
	void Update ()
	{
		
		if(Input.GetMouseButtonDown(0))
		{
			Camera MainCamera = GameObject.Find("InterfaceCamera").GetComponent<Camera>();
			
			Vector3 First_Position = MainCamera.ScreenToWorldPoint(Input.mousePosition);
			Vector2 Second_Position = new Vector2 (First_Position.x, First_Position.y);
			int layerMask = 1 << 8;//обзёрвать коллиайдером только интерфейс
			Collider2D hitObject = Physics2D.OverlapPoint(Second_Position, layerMask);
			if((hitObject)&&(hitObject.GetComponent<Collider2D>().gameObject == gameObject))
			{
				GetComponent<Animator>().SetBool("NewHint", true);
			}
		}

		// The GetBool check means the timeout sets the flag only while it is still false.
		if((Time.time - HintStartTime > 10)&&(GetComponent<Animator>().GetBool("NewHint") == false))
		{
			GetComponent<Animator>().SetBool("NewHint", true);
		}
	}
}
