using UnityEngine;

public class GetFullVersion : MonoBehaviour
{
	public MainScreenInterface InterfaceController;
	
	bool WasClick = false;
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (Input.GetMouseButtonDown(0))
		{
			if(InterfaceController.IsPaused == false)
			{
			Vector3 First_Position = InterfaceController.InterfaceCamera.ScreenToWorldPoint(Input.mousePosition);
				Vector2 Second_Position = new Vector2 (First_Position.x, First_Position.y);
			Collider2D hitObject = Physics2D.OverlapPoint(Second_Position);
			if((hitObject)&&(hitObject.GetComponent<Collider2D>().gameObject == gameObject))
			{
				WasClick = true;
			}
			else
			{
				if(WasClick)//выключить, если нажали уже не на той кнопке, где были нажаты изначально
				{
						WasClick = false;
				}
			}
			}
		}
		
		if((Input.GetMouseButtonUp(0))&&(WasClick))
		{
			Vector3 First_Position = InterfaceController.InterfaceCamera.ScreenToWorldPoint(Input.mousePosition);
			Vector2 Second_Position = new Vector2 (First_Position.x, First_Position.y);
			Collider2D hitObject = Physics2D.OverlapPoint(Second_Position);
			if((hitObject)&&(hitObject.GetComponent<Collider2D>().gameObject == gameObject))
			{
				#if UNITY_ANDROID
				Application.OpenURL ("https://play.google.com/store/apps/details?id=com.FendeVex.Coddy");
				#endif
			}
		}
	}
}
