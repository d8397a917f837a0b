/*
 * Builds and runs one puzzle level on an 8×8×4 grid: InitializeLevel spawns blocks, up to three
 * Coddies, their control windows, stars, creatable-block markers and the action panel over several
 * frames. START_ALGORITHMS and RESET_ALGORITHMS start and rewind every Coddy and interactive
 * block, while the error methods and CheckWinConditions end a run. Restarting spans several calls:
 * RestartLevel sets LevelIsRestarting and starts the drop coroutines, FixedUpdate waits until Map
 * and ActionPanel are gone, reloads if the name changed and reruns InitializeLevel, whose last
 * step clears the flag. Prefabs, speeds, sound settings and saved progress are static
 * ResourcesCache fields.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System;
public class GameFlow : MonoBehaviour {
	public int ADAfterLevels = 0;
	public string TestSelectedLevel;
	private string _SelectedLevel;
	public bool IsTest = false;
	/// <summary>
	/// Read only in CheckWinConditions. When it is 1 at the moment the completion picture first
	/// appears, every Coddy gets CoddyTracertyStep set, both tracing flags are cleared and the
	/// value goes back to 0.
	/// </summary>
	public int NeedRestart = 0;

	/// <summary>
	/// Level name passed to RestartLevel. FixedUpdate deserializes a new level only when this
	/// differs from SelectedLevel, so restarting the same level keeps the current CurrentLevel
	/// object.
	/// </summary>
	string NewLevelToLoad;
     /// <summary>
     /// Level key in the form PackN/LevelM. LoadLevel appends it to "Levels/" for the resource
     /// path, and CheckTutorial and the tutorial-hand methods compare it with fixed keys.
     /// </summary>
     public string SelectedLevel
	{
		get{return _SelectedLevel;}
		set{
			_SelectedLevel = value;
		}
	}
	
	public bool IsSpeed = false;
	public bool IsPaused = false;
	public GameObject Map;
	public GameObject ReplayTutorialButton;
	public GameObject SkipButton;
	public Canvas InterfaceCanvas;
	public GameObject TutorialHand;
	public GameObject BackgroundPanels;
	public GameObject ActionPanel;
	public GameObject AllStars;
	public GameObject AllBlockToCreate;
	public GameObject CoddySelection;
	public GameObject CreatedBlockCount;
	/// <summary>
	/// Each assignment also pushes the number to the counter label when that label exists. The
	/// label is created only on levels that allow the create action, and CreateAllBlockForCreate
	/// sets the count to 0 on every build or reset.
	/// </summary>
	public int BlockToCreateCount{
		get{return _BlockToCreateCount;}
		set{
			_BlockToCreateCount = value;
			if (CreatedBlockCount != null) {
				CreatedBlockCount.GetComponent<CreatedBlockCount>().SetCountText(_BlockToCreateCount);
			}
		}
	}
	int _BlockToCreateCount;
	public Transform CameraLook;
	public Light MainLight;
	public GameObject CompilationAccess;
	public GameObject InsertToAlgorithmHighLight;
	public GameObject CollisionEnabled;
	public GameObject TracertyText;
	public GameObject Start_IF_A;
	public GameObject Start_IF_B;
	public bool InterfaceButtonClick = false;
	public bool MainCameraCameraIsMove = false;
	public bool NeedCheckBreakPoint = false;
	public float TimeToCreateMethodDuplicate;
	/// <summary>
	/// World position of map cell (0,0,0). Each grid step adds 3.5 on x for i, 3.5 on z for j and
	/// 1.8 on y for k. Blocks, Coddies, stars and creatable-block markers all use this formula plus
	/// their own offsets.
	/// </summary>
	public Vector3 GeneratedLevelStartPos = new Vector3(-17.7f,-3.646903f,-17.7f);

	public Vector3 IfAddPosition;
	public CompileButton MainCompileButton;
	public IncreseTimeButton MainIncreseTimeButton;
	public GameObject MainTracertyPause;
	public GameObject MainTracertyStep;
	public float Y_IF_Layout;
	public bool LevelIsCompleted = false;
	GameObject LevelCompletedPicture;
	/// <summary>
	/// RESET_ALGORITHMS and RestartLevel set this back to Init. The error methods set it to
	/// ResourcesCache.GameFlowStates.Error and also use it as a guard, so only the first error in a
	/// run plays the sound and swaps the button sprite.
	/// </summary>
	public int GameFlowState = GameFlowStates.Init;
	/// <summary>
	/// Values of GameFlowState: idle, running, stopped by an error. A finished run stays at Start;
	/// Finish shares Error's value, so the end poses play only after an error.
	/// </summary>
	public static class GameFlowStates {
		public const int Init = 0;
		public const int NormalState = 0;
		public const int Start = 1;
		public const int Error = 2;
		public const int Finish = 2;
	}
	/// <summary>
	/// While true, FixedUpdate tears the level down and rebuilds it. It starts true, is cleared
	/// only at the end of InitializeActionPanel, and is set again by RestartLevel.
	/// </summary>
	public bool LevelIsRestarting = true;
	public int SelectionActionToWindow = -1;
	public enum Selected_ControlWindows {
		Blue,
		Red,
		Green,
		None
	}
	/// <summary>
	/// Backing field. Assigning through the property always goes through
	/// ChangeSelectedControlWindow, which also opens and hides the windows and moves the selection
	/// marker.
	/// </summary>
	Selected_ControlWindows _SelectedControlWindow = Selected_ControlWindows.None;
	public Selected_ControlWindows SelectedControlWindow{
		get{
			return _SelectedControlWindow;
		}
		set{
			ChangeSelectedControlWindow (value);
		}
	}

	public GameObject SelectedMethod;
	public GameObject BlueFinish;
	public GameObject RedFinish;
	public GameObject GreenFinish;
	public Camera Main3dCamera;
	public Camera InterfaceCamera;
	public GameObject ActiveTutorial;
	/// <summary>
	/// Number of Coddies spawned by the last InitializeLevel. CheckWinConditions needs exactly this
	/// many winners, and a value of 1 makes ChangeSelectedControlWindow remove the selection
	/// marker.
	/// </summary>
	int CoddyCountOnLevel;
	public bool TutorialAlwaysShow;
	/// <summary>
	/// CreateTutorial sets this for any level that has a tutorial entry, even when the tutorial is
	/// not shown this time, so CheckTutorial can still offer the replay button.
	/// </summary>
	bool FoundTutorial;
	/// <summary>
	/// In test mode ResourcesCache is filled here, before LoadGameScene or InitializeLevel read its
	/// prefabs and textures.
	/// </summary>
	void Awake () {
		if (IsTest) {
			ResourcesCache.CacheResources ();
		}
	}
	public Level CurrentLevel;
	/// <summary>
	/// Opens or closes every finish block depending on whether any star is still a child of
	/// AllStars. The star count is read from the hierarchy, so stars destroyed earlier in the same
	/// frame still count until the frame ends.
	/// </summary>
	public void CheckFinishReady(){
		if (AllStars.transform.childCount == 0) {
			if (BlueFinish != null) {
				BlueFinish.GetComponent<Animator> ().SetBool ("ExitReady", true);

			}
			if (RedFinish != null) {
				RedFinish.GetComponent<Animator> ().SetBool ("ExitReady", true);

			}
			if (GreenFinish != null) {
				GreenFinish.GetComponent<Animator> ().SetBool ("ExitReady", true);

			}
			// Once the exits open, each Coddy that is neither sleeping nor on a lift is asked to
			// re-check its position. Missing Coddies are skipped by the null checks.
			if (BlueCoddy != null) {
				if (BlueCoddy.GetComponent<Coddy> ().CurrentAction != (int)Coddy.CoddyActions.Sleeping && BlueCoddy.GetComponent<Coddy> ().CurrentAction != (int)Coddy.CoddyActions.OnLift) {
					BlueCoddy.GetComponent<Coddy> ().CheckingCoddyPosition ();
				}
			}
			if (RedCoddy != null) {
				if (RedCoddy.GetComponent<Coddy> ().CurrentAction != (int)Coddy.CoddyActions.Sleeping && RedCoddy.GetComponent<Coddy> ().CurrentAction != (int)Coddy.CoddyActions.OnLift) {
					RedCoddy.GetComponent<Coddy> ().CheckingCoddyPosition ();
				}
			}
			if (GreenCoddy != null) {
				if (GreenCoddy.GetComponent<Coddy> ().CurrentAction != (int)Coddy.CoddyActions.Sleeping && GreenCoddy.GetComponent<Coddy> ().CurrentAction != (int)Coddy.CoddyActions.OnLift) {
					GreenCoddy.GetComponent<Coddy> ().CheckingCoddyPosition ();
				}
			}
		} else {
			if (BlueFinish != null) {
				BlueFinish.GetComponent<Animator> ().SetBool ("ExitReady", false);
			}
			if (RedFinish != null) {
				RedFinish.GetComponent<Animator> ().SetBool ("ExitReady", false);
			}
			if (GreenFinish != null) {
				GreenFinish.GetComponent<Animator> ().SetBool ("ExitReady", false);
			}
		}
	}
	/// <summary>
	/// Moves the single shared selection marker under the given Coddy's SelectionRootObject and
	/// zeroes its local position, so it follows that Coddy.
	/// </summary>
	void CreateCoddySelection(Transform SelectionParent){
		CoddySelection.transform.parent = SelectionParent.GetComponent<Coddy> ().SelectionRootObject.transform;
		CoddySelection.transform.localPosition = new Vector3 (0, 0, 0);
	}
	/// <summary>
	/// Stores the new choice, then opens the matching Coddy's window, makes it ActiveControlWindow
	/// and sets the other two windows to hiding. None only stores the value and leaves every window
	/// as it is. A colour whose window is null is also ignored apart from the stored value.
	/// </summary>
	void ChangeSelectedControlWindow(Selected_ControlWindows NewWindow){
		_SelectedControlWindow = NewWindow;
		// On a one-Coddy level the marker is removed whenever a window is selected. Destroy takes
		// effect at the end of the frame, so the null checks below still see the object in this
		// call.
		if(CoddyCountOnLevel == 1){
			Destroy(CoddySelection);
		}
		if (_SelectedControlWindow!= Selected_ControlWindows.None) {
			
			if (NewWindow == Selected_ControlWindows.Blue && Blue_ControlWindow != null) {
				SelectedCoddyType = Coddy.CoddyTypes.Blue;
				Blue_ControlWindow.GetComponent<ControlWindow>().WindowState = ControlWindow.WindowStates.IsOpenning;
				ActiveControlWindow = Blue_ControlWindow.GetComponent<ControlWindow> ();
				if(Red_ControlWindow != null){
					Red_ControlWindow.GetComponent<ControlWindow> ().WindowState = ControlWindow.WindowStates.IsHiding;
				}
				if(Green_ControlWindow != null){
					Green_ControlWindow.GetComponent<ControlWindow> ().WindowState = ControlWindow.WindowStates.IsHiding;
				}
				if (CoddySelection != null) {
					CreateCoddySelection (BlueCoddy.transform);
				}
			}
			if (NewWindow == Selected_ControlWindows.Red && Red_ControlWindow != null) {
				SelectedCoddyType = Coddy.CoddyTypes.Red;
				Red_ControlWindow.GetComponent<ControlWindow>().WindowState = ControlWindow.WindowStates.IsOpenning;
				ActiveControlWindow = Red_ControlWindow.GetComponent<ControlWindow> ();
				if(Blue_ControlWindow != null){
					Blue_ControlWindow.GetComponent<ControlWindow> ().WindowState = ControlWindow.WindowStates.IsHiding;
				}
				if(Green_ControlWindow != null){
					Green_ControlWindow.GetComponent<ControlWindow> ().WindowState = ControlWindow.WindowStates.IsHiding;
				}
				if (CoddySelection != null) {
					CreateCoddySelection (RedCoddy.transform);
				}
			}
			if (NewWindow == Selected_ControlWindows.Green && Green_ControlWindow != null) {
				SelectedCoddyType = Coddy.CoddyTypes.Green;
				Green_ControlWindow.GetComponent<ControlWindow>().WindowState = ControlWindow.WindowStates.IsOpenning;
				ActiveControlWindow = Green_ControlWindow.GetComponent<ControlWindow> ();
				if(Red_ControlWindow != null){
					Red_ControlWindow.GetComponent<ControlWindow> ().WindowState = ControlWindow.WindowStates.IsHiding;
				}
				if(Blue_ControlWindow != null){
					Blue_ControlWindow.GetComponent<ControlWindow> ().WindowState = ControlWindow.WindowStates.IsHiding;
				}
				if (CoddySelection != null) {
					CreateCoddySelection (GreenCoddy.transform);
				}
			}
		}
	}
	/// <summary>
	/// Puts the compilation picture on the action panel. InitializeLevel, DropDownActionPanel and
	/// CheckWinConditions destroy it again.
	/// </summary>
	public void CreateCompilationPicture(){
		CompilationAccess = Instantiate(ResourcesCache.CompilationPicture);
		CompilationAccess.transform.SetParent(ActionPanel.transform,false);
	}

	/// <summary>
	/// Keeps the tracing highlight in step with TracertyStart. It is created once under the pause
	/// button while tracing is on and destroyed when tracing is off; repeated calls in either state
	/// do nothing more.
	/// </summary>
	public void CheckTracertyHighlight(){
		if (TracertyStart) {
			if(TracertyHighlight == null){
				TracertyHighlight = Instantiate(ResourcesCache.SelectionTracerty);
				TracertyHighlight.transform.SetParent(MainTracertyPause.transform,false);
				TracertyHighlight.transform.localScale = new Vector3(0.9358579f,0.9358579f,0.9358579f);
				TracertyHighlight.transform.localPosition = new Vector3(0,0,0);
			}
		} else {
			if(TracertyHighlight != null){
				Destroy(TracertyHighlight);
			}
		}
	}
	GameObject TracertyHighlight;
	/// <summary>
	/// Picks the skybox and the block tint from CurrentLevel.BackGroundType. Only values 0 to 4 are
	/// handled, so any other value keeps the previous level's sky and tint.
	/// </summary>
	private void SetlevelBackground(){
		switch(CurrentLevel.BackGroundType){
		case 0:
			RenderSettings.skybox = ResourcesCache.Skybox1;
			// BlockMaterial is a shared material, so setting its colour re-tints every block that
			// uses it, including blocks already in the scene.
			ResourcesCache.BlockMaterial.color = new Color32(188, 188, 188, 255);
			break;
		case 3:
			RenderSettings.skybox = ResourcesCache.Skybox4;
			ResourcesCache.BlockMaterial.color = new Color32(116, 159, 113, 255);
			break;
		case 1:
			RenderSettings.skybox = ResourcesCache.Skybox2;
			ResourcesCache.BlockMaterial.color = new Color32(189, 158, 92, 255);
			break;
		case 2:
			RenderSettings.skybox = ResourcesCache.Skybox3;
			ResourcesCache.BlockMaterial.color = new Color32(144, 171, 170, 255);
			break;
		case 4:
			RenderSettings.skybox = ResourcesCache.Skybox5;
			ResourcesCache.BlockMaterial.color = new Color32(176, 176, 176, 255);
			break;
		}
	}

	/// <summary>
	/// Entry point for a level. It applies the sound setting, resets to normal speed, then loads
	/// either the test level or the cached main level; both paths start InitializeLevel as a
	/// coroutine.
	/// </summary>
	public void LoadGameScene(){
		AudioListener.pause = !ResourcesCache.SoundOn;
		NormalSpeed ();
		if (IsTest) {
			LoadTest();
		} else {
			LoadMain();
		}
		// Music depends only on the pack index: packs 0, 2 and 4 use track 0, and packs 1, 3 and 5
		// use track 1. The track changes only when it differs, so moving between levels of one
		// pack keeps the music playing. Other indices leave the track alone.
		if (!IsTest) {
			if(ResourcesCache.SelectionPackIndex == 0 && BackgroundMusic.instance.CurrentTrackIndex != 0){
				BackgroundMusic.instance.ChangeTrack(0);
			}
			if(ResourcesCache.SelectionPackIndex == 1 && BackgroundMusic.instance.CurrentTrackIndex != 1){
				BackgroundMusic.instance.ChangeTrack(1);
			}
			if(ResourcesCache.SelectionPackIndex == 2 && BackgroundMusic.instance.CurrentTrackIndex != 0){
				BackgroundMusic.instance.ChangeTrack(0);
			}
			if(ResourcesCache.SelectionPackIndex == 3 && BackgroundMusic.instance.CurrentTrackIndex != 1){
				BackgroundMusic.instance.ChangeTrack(1);
			}
			if(ResourcesCache.SelectionPackIndex == 4 && BackgroundMusic.instance.CurrentTrackIndex != 0){
				BackgroundMusic.instance.ChangeTrack(0);
			}
			if(ResourcesCache.SelectionPackIndex == 5 && BackgroundMusic.instance.CurrentTrackIndex != 1){
				BackgroundMusic.instance.ChangeTrack(1);
			}
		}
	}
	void Start () {		
	}
	/// <summary>
	/// Linear search over the Map's children comparing all three coordinates. It returns the first
	/// match, or null when no block sits at those coordinates.
	/// </summary>
	public GameObject FoundBlockByCoord(MapCoords FoundingCoords){
		foreach (Transform Cell in Map.transform) {
			if (Cell.GetComponent<GameBlock>().BlockCoords.i == FoundingCoords.i &&
			    Cell.GetComponent<GameBlock>().BlockCoords.j == FoundingCoords.j &&
			    Cell.GetComponent<GameBlock>().BlockCoords.k == FoundingCoords.k) {
				return Cell.gameObject;
			}
		}
		return null;
	}
	/// <summary>
	/// TutorialName is the level key with "/" replaced by "_", for example Pack0/Level13 becomes
	/// Pack0_Level13, and it doubles as a PlayerPrefs flag. A flag of 0 means not yet seen.
	/// </summary>
	void CreateTutorial(string TutorialName, int TutorialPack, bool TutorialByButton){
		ResourcesCache.CacheTutorialResources ();
		FoundTutorial = true;
		// With TutorialAlwaysShow the flag is cleared first, so the tutorial shows on every load.
		if (TutorialAlwaysShow) {
			PlayerPrefs.SetInt(TutorialName, 0);
		}
		// Shows the tutorial the first time, or whenever the replay button asks for it. It pauses
		// the game and marks the tutorial as seen before creating the tutorial object on the
		// interface canvas.
		if (PlayerPrefs.GetInt(TutorialName, 0) == 0 || TutorialByButton) {
			IsPaused = true;
			PlayerPrefs.SetInt(TutorialName, 1);
			ActiveTutorial = Instantiate(ResourcesCache.TutorialObject);
			ActiveTutorial.GetComponent<Tutorial>().TutorialRootGroup = TutorialName;
			ActiveTutorial.GetComponent<Tutorial>().LevelTutorialPack = TutorialPack;
			ActiveTutorial.transform.SetParent(InterfaceCanvas.transform,false);
		}
	}
	/// <summary>
	/// Runs after the action buttons open. It may start the level's tutorial, re-lays the For or If
	/// buttons on their introduction levels, and decides whether the skip and replay-tutorial
	/// buttons show and where the replay button sits.
	/// </summary>
	public void CheckTutorial(bool TutorialByButton){
		FoundTutorial = false;
		bool ShowSkipButton = true;
		// TutorialLevels and TutorialPacks are parallel arrays of 33 entries each. The pack number
		// at index t goes with the level key at index t.
		string[] TutorialLevels = {
			"Pack0/Level0", "Pack0/Level1", "Pack0/Level2", "Pack0/Level3", "Pack0/Level7", "Pack0/Level9",
			"Pack0/Level11", "Pack0/Level12", "Pack0/Level13", "Pack0/Level17", "Pack0/Level20", "Pack0/Level22", "Pack0/Level23",
			"Pack1/Level0", "Pack1/Level1", "Pack1/Level4", "Pack1/Level5", "Pack1/Level23",
			"Pack2/Level0", "Pack2/Level1", "Pack2/Level2", "Pack2/Level3", "Pack2/Level23",
			"Pack3/Level0", "Pack3/Level2", "Pack3/Level3", "Pack3/Level4",
			"Pack4/Level0", "Pack4/Level2", "Pack4/Level4", "Pack4/Level8", "Pack4/Level15", "Pack4/Level23"
		};
		int[] TutorialPacks = {
			0, 1, 2, 3, 7, 9,
			11, 12, 13, 17, 20, 22, 23,
			100, 101, 104, 105, 123,
			200, 201, 202, 203, 123,
			300, 302, 303, 304,
			400, 402, 404, 408, 415, 423
		};
		// Every matching key creates a tutorial. With the keys as listed, each level matches at
		// most once.
		for (int t = 0; t < TutorialLevels.Length; t++) {
			if (SelectedLevel == TutorialLevels[t]) {
				CreateTutorial(TutorialLevels[t].Replace("/", "_"), TutorialPacks[t], TutorialByButton);
			}
		}
		// The first two levels never offer skipping. The date check below is also bypassed for
		// them.
		if (SelectedLevel == "Pack0/Level0" || SelectedLevel == "Pack0/Level1") {
			ShowSkipButton = false;
		}
		// Rebuilds the layout of the button named For_Blue. GameObject.Find must find that object
		// on this level, otherwise the GetComponent call throws.
		if (SelectedLevel == "Pack1/Level0") {
			GameObject ForButton = GameObject.Find("For_Blue");
			ForButton.GetComponent<ActionButton>().LayoutRecreate(ForButton.GetComponent<ActionButton>().ActionType);
		}
		if (SelectedLevel == "Pack2/Level0" || SelectedLevel == "Pack2/Level1") {
			GameObject IfButton = GameObject.Find("If_Blue");
			IfButton.GetComponent<ActionButton>().LayoutRecreate(IfButton.GetComponent<ActionButton>().ActionType);
		}
		// Skipping is offered at most once per calendar day. The last skip date is stored as
		// dd.MM.yyyy and defaults to year 1, so a player who has never skipped passes the date
		// check.
		if (SelectedLevel != "Pack0/Level0" && SelectedLevel != "Pack0/Level1") {
			string LastSkipUse = PlayerPrefs.GetString("LastSkipUse", "01.01.0001");
			string DateFormat = "dd.MM.yyyy";
			// Formatting and re-parsing today's date drops the time of day, so the comparison
			// below is by whole days.
			DateTime Today = DateTime.ParseExact(DateTime.Now.ToString("dd.MM.yyyy"), DateFormat, null);
			DateTime LastSkipDate = DateTime.ParseExact(LastSkipUse, DateFormat, null);
			// Passes only when today is after the stored day. If a skip was already used today,
			// the button stays hidden.
			if (DateTime.Compare(Today, LastSkipDate) >= 1) {
				if (!IsTest) {
					// In the main game a level whose saved state is 2 or 3 shows no skip button.
					// CheckWinConditions writes 2 when a level is completed. In test mode this
					// check is skipped and the earlier value is kept.
					int LevelState = ResourcesCache.CurrentGameProgress.Progress[ResourcesCache.SelectionPackIndex].Pack[ResourcesCache.SelectionLevelIndex];
					if (LevelState == 2 || LevelState == 3) {
						ShowSkipButton = false;
					} else {
						ShowSkipButton = true;
					}
				}
			} else {
				ShowSkipButton = false;
			}
		}
		// This override runs last among the skip rules, so Pack0/Level2 always offers skipping,
		// whatever the date or saved state.
		if (SelectedLevel == "Pack0/Level2") {
			ShowSkipButton = true;
		}
		if (ShowSkipButton) {
			if (!SkipButton.activeSelf) {
				SkipButton.SetActive(true);
				SkipButton.GetComponent<Animator>().Play("ActionButtonCreate", 0);
			}
		} else {
			SkipButton.SetActive(false);
		}
		// The replay button moves to x 2.489 when the skip button is hidden and to 3.959 when it
		// shows.
		if (!ShowSkipButton) {
			ReplayTutorialButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(2.489f, -0.88f);
		} else {
			ReplayTutorialButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(3.959f, -0.88f);
		}
		// The create animation plays only when a button goes from hidden to shown, so repeat calls
		// do not replay it.
		if (FoundTutorial) {
			if (!ReplayTutorialButton.activeSelf) {
				ReplayTutorialButton.SetActive(true);
				ReplayTutorialButton.GetComponent<Animator>().Play("ActionButtonCreate", 0);
			}
		} else {
			ReplayTutorialButton.SetActive(false);
		}
	}
	/// <summary>
	/// The level and its name come ready-made from ResourcesCache, so nothing is deserialized here.
	/// The background is set before building so blocks appear with the right tint.
	/// </summary>
	void LoadMain(){
		SelectedLevel = ResourcesCache.LoadedLevelName;
		CurrentLevel = ResourcesCache.CachedLevel;
		SetlevelBackground ();
			
		StartCoroutine (InitializeLevel ());
	}
	/// <summary>
	/// The test path starts with an empty Level and immediately replaces it with the one LoadLevel
	/// deserializes from TestSelectedLevel.
	/// </summary>
	void LoadTest() {
		SelectedLevel = TestSelectedLevel;
		CurrentLevel = new Level ();
		LoadLevel ();
		SetlevelBackground ();
	
		StartCoroutine(InitializeLevel());
		
	}
	/// <summary>
	/// Points the camera at the level's look-at point and applies its field of view, then passes
	/// that value to the CameraScaller on the object named CameraControlLayout. That object must
	/// exist.
	/// </summary>
	void ChangeCamera(){
		// A stored field of view of 0 is treated as unset and replaced by 60. The value is written
		// back into CurrentLevel, so CameraScaller gets 60 as well.
		if (CurrentLevel.CameraFiledOfView == 0) {
			CurrentLevel.CameraFiledOfView = 60;
		}
		Vector3 CameraRootPosition = new Vector3 (CurrentLevel.CameraLookX, CurrentLevel.CameraLookY, CurrentLevel.CameraLookZ);
		CameraLook.localPosition = CameraRootPosition;
		
		Main3dCamera.fieldOfView = CurrentLevel.CameraFiledOfView;

		GameObject CameraControlObject = GameObject.Find("CameraControlLayout");
	
		CameraControlObject.GetComponent<CameraScaller>().defaultScale = CurrentLevel.CameraFiledOfView;
		CameraControlObject.GetComponent<CameraScaller>().SetScaleValues();


	}
	/// <summary>
	/// Drives the hint hand's animator on the two hand tutorials. It does nothing when the hand is
	/// missing, hidden or the game is paused.
	/// </summary>
	public void CheckTutorialHands(){
		if (TutorialHand != null) {
			if(TutorialHand.activeSelf && !IsPaused){
				if(SelectedLevel == "Pack0/Level0" && !IsPaused){
					// On Pack0/Level0 the hand advances as soon as the main algorithm has no -1
					// entry left, and steps back if one reappears.
					if (!BlueCoddy.GetComponent<Coddy> ().MainAlgorithm.Contains (-1)) {
						TutorialHand.GetComponent<Animator>().SetBool("NextClip",true);
					} else {
						if(TutorialHand.GetComponent<Animator>().GetBool("NextClip")){
							TutorialHand.GetComponent<Animator>().SetBool("NextClip",false);
						}
					}
				}
				// Picks the hand clip for this tutorial step. Later checks override earlier ones:
				// 4 when both lists have no -1 entry, otherwise 3 when Proc1 has none, otherwise
				// based on Proc1's first two entries on the Proc1 tab, and 0 off it.
				if(SelectedLevel == "Pack0/Level13" && !IsPaused){
					if(ActiveControlWindow.SelectedActionLayout != ActionButton.ActionTypes.Algorithm_Proc1){
						TutorialHand.GetComponent<Animator>().SetInteger("ClipNumber",0);
					}
					if(TutorialHand.GetComponent<Animator>().GetInteger("ClipNumber") == 0 && ActiveControlWindow.SelectedActionLayout == ActionButton.ActionTypes.Algorithm_Proc1){
						TutorialHand.GetComponent<Animator>().SetInteger("ClipNumber",1);
					}
					if(BlueCoddy.GetComponent<Coddy>().Proc1Algorithm[0] == (int)ActionButton.ActionTypes.MoveToForward){
						TutorialHand.GetComponent<Animator>().SetInteger("ClipNumber",2);
					}
					else if(ActiveControlWindow.SelectedActionLayout == ActionButton.ActionTypes.Algorithm_Proc1){
						TutorialHand.GetComponent<Animator>().SetInteger("ClipNumber",1);
						
					}
					if(TutorialHand.GetComponent<Animator>().GetInteger("ClipNumber") == 2){
						if(BlueCoddy.GetComponent<Coddy>().Proc1Algorithm[1] == (int)ActionButton.ActionTypes.TurnRight){
							TutorialHand.GetComponent<Animator>().SetInteger("ClipNumber",3);
						}else{
							TutorialHand.GetComponent<Animator>().SetInteger("ClipNumber",2);
							
						}
					}
					if (!BlueCoddy.GetComponent<Coddy> ().Proc1Algorithm.Contains (-1)) {
						TutorialHand.GetComponent<Animator>().SetInteger("ClipNumber",3);
					} 

					if (!BlueCoddy.GetComponent<Coddy> ().MainAlgorithm.Contains (-1) && !BlueCoddy.GetComponent<Coddy> ().Proc1Algorithm.Contains (-1)) {
						TutorialHand.GetComponent<Animator>().SetInteger("ClipNumber",4);
					} 
				}
			}
		}
	}
	/// <summary>
	/// Shows or hides the hand only on the two hand tutorial levels and only while not paused, then
	/// re-evaluates which clip it should play.
	/// </summary>
	public void HideTutorialHands(bool ActiveHand){
		if (TutorialHand != null) {
			if(SelectedLevel == "Pack0/Level0" && !IsPaused){
				TutorialHand.SetActive(ActiveHand);
				CheckTutorialHands();
			}
			if(SelectedLevel == "Pack0/Level13"  && !IsPaused){
				TutorialHand.SetActive(ActiveHand);
				CheckTutorialHands();
			}
		}
	}
	/// <summary>
	/// Repeatedly tells every remaining map cell to start dropping until the Map has no children.
	/// The cells are expected to remove themselves. The counter is shared across passes and yields
	/// one fixed step after every 6 cells, spreading the work over frames.
	/// </summary>
	IEnumerator DropDownAllBlocks() {
		int WainCoroutine =0;
		while(Map.transform.childCount > 0){
			if (Map.transform.childCount == 0) {
				yield break;
			}
			foreach (Transform Cell in Map.transform) {
                    if (Cell != null) {
                        WainCoroutine++ ;
                        Cell.GetComponent<GameBlock>().StartDropDown();
                        // A Coddy standing on a dropping cell has its actions stopped and FallDown
                        // set, so it falls with the block. Only Coddies the level declares and
                        // that still exist are checked.
                        if (CurrentLevel.BlueCoddy && BlueCoddy != null)
	                        if (Cell.GetComponent<GameBlock>().BlockCoords.k == BlueCoddy.GetComponent<Coddy>().CurrentCoddyPosition.k &&
		                        Cell.GetComponent<GameBlock>().BlockCoords.i == BlueCoddy.GetComponent<Coddy>().CurrentCoddyPosition.i &&
		                        Cell.GetComponent<GameBlock>().BlockCoords.j == BlueCoddy.GetComponent<Coddy>().CurrentCoddyPosition.j) {
		                        BlueCoddy.GetComponent<Coddy>().StopAllAction();
		                        BlueCoddy.GetComponent<Coddy>().FallDown = true;
		                    }
                        if (CurrentLevel.RedCoddy && RedCoddy != null)
	                        if (Cell.GetComponent<GameBlock>().BlockCoords.k == RedCoddy.GetComponent<Coddy>().CurrentCoddyPosition.k &&
		                        Cell.GetComponent<GameBlock>().BlockCoords.i == RedCoddy.GetComponent<Coddy>().CurrentCoddyPosition.i &&
		                        Cell.GetComponent<GameBlock>().BlockCoords.j == RedCoddy.GetComponent<Coddy>().CurrentCoddyPosition.j) {
		                        RedCoddy.GetComponent<Coddy>().StopAllAction();
		                        RedCoddy.GetComponent<Coddy>().FallDown = true;
		                    }
                        if (CurrentLevel.GreenCoddy && GreenCoddy != null)
	                        if (Cell.GetComponent<GameBlock>().BlockCoords.k == GreenCoddy.GetComponent<Coddy>().CurrentCoddyPosition.k &&
		                        Cell.GetComponent<GameBlock>().BlockCoords.i == GreenCoddy.GetComponent<Coddy>().CurrentCoddyPosition.i &&
		                        Cell.GetComponent<GameBlock>().BlockCoords.j == GreenCoddy.GetComponent<Coddy>().CurrentCoddyPosition.j) {
		                        GreenCoddy.GetComponent<Coddy>().StopAllAction();
		                        GreenCoddy.GetComponent<Coddy>().FallDown = true;
		                    }
                    }
					// Counter of 6 or more: wait one fixed step. The extra child check ends the
					// coroutine if the map emptied during this pass.
					if(WainCoroutine > 5)
						{
						WainCoroutine = 0;
						if (Map.transform.childCount == 0) {

							yield break;
						}
						yield return new WaitForFixedUpdate();
					}
				}


		}

	}
	/// <summary>
	/// Removes the counter label and compilation picture, then restarts each action button's
	/// animation one fixed step apart, looping until the panel has no children. Only then is the
	/// panel destroyed; FixedUpdate waits for that before rebuilding.
	/// </summary>
	IEnumerator DropDownActionPanel(){
		if (CreatedBlockCount != null) {
			Destroy(CreatedBlockCount);
		}
		if (CompilationAccess != null) {
			Destroy(CompilationAccess);
		}
		// Buttons leave the panel while this loops, so the child count is re-read on every pass
		// and step.
		while (ActionPanel.transform.childCount > 0) {	
			for (int i = 0; i < ActionPanel.transform.childCount; i++){
				if (ActionPanel.transform.childCount == 0) {
					yield break;
				}
				ActionPanel.transform.GetChild(i).GetComponent<ActionButton>().StartRecreate();
				yield return new WaitForFixedUpdate();
			}

			yield return new WaitForFixedUpdate();
		}
		if (ActionPanel.transform.childCount == 0) {
			Destroy(ActionPanel);
		}
	}
	
	/// <summary>
	/// Second half of a restart. It runs only while LevelIsRestarting and does nothing until the
	/// drop coroutines have emptied the Map and removed the ActionPanel.
	/// </summary>
	void FixedUpdate () {
		if (LevelIsRestarting) {
                // An empty Map means all blocks have dropped, so the Map and any Coddies are
                // destroyed. Destroy finishes at the end of the frame, so the Map == null test
                // below passes on a later FixedUpdate, not this one.
                if (Map != null && Map.transform.childCount == 0) {
                    Destroy(Map);
                    if (BlueCoddy != null)
                        Destroy(BlueCoddy);
                    if (RedCoddy != null)
                        Destroy(RedCoddy);
                    if (GreenCoddy != null)
                        Destroy(GreenCoddy);
                }
                // InitializeLevel creates the new Map before its first yield and parents a block
                // to it, as long as the level has any block. The next FixedUpdate therefore sees a
                // non-empty Map and starts neither a teardown nor a second build.
                if (Map == null && ActionPanel == null) {
                    if (SelectedLevel != NewLevelToLoad)
                    {
                        SelectedLevel = NewLevelToLoad;
                        LoadLevel();
                    }
			StartLevelRecreate();

		}
		}
	}
	/// <summary>
	/// Kept separate so FixedUpdate starts the same InitializeLevel coroutine used by the load
	/// paths.
	/// </summary>
	void StartLevelRecreate(){
		StartCoroutine (InitializeLevel ());
	}
	/// <summary>
	/// Every block tagged MyCreatedBlock is destroyed and its map cell set to -2, the value
	/// InitializeLevel treats as empty. Other code that reads the map then treats those cells as
	/// empty as well.
	/// </summary>
	public void DeleteCreatedBlocks(){
		foreach (GameObject RemoveObject in GameObject.FindGameObjectsWithTag ("MyCreatedBlock")) {
			MapCoords RemovedBlockCoords = RemoveObject.GetComponent<GameBlock> ().BlockCoords;
			CurrentLevel.Map [RemovedBlockCoords.i, RemovedBlockCoords.j, RemovedBlockCoords.k] = -2;
			Destroy (RemoveObject);
		}
	}
	/// <summary>
	/// Clears step-by-step tracing on every Coddy, hides the tutorial hand, starts the electro
	/// blocks and removes leftover error markers before any Coddy starts. The Coddies then start in
	/// blue, red, green order.
	/// </summary>
	public void START_ALGORITHMS() {
        TracertyStep = false;
		if(BlueCoddy != null)
		{
			BlueCoddy.GetComponent<Coddy>().CoddyTracertyStep = false;
		}
		if(RedCoddy != null)
		{
			RedCoddy.GetComponent<Coddy>().CoddyTracertyStep = false;
		}
		if(GreenCoddy != null)
		{
			GreenCoddy.GetComponent<Coddy>().CoddyTracertyStep = false;
		}

        HideTutorialHands(false);

		// Electro emitters start before the Coddies so the hazards are already running when the
		// programs begin.
		var ElectroEmitter = GameObject.FindGameObjectsWithTag("ElectroBlock");
		foreach (GameObject ElectroPoint in ElectroEmitter) {
			ElectroPoint.GetComponent<ElectroBlock>().StartSimulate();
		}
		
		// Error objects left from the previous run are destroyed here. COLLISSION_ERROR only
		// creates new ones while the state is not already Error.
		var WarningObject = GameObject.FindGameObjectsWithTag("ErrorObject");
		foreach (GameObject WarnObject in WarningObject) {
			Destroy(WarnObject);
		}
		if (BlueCoddy != null) {
			BlueCoddy.GetComponent<Coddy>().Start_Algorithms();
		}
		if (RedCoddy != null) {
			RedCoddy.GetComponent<Coddy>().Start_Algorithms();
		}
		if(GreenCoddy != null){
			GreenCoddy.GetComponent<Coddy>().Start_Algorithms();
		}
		
	}
	/// <summary>
	/// Speed values live in static ResourcesCache fields that the Coddy scripts read. They must be
	/// set before SetAllSpeed pushes them out.
	/// </summary>
	public void NormalSpeed(){
		IsSpeed = false;
		ResourcesCache.CourutineTime = 0.35f;
		ResourcesCache.MovingCoddySpeed = 9.5f;
		ResourcesCache.AnimatorSpeed = 1.0f;
		SetAllSpeed ();
	}
	/// <summary>
	/// Applies the current ResourcesCache speeds to each existing Coddy and to the animators of all
	/// blue, red and green doors. Objects created afterwards pick up speed only when this runs
	/// again.
	/// </summary>
	void SetAllSpeed(){
		if (BlueCoddy != null) {
			BlueCoddy.GetComponent<Coddy>().SetSpeed();
		}
		
		if (RedCoddy != null) {
			RedCoddy.GetComponent<Coddy>().SetSpeed();
		}
		
		if (GreenCoddy != null) {
			GreenCoddy.GetComponent<Coddy>().SetSpeed();
		}
		var BlueDoor = GameObject.FindGameObjectsWithTag("BlueDoor");
		foreach (GameObject MBlueDoor in BlueDoor) {
			MBlueDoor.GetComponent<Animator>().speed = ResourcesCache.AnimatorSpeed;
		}
		var RedDoor = GameObject.FindGameObjectsWithTag("RedDoor");
		foreach (GameObject MRedDoor in RedDoor) {
			MRedDoor.GetComponent<Animator>().speed = ResourcesCache.AnimatorSpeed;
		}
		var GreenDoor = GameObject.FindGameObjectsWithTag("GreenDoor");
		foreach (GameObject MGreenDoor in GreenDoor) {
			MGreenDoor.GetComponent<Animator>().speed = ResourcesCache.AnimatorSpeed;
		}
	}
	/// <summary>
	/// Exactly double normal speed: the coroutine wait time halves from 0.35 to 0.175, while
	/// movement goes from 9.5 to 19 and animators from 1 to 2.
	/// </summary>
	public void FastSpeed(){
		IsSpeed = true;
		ResourcesCache.CourutineTime = 0.175f;
		ResourcesCache.MovingCoddySpeed = 19;
		ResourcesCache.AnimatorSpeed = 2.0f;
		SetAllSpeed ();
		
	}
	public bool TracertyStart = false;
	public bool TracertyStep = false;
	/// <summary>
	/// Puts the level back to its pre-run state without rebuilding it. Blocks reset first, then
	/// each Coddy rewinds, then stars and creatable-block markers are recreated, the finishes
	/// re-evaluated and the eyes set back to normal.
	/// </summary>
	public void RESET_ALGORITHMS() {
		TracertyStep = false;
		HideTutorialHands(true);
		GameFlowState = GameFlowStates.Init;
		ResetBlocks ();
		if (BlueCoddy != null) {
			BlueCoddy.GetComponent<Coddy>().ResetAlgorithms();
		}
		if (RedCoddy != null) {
			RedCoddy.GetComponent<Coddy>().ResetAlgorithms();
		}
		if(GreenCoddy != null)
		{
			GreenCoddy.GetComponent<Coddy>().ResetAlgorithms();
		}
		CreateAllStars();
		CreateAllBlockForCreate ();
		CheckFinishReady();
		ResourcesCache.CoddyEye.mainTexture = ResourcesCache.NormalEyeTexture;
		
	}
	/// <summary>
	/// Undoes every change a run can make to interactive blocks. Created blocks go, breakpoints,
	/// electro emitters and door switches reset, and doors and bridges are closed with their map
	/// cells rewritten.
	/// </summary>
	public void ResetBlocks(){
		DeleteCreatedBlocks ();
		var BreakPoint = GameObject.FindGameObjectsWithTag("BreakPoint");
		foreach (GameObject MBreakPoint in BreakPoint) {
			MBreakPoint.GetComponent<BreakPointBlock>().ResetBreakPoint();
		}
		
		var ElectroEmitter = GameObject.FindGameObjectsWithTag("ElectroBlock");
		foreach (GameObject ElectroPoint in ElectroEmitter) {
			ElectroPoint.GetComponent<ElectroBlock>().StopSimulate();
		}
		
		var BlueSwitch = GameObject.FindGameObjectsWithTag("BlueDoorPanel");
		foreach (GameObject Bswitch in BlueSwitch) {
			Bswitch.GetComponent<Animator>().SetBool("PullDown",false);
		}
		var RedSwitch = GameObject.FindGameObjectsWithTag("RedDoorPanel");
		foreach (GameObject Rswitch in RedSwitch) {
			Rswitch.GetComponent<Animator>().SetBool("PullDown",false);
		}
		var GreenSwitch = GameObject.FindGameObjectsWithTag("GreenDoorPanel");
		foreach (GameObject Gswitch in GreenSwitch) {
			Gswitch.GetComponent<Animator>().SetBool("PullDown",false);
		}
		
		// Doors are reset to 16, 18 and 20, the values InitializeLevel builds as blue, red and
		// green doors. This undoes the values ActivateDoorPanel writes when it opens a door.
		var BlueDoor = GameObject.FindGameObjectsWithTag("BlueDoor");
		foreach (GameObject MBlueDoor in BlueDoor) {
			MBlueDoor.GetComponent<Animator>().SetBool("Openned",false);
			CurrentLevel.Map[MBlueDoor.GetComponent<GameBlock>().BlockCoords.i,MBlueDoor.GetComponent<GameBlock>().BlockCoords.j,MBlueDoor.GetComponent<GameBlock>().BlockCoords.k] = 16;
		}
		var RedDoor = GameObject.FindGameObjectsWithTag("RedDoor");
		foreach (GameObject MRedDoor in RedDoor) {
			MRedDoor.GetComponent<Animator>().SetBool("Openned",false);
			CurrentLevel.Map[MRedDoor.GetComponent<GameBlock>().BlockCoords.i,MRedDoor.GetComponent<GameBlock>().BlockCoords.j,MRedDoor.GetComponent<GameBlock>().BlockCoords.k] = 18;
		}
		var GreenDoor = GameObject.FindGameObjectsWithTag("GreenDoor");
		foreach (GameObject MGreenDoor in GreenDoor) {
			MGreenDoor.GetComponent<Animator>().SetBool("Openned",false);
			CurrentLevel.Map[MGreenDoor.GetComponent<GameBlock>().BlockCoords.i,MGreenDoor.GetComponent<GameBlock>().BlockCoords.j,MGreenDoor.GetComponent<GameBlock>().BlockCoords.k] = 20;
		}
		
		// Bridges go back to map value 4, the value InitializeLevel builds as a bridge block, and
		// lose their entered flag.
		var Bridges = GameObject.FindGameObjectsWithTag("BridgeBlock");
		foreach (GameObject MBridge in Bridges) {
			MBridge.GetComponent<Animator>().SetBool("BridgeOpen",false);
			CurrentLevel.Map[MBridge.GetComponent<GameBlock>().BlockCoords.i,MBridge.GetComponent<GameBlock>().BlockCoords.j,MBridge.GetComponent<GameBlock>().BlockCoords.k] = 4;
			MBridge.GetComponent<BridgeBlock>().BridgeEnter = false;
		}
	}
		/// <summary>
		/// Counts the Coddies with IsWin set. Only when that count equals CoddyCountOnLevel is the
		/// level completed.
		/// </summary>
		public void CheckWinConditions() {
            int finished = 0;
            if (BlueCoddy != null) {
                if (BlueCoddy.GetComponent<Coddy>().IsWin) {
                    finished++;
                }
            }

            if (RedCoddy != null) { 
                if (RedCoddy.GetComponent<Coddy>().IsWin) {
                    finished++;
                }
            }

            if (GreenCoddy != null) { 
                if (GreenCoddy.GetComponent<Coddy>().IsWin) {
                    finished++;
                }
            }

            // Completing pauses the game and marks the level as done. Everything up to the panel
            // restart can run on every call that finds all Coddies winning, but the picture block
            // below runs once.
            if (finished == CoddyCountOnLevel)
            {
                ResourcesCache.CoddyEye.mainTexture = ResourcesCache.JoyEyeTexture;
                IsPaused = true;
                LevelIsCompleted = true;
            
                // The completion picture is created only once per level. Ads, closing the settings
                // panels and the NeedRestart handling therefore happen once, even if this method
                // is called again.
                if (LevelCompletedPicture == null)
				{
					
					LevelCompletedPicture = Instantiate (ResourcesCache.LevelCompleted);
					LevelCompletedPicture.transform.SetParent (InterfaceCanvas.transform, false);
					
						// The counter is in ResourcesCache, so it carries across levels.
						// Completions 1 to 4 show the bottom banner; the 5th shows a full-screen
						// ad and resets the counter to 0.
						ResourcesCache.ShowAd++;
						if (ResourcesCache.ShowAd >= 5) {
							ADController.instance.ShowFullAD();
							ResourcesCache.ShowAd = 0;
						} else {
							ADController.instance.ShowBottomBanner();
						}
					GameObject SettingPanel = GameObject.Find ("OppenedPanel");
					if (SettingPanel != null) {
						SettingPanel.GetComponent<Animator> ().SetBool ("ClosePanel", true);
					}
					SettingPanel = GameObject.Find ("ChangeLanguagePanel");
					if (SettingPanel != null) {
						SettingPanel.GetComponent<Animator> ().SetBool ("ClosePanel", true);
					}
					if (NeedRestart == 1) {
						if (BlueCoddy != null) {
							BlueCoddy.GetComponent<Coddy> ().CoddyTracertyStep = true;
						}
						if (RedCoddy != null) {
							RedCoddy.GetComponent<Coddy> ().CoddyTracertyStep = true;
						}
						if (GreenCoddy != null) {
							GreenCoddy.GetComponent<Coddy> ().CoddyTracertyStep = true;
						}
						TracertyStart = false;
						TracertyStep = false;
						NeedRestart = 0;
					}
				}
                // Runs on every completing call: the compilation picture and tutorial hand are
                // removed and all control windows are sent into their restarting state.
                if (CompilationAccess != null)
                {
                    Destroy(CompilationAccess);
                }
                if (TutorialHand != null)
                {
                    Destroy(TutorialHand);
                }
                RestartControlPanels ();

                // The finished level is saved as state 2. If there is a next level in the pack and
                // it is at state 1, it becomes state 0; other states of the next level are left
                // unchanged.
                ResourcesCache.CurrentGameProgress.Progress[ResourcesCache.SelectionPackIndex].Pack[ResourcesCache.SelectionLevelIndex] = 2;
                // The bounds check keeps the last level of a pack from indexing past the end of
                // its list.
                if(ResourcesCache.SelectionLevelIndex != ResourcesCache.CurrentGameProgress.Progress[ResourcesCache.SelectionPackIndex].Pack.Count -1){
					if(ResourcesCache.CurrentGameProgress.Progress[ResourcesCache.SelectionPackIndex].Pack[ResourcesCache.SelectionLevelIndex+1] == 1){
						ResourcesCache.CurrentGameProgress.Progress[ResourcesCache.SelectionPackIndex].Pack[ResourcesCache.SelectionLevelIndex+1] = 0;
					}
				}
                ResourcesCache.SaveProgress();

            }
		}
	/// <summary>
	/// Marks a program error once per run: the guard on GameFlowState stops repeated calls from
	/// replaying the sound or resetting the button and eye textures.
	/// </summary>
	public void ALGORITM_ERROR(){
		if (GameFlowState != (int)ResourcesCache.GameFlowStates.Error) {
			GameFlowState = (int)ResourcesCache.GameFlowStates.Error;
			if(ResourcesCache.SoundOn){
				GetComponent<AudioSource>().PlayOneShot(ResourcesCache.Error);
			}
			MainCompileButton.SetErrorButton(ResourcesCache.ErrorButton);
			ResourcesCache.CoddyEye.mainTexture = ResourcesCache.SorrowEyeTexture;
		}
	}
	/// <summary>
	/// Like ALGORITM_ERROR, but also places a collision flare 1.5 units above the sender. The flare
	/// is kept in CollisionEnabled so RestartLevel can destroy it.
	/// </summary>
	public void COLLISSION_ERROR(Vector3 SenderPosition){
		if (GameFlowState != (int)ResourcesCache.GameFlowStates.Error) {
			SenderPosition.y += 1.5f;
			CollisionEnabled = Instantiate(ResourcesCache.CollisionFlare,SenderPosition,Quaternion.identity) as GameObject;
			GameFlowState = (int)ResourcesCache.GameFlowStates.Error;
			if(ResourcesCache.SoundOn){
				GetComponent<AudioSource>().PlayOneShot(ResourcesCache.Error);
			}
			MainCompileButton.SetErrorButton(ResourcesCache.ErrorButton);
			ResourcesCache.CoddyEye.mainTexture = ResourcesCache.SorrowEyeTexture;
		}
	}
	/// <summary>
	/// Same once-per-run guard as the other errors; only the compile button sprite differs.
	/// </summary>
	public void STACK_ERROR(){
		if (GameFlowState != (int)ResourcesCache.GameFlowStates.Error) {
			GameFlowState = (int)ResourcesCache.GameFlowStates.Error;
			if(ResourcesCache.SoundOn){
				GetComponent<AudioSource>().PlayOneShot(ResourcesCache.Error);
			}
			MainCompileButton.SetErrorButton(ResourcesCache.StackErrorButton);
			ResourcesCache.CoddyEye.mainTexture = ResourcesCache.SorrowEyeTexture;
		}
	}
	public void ResetAllErrorColors(){
		if(Blue_ControlWindow != null){
			Blue_ControlWindow.GetComponent<ControlWindow>().ResetErrorColor();
		}
		if(Red_ControlWindow != null){
			Red_ControlWindow.GetComponent<ControlWindow>().ResetErrorColor();
		}
		if(Green_ControlWindow != null){
			Green_ControlWindow.GetComponent<ControlWindow>().ResetErrorColor();
		}
	}
	//Methods
	
	void LoadLevel() {
		// Reads the binary asset at Levels/SelectedLevel and deserializes it into a Level with
		// BinaryFormatter. The resource must exist, otherwise bindata is null and reading its
		// bytes throws.
		TextAsset bindata= Resources.Load("Levels/"+SelectedLevel) as TextAsset;		
		MemoryStream stream= new MemoryStream(bindata.bytes);
		BinaryFormatter bf = new BinaryFormatter();
		CurrentLevel = (Level) bf.Deserialize(stream);
		stream.Close();
	}
	
	/// <summary>
	/// First half of a restart or level change. It clears interactive state, plays the taken
	/// animation on the remaining stars and markers, records the level to load and starts both drop
	/// coroutines. FixedUpdate finishes the job once they are done.
	/// </summary>
	public void RestartLevel(string NewLevelName){
		IsPaused = false;
		MainIncreseTimeButton.ButtonState = IncreseTimeButton.ButtonStates.HideButton;
		ResetBlocks();
		foreach (Transform Star in AllStars.transform) {
			Star.GetComponent<Animator> ().SetBool ("StarTaken", true);
		}
		foreach (Transform BlockToCreate in AllBlockToCreate.transform) {
			BlockToCreate.GetComponent<Animator> ().SetBool ("BlockTaken", true);
		}
		if (CollisionEnabled != null) {
			Destroy (CollisionEnabled);
		}
		// Setting the flag before the coroutines start lets FixedUpdate begin watching for the
		// empty Map and missing ActionPanel.
		LevelIsRestarting = true;
		NewLevelToLoad = NewLevelName;
        StartCoroutine(DropDownAllBlocks());
		StartCoroutine (DropDownActionPanel());
		GameFlowState = GameFlowStates.Init;
		MainCompileButton.RestartButtonSprite();
		if (LevelCompletedPicture != null) {
			Destroy (LevelCompletedPicture);
		}
		ADController.instance.HideBanner();
	}
	/// <summary>
	/// Deselects every window first, so ChangeSelectedControlWindow does not reopen one. Each
	/// existing window is then put into its restarting state and its reference dropped, and
	/// CreateControlWindows makes new ones on the next build.
	/// </summary>
	public void RestartControlPanels(){
		SelectedControlWindow = Selected_ControlWindows.None;
		if (Blue_ControlWindow != null) {
			Blue_ControlWindow.GetComponent<ControlWindow>().WindowState = ControlWindow.WindowStates.IsRestarting;
			Blue_ControlWindow = null;
		}
		if (Red_ControlWindow != null) {
			Red_ControlWindow.GetComponent<ControlWindow>().WindowState = ControlWindow.WindowStates.IsRestarting;
			Red_ControlWindow = null;
		}
		if (Green_ControlWindow != null) {
			Green_ControlWindow.GetComponent<ControlWindow>().WindowState = ControlWindow.WindowStates.IsRestarting;
			Green_ControlWindow = null;
		}
	}
	public GameObject BlueCoddy;
	public GameObject RedCoddy;
	public GameObject GreenCoddy;
	public Coddy.CoddyTypes SelectedCoddyType = Coddy.CoddyTypes.Blue;
	public GameObject Blue_ControlWindow;
	public GameObject Red_ControlWindow;
	public GameObject Green_ControlWindow;
    public ControlWindow ActiveControlWindow;

	/// <summary>
	/// Builds the whole level from CurrentLevel over several frames. Work runs in a fixed order:
	/// blocks and Coddies first, then control windows (which need the Coddies), stars,
	/// creatable-block markers, the finish check, and last the action panel, which clears
	/// LevelIsRestarting.
	/// </summary>
	IEnumerator InitializeLevel(){
        NeedCheckBreakPoint = false;
        // A full garbage collection runs between the old level's teardown and the new level's
        // allocations.
        GC.Collect();
        if (CompilationAccess != null){
			Destroy(CompilationAccess);
		}
		if (ResourcesCache.SoundOn) {
			GetComponent<AudioSource>().PlayOneShot(ResourcesCache.CreateLevel);
		}
		ChangeCamera ();
		// A fresh Map object under this GameFlow holds every block. The drop and lookup methods
		// iterate only its children.
		Map = new GameObject ();
		Map.name = "Map";
		Map.transform.parent = this.transform;

		int WainCoroutine = 0;
		CoddyCountOnLevel = 0;
		
		// Grid order is layer k outermost, then i, then j, so each floor is built completely
		// before the next one up.
		for (int k = 0; k < 4; k++) {
			for (int i = 0; i < 8; i++) {
				for (int j = 0; j < 8; j++) {

					// -1 is normalised to -2 here, so later code only has to treat -2 as empty.
					if (CurrentLevel.Map [i, j, k] == -1) {
						CurrentLevel.Map [i, j, k] = -2;
					}
					// Only non-empty cells count toward the yield counter, so empty cells cost no
					// frame time.
					if (CurrentLevel.Map [i, j, k] != -2 && CurrentLevel.Map [i, j, k] != -1) {
						
						WainCoroutine++;
						GameObject CreatedBlock = null;
						float Rotation = 0;
						string CreatedBlockName = string.Empty;
						string BlockTag = string.Empty;
						Transform ParentTransform = Map.transform;
					
						// Maps a cell value to a prefab, and for some values also to a name, a tag
						// or a rotation. The names and tags set here are what GameObject.Find and
						// FindGameObjectsWithTag look up later, for example for finishes, doors
						// and electro blocks. Value 13 also turns on NeedCheckBreakPoint.
						switch (CurrentLevel.Map [i, j, k]) {
						case 0:
							CreatedBlock =  ResourcesCache.SimpleBlock;
							break;
						case 1:
							CreatedBlock =  ResourcesCache.SpikesBlock;
							break;
						case 2:
							CreatedBlock =  ResourcesCache.A_IFBlock;
							break;
						case 3:
							CreatedBlock =  ResourcesCache.B_IFBlock;
							break;
						case 4:
							CreatedBlock =  ResourcesCache.BridgeBlock;
							break;
						case 5:
							CreatedBlock =  ResourcesCache.SimpleBlock2;
							
							break;
						case 40:
							CreatedBlock = ResourcesCache.PathlessBlock;
							break;
						case 41:
							CreatedBlock = ResourcesCache.PathlessBlock2;
							break;
						case 42:
							CreatedBlock = ResourcesCache.PathlessBlock2;
							Rotation = 90;
							break;
						case 43:
							CreatedBlock = ResourcesCache.PathlessBlock2;
							Rotation = 180;
							break;
						case 44:
							CreatedBlock = ResourcesCache.PathlessBlock2;
							Rotation = 270;
							break;
							
							
						case 45:
							CreatedBlock = ResourcesCache.PathlessBlock3;
							break;
						case 46:
							CreatedBlock = ResourcesCache.PathlessBlock4;
							break;
					
							
						case 47:
							CreatedBlock = ResourcesCache.PathlessBlock5;
							break;
							
						case 50:
							CreatedBlock =  ResourcesCache.ElectroBlock;
							CreatedBlockName = "ElectroBlock_1";
							BlockTag = "ElectroBlock";
							break;
						case 51:
							CreatedBlock =  ResourcesCache.ElectroBlock;
							CreatedBlockName = "ElectroBlock_2";
							BlockTag = "ElectroBlock";
							break;
						case 52:
							CreatedBlock =  ResourcesCache.ElectroBlock;
							CreatedBlockName = "ElectroBlock_3";
							BlockTag = "ElectroBlock";
							break;
							
						case 70:
							CreatedBlock = ResourcesCache.BluePanel;
							break;
							
						case 71:
							CreatedBlock = ResourcesCache.RedPanel;
							break;
							
						case 72:
							CreatedBlock = ResourcesCache.GreenPanel;
							break;
							
						case 10:
							CreatedBlock =  ResourcesCache.BlueTeleport;
							CreatedBlockName = "BlueTeleport";
							BlockTag = "BlueTeleport";
							break;
						case 11:
							CreatedBlock =  ResourcesCache.RedTeleport;
							CreatedBlockName = "RedTeleport";
							BlockTag = "RedTeleport";
							break;
						case 12:
							CreatedBlock =  ResourcesCache.GreenTeleport;
							CreatedBlockName = "GreenTeleport";
							BlockTag = "GreenTeleport";
							break;
						case 13:
							CreatedBlock =  ResourcesCache.BreakPointBlock;
							NeedCheckBreakPoint = true;
							break;
						case 15:
							CreatedBlock =  ResourcesCache.BlueDoorButton;
							CreatedBlockName = "BlueDoorButton";
							BlockTag = "BlueDoorButton";
							break;
						case 16:
							CreatedBlock =  ResourcesCache.BlueDoor;
							CreatedBlockName = "BlueDoor";
							BlockTag = "BlueDoor";
							break;
						case 17:
							CreatedBlock =  ResourcesCache.RedDoorButton;
							CreatedBlockName = "RedDoorButton";
							BlockTag = "RedDoorButton";
							break;
						case 18:
							CreatedBlock =  ResourcesCache.RedDoor;
							CreatedBlockName = "RedDoor";
							BlockTag = "RedDoor";
							break;
						case 19:
							CreatedBlock =  ResourcesCache.GreenDoorButton;
							CreatedBlockName = "GreenDoorButton";
							BlockTag = "GreenDoorButton";
							break;
						case 20:
							CreatedBlock =  ResourcesCache.GreenDoor;
							CreatedBlockName = "GreenDoor";
							BlockTag = "GreenDoor";
							break;

						case 100:
							CreatedBlock =  ResourcesCache.BlueFinishBlock;
							CreatedBlockName = "BlueFinishBlock";
							break;
						case 101:
							CreatedBlock =  ResourcesCache.RedFinishBlock;
							CreatedBlockName = "RedFinishBlock";
							break;
						case 102:
							CreatedBlock =  ResourcesCache.GreenFinishBlock;
							CreatedBlockName = "GreenFinishBlock";
							break;
						}
						
						// Only values 42 to 44 set a rotation; all other blocks keep the identity
						// rotation.
						Quaternion RotateCell = Quaternion.identity;
						if(Rotation != 0){
							RotateCell = Quaternion.Euler(0,Rotation,0);
						}
                        // For example cell i=2, j=1, k=1 lands at x = -17.7 + 7 = -10.7, y =
                        // -3.646903 + 1.8 = -1.846903, z = -17.7 + 3.5 = -14.2.
                        GameObject LevelCell = Instantiate (CreatedBlock, new Vector3 ((GeneratedLevelStartPos.x + i*3.5f), GeneratedLevelStartPos.y + k*1.8f, GeneratedLevelStartPos.z + j*3.5f),RotateCell) as GameObject;
						LevelCell.transform.parent = ParentTransform;
						// The block keeps its grid coordinates and its original map value, which
						// FoundBlockByCoord, the reset methods and the door handling read back.
						LevelCell.GetComponent<GameBlock>().BlockCoords = new MapCoords(i,j,k);
						LevelCell.GetComponent<GameBlock>().BlockType = CurrentLevel.Map[i,j,k];
						LevelCell.GetComponent<GameBlock>().i = i;
						LevelCell.GetComponent<GameBlock>().j = j;
						LevelCell.GetComponent<GameBlock>().k = k;
						if(CreatedBlockName != string.Empty){
							LevelCell.name = CreatedBlockName;
						}
						if(BlockTag != string.Empty){
							LevelCell.tag = BlockTag;
						}
						
						// Electro blocks get an emitter delay of 1, 2 or 3 from the name set by
						// map values 50, 51 and 52.
						if(LevelCell.name == "ElectroBlock_1"){
							LevelCell.GetComponent<ElectroBlock>().EmitterDelay = 1;
						}
						if(LevelCell.name == "ElectroBlock_2"){
							LevelCell.GetComponent<ElectroBlock>().EmitterDelay = 2;
						}
						if(LevelCell.name == "ElectroBlock_3"){
							LevelCell.GetComponent<ElectroBlock>().EmitterDelay = 3;
						}
						
						// A Coddy spawns when the loop reaches its start cell. The check sits
						// inside the non-empty branch, so a Coddy whose start cell holds no block
						// is never created.
						if (CurrentLevel.BlueCoddy) {
							if (k == CurrentLevel.BlueCoddyPosition.k && i == CurrentLevel.BlueCoddyPosition.i && j == CurrentLevel.BlueCoddyPosition.j) {
								
							// Blue stands 1.7869 above its cell, while red and green use 3.18. At
							// cell (0,0,0) blue spawns at y = -1.860003 and red at y = -0.466903.
							Vector3 CoddyPosition = new Vector3 ((GeneratedLevelStartPos.x+CurrentLevel.BlueCoddyPosition.i*3.5f), GeneratedLevelStartPos.y + CurrentLevel.BlueCoddyPosition.k*1.8f+1.7869f, GeneratedLevelStartPos.z + CurrentLevel.BlueCoddyPosition.j*3.5f);
							BlueCoddy = Instantiate(Resources.Load("BlueCoddy",typeof(GameObject)),CoddyPosition,Quaternion.Euler(0,CurrentLevel.BlueCoddy_Rotate,0)) as GameObject;
							BlueCoddy.name = "BlueCoddy";
							BlueCoddy.GetComponent<Coddy>().StartCoddyPosition = CurrentLevel.BlueCoddyPosition;
							BlueCoddy.GetComponent<Coddy>().CoddyStartRotation = Quaternion.Euler(0,CurrentLevel.BlueCoddy_Rotate,0);
							CoddyCountOnLevel++;
							// Waiting a fixed step after each Coddy spreads the heavier Coddy
							// setup over separate frames.
							yield return new WaitForFixedUpdate();
							}
						}
						if (CurrentLevel.RedCoddy) {
							
							if (k == CurrentLevel.RedCoddyPosition.k && i == CurrentLevel.RedCoddyPosition.i && j == CurrentLevel.RedCoddyPosition.j) {
							Vector3 CoddyPosition = new Vector3 ((GeneratedLevelStartPos.x + CurrentLevel.RedCoddyPosition.i*3.5f), GeneratedLevelStartPos.y + CurrentLevel.RedCoddyPosition.k*1.8f+3.18f, GeneratedLevelStartPos.z + CurrentLevel.RedCoddyPosition.j*3.5f);
							RedCoddy = Instantiate(Resources.Load("RedCoddy",typeof(GameObject)),CoddyPosition,Quaternion.Euler(0,CurrentLevel.RedCoddy_Rotate,0)) as GameObject;
							RedCoddy.name = "RedCoddy";
							RedCoddy.GetComponent<Coddy>().StartCoddyPosition = CurrentLevel.RedCoddyPosition;
							RedCoddy.GetComponent<Coddy>().CoddyStartRotation = Quaternion.Euler(0,CurrentLevel.RedCoddy_Rotate,0);
							CoddyCountOnLevel++;
							yield return new WaitForFixedUpdate();
							}
						}
						if (CurrentLevel.GreenCoddy) {
							if (k == CurrentLevel.GreenCoddyPosition.k && i == CurrentLevel.GreenCoddyPosition.i && j == CurrentLevel.GreenCoddyPosition.j) {
							Vector3 CoddyPosition = new Vector3 ((GeneratedLevelStartPos.x + CurrentLevel.GreenCoddyPosition.i*3.5f), GeneratedLevelStartPos.y + CurrentLevel.GreenCoddyPosition.k*1.8f+3.18f, GeneratedLevelStartPos.z + CurrentLevel.GreenCoddyPosition.j*3.5f);
							GreenCoddy = Instantiate(Resources.Load("GreenCoddy",typeof(GameObject)),CoddyPosition,Quaternion.Euler(0,CurrentLevel.GreenCoddy_Rotate,0)) as GameObject;
							GreenCoddy.name = "GreenCoddy";
							GreenCoddy.GetComponent<Coddy>().StartCoddyPosition = CurrentLevel.GreenCoddyPosition;
							GreenCoddy.GetComponent<Coddy>().CoddyStartRotation = Quaternion.Euler(0,CurrentLevel.GreenCoddy_Rotate,0);
							CoddyCountOnLevel++;
							yield return new WaitForFixedUpdate();
							}
						}
						// After every two built blocks the coroutine waits briefly, so the level
						// appears piece by piece.
						if (WainCoroutine >= 2) {
							WainCoroutine = 0;
							yield return new WaitForSeconds(0.002f);
						}
					}
				}
			}
		}
		
		// Runs after all Coddies and doors exist, so they all get the current speed.
		SetAllSpeed ();
		// Finishes are found by the names given in the switch; a missing finish stays null and
		// CheckFinishReady skips it.
		BlueFinish = GameObject.Find ("BlueFinishBlock");
		RedFinish = GameObject.Find ("RedFinishBlock");
		GreenFinish = GameObject.Find ("GreenFinishBlock");
		LevelIsCompleted = false;
		CreateControlWindows ();
	
		CreateAllStars ();
		CreateAllBlockForCreate ();
		CheckFinishReady ();
		InitializeActionPanel ();
		
	}

	/// <summary>
	/// Destroys any existing stars and creates one per entry in CurrentLevel.Stars. A null list
	/// leaves the level with no stars, which CheckFinishReady treats as all collected.
	/// </summary>
	void CreateAllStars() {
		if (AllStars.transform.childCount != 0) {
			foreach (Transform ObjectToRemove in AllStars.transform) {
				Destroy (ObjectToRemove.gameObject);
			}
		}
		if (CurrentLevel.Stars != null) {
			foreach (MapCoords StarPosition in CurrentLevel.Stars) {
                CreateStar(StarPosition);
			}
		}
	}
	/// <summary>
	/// Rebuilds the creatable-block markers the same way as the stars and resets the created-block
	/// counter to 0.
	/// </summary>
	void CreateAllBlockForCreate() {
		if (AllBlockToCreate.transform.childCount != 0) {
			foreach (Transform ObjectToRemove in AllBlockToCreate.transform) {
				Destroy (ObjectToRemove.gameObject);
			}
		}
		if (CurrentLevel.BlocksForCreation != null) {
			foreach (MapCoords BlockPosition in CurrentLevel.BlocksForCreation) {
				CreateBlockForCreate(BlockPosition);
			}
		}
		BlockToCreateCount = 0;
	}
	/// <summary>
	/// Stars sit 2.1 above the cell and 0.1821 further along z. For cell (1,2,0) that gives (-14.2,
	/// -1.546903, -10.5179).
	/// </summary>
	void CreateStar(MapCoords CreatedStarCoords){
		GameObject StarObject = Instantiate (ResourcesCache.StarObject, new Vector3(GeneratedLevelStartPos.x + CreatedStarCoords.i*3.5f, GeneratedLevelStartPos.y + CreatedStarCoords.k*1.8f + 2.1f, GeneratedLevelStartPos.z + CreatedStarCoords.j*3.5f+0.1821f),Quaternion.identity) as GameObject;
		StarObject.GetComponent<Star> ().StarPosition = CreatedStarCoords;
		StarObject.transform.parent = AllStars.transform;
		
	}
	/// <summary>
	/// Markers use their own offsets: 0.966903 up and 0.2379 back on z from the cell position.
	/// </summary>
	void CreateBlockForCreate(MapCoords CreatedCoords){
		GameObject BlockObject = Instantiate (ResourcesCache.BlockToCreationObject, new Vector3(GeneratedLevelStartPos.x + CreatedCoords.i*3.5f, GeneratedLevelStartPos.y + CreatedCoords.k*1.8f + 0.966903f, GeneratedLevelStartPos.z + CreatedCoords.j*3.5f-0.2379f),Quaternion.identity) as GameObject;
		BlockObject.GetComponent<BlockToCreation> ().BlockPosition = CreatedCoords;
		BlockObject.transform.parent = AllBlockToCreate.transform;
		
	}
	/// <summary>
	/// Creates the action panel and one button for each action the level allows, in a fixed order:
	/// forward, left, right, sleep, jump, use, pick up, create. Buttons are packed left to right
	/// without gaps for disallowed actions.
	/// </summary>
	void InitializeActionPanel() {
		int CreatedButtonCount = 0;
		float YButtonPosition = -1.18f;
		ActionPanel = Instantiate(ResourcesCache.ActionPanel);
		ActionPanel.name = "ActionPanel";
		ActionPanel.GetComponent<RectTransform>().SetParent(InterfaceCanvas.transform,false);
		if (CurrentLevel.AllowMethod_Forward) {
			CreatedButtonCount++;
			GameObject CreatedActionButton = Instantiate(ResourcesCache.MoveForward_Button);
			CreatedActionButton.transform.SetParent(ActionPanel.transform,false);
			CreatedActionButton.transform.localPosition = new Vector3(1.015942f,YButtonPosition,-1);
		}
		if (CurrentLevel.AllowMethod_Left) {
			CreatedButtonCount++;
			GameObject CreatedActionButton = Instantiate(ResourcesCache.TurnLeft_Button);
			CreatedActionButton.transform.SetParent(ActionPanel.transform,false);
			// The nth created button sits at x = 1.015942 + 1.469058·(n−1). The fourth button, for
			// example, lands at 1.015942 + 4.407174 = 5.423116.
			CreatedActionButton.transform.localPosition = new Vector3(1.015942f+ 1.469058f*(CreatedButtonCount-1),YButtonPosition,-1);
		}
		if (CurrentLevel.AllowMethod_Right) {
			CreatedButtonCount++;
			GameObject CreatedActionButton = Instantiate(ResourcesCache.TurnRight_Button);
			CreatedActionButton.transform.SetParent(ActionPanel.transform,false);
			CreatedActionButton.transform.localPosition = new Vector3(1.015942f+ 1.469058f*(CreatedButtonCount-1),YButtonPosition,-1);
		}
		if (CurrentLevel.AllowMethod_Sleep) {
			CreatedButtonCount++;
			GameObject CreatedActionButton = Instantiate(ResourcesCache.Sleep_Button);
			CreatedActionButton.transform.SetParent(ActionPanel.transform,false);
			CreatedActionButton.transform.localPosition = new Vector3(1.015942f+ 1.469058f*(CreatedButtonCount-1),YButtonPosition,-1);
		}
		if (CurrentLevel.AllowMethod_Jump) {
			CreatedButtonCount++;
			GameObject CreatedActionButton = Instantiate(ResourcesCache.Jump_Button);
			CreatedActionButton.transform.SetParent(ActionPanel.transform,false);
			CreatedActionButton.transform.localPosition = new Vector3(1.015942f+ 1.469058f*(CreatedButtonCount-1),YButtonPosition,-1);
		}
		if (CurrentLevel.AllowMethod_Use) {
			CreatedButtonCount++;
			GameObject CreatedActionButton = Instantiate(ResourcesCache.Use_Button);
			CreatedActionButton.transform.SetParent(ActionPanel.transform,false);
			CreatedActionButton.transform.localPosition = new Vector3(1.015942f+ 1.469058f*(CreatedButtonCount-1),YButtonPosition,-1);
		}
		if (CurrentLevel.AllowMethod_PickUp) {
			CreatedButtonCount++;
			GameObject CreatedActionButton = Instantiate(ResourcesCache.PickUp_Button);
			CreatedActionButton.transform.SetParent(ActionPanel.transform,false);
			CreatedActionButton.transform.localPosition = new Vector3(1.015942f+ 1.469058f*(CreatedButtonCount-1),YButtonPosition,-1);
		}
		if (CurrentLevel.AllowMethod_Create) {
			CreatedButtonCount++;
			GameObject CreatedActionButton = Instantiate(ResourcesCache.CreateBlock_Button);
			CreatedActionButton.transform.SetParent(ActionPanel.transform,false);
			CreatedActionButton.transform.localPosition = new Vector3(1.015942f+ 1.469058f*(CreatedButtonCount-1),YButtonPosition,-1);
			// The create-block counter label is a child of the create button, so it exists only on
			// levels that allow creating blocks.
			CreatedBlockCount = Instantiate(ResourcesCache.CreatedBlockCount);
			CreatedBlockCount.transform.SetParent(CreatedActionButton.transform,false);
			CreatedBlockCount.transform.localPosition = new Vector3(0.008f,0.987f,0.2f);
		}
		StartCoroutine (OpenActionButtons ());
		// Clearing the flag here ends FixedUpdate's restart handling, so the panel must already
		// exist before this line.
		LevelIsRestarting = false;
		
	}
	/// <summary>
	/// Reveals the speed and tracing buttons, then animates each action button into the panel 0.1
	/// seconds apart.
	/// </summary>
	IEnumerator OpenActionButtons(){
		MainIncreseTimeButton.GetComponent<IncreseTimeButton> ().ButtonState = IncreseTimeButton.ButtonStates.UnHideButton;
		MainTracertyPause.GetComponent<OpenTracertyButton> ().ButtonState = OpenTracertyButton.ButtonStates.UnHideButton;
		MainTracertyStep.GetComponent<OpenTracertyButton> ().ButtonState = OpenTracertyButton.ButtonStates.UnHideButton;
		foreach (Transform ButtonTransform in ActionPanel.transform) {
			if (ButtonTransform.GetComponent<ActionButton>() != null) {
				ButtonTransform.GetComponent<Animator> ().SetBool ("CreateInPanel", true);
				ButtonTransform.GetComponent<ActionButton> ().ActionState = ActionButton.ActionStates.Created;
				yield return new WaitForSeconds(0.1f);
			}
		}

        // The tutorial and skip-button check waits until every button has opened, so the tutorial
        // can refer to buttons already in place.
        CheckTutorial(false);
	}
	/// <summary>
	/// Creates one control window per Coddy the level declares, each linked to its Coddy and placed
	/// at the same anchored position. It must run after the Coddies are spawned, because it reads
	/// their components.
	/// </summary>
	void CreateControlWindows(){
		if (CurrentLevel.BlueCoddy) {
			Blue_ControlWindow = Instantiate (ResourcesCache.Blue_ControlWindow);
			Blue_ControlWindow.GetComponent<ControlWindow> ().CoddyControl = BlueCoddy.GetComponent<Coddy> ();
			Blue_ControlWindow.transform.SetParent (InterfaceCanvas.transform, false);
			Blue_ControlWindow.GetComponent<RectTransform>().anchoredPosition = new Vector2 (276, -537);
		}
		if (CurrentLevel.RedCoddy) {
			Red_ControlWindow = Instantiate (ResourcesCache.Red_ControlWindow);
			Red_ControlWindow.GetComponent<ControlWindow> ().CoddyControl = RedCoddy.GetComponent<Coddy> ();
			Red_ControlWindow.transform.SetParent (InterfaceCanvas.transform, false);
			Red_ControlWindow.GetComponent<RectTransform>().anchoredPosition = new Vector2 (276, -537);
		}
		if (CurrentLevel.GreenCoddy) {
			Green_ControlWindow = Instantiate (ResourcesCache.Green_ControlWindow);
			Green_ControlWindow.GetComponent<ControlWindow> ().CoddyControl = GreenCoddy.GetComponent<Coddy> ();
			Green_ControlWindow.transform.SetParent (InterfaceCanvas.transform, false);
			Green_ControlWindow.GetComponent<RectTransform>().anchoredPosition = new Vector2 (276, -537);
		
			
		}
		// The marker starts on the first Coddy present, checked blue, then red, then green. On a
		// one-Coddy level the selection below removes the marker again.
		if (BlueCoddy != null) {
			CoddySelection = Instantiate (ResourcesCache.CoddySelection, new Vector3 (0, 0, 0), Quaternion.identity) as GameObject;
			CreateCoddySelection (BlueCoddy.transform);
			SelectedControlWindow = Selected_ControlWindows.Blue;
			
		} else {
			if (RedCoddy != null) {
				CoddySelection = Instantiate (ResourcesCache.CoddySelection, new Vector3 (0, 0, 0), Quaternion.identity) as GameObject;
				CreateCoddySelection (RedCoddy.transform);
				SelectedControlWindow = Selected_ControlWindows.Red;
			} else {
				if (GreenCoddy != null) {
					CoddySelection = Instantiate (ResourcesCache.CoddySelection, new Vector3 (0, 0, 0), Quaternion.identity) as GameObject;
					CreateCoddySelection (GreenCoddy.transform);
					SelectedControlWindow = Selected_ControlWindows.Green;
				}
			}
		}
	}

	/// <summary>
	/// Toggles every door with the given tag. An open door closes and a closed door opens, and the
	/// door sound plays through the triggering Coddy's AudioSource for each door.
	/// </summary>
	public void ActivateDoorPanel(string DoorType,GameObject MainCoddy){
		var Doors = GameObject.FindGameObjectsWithTag(DoorType);
		foreach (GameObject MDoor in Doors) {
			if (!MDoor.GetComponent<Animator>().GetBool("Openned")) {
				MainCoddy.GetComponent<AudioSource>().loop = false;
				MainCoddy.GetComponent<AudioSource>().clip = ResourcesCache.DoorOpen;
				MainCoddy.GetComponent<AudioSource>().Play();
				
				MDoor.GetComponent<Animator> ().SetBool ("Openned", true);
				// An open door's cell is set to 160. InitializeLevel has no case for that value.
				CurrentLevel.Map [MDoor.GetComponent<GameBlock> ().BlockCoords.i, MDoor.GetComponent<GameBlock> ().BlockCoords.j, MDoor.GetComponent<GameBlock> ().BlockCoords.k] = 160;
			} else {
				MainCoddy.GetComponent<AudioSource>().loop = false;
				MainCoddy.GetComponent<AudioSource>().clip = ResourcesCache.DoorOpen;
				MainCoddy.GetComponent<AudioSource>().Play();
				
				MDoor.GetComponent<Animator> ().SetBool ("Openned", false);
				// Closing restores 16, 18 or 20 according to the tag. Any other tag writes -2,
				// which marks the cell empty.
				int CurrentDoorBlock= -2;
				switch(DoorType){
				case "BlueDoor":
					CurrentDoorBlock = 16;
					break;
				case "RedDoor":
					CurrentDoorBlock = 18;
					break;
				case "GreenDoor":
					CurrentDoorBlock = 20;
					break;
				}
				CurrentLevel.Map [MDoor.GetComponent<GameBlock> ().BlockCoords.i, MDoor.GetComponent<GameBlock> ().BlockCoords.j, MDoor.GetComponent<GameBlock> ().BlockCoords.k] = CurrentDoorBlock;
				
				// After a door closes, each Coddy checks whether it is standing in the closed
				// door's cell.
				if (BlueCoddy != null) {
					BlueCoddy.GetComponent<Coddy> ().CheckCoddyInClosedDoor (MDoor.GetComponent<GameBlock> ().BlockCoords);
				}
				if (RedCoddy != null) {
					RedCoddy.GetComponent<Coddy> ().CheckCoddyInClosedDoor (MDoor.GetComponent<GameBlock> ().BlockCoords);
				}
				if (GreenCoddy != null) {
					GreenCoddy.GetComponent<Coddy> ().CheckCoddyInClosedDoor (MDoor.GetComponent<GameBlock> ().BlockCoords);
				}
			}
		}
	}
}
