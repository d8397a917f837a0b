using UnityEngine;

public class PackSelect : MonoBehaviour {

	public enum ButtonStates
	{
		Normal,
		HideButton,
		UnHideButton
	}

	public MainScreenInterface InterfaceController;
	public ButtonStates ButtonState;
	public int PackIndex;
	
	public PackMover MoverParent;
	public GameObject PackLabel;
	
	public bool WasClick = false;

	GameObject AllStars;
	// Use this for initialization
	void Start () 
	{
		if(gameObject.name != "GetFull")
		{
			PackLabel.GetComponent<MultilineText>().AlignText();
		}
	}

	public void CheckPackCompleted()
	{
			if (!ResourcesCache.CurrentGameProgress.Progress[PackIndex].Pack.Contains(0) && ! ResourcesCache.CurrentGameProgress.Progress[PackIndex].Pack.Contains(1) && !ResourcesCache.CurrentGameProgress.Progress[PackIndex].Pack.Contains(3) && AllStars == null)
			{
				AllStars = Instantiate(ResourcesCache.PackStartsCompleted, new Vector3(-0.007792375f, 1.021f, -0.236033f), Quaternion.identity) as GameObject;
				AllStars.transform.SetParent(transform, false);
				
				if(gameObject.name == "Pack0")
				{
					PlayerPrefs.SetInt("ShowWasPlay", 0);
				}
				#if UNITY_ANDROID
				switch(gameObject.name)
				{
				case "Pack0" : UnityEngine.Social.ReportProgress ("ACHIEVEMENT_PACK0_ID", 100.0, (bool success) => {}); break;
				case "Pack1" : UnityEngine.Social.ReportProgress ("ACHIEVEMENT_PACK1_ID", 100.0, (bool success) => {}); break;
				case "Pack2" : UnityEngine.Social.ReportProgress ("ACHIEVEMENT_PACK2_ID", 100.0, (bool success) => {}); break;
				case "Pack3" : UnityEngine.Social.ReportProgress ("ACHIEVEMENT_PACK3_ID", 100.0, (bool success) => {}); break;
				case "Pack4" : UnityEngine.Social.ReportProgress ("ACHIEVEMENT_PACK4_ID", 100.0, (bool success) => {}); break;
				}
				#endif
			}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(MoverParent.IsMove == true)
		{
			WasClick = false;
		}
		
		if((Input.GetMouseButtonDown(0))&&(InterfaceController.IsPaused == false))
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
		
		
		if((Input.GetMouseButtonUp(0))&&(WasClick))
		{
			Vector3 First_Position = InterfaceController.InterfaceCamera.ScreenToWorldPoint(Input.mousePosition);
			Vector2 Second_Position = new Vector2 (First_Position.x, First_Position.y);
			Collider2D hitObject = Physics2D.OverlapPoint(Second_Position);
			if((hitObject)&&(hitObject.GetComponent<Collider2D>().gameObject == gameObject))
			{
				if(MoverParent.IsMove == false)
				{
					ResourcesCache.SelectionPackIndex = PackIndex;
					if(ResourcesCache.SoundOn) InterfaceController.GetComponent<AudioSource>().PlayOneShot(ResourcesCache.Click);
					{
						if(gameObject.name != "GetFull")
						{
					InterfaceController.PackTextLangGroup = PackLabel.GetComponent<LocText>().LangGroup;
					InterfaceController.PackTextLangID = PackLabel.GetComponent<LocText>().LangID;
					InterfaceController.OpenPack();
				}
			}
				}
				
				WasClick = false;
			}
		}
		
		if(ButtonState == ButtonStates.HideButton)
		{
			Vector3 CurrentPosition = transform.localPosition;
			Vector3 TargetPosition = new Vector3(CurrentPosition.x,-8, CurrentPosition.z);
			
			transform.localPosition = Vector3.MoveTowards(CurrentPosition, TargetPosition, Time.deltaTime * 40);
			
			if(Vector3.Distance(transform.localPosition, TargetPosition) <= 0.001f)
			{
				ButtonState = ButtonStates.Normal;
			}
		}
		
		if(ButtonState == ButtonStates.UnHideButton)
		{
			Vector3 CurrentPosition = transform.localPosition;
			Vector3 TargetPosition = new Vector3(CurrentPosition.x,0, CurrentPosition.z);
			
			transform.localPosition = Vector3.MoveTowards(CurrentPosition, TargetPosition, Time.deltaTime * 40);
			
			if(Vector3.Distance(transform.localPosition, TargetPosition) <= 0.001f)
			{
				ButtonState = ButtonStates.Normal;
			}
		}
	}
	
	public void PackIsHiden()
	{
		Vector3 CurrentPosition = transform.localPosition;
		Vector3 TargetPosition = new Vector3(CurrentPosition.x,-8, CurrentPosition.z);
		transform.localPosition = TargetPosition;
	}
}
