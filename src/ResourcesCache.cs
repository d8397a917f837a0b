/*
 * Loads the game's sounds, materials, textures, prefabs and sprites from Unity Resources into
 * static fields, and keeps shared app state: the language, the sound flag, selection indices, the
 * loaded level and player progress. CacheResources and CacheTutorialResources each load their own
 * group of assets and set a guard flag only after the last load, so a later call does nothing.
 * Player progress lives in CurrentGameProgress; SetDefaultProgress fills it, and SaveProgress and
 * LoadProgress write it to and read it from one binary file under the persistent data path.
 * LoadLevel deserializes a level from a Resources text asset into CachedLevel, and
 * ApplyLocalizationAllText makes every enabled localized text and picture component refresh
 * itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

/// <summary>
/// Every member is static, so cached assets and state keep their values across scene loads for as
/// long as the app runs, and every script that reads them sees the same values.
/// </summary>
public static class ResourcesCache
{
    /// <summary>
    /// Takes its only member's value from GameFlow.GameFlowStates.Error, so casting between the two
    /// enums keeps that state's number.
    /// </summary>
    public enum GameFlowStates
    {
        Error = GameFlow.GameFlowStates.Error
    }

	/// <summary>
	/// Becomes true only as the last step of CacheResources. If any load before it throws, the flag
	/// stays false and the next call repeats the whole load.
	/// </summary>
	public static bool ResourcesCached = false;
	/// <summary>
	/// Guards CacheTutorialResources the same way, separately from the main cache, so tutorial
	/// assets load only when that method is called.
	/// </summary>
	public static bool TutorialResourcesCached = false;
	

	/// <summary>
	/// Clips are assigned by CacheResources from the Sound folder. They stay null until then, and a
	/// clip also stays null if its asset is missing.
	/// </summary>
	public static AudioClip Walk;
	public static AudioClip AddMethod;
	public static AudioClip Click;
	public static AudioClip PickUp;	
	public static AudioClip Compile;				
	public static AudioClip Error;	
	public static AudioClip Jump;	
	public static AudioClip Teleport;	
	public static AudioClip ElectroShock;
	public static AudioClip DoorOpen ;
	public static AudioClip CreateLevel;
	public static AudioClip ReCreateLevel;
	public static AudioClip LevelCompletedEffect;
	public static AudioClip CreateBlock;
	public static AudioClip OpenBridge;
	public static AudioClip ExitOpen;
	public static AudioClip CoddyInExit;
	public static AudioClip MainScreenPanels;
	public static AudioClip MainScreenLight;

	/// <summary>
	/// Filled by SetPathlessBlocksArray during CacheResources with a fixed set of integer ids.
	/// </summary>
	public static List<int> PathlessBlocks = new List<int>();

	/// <summary>
	/// Level block prefabs, loaded from the LevelBlocks folder by CacheResources.
	/// </summary>
	public static GameObject SimpleBlock;
	public static GameObject SimpleBlock2;
	public static GameObject PathlessBlock;
	public static GameObject PathlessBlock2;
	public static GameObject PathlessBlock3;
	public static GameObject PathlessBlock4;
	public static GameObject PathlessBlock5;
	public static GameObject ElectroBlock;
	public static GameObject SpikesBlock;

	public static GameObject A_IFBlock;
	public static GameObject B_IFBlock;

	public static GameObject BlueTeleport;
	public static GameObject RedTeleport;
	public static GameObject GreenTeleport;
	public static GameObject MyCreatedBlock;
	public static GameObject CreatedBlockCount;
	public static GameObject BlueFinishBlock;
	public static GameObject RedFinishBlock;
	public static GameObject GreenFinishBlock;

	public static GameObject BlueDoorButton;
	public static GameObject BlueDoor;
	public static GameObject BluePanel;
	public static GameObject RedDoorButton;
	public static GameObject RedDoor;
	public static GameObject RedPanel;
	public static GameObject GreenDoorButton;
	public static GameObject GreenDoor;
	public static GameObject GreenPanel;


	public static GameObject BridgeBlock;
	public static GameObject BreakPointBlock;

	//Array methods of action
	public static GameObject MoveForward_Button;
	public static GameObject TurnLeft_Button;
	public static GameObject TurnRight_Button;
	public static GameObject Sleep_Button;
	public static GameObject Jump_Button;
	public static GameObject PickUp_Button;
	public static GameObject Use_Button;
	public static GameObject CreateBlock_Button;

	public static GameObject Algorithm_Main;//main algorithm
	public static GameObject Algorithm_Proc1;
	public static GameObject Algorithm_Proc2;
	public static GameObject Algorithm_Proc3;
	public static GameObject Algorithm_IF;
	public static GameObject Algorithm_For;
	public static GameObject CicleFor;
	
	/// <summary>
	/// These hold sprites, not prefabs: CacheResources loads each For_N prefab and keeps only the
	/// sprite of its SpriteRenderer.
	/// </summary>
	public static Sprite Algorithm_For_1;
	public static Sprite Algorithm_For_2;
	public static Sprite Algorithm_For_3;
	public static Sprite Algorithm_For_4;
	public static Sprite Algorithm_For_5;
	

	public static GameObject Start_If_A;
	public static GameObject Start_If_B;

	
	/// <summary>
	/// Timing and speed defaults are set here, and no method in this class changes them.
	/// </summary>
	public static float CourutineTime = 0.35f;
	public static float MovingCoddySpeed = 9.5f;
	public static float AnimatorSpeed = 1f;


	public static GameObject ExecutingObject;
	public static GameObject PutWorkShopElement;
	public static GameObject CoddySelection;
	public static GameObject CollisionFlare;
	public static GameObject StarObject;
	public static GameObject BlockToCreationObject;

	/// <summary>
	/// Materials are loaded from PublicMaterials and eye textures from PublicTextures, all in
	/// CacheResources.
	/// </summary>
	public static Material BlockMaterial;
	public static Material BlockMaterial2;
	public static Material Skybox1;
	public static Material Skybox2;
	public static Material Skybox3;
	public static Material Skybox4;
	public static Material Skybox5;
	public static Material CoddyEye;
	public static Texture2D NormalEyeTexture;
	public static Texture2D JoyEyeTexture;
	public static Texture2D SorrowEyeTexture;
	public static Texture2D NoEyeTexture;

	public static GameObject PackStartsCompleted;
	public static GameObject CompilationPicture;
	public static GameObject InsertHighLight;

	/// <summary>
	/// Like the For sprites, these are read from the SpriteRenderer of a loaded prefab rather than
	/// loaded as Sprite assets.
	/// </summary>
	public static Sprite NormalSpeed;
	public static Sprite FastSpeed;


	public static Sprite CompileButton;
	public static Sprite DebugButton;
	public static Sprite ErrorButton;
	public static Sprite StackErrorButton;
	public static Sprite SelectionLevelStar;
	public static Sprite SelectionLevelLock;
	public static Sprite SelectionLevelSkip;


	public static GameObject SelectionAlgorithm;
	public static GameObject SelectionTracerty;

	//NavigationButtons
	public static GameObject AlgorithmBackground;
	public static GameObject AlgorithmBackground_Blue;
	public static GameObject AlgorithmBackground_Red;
	public static GameObject AlgorithmBackground_Green;
		
	public static GameObject Blue_ControlWindow;
	public static GameObject Red_ControlWindow;
	public static GameObject Green_ControlWindow;

	//Panels
	public static GameObject ActionPanel; //ui panel for actions
	public static GameObject FunctionsPanel; // ui panel for functions
	public static GameObject AlgorithmLayoutPanel;
	public static GameObject SelectionLevelPanel;

	//Controls
	public static GameObject LevelCompleted;
	public static GameObject LevelCellObject;

	//Tutorial objects
	public static GameObject TutorialObject;
	public static GameObject ErrorInAlghorithm;

	/// <summary>
	/// Filled by CacheTutorialResources. The numbers do not follow sheet order: Pic1_Sprite13 comes
	/// from the fourth sheet, after the Pic2 sprites of the third sheet.
	/// </summary>
	public static Sprite TutorialPic1_Sprite1;
	public static Sprite TutorialPic1_Sprite2;
	public static Sprite TutorialPic1_Sprite3;
	public static Sprite TutorialPic1_Sprite4;
	public static Sprite TutorialPic1_Sprite5;
	public static Sprite TutorialPic1_Sprite6;
	public static Sprite TutorialPic1_Sprite7;
	public static Sprite TutorialPic1_Sprite8;
	public static Sprite TutorialPic1_Sprite9;
	public static Sprite TutorialPic1_Sprite10;
	public static Sprite TutorialPic1_Sprite11;
	public static Sprite TutorialPic1_Sprite12;
	public static Sprite TutorialPic1_Sprite13;

	public static Sprite TutorialPic2_Sprite1;
	public static Sprite TutorialPic2_Sprite2;
	public static Sprite TutorialPic2_Sprite3;
	public static Sprite TutorialPic2_Sprite4;
	public static Sprite TutorialPic2_Sprite5;
	public static Sprite TutorialPic2_Sprite6;
	public static Sprite TutorialPic2_Sprite7;
	public static Sprite TutorialPic2_Sprite8;
	public static Sprite TutorialPic2_Sprite9;
	public static Sprite TutorialPic2_Sprite10;
	public static Sprite TutorialPic2_Sprite11;
	public static Sprite TutorialPic2_Sprite12;
	public static Sprite TutorialPic2_Sprite13;
	public static Sprite TutorialPic2_Sprite14;
	/// <summary>
	/// Scratch array that holds one sprite sheet at a time while CacheTutorialResources copies
	/// sprites out of it. It is set to null between sheets.
	/// </summary>
	static Sprite[] LoadingSprites;


	/// <summary>
	/// Null until GetLocalization is given an index from 0 to 3. CacheResources makes that call
	/// with the saved language index.
	/// </summary>
	public static LocalizationManager AppLocalization = null;
	//Set prefs for app
	public static bool SoundOn = true;

	//Set progress of game
	public static GameProgress CurrentGameProgress = new GameProgress();

	/// <summary>
	/// Set by LoadLevel before the level asset is read, so it holds the requested name even if the
	/// load then throws.
	/// </summary>
	public static string LoadedLevelName;

	//Set selection pack index
	public static int SelectionPackIndex=0;
	/// <summary>
	/// Default selection is the first pack and its first level.
	/// </summary>
	public static int SelectionLevelIndex = 0;


	//Loaded level

	public static Level CachedLevel;
	
	//AD Show

	public static int ShowAd = 0;
	public static bool MainScenePreload = false;
	
	
	//Set current localization
	public static void GetLocalization(int LocIndex)
	{
		// Only indices 0 to 3 are handled. Any other value matches no case and leaves
		// AppLocalization as it was, which is null if it was never set.
		switch(LocIndex)
		{
		case 0: AppLocalization = new LocalizationManager(LocalizationManager.LangType.en);
			break;
		case 1: AppLocalization = new LocalizationManager(LocalizationManager.LangType.ru);
			break;
		case 2: AppLocalization = new LocalizationManager(LocalizationManager.LangType.ge);
			break;
		case 3: AppLocalization = new LocalizationManager(LocalizationManager.LangType.ukr);
			break;
		
		}

	}

	/// <summary>
	/// Loads the tutorial prefab and four sprite sheets, copying chosen sprites from each sheet
	/// into named fields. It does this only once, because the flag is set after the last sheet.
	/// </summary>
	public static void CacheTutorialResources()
	{
		if(!TutorialResourcesCached)
		{
			// Resources.Load returns null for a missing path, and the as-cast gives null for a
			// wrong type, so a missing prefab leaves this field null without an exception.
			TutorialObject = Resources.Load("TutorialObject", typeof(GameObject)) as GameObject;
			LoadingSprites = Resources.LoadAll<Sprite>("TutorialSprites/TutorialSheet");
			// From this sheet only indices 0, 1, 4 and 5 are kept, and 2 and 3 are skipped. If a
			// sheet has fewer sprites than the highest index used, the array access throws and
			// TutorialResourcesCached stays false.
			TutorialPic1_Sprite1 = LoadingSprites[0];
			TutorialPic1_Sprite2 = LoadingSprites[1];
			TutorialPic1_Sprite3 = LoadingSprites[4];
			TutorialPic1_Sprite4 = LoadingSprites[5];
			// Clearing the reference before the next LoadAll drops the array; the copied sprites
			// are still held by their own fields.
			LoadingSprites = null;
			
			LoadingSprites = Resources.LoadAll<Sprite>("TutorialSprites/TutorialSheet_3");
			TutorialPic1_Sprite5 = LoadingSprites[0];
			TutorialPic1_Sprite6 = LoadingSprites[1];
			TutorialPic1_Sprite7 = LoadingSprites[2];
			TutorialPic1_Sprite8 = LoadingSprites[3];
			TutorialPic1_Sprite9 = LoadingSprites[4];
			TutorialPic1_Sprite10 = LoadingSprites[5];
			TutorialPic1_Sprite11 = LoadingSprites[6];
			TutorialPic1_Sprite12 = LoadingSprites[7];
			LoadingSprites = null;

			// The second sheet file supplies the first nine Pic2 sprites, and the third sheet file
			// supplied Pic1 sprites 5 to 12.
			LoadingSprites = Resources.LoadAll<Sprite>("TutorialSprites/TutorialSheet_2");
			TutorialPic2_Sprite1 = LoadingSprites[0];
			TutorialPic2_Sprite2 = LoadingSprites[1];
			TutorialPic2_Sprite3 = LoadingSprites[2];
			TutorialPic2_Sprite4 = LoadingSprites[3];
			TutorialPic2_Sprite5 = LoadingSprites[4];
			TutorialPic2_Sprite6 = LoadingSprites[5];
			TutorialPic2_Sprite7 = LoadingSprites[6];
			TutorialPic2_Sprite8 = LoadingSprites[7];
			TutorialPic2_Sprite9 = LoadingSprites[8];
			LoadingSprites = null;

			LoadingSprites = Resources.LoadAll<Sprite>("TutorialSprites/TutorialSheet_4");
			TutorialPic2_Sprite10 = LoadingSprites[0];
			TutorialPic2_Sprite11 = LoadingSprites[1];
			// This single sprite from the last sheet goes to the Pic1 set, between Pic2 sprites 11
			// and 12.
			TutorialPic1_Sprite13 = LoadingSprites[2];
			TutorialPic2_Sprite12 = LoadingSprites[3];
			TutorialPic2_Sprite13 = LoadingSprites[4];
			TutorialPic2_Sprite14 = LoadingSprites[5];
			LoadingSprites = null;
			// Set only after all four sheets loaded without an exception, so a failed run is
			// retried on the next call.
			TutorialResourcesCached = true;
		}
	}


	/// <summary>
	/// Rebuilds the id list from nothing. The Clear call means a repeat call still yields the same
	/// eleven entries rather than duplicates.
	/// </summary>
	static void SetPathlessBlocksArray()
	{
		PathlessBlocks.Clear();
		PathlessBlocks.Add(16);
		PathlessBlocks.Add(18);
		PathlessBlocks.Add(20);
		PathlessBlocks.Add(40);
		PathlessBlocks.Add(41);
		PathlessBlocks.Add(42);
		PathlessBlocks.Add(43);
		PathlessBlocks.Add(44);
		PathlessBlocks.Add(45);
		PathlessBlocks.Add(46);
		PathlessBlocks.Add(47);
	}

	/// <summary>
	/// Loads every main asset group in a fixed order: sound setting, language, clips, materials,
	/// textures, pathless ids, prefabs, and sprites taken from prefab renderers. It runs only while
	/// ResourcesCached is false.
	/// </summary>
	public static void CacheResources () 
	{
	if(!ResourcesCached)
		{	//Sound
			// A missing SoundOn key reads as 1, so sound defaults to on. Any stored value other
			// than 1, for example 0, turns it off.
			if(PlayerPrefs.GetInt("SoundOn",1)==1)
			{
				SoundOn = true;
			}else{SoundOn = false;}
			
			
			// A missing Localization key reads as 0, which GetLocalization maps to English.
			GetLocalization(PlayerPrefs.GetInt("Localization",0));
			Walk  = Resources.Load("Sound/Walk",typeof(AudioClip)) as AudioClip;
			AddMethod  = Resources.Load("Sound/AddMethod",typeof(AudioClip)) as AudioClip;
			Click  =  Resources.Load("Sound/Click",typeof(AudioClip)) as AudioClip;
			PickUp =  Resources.Load("Sound/PickUp",typeof(AudioClip)) as AudioClip;	
			Compile = Resources.Load("Sound/Compile",typeof(AudioClip)) as AudioClip;				
			Error =  Resources.Load("Sound/Error",typeof(AudioClip)) as AudioClip;	
			Jump = Resources.Load("Sound/Jump",typeof(AudioClip)) as AudioClip;	
			Teleport = Resources.Load("Sound/Teleport",typeof(AudioClip)) as AudioClip;	
			ElectroShock = Resources.Load("Sound/ElectroShock",typeof(AudioClip)) as AudioClip;
			DoorOpen =  Resources.Load("Sound/DoorOpen",typeof(AudioClip)) as AudioClip;
			CreateLevel =  Resources.Load("Sound/CreateLevel",typeof(AudioClip)) as AudioClip;
			ReCreateLevel =  Resources.Load("Sound/ReCreateLevel",typeof(AudioClip)) as AudioClip;
			LevelCompletedEffect =  Resources.Load("Sound/LevelCompleted",typeof(AudioClip)) as AudioClip;
			CreateBlock =  Resources.Load("Sound/CreateBlock",typeof(AudioClip)) as AudioClip;
			OpenBridge =  Resources.Load("Sound/OpenBridge",typeof(AudioClip)) as AudioClip;
			ExitOpen =  Resources.Load("Sound/ExitOpen",typeof(AudioClip)) as AudioClip;
			CoddyInExit =  Resources.Load("Sound/CoddyInExit",typeof(AudioClip)) as AudioClip;
			MainScreenPanels =  Resources.Load("Sound/MainScreenPanels",typeof(AudioClip)) as AudioClip;
			MainScreenLight =  Resources.Load("Sound/MainScreenLight",typeof(AudioClip)) as AudioClip;

			//Materials
			BlockMaterial = Resources.Load("PublicMaterials/BlocksTexture",typeof(Material)) as Material;
			BlockMaterial2 = Resources.Load("PublicMaterials/BlocksTexture_2",typeof(Material)) as Material;
			Skybox1 = Resources.Load("PublicMaterials/Blue_SkyBox",typeof(Material)) as Material;
			Skybox2 = Resources.Load("PublicMaterials/Brown_SkyBox",typeof(Material)) as Material;
			Skybox3 = Resources.Load("PublicMaterials/Blue_SkyBox2",typeof(Material)) as Material;
			Skybox4 = Resources.Load("PublicMaterials/Green_SkyBox",typeof(Material)) as Material;
			Skybox5 = Resources.Load("PublicMaterials/Gray_SkyBox",typeof(Material)) as Material;
			CoddyEye = Resources.Load("PublicMaterials/Coddy_Eye",typeof(Material)) as Material;
			
			NormalEyeTexture = Resources.Load("PublicTextures/Eye_Normal",typeof(Texture2D)) as Texture2D;
			NoEyeTexture = Resources.Load("PublicTextures/Eye_No",typeof(Texture2D)) as Texture2D;
			JoyEyeTexture = Resources.Load("PublicTextures/Eye_Joy",typeof(Texture2D)) as Texture2D;
			SorrowEyeTexture = Resources.Load("PublicTextures/Eye_Sorrow",typeof(Texture2D)) as Texture2D;
			
			// The id list is rebuilt here as part of the one-time cache, before the block prefabs
			// are loaded.
			SetPathlessBlocksArray();

			PackStartsCompleted = Resources.Load("Controls/PackStars",typeof(GameObject)) as GameObject;
			LevelCellObject = Resources.Load("Controls/SelectionLevelCell",typeof(GameObject)) as GameObject;

			CompilationPicture = Resources.Load("Actions/CompilationPicture",typeof(GameObject)) as GameObject;
			
			ActionPanel = Resources.Load("Panels/ActionPanel", typeof(GameObject)) as GameObject; //ui panel for actions
			FunctionsPanel = Resources.Load("Panels/FunctionsPanel", typeof(GameObject)) as GameObject; // ui panel for functions
			AlgorithmLayoutPanel = Resources.Load("Panels/AlgorithmLayoutPanel", typeof(GameObject)) as GameObject;
			SelectionLevelPanel = Resources.Load("Panels/SelectionLevelsPanel", typeof(GameObject)) as GameObject;
			
			//Cache basic prefab of block in level
			SimpleBlock  = Resources.Load("LevelBlocks/SimpleBlock",typeof(GameObject)) as GameObject;
			SimpleBlock2 = Resources.Load("LevelBlocks/SimpleBlock2",typeof(GameObject)) as GameObject;
			PathlessBlock = Resources.Load("LevelBlocks/PathlessBlock",typeof(GameObject)) as GameObject;
			PathlessBlock2 = Resources.Load("LevelBlocks/PathlessBlock2",typeof(GameObject)) as GameObject;
			PathlessBlock3 = Resources.Load("LevelBlocks/PathlessBlock3",typeof(GameObject)) as GameObject;
			PathlessBlock4 = Resources.Load("LevelBlocks/PathlessBlock4",typeof(GameObject)) as GameObject;
			PathlessBlock5 = Resources.Load("LevelBlocks/PathlessBlock5",typeof(GameObject)) as GameObject;
			ElectroBlock  = Resources.Load("LevelBlocks/ElectroBlock",typeof(GameObject)) as GameObject;
            BridgeBlock = Resources.Load("LevelBlocks/BridgeBlock",typeof(GameObject)) as GameObject;
			
			BreakPointBlock = Resources.Load("LevelBlocks/BreakPointBlock",typeof(GameObject)) as GameObject;
			
			MyCreatedBlock  = Resources.Load("LevelBlocks/MyCreatedBlock",typeof(GameObject)) as GameObject;
			
			SpikesBlock= Resources.Load("LevelBlocks/SpikesBlock",typeof(GameObject)) as GameObject;
			
			A_IFBlock = Resources.Load("LevelBlocks/A_IFBlock",typeof(GameObject)) as GameObject;
			
			
			B_IFBlock = Resources.Load("LevelBlocks/B_IFBlock",typeof(GameObject)) as GameObject;

			BlueTeleport = Resources.Load("LevelBlocks/BlueTeleport",typeof(GameObject)) as GameObject;
			RedTeleport = Resources.Load("LevelBlocks/RedTeleport",typeof(GameObject)) as GameObject;
			GreenTeleport = Resources.Load("LevelBlocks/GreenTeleport",typeof(GameObject)) as GameObject;
		
			BlueFinishBlock = Resources.Load("LevelBlocks/BlueFinishBlock",typeof(GameObject)) as GameObject;
			RedFinishBlock = Resources.Load("LevelBlocks/RedFinishBlock",typeof(GameObject)) as GameObject;
			GreenFinishBlock = Resources.Load("LevelBlocks/GreenFinishBlock",typeof(GameObject)) as GameObject;

			LevelCompleted  = Resources.Load("Controls/LevelCompleted",typeof(GameObject)) as GameObject;

			CoddySelection = Resources.Load("CoddySelection",typeof(GameObject)) as GameObject;
			StarObject = Resources.Load("TheStar",typeof(GameObject)) as GameObject;
			BlockToCreationObject = Resources.Load("BlockToCreate",typeof(GameObject)) as GameObject;

			CreatedBlockCount = Resources.Load("Actions/CreateBlockCount",typeof(GameObject)) as GameObject;

			//Cache methods from array of action
			
			MoveForward_Button = Resources.Load("Actions/MoveForward",typeof(GameObject)) as GameObject;
			
			TurnLeft_Button = Resources.Load("Actions/TurnLeft",typeof(GameObject)) as GameObject;
			
			TurnRight_Button = Resources.Load("Actions/TurnRight",typeof(GameObject)) as GameObject;
			
			Sleep_Button = Resources.Load("Actions/Sleep",typeof(GameObject)) as GameObject;
			
			Jump_Button = Resources.Load("Actions/Jump",typeof(GameObject)) as GameObject;
			
			PickUp_Button = Resources.Load("Actions/PickUp",typeof(GameObject)) as GameObject;
			
			Use_Button = Resources.Load("Actions/Use",typeof(GameObject)) as GameObject;
			
			CreateBlock_Button = Resources.Load("Actions/CreateBlock",typeof(GameObject)) as GameObject;

			CollisionFlare = Resources.Load("CollisionFlare",typeof(GameObject)) as GameObject;

			ErrorInAlghorithm = Resources.Load("Actions/ErrorInAlghoritm",typeof(GameObject)) as GameObject;

			InsertHighLight = Resources.Load("Actions/InsertHighLight",typeof(GameObject)) as GameObject;

			// This chain needs the prefab to exist and to carry a SpriteRenderer. If either is
			// missing, a NullReferenceException is thrown, the remaining loads are skipped and
			// ResourcesCached stays false.
			CompileButton = (Resources.Load("Actions/CompileButton",typeof(GameObject)) as GameObject).GetComponent<SpriteRenderer>().sprite;

			DebugButton = (Resources.Load("Actions/DebugButton",typeof(GameObject)) as GameObject).GetComponent<SpriteRenderer>().sprite;

			ErrorButton = (Resources.Load("Actions/ErrorButton",typeof(GameObject)) as GameObject).GetComponent<SpriteRenderer>().sprite;

			StackErrorButton = (Resources.Load("Actions/StackErrorButton",typeof(GameObject)) as GameObject).GetComponent<SpriteRenderer>().sprite;

			SelectionLevelStar = (Resources.Load("Controls/SelectionLevelStar",typeof(GameObject)) as GameObject).GetComponent<SpriteRenderer>().sprite;

			SelectionLevelLock = (Resources.Load("Controls/SelectionLevelLock",typeof(GameObject)) as GameObject).GetComponent<SpriteRenderer>().sprite;

			SelectionLevelSkip = (Resources.Load("Controls/SelectionLevelSkip",typeof(GameObject)) as GameObject).GetComponent<SpriteRenderer>().sprite;
			
			NormalSpeed = (Resources.Load("Actions/NormalSpeed",typeof(GameObject)) as GameObject).GetComponent<SpriteRenderer>().sprite;

			FastSpeed = (Resources.Load("Actions/FastSpeed",typeof(GameObject)) as GameObject).GetComponent<SpriteRenderer>().sprite;
			
			Algorithm_Main = Resources.Load("Actions/Algorithm_Main",typeof(GameObject)) as GameObject;
			
			Algorithm_Proc1 = Resources.Load("Actions/Algorithm_Proc1",typeof(GameObject)) as GameObject;
			
			Algorithm_Proc2 = Resources.Load("Actions/Algorithm_Proc2",typeof(GameObject)) as GameObject;
			
			Algorithm_Proc3 = Resources.Load("Actions/Algorithm_Proc3",typeof(GameObject)) as GameObject;
			
			Algorithm_IF = Resources.Load("Actions/Algorithm_IF",typeof(GameObject)) as GameObject;
			
			Algorithm_For = Resources.Load("Actions/Algorithm_For",typeof(GameObject)) as GameObject;
			
			CicleFor = Resources.Load("Actions/CicleFor",typeof(GameObject)) as GameObject;

			// The five For sprites come from prefabs For_1 to For_5 in the same way, and each
			// needs a SpriteRenderer.
			Algorithm_For_1 = (Resources.Load("Actions/For_1",typeof(GameObject)) as GameObject).GetComponent<SpriteRenderer>().sprite;

			Algorithm_For_2 = (Resources.Load("Actions/For_2",typeof(GameObject)) as GameObject).GetComponent<SpriteRenderer>().sprite;

			Algorithm_For_3 = (Resources.Load("Actions/For_3",typeof(GameObject)) as GameObject).GetComponent<SpriteRenderer>().sprite;

			Algorithm_For_4 = (Resources.Load("Actions/For_4",typeof(GameObject)) as GameObject).GetComponent<SpriteRenderer>().sprite;

			Algorithm_For_5 = (Resources.Load("Actions/For_5",typeof(GameObject)) as GameObject).GetComponent<SpriteRenderer>().sprite;
			
			Start_If_A = Resources.Load("Actions/IF_A",typeof(GameObject)) as GameObject;
			
			Start_If_B = Resources.Load("Actions/IF_B",typeof(GameObject)) as GameObject;
			
			ExecutingObject = Resources.Load("Controls/ExecutingObject",typeof(GameObject)) as GameObject;

			AlgorithmBackground = Resources.Load("Actions/AlgorithmBackground", typeof(GameObject)) as GameObject;

			SelectionAlgorithm = Resources.Load("Actions/SelectionAlgorithm", typeof(GameObject)) as GameObject;

			SelectionTracerty = Resources.Load("Actions/SelectionTracerty", typeof(GameObject)) as GameObject;

			Blue_ControlWindow = Resources.Load("Controls/Blue_ControlWindow", typeof(GameObject)) as GameObject;
			Red_ControlWindow = Resources.Load("Controls/Red_ControlWindow", typeof(GameObject)) as GameObject;
			Green_ControlWindow = Resources.Load("Controls/Green_ControlWindow", typeof(GameObject)) as GameObject;
			BlueDoorButton = Resources.Load("LevelBlocks/BlueDoorButtonBlock", typeof(GameObject)) as GameObject;
			BlueDoor = Resources.Load("LevelBlocks/BlueDoorBlock", typeof(GameObject)) as GameObject;
			BluePanel = Resources.Load("LevelBlocks/BlueDoorPanel", typeof(GameObject)) as GameObject;
			RedDoorButton = Resources.Load("LevelBlocks/RedDoorButtonBlock", typeof(GameObject)) as GameObject;
			RedDoor = Resources.Load("LevelBlocks/RedDoorBlock", typeof(GameObject)) as GameObject;
			RedPanel = Resources.Load("LevelBlocks/RedDoorPanel", typeof(GameObject)) as GameObject;
			GreenDoorButton = Resources.Load("LevelBlocks/GreenDoorButtonBlock", typeof(GameObject)) as GameObject;
			GreenDoor = Resources.Load("LevelBlocks/GreenDoorBlock", typeof(GameObject)) as GameObject;
			GreenPanel = Resources.Load("LevelBlocks/GreenDoorPanel", typeof(GameObject)) as GameObject;
			
			PutWorkShopElement = Resources.Load("PutWorkShopElement", typeof(GameObject)) as GameObject;
			// Set last, so every field above has been assigned before other code can see the cache
			// as ready.
			ResourcesCached = true;	
		}	
    }

   
    /// <summary>
    /// Appends six packs to CurrentGameProgress.Progress, saves it to disk and records ShowWasPlay
    /// as 1 in PlayerPrefs. Packs already in the list are kept, so calling this on a filled object
    /// adds six more.
    /// </summary>
    public static void SetDefaultProgress()
    {
        PackProgress p1 = new PackProgress();
        p1.Pack.Add(0);
        // Each pack gets 24 entries. Index 0 holds 0, and indices 1 to 23 hold 1 because this loop
        // runs for i = 0 to 22. The same pattern repeats for all six packs.
        for(int i = 0; i < 23;i++)
        {
            p1.Pack.Add(1);
        }
        PackProgress p2 = new PackProgress();
        p2.Pack.Add(0);
        for(int i = 0; i < 23; i++)
        {
            p2.Pack.Add(1);
        }
        PackProgress p3 = new PackProgress();
        p3.Pack.Add(0);
        for(int i = 0; i < 23; i++)
        {
            p3.Pack.Add(1);
        }
        PackProgress p4 = new PackProgress();
        p4.Pack.Add(0);
        for(int i = 0; i < 23; i++)
        {
            p4.Pack.Add(1);
        }
        PackProgress p5 = new PackProgress();
        p5.Pack.Add(0);
        for(int i = 0; i < 23; i++)
        {
            p5.Pack.Add(1);
        }
        PackProgress p6 = new PackProgress();
        p6.Pack.Add(0);
        for(int i = 0; i < 23; i++)
        {
            p6.Pack.Add(1);
        }
                
        // Packs are added in order p1 to p6. On a new GameProgress they end up at indices 0 to 5.
        CurrentGameProgress.Progress.Add(p1);
        CurrentGameProgress.Progress.Add(p2);
        CurrentGameProgress.Progress.Add(p3);
        CurrentGameProgress.Progress.Add(p4);
        CurrentGameProgress.Progress.Add(p5);
        CurrentGameProgress.Progress.Add(p6);
        
        // The file is written before ShowWasPlay is set. If saving throws, the PlayerPrefs key is
        // not written.
        SaveProgress();
        // ShowWasPlay is only set here; its reader is not in this class.
        PlayerPrefs.SetInt("ShowWasPlay",1);
    }

    //Save progress
    public static void SaveProgress()
    {
        // SaveProgress and LoadProgress both use this path and file name, so changing one requires
        // changing the other.
        string destination = Application.persistentDataPath+"/Prog.bytes";
        // FileMode.Create makes a new file or truncates an existing one, so each save replaces the
        // whole previous file. The using block closes the stream even if serialization throws.
        using (Stream stream = File.Open(destination, FileMode.Create))
        {
            BinaryFormatter bFormatter = new BinaryFormatter();
            bFormatter.Serialize(stream, CurrentGameProgress);
        }
    }

    //Load Progress
    public static void LoadProgress()
    {        
        // Same file that SaveProgress writes.
        string textFile = Application.persistentDataPath+"/Prog.bytes";
        // FileMode.Open throws FileNotFoundException when no save exists yet, so this must not run
        // before a first save, such as the one in SetDefaultProgress.
        using (FileStream fs = new FileStream(textFile, FileMode.Open))
        {
            BinaryFormatter bFormatter = new BinaryFormatter();
            // Replaces the CurrentGameProgress reference with a new deserialized object. Code
            // still holding the old object, or a pack list taken from it, will not see the loaded
            // data.
            CurrentGameProgress = (GameProgress)bFormatter.Deserialize(fs);
        }
    }

	/// <summary>
	/// Coroutine: all the work runs when the enumerator is first advanced, before the single yield,
	/// so CachedLevel is already set when it first yields.
	/// </summary>
	public static IEnumerator LoadLevel (string LevelForLoad) 
	{
		LoadedLevelName = LevelForLoad;
		// Levels are looked up by name under Levels in Resources as TextAssets. An unknown name
		// gives null, and the next line then throws on the bytes access.
		TextAsset LoadingLevel = Resources.Load("Levels/"+LevelForLoad) as TextAsset;
		
		// The asset's raw bytes are read back with BinaryFormatter into a Level, so they must have
		// been written as a serialized Level object.
		MemoryStream stream = new MemoryStream(LoadingLevel.bytes);
		BinaryFormatter formatter = new BinaryFormatter();
		CachedLevel = (Level)formatter.Deserialize(stream);
		// The stream is closed explicitly because it is not inside a using block. If Deserialize
		// throws, this line is never reached.
		stream.Close();
		// Yields one frame after loading, which lets a caller that waits on the coroutine resume
		// on the next frame.
		yield return null;
    }
	
	/// <summary>
	/// Has enabled localized components reload their content after a language change, in three
	/// passes: texts, then line alignment, then pictures.
	/// </summary>
	public static void ApplyLocalizationAllText()
	{
		// Resources.FindObjectsOfTypeAll also returns components on inactive objects and in loaded
		// assets, so inactive objects are refreshed as well. The enabled check skips only disabled
		// components.
		foreach(LocText text in Resources.FindObjectsOfTypeAll(typeof(LocText)))
		{
			if(text.enabled)
			{
				text.RefreshText();
			}
			
		}
		
		// Runs after the LocText pass, so any text changed there is in place before alignment
		// runs.
		foreach(MultilineText text in Resources.FindObjectsOfTypeAll(typeof(MultilineText)))
		{
			if(text.enabled)
			{
				text.AlignText();
			}
		}

		// Pictures are refreshed last, using the same enabled-only filter as the texts.
		foreach(LocPic pic in Resources.FindObjectsOfTypeAll(typeof(LocPic)))
		{
			if(pic.enabled)
			{
				pic.RefreshPic();
			}
		}
		
	}
}
