/*
 * Drives the main menu, choosing in Awake between two starts. A first show loads or resets
 * progress and lets the intro run. A repeat show jumps straight to the selected pack's level grid.
 * Two RectTransforms slide between the pack list and the level grid, stepped each frame in Update
 * according to InterfaceState. OpenPack and ClosePack start coroutines that stagger the pack
 * buttons' hide or unhide and build or destroy the level panel. Level cells call
 * StartLoadNextScene, which reads the selected pack and level from ResourcesCache. CanBack stays
 * false while a level grid is being built.
 */
using UnityEngine;
using System.Collections;

public class MainScreenInterface : MonoBehaviour 
{
	/// <summary>
	/// Update animates only OpenPack and ClosePack: OpenPack ends in OpenPack_Completed once scene
	/// 2 reaches 0, and ClosePack ends in OpenScene once scene 1 returns to 0.
	/// </summary>
	public enum InterfaceStates
	{
		OpenScene,
		OpenPack,
		OpenPack_Completed,
		OnePackOpenned,
		ClosePack
	}

	public GameObject TopAnimPanel;
	public GameObject BottomAnimPanel;
	public GameObject AnimSplashLogo;
	public GameObject AnimMainText;
	public GameObject HintButton;
	public GameObject OptionsButton;
	public GameObject GooglePlusButton;
	public GameObject ExitButton;
	public GameObject PlayButton;
	
	public InterfaceStates InterfaceState;
	public Camera InterfaceCamera;
	public RectTransform MovingScene1;
	public RectTransform MovingScene2;
	public Transform PackContent;
	GameObject LevelPanel;
	public bool IsPaused;
	public bool CanBack = true;
	/// <summary>
	/// Makes LateUpdate localise all text once, after the first frame's Update calls have run.
	/// </summary>
	bool FirstTextUpdate = true;
	
	public GameObject CoddyMainText;
	public string PackTextLangGroup;
	public string PackTextLangID;
	public GameObject PackMainText;

	public GameObject FreeVersionPlayButton;

	public bool DropProgress = false;

	// Use this for initialization
	void Awake () 
	{
		FirstTextUpdate = true;
		ResourcesCache.CacheResources();
		AudioListener.pause = !ResourcesCache.SoundOn;
		// PackSelect writes 0 here when Pack0 is fully completed, so from then on the free-version
		// play button is removed at load.
		if(PlayerPrefs.GetInt("ShowWasPlay", 1) == 0)
		{
			Destroy(FreeVersionPlayButton);
		}
		
		if(ResourcesCache.MainScenePreload == false)//если анимация приветствия не была проиграна
		{
			// Progress has to be in ResourcesCache before LoadPackLevels indexes it; with no saved
			// file, defaults are set instead.
			string path = Application.persistentDataPath + "/Prog.bytes";
			if(System.IO.File.Exists(path))
			{
				if (DropProgress)
				{
					ResourcesCache.SetDefaultProgress();
				} 
				ResourcesCache.LoadProgress();
				PackMainText.SetActive(false);
			}
			else
			{
				ResourcesCache.SetDefaultProgress();
			}
		}
		else//сразу появляются пакеты с уровнями, приветствие не проигрывается
		{
			HintButton.SetActive(true);
			OptionsButton.SetActive(true);
			GooglePlusButton.SetActive(true);
			ExitButton.SetActive(true);
			PlayButton.SetActive(true);
			
			AnimMainText.GetComponent<Animator>().SetBool("Preload", true);
			TopAnimPanel.GetComponent<Animator>().SetBool("Preload", true);
			BottomAnimPanel.GetComponent<Animator>().SetBool("Preload", true);
			AnimSplashLogo.SetActive(false);

			// Counts entries into this branch up to 5. The 2nd entry shows the rate panel and the
			// 5th shows the second panel prefab. When the count would reach 6 it is no longer
			// saved, so it stays at 5 and neither panel appears again.
			int AddedTicket = PlayerPrefs.GetInt ("AddedPanelsTicket", 0);
			AddedTicket += 1;
			if(AddedTicket < 6)
			{
				PlayerPrefs.SetInt ("AddedPanelsTicket", AddedTicket);

				if(AddedTicket == 2)
				{
					GameObject RateObject = Instantiate(Resources.Load("Panels/RatePanel", typeof(GameObject))) as GameObject;
					RateObject.transform.SetParent(GameObject.Find ("Canvas").transform, false);
				}

				if(AddedTicket == 5)
				{
					GameObject GroupObject = Instantiate(Resources.Load("Panels/FaceBookPanel", typeof(GameObject))) as GameObject;
					GroupObject.transform.SetParent(GameObject.Find ("Canvas").transform, false);
				}
			}
			
			InterfaceState = InterfaceStates.OnePackOpenned;
			
			// Jumps straight to the open-pack layout without sliding. Every pack button is placed
			// at its hidden height, so OpenPack's staggered hide finds them already in place.
			MovingScene1.anchoredPosition = new Vector2(-2100,0);
			MovingScene2.anchoredPosition = new Vector2(0,0);
			
			foreach (Transform K in PackContent)
			{
				if(K.GetComponent<PackSelect>() != null)
				{
					K.GetComponent<PackSelect>().PackIsHiden();
				}
			}
			
			OpenPack();

			ADController.instance.ShowFullAD ();
		}
	}


	public void CheckPacksComplition()
	{
		// Packs with PackIndex -1 are skipped, because CheckPackCompleted indexes the progress
		// list by PackIndex.
		GameObject[] Packs = GameObject.FindGameObjectsWithTag("MainScreenPack");
		foreach(GameObject K in Packs)
		{
			if(K.GetComponent<PackSelect>().PackIndex != -1)
			{
				K.GetComponent<PackSelect>().CheckPackCompleted();
			}
		}
	}

	void LateUpdate()
	{
		if ( FirstTextUpdate )
		{
			ResourcesCache.ApplyLocalizationAllText();
			FirstTextUpdate = false;
		}
	}
	
	public void StartPackOpen()
	{
		InterfaceState = InterfaceStates.OpenPack;
	}

	public void ShowLanguageChange()
	{
		// The flag defaults to 1 and is set to 0 after the first instantiation, so this hint
		// appears only once across runs.
		if(PlayerPrefs.GetInt("ChangingLanguageHint", 1) == 1)
		{
			GameObject Hint = Instantiate(Resources.Load("TutorialsHands/ChangeLanguageHere", typeof(GameObject))) as GameObject;
			Hint.transform.SetParent(GameObject.Find("Canvas").transform, false);
			Hint.name = "ChangeLanguageHint";
			PlayerPrefs.SetInt("ChangingLanguageHint", 0);
		}
	}
	
	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Escape acts as the back button only when not paused and in scene index 0, and it needs
		// an object named BackButton to exist.
		if((IsPaused == false)&&(Input.GetKeyDown(KeyCode.Escape))&&(Application.loadedLevel == 0))
		{
			GameObject.Find("BackButton").GetComponent<InterfaceButton>().BackButtonClick();
		}

		switch (InterfaceState)
		{
			case InterfaceStates.OpenPack:
				// A step cap of 140 units per frame makes the speed depend on frame rate: from 0,
				// scene 1 needs 19 frames (2591 / 140 = 18.5).
				MovingScene1.anchoredPosition = Vector2.MoveTowards(MovingScene1.anchoredPosition, new Vector2(-2591,0), 140);
				MovingScene2.anchoredPosition = Vector2.MoveTowards(MovingScene2.anchoredPosition, new Vector2(0,0), 140);
				
				// MoveTowards lands exactly on its target, so the distance does reach 0 and the <=
				// 0 test ends the state.
				if(Vector2.Distance(MovingScene2.anchoredPosition,new Vector2(0,0)) <= 0)
				{
					InterfaceState = InterfaceStates.OpenPack_Completed;
				}
				break;
				
			case InterfaceStates.ClosePack:
				MovingScene1.anchoredPosition = Vector2.MoveTowards(MovingScene1.anchoredPosition, new Vector2(0,0), 140);
				MovingScene2.anchoredPosition = Vector2.MoveTowards(MovingScene2.anchoredPosition, new Vector2(2032,0), 140);
				
				// This runs on every frame of the close, not only once.
				PackContent.transform.localPosition = new Vector3(0,1,330);//после закрытия пакета ставим ленту в начало и убираем остатки сдвигания
				
				if(Vector2.Distance(MovingScene1.anchoredPosition,new Vector2(0,0)) <= 0)
				{
					InterfaceState = InterfaceStates.OpenScene;
				}
				break;
				
		}

	}
	
	/// <summary>
	/// Sets each pack's ButtonState in turn, 0.02 s apart, so PackSelect.Update moves them one
	/// after another; children without PackSelect add no delay.
	/// </summary>
	IEnumerator MovingPacks(PackSelect.ButtonStates HidingType)
	{
		foreach (Transform K in PackContent)
		{
			if(K.GetComponent<PackSelect>() != null)
			{
				K.GetComponent<PackSelect>().ButtonState = HidingType;
				
				yield return new WaitForSeconds(0.02f);
			}
		}
	}
	
	/// <summary>
	/// Builds the grid one cell per 0.02 s, six cells per row, with ipos as the column and jpos as
	/// the row. For example, i = 6 lands at column 1, row 2, giving x 14.36 and y 2.88 - 1.8 =
	/// 1.08.
	/// </summary>
	IEnumerator LoadPackLevels()
	{
		LevelPanel = Instantiate(ResourcesCache.SelectionLevelPanel) as GameObject;
		LevelPanel.transform.SetParent(MovingScene2.transform, false);
		
		int ipos = 1;
		int jpos = 1;
		int levelnumber = 1;
		
		for(int i = 0; i < ResourcesCache.CurrentGameProgress.Progress[ResourcesCache.SelectionPackIndex].Pack.Count; i++)
		{
			GameObject SelectionLevel = Instantiate(ResourcesCache.LevelCellObject, new Vector3(14.36f + 1.82f*(ipos-1), 2.88f - 1.8f*(jpos-1), -0.18f), Quaternion.identity) as GameObject;
			
			ipos++;
			if(ipos > 6)
			{
				ipos = 1;
				jpos++;
			}
			

			SelectionLevel.transform.SetParent(LevelPanel.transform, false);
			SelectionLevel.GetComponent<SelectionLevelCell>().LevelNumber = levelnumber; 
			SelectionLevel.GetComponent<SelectionLevelCell>().LevelIndex = i;
			// The cell's state is the saved progress value for this level, and SetAllPictures must
			// run after it is set.
			SelectionLevel.GetComponent<SelectionLevelCell>().LevelState = ResourcesCache.CurrentGameProgress.Progress[ResourcesCache.SelectionPackIndex].Pack[i];
			SelectionLevel.GetComponent<SelectionLevelCell>().SetAllPictures();
			SelectionLevel.GetComponent<SelectionLevelCell>().InterfaceParent = this;
			
			levelnumber++;
			
			yield return new WaitForSeconds(0.02f);
		}
		
		InterfaceState = InterfaceStates.OnePackOpenned;
		
		// CanBack has been false since OpenPack, for as long as cells were still being added to
		// LevelPanel.
		CanBack = true;
	}
	
	public void OpenPack()
	{
		// GameObject.Find returns only active objects, so once this is hidden, later calls find
		// nothing.
		GameObject TextRatio = GameObject.Find("RecomendationText");
		if(TextRatio != null)
		{
			TextRatio.SetActive(false);
		}
		CanBack = false;
		// The language group and ID were copied from the clicked pack's label before this call.
		PackMainText.GetComponent<LocText>().LangGroup = PackTextLangGroup;
		PackMainText.GetComponent<LocText>().LangID = PackTextLangID;
		PackMainText.GetComponent<LocText>().RefreshText();
		PackMainText.SetActive(true);
		MovingScene2.GetComponent<BoxCollider2D>().enabled = false;
		
		StartCoroutine(MovingPacks(PackSelect.ButtonStates.HideButton));
		StartCoroutine(LoadPackLevels());

		if (FreeVersionPlayButton != null) FreeVersionPlayButton.SetActive(false);
	}
	
	public void ClosePack()
	{
		MovingScene2.GetComponent<BoxCollider2D>().enabled = true;
		StartCoroutine(MovingPacks(PackSelect.ButtonStates.UnHideButton));
		
		InterfaceState = InterfaceStates.OpenPack_Completed;
		PackMainText.SetActive(false);
		
		// LevelPanel is the parent of every level cell, so destroying it removes the whole grid.
		Destroy(LevelPanel);

		if (FreeVersionPlayButton != null) FreeVersionPlayButton.SetActive(true);		
	}
	
	public void StartLoadNextScene()
	{
		// The path is built from the selection, e.g. pack 2, level 5 gives Pack2/Level5.
		StartCoroutine(ResourcesCache.LoadLevel("Pack"+ResourcesCache.SelectionPackIndex.ToString()+"/Level"+ResourcesCache.SelectionLevelIndex.ToString()));
		ADController.instance.HideBanner ();
		UnityEngine.SceneManagement.SceneManager.LoadSceneAsync (1);
	}
}
