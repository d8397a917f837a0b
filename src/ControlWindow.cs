/*
 * Runs one character's programming window. The window is a panel that slides on and off screen,
 * with a row of buttons for the routines the current level enables and a grid showing the actions
 * stored in one of CoddyControl's integer lists. Each list holds action codes, with -1 for an
 * empty slot. A slot's list index fixes its grid cell (four cells per row), and its button is
 * named "Algo_" plus an optional "If_A_" or "If_B_" prefix plus that index. Selecting a layout
 * rebuilds the grid from the list; adding, inserting or removing an action edits the list, then
 * renames and moves the existing buttons so names, indices and cells stay in step. The IF layout
 * draws two lists, A above B, with B starting on the row kept in IF_B_J.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ControlWindow : MonoBehaviour {

	/// <summary>
	/// Slide states driven by FixedUpdate; IsRestarting slides out like IsHiding but destroys the
	/// window on arrival instead of stopping in Hidden.
	/// </summary>
	public enum WindowStates
	{
		Hidden = 0,
		IsOpenning = 1,
		Active = 2,
		IsHiding = 3,
		IsRestarting = 4
		
	};

	/// <summary>
	/// Local origin and pitch of the 4-column action grid: a slot in column c, row r sits at x =
	/// StartCreationX + OffsetCreationX*(c-1), y = StartCreationY - OffsetCreationY*(r-1). For
	/// example, index 5 is column 2, row 2, so x = 0.231 + 1.539 = 1.770 and y = -0.894 - 1.635 =
	/// -2.529. OffsetCreationX also spaces the routine buttons in the top row.
	/// </summary>
	private const float StartCreationX = 0.231f;
	private const float OffsetCreationX = 1.539f;
	
	private const float StartCreationY = -0.894f;
	private const float OffsetCreationY = 1.635f;

	/// <summary>
	/// Owner of the action lists this window displays and edits (MainAlgorithm, Proc1-3, For, IF_A,
	/// IF_B); its CoddyType also names the window and its layout panel.
	/// </summary>
	public Coddy CoddyControl;
	/// <summary>
	/// Layout currently shown; ChangeAlgorithmLayout builds from it, and the add, insert and
	/// realign entry points branch on whether it is Algorithm_IF.
	/// </summary>
	public ActionButton.ActionTypes SelectedActionLayout;
		
	/// <summary>
	/// RectTransform whose anchoredPosition.x FixedUpdate slides; cached in Start.
	/// </summary>
	private RectTransform Window;
	/// <summary>
	/// Marker placed on the action being run; created lazily by HighLightReposition under
	/// AlghoritmMethods or one of its children.
	/// </summary>
	private GameObject CurrentHighLight;

	/// <summary>
	/// Entries pairing a layout with the name of the child to highlight; HighLightReposition uses
	/// the first entry whose layout equals SelectedActionLayout.
	/// </summary>
	public List<CurrentHighLightListType> CurrentHighLightList = new List<CurrentHighLightListType>();

	public ControlWindow.WindowStates WindowState;
	private GameFlow MainFlow;

	/// <summary>
	/// Selection frame created next to the Main button, only when the level enables Main.
	/// </summary>
	public GameObject SelectionAlgorithm;
	
	/// <summary>
	/// While true, FixedUpdate switches to the Main layout on the first step the window is Active,
	/// then clears it so this happens once.
	/// </summary>
	public bool SetMainDefault = true;

	/// <summary>
	/// Grid row where the IF_B buttons start; set by RecreateIFLayout and used as the starting row
	/// when adding, inserting or realigning IF_B buttons.
	/// </summary>
	private int IF_B_J;

	/// <summary>
	/// ErrorInAlgo -1 or ErrorInLayout Null means no marked error; otherwise the button at index
	/// ErrorInAlgo in layout ErrorInLayout (list B when ErrorInIfB is set) is tinted red while that
	/// layout is shown.
	/// </summary>
	public bool ErrorInIfB = false;
	public int ErrorInAlgo = -1;
	public ActionButton.ActionTypes ErrorInLayout = ActionButton.ActionTypes.Null;

	
	/// <summary>
	/// Drops the marker unconditionally; ChangeAlgorithmLayout calls this before a rebuild so
	/// HighLightReposition can create a fresh one under the new AlghoritmMethods.
	/// </summary>
	public void ClearHighLight()
	{
		Destroy (CurrentHighLight);
		CurrentHighLight = null;
	}
	/// <summary>
	/// Same, but only when ClearIn is the shown layout, so a request about another layout leaves
	/// the visible marker alone.
	/// </summary>
	public void ClearHighLight(ActionButton.ActionTypes ClearIn)
	{
		if (ClearIn == SelectedActionLayout) 
		{
			Destroy (CurrentHighLight);
			CurrentHighLight = null;
		}
	}

	/// <summary>
	/// Root panel holding the slot backgrounds; replaced on every rebuild.
	/// </summary>
	private GameObject CurrentAlgorithmLayout;
	/// <summary>
	/// Child panel of CurrentAlgorithmLayout holding only the action buttons. Every FindChild
	/// lookup by "Algo_" name and every realign loop works on its direct children.
	/// </summary>
	private GameObject AlghoritmMethods;

	//upodate highlight
	public class CurrentHighLightListType
	{
		/// <summary>
		/// Pairs a layout with the name of the child of AlghoritmMethods the marker should sit on;
		/// the name is compared with GameObject names, so it must match an "Algo_..." name exactly.
		/// </summary>
		private ActionButton.ActionTypes _HighLightLayout;
		private string _HighLightAlgo;


		public CurrentHighLightListType (ActionButton.ActionTypes HighLightLayout_In, string HighLightAlgo_in)
		{
			_HighLightLayout = HighLightLayout_In;
			_HighLightAlgo = HighLightAlgo_in;
		}

		public ActionButton.ActionTypes HighLightLayout{
			get{ return _HighLightLayout;}
			set{ _HighLightLayout = value;}
		}

		public string HighLightAlgo{
			get{ return _HighLightAlgo;}
			set{ _HighLightAlgo = value;}
		}
	}
	/// <summary>
	/// With no entry for the shown layout, removes the marker. With an entry, creates the marker if
	/// needed and moves it onto the named child. Only direct children of AlghoritmMethods are
	/// searched, so a name with no match leaves the marker where it is.
	/// </summary>
	public void HighLightReposition()
	{
		CurrentHighLightListType Find = CurrentHighLightList.Find(x => x.HighLightLayout == SelectedActionLayout);

		if (Find == null) {
			if(CurrentHighLight != null)
			{
				Destroy (CurrentHighLight);
				CurrentHighLight = null;
			}
		} else {
			//getcreate
			if (CurrentHighLight == null) {
				// A new marker starts as a child of AlghoritmMethods itself, so unless the entry
				// names that panel, the check below moves it onto its target.
				CurrentHighLight = Instantiate(ResourcesCache.ExecutingObject);
				CurrentHighLight.transform.SetParent (AlghoritmMethods.transform,false);
			}
						
			// Searches only when the marker is not already on the named object, so repeated calls
			// do not restart its animation.
			if(CurrentHighLight.transform.parent.name != Find.HighLightAlgo)
			{
				foreach(Transform Algorithm in AlghoritmMethods.transform)
				{
					if(Algorithm.name == Find.HighLightAlgo)
					{
						RealignExecuting(Algorithm.gameObject);
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Restarts the marker's Animation from its start, reparents it with worldPositionStays false,
	/// then zeroes localPosition so it sits on the method's origin. Nothing happens if it is
	/// already a child of Method.
	/// </summary>
	private void RealignExecuting (GameObject Method)
	{
		if (Method != null) {
			if (CurrentHighLight.transform.parent != Method.transform) {
				CurrentHighLight.GetComponent<Animation>().Stop();
				CurrentHighLight.GetComponent<Animation>().Play();
				CurrentHighLight.transform.SetParent (Method.transform,false);
				CurrentHighLight.transform.localPosition = Vector3.zero;
			}
		}
	}

	/// <summary>
	/// Finds the scene object named "GameFlow" and names this window
	/// "&lt;CoddyType&gt;_ControlWindow" before building the routine buttons. CoddyControl and
	/// MainFlow.CurrentLevel must be ready here, because Create_FunctionsButtons reads both.
	/// </summary>
	void Start () 
	{
		Window = this.GetComponent<RectTransform>();

		MainFlow = GameObject.Find("GameFlow").GetComponent<GameFlow>();

		this.name = CoddyControl.CoddyType.ToString()+"_ControlWindow";

		Create_FunctionsButtons ();
	}

	/// <summary>
	/// The same switch FixedUpdate performs through SetMainDefault, callable on demand; it leaves
	/// SetMainDefault unchanged.
	/// </summary>
	public void SetMainToDefault()
	{
		SelectedActionLayout = ActionButton.ActionTypes.Algorithm_Main;
		ChangeAlgorithmLayout ();
	}

	//CreateButtons
	private void Create_FunctionsButtons()
	{
		// Each character colour gets its own panel and reads its own counts from CurrentLevel; the
		// three branches place buttons the same way. Shown buttons fill one row in the order Main,
		// Proc1, Proc2, Proc3, If, For, skipping disabled ones, with the n-th at x = 0.70 +
		// OffsetCreationX*(n-1).
		switch (CoddyControl.CoddyType) 
		{
		case Coddy.CoddyTypes.Blue:
		{
			// Instantiated at the prefab's own position and rotation, then reparented with
			// worldPositionStays false and its scale reset to one.
			GameObject FunctionsPanel_T = Instantiate(ResourcesCache.FunctionsPanel,ResourcesCache.FunctionsPanel.transform.position,ResourcesCache.FunctionsPanel.transform.rotation) as GameObject;
			FunctionsPanel_T.GetComponent<RectTransform>().SetParent(this.transform,false);
			FunctionsPanel_T.name = "Blue_AlgorithmPanel";
			FunctionsPanel_T.GetComponent<RectTransform>().localScale = Vector3.one;

			int ButtonCount = 0;

			// Main and Proc1-3 appear when their count is above 0; the If and For buttons further
			// down need a count above 1.
			if (MainFlow.CurrentLevel.BlueCoddy_Main > 0) 
			{
				ButtonCount++;
				GameObject Main_T = Instantiate(ResourcesCache.Algorithm_Main);
				Main_T.GetComponent<ActionButton>().SenderWindow = this;
				Main_T.transform.SetParent(FunctionsPanel_T.transform,false);
				Main_T.GetComponent<ActionButton>().ActionState = ActionButton.ActionStates.WindowSelection;
				Main_T.name = "Main_Blue";
				Main_T.transform.localPosition = new Vector3(0.70f,-0.93f,0);

				// The selection frame sits just off the Main button and is created only in this
				// branch.
				Vector3 SelectionPosition = new Vector3(Main_T.transform.localPosition.x + 0.004f,Main_T.transform.localPosition.y - 0.0488510f, -0.11f);
				SelectionAlgorithm = Instantiate (ResourcesCache.SelectionAlgorithm,SelectionPosition,Quaternion.identity) as GameObject;
				SelectionAlgorithm.transform.SetParent(FunctionsPanel_T.transform,false);
			}
			if (MainFlow.CurrentLevel.BlueCoddy_Proc1 > 0) {
				ButtonCount++;
				GameObject Proc1_T = Instantiate(ResourcesCache.Algorithm_Proc1);
				Proc1_T.GetComponent<ActionButton>().SenderWindow = this;
				Proc1_T.transform.SetParent(FunctionsPanel_T.transform,false);
				Proc1_T.GetComponent<ActionButton>().ActionState = ActionButton.ActionStates.WindowSelection;
				Proc1_T.name = "Proc1_Blue";
				// Position depends on how many buttons precede this one: with Main and Proc1 both
				// shown, Proc1 is second, at 0.70 + 1.539 = 2.239.
				Proc1_T.transform.localPosition = new Vector3(0.70f + (OffsetCreationX * (ButtonCount - 1)),-0.93f,0);
			}
			if (MainFlow.CurrentLevel.BlueCoddy_Proc2 > 0) 
			{
				ButtonCount++;
				GameObject Proc2_T = Instantiate(ResourcesCache.Algorithm_Proc2);
				Proc2_T.GetComponent<ActionButton>().SenderWindow = this;
				Proc2_T.transform.SetParent(FunctionsPanel_T.transform,false);
				Proc2_T.GetComponent<ActionButton>().ActionState = ActionButton.ActionStates.WindowSelection;
				Proc2_T.name = "Proc2_Blue";
				Proc2_T.transform.localPosition = new Vector3(0.70f + (OffsetCreationX * (ButtonCount - 1)),-0.93f,0);
			}
			if (MainFlow.CurrentLevel.BlueCoddy_Proc3 > 0) 
			{
				ButtonCount++;
				GameObject Proc3_T = Instantiate(ResourcesCache.Algorithm_Proc3);
				Proc3_T.GetComponent<ActionButton>().SenderWindow = this;
				Proc3_T.transform.SetParent(FunctionsPanel_T.transform,false);
				Proc3_T.GetComponent<ActionButton>().ActionState = ActionButton.ActionStates.WindowSelection;
				Proc3_T.name = "Proc3_Blue";
				Proc3_T.transform.localPosition = new Vector3(0.70f + (OffsetCreationX * (ButtonCount - 1)),-0.93f,0);
			}
			if (MainFlow.CurrentLevel.BlueCoddy_IF_A > 1) 
			{
				ButtonCount++;
				GameObject IF_T = Instantiate(ResourcesCache.Algorithm_IF);
				IF_T.GetComponent<ActionButton>().SenderWindow = this;
				IF_T.transform.SetParent(FunctionsPanel_T.transform,false);
				IF_T.GetComponent<ActionButton>().ActionState = ActionButton.ActionStates.WindowSelection;
				IF_T.name = "If_Blue";
				IF_T.transform.localPosition = new Vector3(0.70f + (OffsetCreationX * (ButtonCount - 1)),-0.93f,0);
			}
			if (MainFlow.CurrentLevel.BlueCoddy_FOR > 1) 
			{
				ButtonCount++;
				GameObject MultFor_T = Instantiate(ResourcesCache.Algorithm_For);
				MultFor_T.GetComponent<ActionButton>().SenderWindow = this;
				MultFor_T.transform.SetParent(FunctionsPanel_T.transform,false);
				MultFor_T.GetComponent<ActionButton>().ActionState = ActionButton.ActionStates.WindowSelection;
				MultFor_T.name = "For_Blue";
				MultFor_T.transform.localPosition = new Vector3(0.70f + (OffsetCreationX * (ButtonCount - 1)),-0.93f,0);
			}
			// The panel shifts left 1.513 per button beyond four, so six buttons move it 2 * 1.513
			// = 3.026; four or fewer leave it in place.
			int NewAlgorithmPanelX = ButtonCount - 4;
			Vector3 FunctionPanelPosition = FunctionsPanel_T.GetComponent<RectTransform>().anchoredPosition;

			if (NewAlgorithmPanelX <= 0) {
				NewAlgorithmPanelX = 0;
			}
			FunctionPanelPosition.x = FunctionPanelPosition.x - (1.513f * NewAlgorithmPanelX);

			FunctionsPanel_T.GetComponent<RectTransform>().anchoredPosition= FunctionPanelPosition;
		}
			break;

		case Coddy.CoddyTypes.Red:
		{
			GameObject FunctionsPanel_T = Instantiate(ResourcesCache.FunctionsPanel,ResourcesCache.FunctionsPanel.transform.position,ResourcesCache.FunctionsPanel.transform.rotation) as GameObject;
			FunctionsPanel_T.GetComponent<RectTransform>().SetParent(this.transform,false);
			FunctionsPanel_T.name = "Red_AlgorithmPanel";
			FunctionsPanel_T.GetComponent<RectTransform>().localScale = Vector3.one;

			int ButtonCount = 0;
			
			if (MainFlow.CurrentLevel.RedCoddy_Main > 0) 
			{
				ButtonCount++;
				GameObject Main_T = Instantiate(ResourcesCache.Algorithm_Main);
				Main_T.GetComponent<ActionButton>().SenderWindow = this;
				Main_T.GetComponent<ActionButton>().ActionState = ActionButton.ActionStates.WindowSelection;
				Main_T.transform.SetParent(FunctionsPanel_T.transform,false);
				Main_T.name = "Main_Red";
				Main_T.transform.localPosition = new Vector3(0.70f,-0.93f,0);

				Vector3 SelectionPosition = new Vector3(Main_T.transform.localPosition.x + 0.004f,Main_T.transform.localPosition.y - 0.0488510f, -0.11f);
				SelectionAlgorithm = Instantiate (ResourcesCache.SelectionAlgorithm,SelectionPosition,Quaternion.identity) as GameObject;
				SelectionAlgorithm.transform.SetParent(FunctionsPanel_T.transform,false);
			}
			if (MainFlow.CurrentLevel.RedCoddy_Proc1 > 0) {
				ButtonCount++;
				GameObject Proc1_T = Instantiate(ResourcesCache.Algorithm_Proc1);
				Proc1_T.GetComponent<ActionButton>().SenderWindow = this;
				Proc1_T.transform.SetParent(FunctionsPanel_T.transform,false);
				Proc1_T.GetComponent<ActionButton>().ActionState = ActionButton.ActionStates.WindowSelection;
				Proc1_T.name = "Proc1_Red";
				Proc1_T.transform.localPosition = new Vector3(0.70f + (OffsetCreationX * (ButtonCount - 1)),-0.93f,0);
			}
			if (MainFlow.CurrentLevel.RedCoddy_Proc2 > 0) 
			{
				ButtonCount++;
				GameObject Proc2_T = Instantiate(ResourcesCache.Algorithm_Proc2);
				Proc2_T.GetComponent<ActionButton>().SenderWindow = this;
				Proc2_T.transform.SetParent(FunctionsPanel_T.transform,false);
				Proc2_T.GetComponent<ActionButton>().ActionState = ActionButton.ActionStates.WindowSelection;
				Proc2_T.name = "Proc2_Red";
				Proc2_T.transform.localPosition = new Vector3(0.70f + (OffsetCreationX * (ButtonCount - 1)),-0.93f,0);
			}
			if (MainFlow.CurrentLevel.RedCoddy_Proc3 > 0) 
			{
				ButtonCount++;
				GameObject Proc3_T = Instantiate(ResourcesCache.Algorithm_Proc3);
				Proc3_T.GetComponent<ActionButton>().SenderWindow = this;
				Proc3_T.transform.SetParent(FunctionsPanel_T.transform,false);
				Proc3_T.GetComponent<ActionButton>().ActionState = ActionButton.ActionStates.WindowSelection;
				Proc3_T.name = "Proc3_Red";
				Proc3_T.transform.localPosition = new Vector3(0.70f + (OffsetCreationX * (ButtonCount - 1)),-0.93f,0);
			}
			if (MainFlow.CurrentLevel.RedCoddy_IF_A > 1) 
			{
				ButtonCount++;
				GameObject IF_T = Instantiate(ResourcesCache.Algorithm_IF);
				IF_T.GetComponent<ActionButton>().SenderWindow = this;
				IF_T.transform.SetParent(FunctionsPanel_T.transform,false);
				IF_T.GetComponent<ActionButton>().ActionState = ActionButton.ActionStates.WindowSelection;
				IF_T.name = "If_Red";
				IF_T.transform.localPosition = new Vector3(0.70f + (OffsetCreationX * (ButtonCount - 1)),-0.93f,0);
			}
			if (MainFlow.CurrentLevel.RedCoddy_FOR > 1) 
			{
				ButtonCount++;
				GameObject MultFor_T = Instantiate(ResourcesCache.Algorithm_For);
				MultFor_T.GetComponent<ActionButton>().SenderWindow = this;
				MultFor_T.transform.SetParent(FunctionsPanel_T.transform,false);
				MultFor_T.GetComponent<ActionButton>().ActionState = ActionButton.ActionStates.WindowSelection;
				MultFor_T.name = "For_Red";
				MultFor_T.transform.localPosition = new Vector3(0.70f + (OffsetCreationX * (ButtonCount - 1)),-0.93f,0);
			}

			int NewAlgorithmPanelX = ButtonCount - 4;
			Vector3 FunctionPanelPosition = FunctionsPanel_T.GetComponent<RectTransform>().anchoredPosition;

			if (NewAlgorithmPanelX <= 0) {
				NewAlgorithmPanelX = 0;
			}
			FunctionPanelPosition.x = FunctionPanelPosition.x - (1.513f * NewAlgorithmPanelX);

			FunctionsPanel_T.GetComponent<RectTransform>().anchoredPosition = FunctionPanelPosition;
		}
			break;
			
		case Coddy.CoddyTypes.Green:
		{
			GameObject FunctionsPanel_T = Instantiate(ResourcesCache.FunctionsPanel,ResourcesCache.FunctionsPanel.transform.position,ResourcesCache.FunctionsPanel.transform.rotation) as GameObject;
			FunctionsPanel_T.GetComponent<RectTransform>().SetParent(this.transform,false);
			FunctionsPanel_T.name = "Red_AlgorithmPanel";
			FunctionsPanel_T.GetComponent<RectTransform>().localScale = Vector3.one;

			int ButtonCount = 0;
			
			if (MainFlow.CurrentLevel.GreenCoddy_Main > 0) 
			{
				ButtonCount++;
				GameObject Main_T = Instantiate(ResourcesCache.Algorithm_Main);
				Main_T.GetComponent<ActionButton>().SenderWindow = this;
				Main_T.GetComponent<ActionButton>().ActionState = ActionButton.ActionStates.WindowSelection;
				Main_T.transform.SetParent(FunctionsPanel_T.transform,false);
				Main_T.name = "Main_Green";
				Main_T.transform.localPosition = new Vector3(0.70f,-0.93f,0);

				Vector3 SelectionPosition = new Vector3(Main_T.transform.localPosition.x + 0.004f,Main_T.transform.localPosition.y - 0.0488510f, -0.11f);
				SelectionAlgorithm = Instantiate (ResourcesCache.SelectionAlgorithm,SelectionPosition,Quaternion.identity) as GameObject;
				SelectionAlgorithm.transform.SetParent(FunctionsPanel_T.transform,false);
			}
			if (MainFlow.CurrentLevel.GreenCoddy_Proc1 > 0) {
				ButtonCount++;
				// The spawn position passed to Instantiate is overridden by the localPosition set
				// after parenting, so these buttons end on the same row spacing as the other
				// colours.
				GameObject Proc1_T = Instantiate(ResourcesCache.Algorithm_Proc1,new Vector3 (this.transform.localPosition.x - 1.38f + (1.38f * (ButtonCount - 1)),4.482851f,this.transform.localPosition.z - 1f),Quaternion.identity) as GameObject;
				Proc1_T.GetComponent<ActionButton>().SenderWindow = this;
				Proc1_T.transform.SetParent(FunctionsPanel_T.transform,false);
				Proc1_T.GetComponent<ActionButton>().ActionState = ActionButton.ActionStates.WindowSelection;
				Proc1_T.name = "Proc1_Green";
				Proc1_T.transform.localPosition = new Vector3(0.70f + (OffsetCreationX * (ButtonCount - 1)),-0.93f,0);
			}
			if (MainFlow.CurrentLevel.GreenCoddy_Proc2 > 0) 
			{
				ButtonCount++;
				GameObject Proc2_T = Instantiate(ResourcesCache.Algorithm_Proc2,new Vector3 (this.transform.localPosition.x - 1.38f + (1.38f * (ButtonCount - 1)),4.482851f,this.transform.localPosition.z - 1f),Quaternion.identity) as GameObject;
				Proc2_T.GetComponent<ActionButton>().SenderWindow = this;
				Proc2_T.transform.SetParent(FunctionsPanel_T.transform,false);
				Proc2_T.GetComponent<ActionButton>().ActionState = ActionButton.ActionStates.WindowSelection;
				Proc2_T.name = "Proc2_Green";
				Proc2_T.transform.localPosition = new Vector3(0.70f + (OffsetCreationX * (ButtonCount - 1)),-0.93f,0);
			}
			if (MainFlow.CurrentLevel.GreenCoddy_Proc3 > 0) 
			{
				ButtonCount++;
				GameObject Proc3_T = Instantiate(ResourcesCache.Algorithm_Proc3,new Vector3 (this.transform.localPosition.x - 1.38f + (1.38f * (ButtonCount - 1)),4.482851f,this.transform.localPosition.z - 1f),Quaternion.identity) as GameObject;
				Proc3_T.GetComponent<ActionButton>().SenderWindow = this;
				Proc3_T.transform.SetParent(FunctionsPanel_T.transform,false);
				Proc3_T.GetComponent<ActionButton>().ActionState = ActionButton.ActionStates.WindowSelection;
				Proc3_T.name = "Proc3_Green";
				Proc3_T.transform.localPosition = new Vector3(0.70f + (OffsetCreationX * (ButtonCount - 1)),-0.93f,0);
			}
			if (MainFlow.CurrentLevel.GreenCoddy_IF_A > 1) 
			{
				ButtonCount++;
				GameObject IF_T = Instantiate(ResourcesCache.Algorithm_IF,new Vector3 (this.transform.localPosition.x - 1.38f + (1.38f * (ButtonCount - 1)),4.482851f,this.transform.localPosition.z - 1f),Quaternion.identity) as GameObject;
				IF_T.GetComponent<ActionButton>().SenderWindow = this;
				IF_T.transform.SetParent(FunctionsPanel_T.transform,false);
				IF_T.GetComponent<ActionButton>().ActionState = ActionButton.ActionStates.WindowSelection;
				IF_T.name = "If_Green";
				IF_T.transform.localPosition = new Vector3(0.70f + (OffsetCreationX * (ButtonCount - 1)),-0.93f,0);
			}
			if (MainFlow.CurrentLevel.GreenCoddy_FOR > 1) 
			{
				ButtonCount++;
				GameObject MultFor_T = Instantiate(ResourcesCache.Algorithm_For,new Vector3 (this.transform.localPosition.x - 1.38f + (1.38f * (ButtonCount - 1)),4.482851f,this.transform.localPosition.z - 1f),Quaternion.identity) as GameObject;
				MultFor_T.GetComponent<ActionButton>().SenderWindow = this;
				MultFor_T.transform.SetParent(FunctionsPanel_T.transform,false);
				MultFor_T.GetComponent<ActionButton>().ActionState = ActionButton.ActionStates.WindowSelection;
				MultFor_T.name = "For_Green";
				MultFor_T.transform.localPosition = new Vector3(0.70f + (OffsetCreationX * (ButtonCount - 1)),-0.93f,0);
			}
			
			int NewAlgorithmPanelX = ButtonCount - 4;
			Vector3 FunctionPanelPosition = FunctionsPanel_T.GetComponent<RectTransform>().anchoredPosition;
			
			if (NewAlgorithmPanelX <= 0) {
				NewAlgorithmPanelX = 0;
			}
			FunctionPanelPosition.x = FunctionPanelPosition.x - (1.513f * NewAlgorithmPanelX);
			
			FunctionsPanel_T.GetComponent<RectTransform>().anchoredPosition = FunctionPanelPosition;
		}
			break;
		}
	}

	//** 	UPDATE		**//
	void FixedUpdate () 
	{
		//WindowState
		if (WindowState == ControlWindow.WindowStates.IsOpenning)
		{
			// Slides the window 75 units per fixed step toward x = -390 and clamps there. From
			// 600, this takes 14 steps (990 / 75 = 13.2, rounded up), the last one clamped.
			Vector2 WindowPosition = Window.anchoredPosition;
			WindowPosition.x = WindowPosition.x - 75f;
			if(WindowPosition.x <= -390f)
			{
				WindowPosition.x = -390f;
				WindowState = ControlWindow.WindowStates.Active;
			}
			Window.anchoredPosition = WindowPosition;
		}

		if (WindowState == ControlWindow.WindowStates.IsHiding)
		{
			// Slides out toward x = 600. IsHiding stops there as Hidden; IsRestarting below
			// instead destroys the whole window once it arrives.
			Vector2 WindowPosition = Window.anchoredPosition;
			WindowPosition.x = WindowPosition.x + 75f;
			if(WindowPosition.x >= 600f)
			{
				WindowPosition.x = 600f;
				WindowState = ControlWindow.WindowStates.Hidden;
			}
			Window.anchoredPosition = WindowPosition;
		}

		if (WindowState == ControlWindow.WindowStates.IsRestarting)
		{
			Vector2 WindowPosition = Window.anchoredPosition;
			WindowPosition.x = WindowPosition.x + 75f;
			if(WindowPosition.x >= 600f)
			{
				WindowPosition.x = 600f;
				Destroy (this.gameObject);
			}
			Window.anchoredPosition = WindowPosition;
		}
		
		// These checks run in sequence, so on the step where opening reaches Active this block
		// also runs and builds the Main layout in that same step.
		if (WindowState == ControlWindow.WindowStates.Active && SetMainDefault) {
			SelectedActionLayout = ActionButton.ActionTypes.Algorithm_Main;
			ChangeAlgorithmLayout();
			SetMainDefault = false;
		}
	}

	//build layout
	public void ChangeAlgorithmLayout()
	{
		// Cleared first because the rebuild destroys the old layout panel that holds the marker;
		// HighLightReposition at the end recreates it under the new AlghoritmMethods.
		ClearHighLight ();
		switch (SelectedActionLayout) {
		case ActionButton.ActionTypes.Algorithm_Main:
			{
				// For each list layout, SelectedAlgorithmList is assigned from CoddyControl's
				// matching list before RecreateLayout, which draws whatever that field holds.
				SelectedAlgorithmList = CoddyControl.MainAlgorithm;
				RecreateLayout();
			}
			break;
		case ActionButton.ActionTypes.Algorithm_Proc1:
			{
				SelectedAlgorithmList = CoddyControl.Proc1Algorithm;
				RecreateLayout ();
			}
			break;
		case ActionButton.ActionTypes.Algorithm_Proc2:
			{
				SelectedAlgorithmList = CoddyControl.Proc2Algorithm;
				RecreateLayout ();
			}
			break;
		case ActionButton.ActionTypes.Algorithm_Proc3:
			{
				SelectedAlgorithmList = CoddyControl.Proc3Algorithm;
				RecreateLayout ();
			}
			break;
		case ActionButton.ActionTypes.Algorithm_For:
			{
				SelectedAlgorithmList = CoddyControl.ForAlgorithm;
				RecreateLayout ();
			}
			break;
		case ActionButton.ActionTypes.Algorithm_IF:
			{
				// The IF layout reads IF_A_Algorithm and IF_B_Algorithm directly and does not set
				// SelectedAlgorithmList here. A layout value with no case rebuilds nothing but
				// still repositions the marker.
				RecreateIFLayout ();
			}
			break;
		}
		HighLightReposition ();
	}

	//recreate layout
	public List<int> SelectedAlgorithmList;

	/// <summary>
	/// Rebuilds the IF view: replaces the layout panel, draws a background per slot of IF_A and
	/// then IF_B, then a button per non-empty slot. It also stores MainFlow.Y_IF_Layout, the height
	/// later used to tell drops into A from drops into B, and IF_B_J, the row where B starts.
	/// </summary>
	public void RecreateIFLayout()
	{
		GameObject BackgroundGO = ResourcesCache.AlgorithmBackground;
		// Looked up by scene-wide name, so the "<CoddyType>_" prefix keeps each character's panel
		// apart.
		GameObject LayoutPanel = GameObject.Find (CoddyControl.CoddyType.ToString() + "_CurrentAlgorithmLayout");

		if (LayoutPanel != null) 
		{
			Destroy(LayoutPanel);
		}
		
		CurrentAlgorithmLayout = Instantiate(ResourcesCache.AlgorithmLayoutPanel,ResourcesCache.AlgorithmLayoutPanel.transform.position,ResourcesCache.AlgorithmLayoutPanel.transform.rotation) as GameObject;
		CurrentAlgorithmLayout.name = CoddyControl.CoddyType.ToString() + "_CurrentAlgorithmLayout";
		CurrentAlgorithmLayout.GetComponent<RectTransform>().SetParent(this.transform,false);
		CurrentAlgorithmLayout.GetComponent<RectTransform>().localScale = Vector3.one;
		
		// Buttons go in a separate child panel so the realign and lookup loops see only buttons,
		// not the backgrounds.
		AlghoritmMethods = Instantiate(ResourcesCache.AlgorithmLayoutPanel,ResourcesCache.AlgorithmLayoutPanel.transform.position,ResourcesCache.AlgorithmLayoutPanel.transform.rotation) as GameObject;
		AlghoritmMethods.name = "AlghoritmMethods";
		AlghoritmMethods.GetComponent<RectTransform>().SetParent(CurrentAlgorithmLayout.transform,false);
		AlghoritmMethods.GetComponent<RectTransform>().localScale = Vector3.one;
		AlghoritmMethods.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
		
		//drawgrids
		float PositionYIF = 0;

		int ActualButtonNumber = 1;
		int j = 1; //WhenTo jump next Line
		foreach (int MethodReader in CoddyControl.IF_A_Algorithm) 
		{
			GameObject EmptyButton = Instantiate(BackgroundGO,new Vector3 (StartCreationX + (OffsetCreationX * (ActualButtonNumber - 1)),StartCreationY - (OffsetCreationY * (j - 1)),-0.18f),Quaternion.identity) as GameObject;
			ActualButtonNumber++;
			if(ActualButtonNumber > 4)
			{
				ActualButtonNumber = 1;
				j++;
			}
			EmptyButton.transform.SetParent(CurrentAlgorithmLayout.transform,false);
			// Keeps the world y of the last IF_A background; Y_IF_Layout is 0.6 below it, or -0.6
			// when IF_A has no slots.
			PositionYIF = EmptyButton.transform.position.y;
		}
		MainFlow.Y_IF_Layout = PositionYIF - 0.6f;

		// IF_B starts on the row after IF_A's last row, capped at 3. With 3 IF_A slots, j stays 1,
		// so B starts on row 2. With 5 to 8 slots, j ends at 2 or 3, and j++ plus the cap give row
		// 3. With exactly 4 slots, j wraps to 2, j++ makes 3, and the count == 4 step brings it
		// back to row 2.
		ActualButtonNumber = 1;
		j++;
		if (j >= 4) 
		{
			j = 3;
		}
		if (CoddyControl.IF_A_Algorithm.Count == 4) {
			j -= 1;
		}

		IF_B_J = j;

		foreach (int MethodReader_2 in CoddyControl.IF_B_Algorithm) 
		{
			GameObject EmptyButton = Instantiate(BackgroundGO,new Vector3 (StartCreationX + (OffsetCreationX * (ActualButtonNumber - 1)),StartCreationY - (OffsetCreationY * (j - 1)),-0.18f),Quaternion.identity) as GameObject;
			ActualButtonNumber++;
			if(ActualButtonNumber > 4)
			{
				ActualButtonNumber = 1;
				j++;
			}
			EmptyButton.transform.SetParent(CurrentAlgorithmLayout.transform,false);
		}
		
		// Second pass repeats the same cell walk for the buttons so each lands on its background;
		// the IF_B start row is recomputed by the same rules.
		ActualButtonNumber = 1;
		j = 1; //WhenTo jump next Line
		int ListIndex = 0;
		foreach (int MethodReader in CoddyControl.IF_A_Algorithm) 
		{
			if (MethodReader != -1) {
				// Empty slots (-1) get no button but still advance the cell and the index, so
				// button names keep their list index.
				CreateMethodInWindow (ActualButtonNumber, j ,MethodReader,ListIndex,"If_A_");
			}
			ListIndex++;
			ActualButtonNumber++;
			if(ActualButtonNumber > 4)
			{
				ActualButtonNumber = 1;
				j++;
			}
		}

		ActualButtonNumber = 1;
		j++;
		if (j >= 4) 
		{
			j = 3;
		}
		if (CoddyControl.IF_A_Algorithm.Count == 4) {
			j -= 1;
		}

		ListIndex = 0;
		foreach (int MethodReader in CoddyControl.IF_B_Algorithm) 
		{
			if (MethodReader != -1) {
				CreateMethodInWindow (ActualButtonNumber, j ,MethodReader,ListIndex,"If_B_");
			}
			ListIndex++;
			ActualButtonNumber++;
			if(ActualButtonNumber > 4)
			{
				ActualButtonNumber = 1;
				j++;
			}
		}
	}

	/// <summary>
	/// Single-list rebuild: every slot of SelectedAlgorithmList gets a background at z -0.18 under
	/// the layout panel, and every non-empty slot gets a button at z -0.31 under AlghoritmMethods
	/// named "Algo_" plus its index.
	/// </summary>
	public void RecreateLayout()
	{
		GameObject BackgroundGO = ResourcesCache.AlgorithmBackground;

		//CreateLayoutPanel
		GameObject LayoutPanel = GameObject.Find (CoddyControl.CoddyType.ToString() + "_CurrentAlgorithmLayout");

		if (LayoutPanel != null) 
		{
			Destroy(LayoutPanel);
		}

		CurrentAlgorithmLayout = Instantiate(ResourcesCache.AlgorithmLayoutPanel,ResourcesCache.AlgorithmLayoutPanel.transform.position,ResourcesCache.AlgorithmLayoutPanel.transform.rotation) as GameObject;
		CurrentAlgorithmLayout.name = CoddyControl.CoddyType.ToString() + "_CurrentAlgorithmLayout";
		CurrentAlgorithmLayout.GetComponent<RectTransform>().SetParent(this.transform,false);
		CurrentAlgorithmLayout.GetComponent<RectTransform>().localScale = Vector3.one;

		AlghoritmMethods = Instantiate(ResourcesCache.AlgorithmLayoutPanel,ResourcesCache.AlgorithmLayoutPanel.transform.position,ResourcesCache.AlgorithmLayoutPanel.transform.rotation) as GameObject;
		AlghoritmMethods.name = "AlghoritmMethods";
		AlghoritmMethods.GetComponent<RectTransform>().SetParent(CurrentAlgorithmLayout.transform,false);
		AlghoritmMethods.GetComponent<RectTransform>().localScale = Vector3.one;
		AlghoritmMethods.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;

		//drawgrids
		int ActualButtonNumber = 1;
		int j = 1; //WhenTo jump next Line
		foreach (int MethodReader in SelectedAlgorithmList) 
		{
				// Cell walk: each slot moves one column right and wraps after the fourth to column
				// 1 of the next row, so index k lands in column k % 4 + 1, row k / 4 + 1.
				GameObject EmptyButton = Instantiate(BackgroundGO,new Vector3 (StartCreationX + (OffsetCreationX * (ActualButtonNumber - 1)),StartCreationY - (OffsetCreationY * (j - 1)),-0.18f),Quaternion.identity) as GameObject;
				ActualButtonNumber++;
				if(ActualButtonNumber > 4)
				{
					ActualButtonNumber = 1;
					j++;
				}
				EmptyButton.transform.SetParent(CurrentAlgorithmLayout.transform,false);
		}

		ActualButtonNumber = 1;
		j = 1; //WhenTo jump next Line
		int ListIndex = 0;
		foreach (int MethodReader in SelectedAlgorithmList) 
		{
			if (MethodReader != -1) {
				CreateMethodInWindow (ActualButtonNumber, j ,MethodReader,ListIndex,string.Empty);
			}
			ListIndex++;
			ActualButtonNumber++;
			if(ActualButtonNumber > 4)
			{
				ActualButtonNumber = 1;
				j++;
			}
		}
		MainFlow.CheckTutorialHands ();
	}

	//draw methods + set new index
	private void CreateMethodInWindow(int i, int j, int CreationMethod, int index,string CreatedName)
	{
		// Creates the button for action code CreationMethod in column i, row j, carrying list
		// index index. Codes 1-13 are the codes GetActualActionID returns. Codes 91-95 place a
		// CicleFor set to 1-5, and 101/102 place the IF start markers; both groups use x origin
		// 0.3530525 and depth -0.47 instead.
		GameObject EmptyButton = null;
		
		switch (CreationMethod)
		{
			case 1: {EmptyButton = Instantiate(ResourcesCache.MoveForward_Button,new Vector3 (StartCreationX + (OffsetCreationX * (i - 1)),StartCreationY - (OffsetCreationY * (j - 1)),-0.31f),Quaternion.identity) as GameObject;}break;
			case 2: {EmptyButton = Instantiate(ResourcesCache.TurnLeft_Button,new Vector3 (StartCreationX + (OffsetCreationX * (i - 1)),StartCreationY - (OffsetCreationY * (j - 1)),-0.31f),Quaternion.identity) as GameObject;}break;
			case 3: {EmptyButton = Instantiate(ResourcesCache.TurnRight_Button,new Vector3 (StartCreationX + (OffsetCreationX * (i - 1)),StartCreationY - (OffsetCreationY * (j - 1)),-0.31f),Quaternion.identity) as GameObject;}break;
			case 4: {EmptyButton = Instantiate(ResourcesCache.Sleep_Button,new Vector3 (StartCreationX + (OffsetCreationX * (i - 1)),StartCreationY - (OffsetCreationY * (j - 1)),-0.31f),Quaternion.identity) as GameObject;}break;
			case 5:  {EmptyButton = Instantiate(ResourcesCache.Jump_Button,new Vector3 (StartCreationX + (OffsetCreationX * (i - 1)),StartCreationY - (OffsetCreationY * (j - 1)),-0.31f),Quaternion.identity) as GameObject;}break;
			case 6:  {EmptyButton = Instantiate(ResourcesCache.PickUp_Button,new Vector3 (StartCreationX + (OffsetCreationX * (i - 1)),StartCreationY - (OffsetCreationY * (j - 1)),-0.31f),Quaternion.identity) as GameObject;}break;
			case 7:  {EmptyButton = Instantiate(ResourcesCache.Use_Button,new Vector3 (StartCreationX + (OffsetCreationX * (i - 1)),StartCreationY - (OffsetCreationY * (j - 1)),-0.31f),Quaternion.identity) as GameObject;}break;
			case 8:  {EmptyButton = Instantiate(ResourcesCache.CreateBlock_Button,new Vector3 (StartCreationX + (OffsetCreationX * (i - 1)),StartCreationY - (OffsetCreationY * (j - 1)),-0.31f),Quaternion.identity) as GameObject;}break;
			case 9:  {EmptyButton = Instantiate(ResourcesCache.Algorithm_Proc1,new Vector3 (StartCreationX + (OffsetCreationX * (i - 1)),StartCreationY - (OffsetCreationY * (j - 1)),-0.31f),Quaternion.identity) as GameObject;}break;
			case 10: {EmptyButton = Instantiate(ResourcesCache.Algorithm_Proc2,new Vector3 (StartCreationX + (OffsetCreationX * (i - 1)),StartCreationY - (OffsetCreationY * (j - 1)),-0.31f),Quaternion.identity) as GameObject;}break;
			case 11: {EmptyButton = Instantiate(ResourcesCache.Algorithm_Proc3,new Vector3 (StartCreationX + (OffsetCreationX * (i - 1)),StartCreationY - (OffsetCreationY * (j - 1)),-0.31f),Quaternion.identity) as GameObject;}break;
			case 12: {EmptyButton = Instantiate(ResourcesCache.Algorithm_For,new Vector3 (StartCreationX + (OffsetCreationX * (i - 1)),StartCreationY - (OffsetCreationY * (j - 1)),-0.31f),Quaternion.identity) as GameObject;}break;
			case 13: {EmptyButton = Instantiate(ResourcesCache.Algorithm_IF,new Vector3 (StartCreationX + (OffsetCreationX * (i - 1)),StartCreationY - (OffsetCreationY * (j - 1)),-0.31f),Quaternion.identity) as GameObject;}break;
			case 91: {EmptyButton = Instantiate(ResourcesCache.CicleFor,new Vector3 (0.3530525f + (OffsetCreationX * (i - 1)),StartCreationY - (OffsetCreationY * (j - 1)),-0.47f),Quaternion.identity) as GameObject; EmptyButton.GetComponent<CicleFor>().SetCicle = 1; EmptyButton.GetComponent<CicleFor>().SetSpriteNumber();}break;
			case 92: {EmptyButton = Instantiate(ResourcesCache.CicleFor,new Vector3 (0.3530525f + (OffsetCreationX * (i - 1)),StartCreationY - (OffsetCreationY * (j - 1)),-0.47f),Quaternion.identity) as GameObject; EmptyButton.GetComponent<CicleFor>().SetCicle = 2; EmptyButton.GetComponent<CicleFor>().SetSpriteNumber();}break;
			case 93: {EmptyButton = Instantiate(ResourcesCache.CicleFor,new Vector3 (0.3530525f + (OffsetCreationX * (i - 1)),StartCreationY - (OffsetCreationY * (j - 1)),-0.47f),Quaternion.identity) as GameObject; EmptyButton.GetComponent<CicleFor>().SetCicle = 3; EmptyButton.GetComponent<CicleFor>().SetSpriteNumber();}break;
			case 94: {EmptyButton = Instantiate(ResourcesCache.CicleFor,new Vector3 (0.3530525f + (OffsetCreationX * (i - 1)),StartCreationY - (OffsetCreationY * (j - 1)),-0.47f),Quaternion.identity) as GameObject; EmptyButton.GetComponent<CicleFor>().SetCicle = 4; EmptyButton.GetComponent<CicleFor>().SetSpriteNumber();}break;
			case 95: {EmptyButton = Instantiate(ResourcesCache.CicleFor,new Vector3 (0.3530525f + (OffsetCreationX * (i - 1)),StartCreationY - (OffsetCreationY * (j - 1)),-0.47f),Quaternion.identity) as GameObject; EmptyButton.GetComponent<CicleFor>().SetCicle = 5; EmptyButton.GetComponent<CicleFor>().SetSpriteNumber();}break;
				//IF
			case 101: {EmptyButton = Instantiate(ResourcesCache.Start_If_A,new Vector3 (0.3530525f + (OffsetCreationX * (i - 1)),StartCreationY - (OffsetCreationY * (j - 1)),-0.47f),Quaternion.identity) as GameObject; EmptyButton.name = "Start-A"; MainFlow.Start_IF_A = EmptyButton;} break;
			// Both IF start markers are recorded in MainFlow (Start_IF_A, Start_IF_B); the IF add,
			// insert and realign paths read them to set MainFlow.IfAddPosition.
			case 102: {EmptyButton = Instantiate(ResourcesCache.Start_If_B,new Vector3 (0.3530525f + (OffsetCreationX * (i - 1)),StartCreationY - (OffsetCreationY * (j - 1)),-0.47f),Quaternion.identity) as GameObject; EmptyButton.name = "Start-B"; MainFlow.Start_IF_B = EmptyButton;} break;
		}
		// Parented with worldPositionStays false, so the vector given to Instantiate becomes the
		// local position inside AlghoritmMethods.
		EmptyButton.transform.SetParent(AlghoritmMethods.transform,false);

		// Tested before the rename below, which only touches objects carrying an ActionButton.
		if (EmptyButton.name == "Start-A") {
			MainFlow.IfAddPosition = EmptyButton.transform.position;
		}

		if (EmptyButton.GetComponent<ActionButton> () != null) {
			EmptyButton.GetComponent<ActionButton> ().ActionState = ActionButton.ActionStates.InAlgorithm;
			EmptyButton.GetComponent<ActionButton> ().IndexInAlgorithm = index;
			EmptyButton.GetComponent<TransformOrder>().OrderIndex = index;

			EmptyButton.GetComponent<Animator>().SetBool("CreateInActionWindow",true);

			// This name is the key that insert, realign and the error tint search by, so it must
			// stay "Algo_" + prefix + list index.
			EmptyButton.name = "Algo_" + CreatedName + index.ToString ();
			EmptyButton.layer = 9;
			EmptyButton.GetComponent<BoxCollider2D>().size = new Vector2(1.52f,1.45f);
		}
		// Reapplies the red tint after every creation, so a rebuilt or newly added button at the
		// error index is tinted too.
		CheckErrorInLayout ();		
	}

	/// <summary>
	/// Tints the button named by ErrorInLayout/ErrorInAlgo red at alpha 176, only while that layout
	/// is shown and an error is set. In the IF layout, ErrorInIfB chooses the "If_B_" or "If_A_"
	/// name; a missing button is skipped.
	/// </summary>
	public void CheckErrorInLayout()
	{
		if (SelectedActionLayout == ErrorInLayout && ErrorInAlgo != -1) {
			Transform FindAlgorithm = null;
			
			if (ErrorInLayout == ActionButton.ActionTypes.Algorithm_IF) 
			{
				if(ErrorInIfB)
				{
					FindAlgorithm = AlghoritmMethods.transform.FindChild ("Algo_If_B_" + ErrorInAlgo.ToString ());
				}
				if(!ErrorInIfB)
				{
					FindAlgorithm = AlghoritmMethods.transform.FindChild ("Algo_If_A_" + ErrorInAlgo.ToString ());
				}
			}
			else
			{
				FindAlgorithm = AlghoritmMethods.transform.FindChild ("Algo_" + ErrorInAlgo.ToString ());
			}
						
			if (FindAlgorithm != null) {
				FindAlgorithm.gameObject.GetComponent<SpriteRenderer>().color = new Color32(255,0,0,176);
			}
		}
	}

	/// <summary>
	/// Sets that button back to white, then clears both error fields even when another layout is
	/// shown, so the tint is not reapplied on a later rebuild.
	/// </summary>
	public void ResetErrorColor()
	{
		if (SelectedActionLayout == ErrorInLayout && ErrorInAlgo != -1) {
			Transform FindAlgorithm = null;
			
			if (ErrorInLayout == ActionButton.ActionTypes.Algorithm_IF) {
				if (ErrorInIfB) {
					FindAlgorithm = AlghoritmMethods.transform.FindChild ("Algo_If_B_" + ErrorInAlgo.ToString ());
				}
				if (!ErrorInIfB) {
					FindAlgorithm = AlghoritmMethods.transform.FindChild ("Algo_If_A_" + ErrorInAlgo.ToString ());
				}
			} else {
				FindAlgorithm = AlghoritmMethods.transform.FindChild ("Algo_" + ErrorInAlgo.ToString ());
			}
			
			if (FindAlgorithm != null) {
				FindAlgorithm.gameObject.GetComponent<SpriteRenderer> ().color = Color.white;
			}
		}
		ErrorInAlgo = -1;
		ErrorInLayout = ActionButton.ActionTypes.Null;
	}

	/// <summary>
	/// Puts MainFlow.SelectedMethod's action into the first empty slot of the shown layout (in the
	/// IF layout, AddMethodPosition chooses A or B), then plays the add sound when sound is on and
	/// refreshes the tutorial hands.
	/// </summary>
	public void AddMethodToAlgorithm(Vector3 AddMethodPosition)
	{
		ResetErrorColor ();
		if (SelectedActionLayout != ActionButton.ActionTypes.Algorithm_IF) {
			AddMethodToAlgorithm_Base();
		}
		else
		{	
			AddMethodToAlgorithm_IF(AddMethodPosition);
		}

		if (ResourcesCache.SoundOn) {
			MainFlow.GetComponent<AudioSource> ().PlayOneShot (ResourcesCache.AddMethod);
		}
		MainFlow.CheckTutorialHands ();
	}

	//AddMethodTolAgorithm
	private void AddMethodToAlgorithm_Base()
	{
		// Index of the first -1 slot, or -1 when the list has none, in which case nothing is
		// created.
		int IndexToAdd = GetFirtsEmptyIndex ();
		if (IndexToAdd != -1) {
		
			int ButtonCount = 1; //During Building
			int DividingValue = 1; //Devides

			// Cell walk from index 0. For IndexToAdd 5, ButtonCount steps 2, 3, 4, wraps to 1 on
			// row 2, then reaches 2, giving column 2, row 2.
			for (int i = 1; i <= IndexToAdd; i++) {
				ButtonCount++;
				if(ButtonCount > 4)
				{
					ButtonCount = 1;
					DividingValue++;
				}
			}
			// The list is written after the button exists; both use the same code from
			// GetActualActionID.
			int ActualActionID = GetActualActionID (MainFlow.SelectedMethod.GetComponent<ActionButton> ().ActionType);
			CreateMethodInWindow (ButtonCount, DividingValue, ActualActionID,IndexToAdd,string.Empty);

			SelectedAlgorithmList [IndexToAdd] = ActualActionID;
		}
	}
			
	/// <summary>
	/// Adds to IF_A by default. When IF_B has slots and the drop point lies below
	/// MainFlow.Y_IF_Layout, it adds to IF_B instead, counting rows from IF_B_J so the button lands
	/// in B's part of the grid.
	/// </summary>
	private void AddMethodToAlgorithm_IF(Vector3 AddMethodPosition)
	{
		bool IsInIF_B = false;
		
		// Also sets SelectedAlgorithmList to IF_A_Algorithm; the call with true below switches it
		// to IF_B_Algorithm.
		int IndexToAdd = GetFirstEmptyIndex_ByIF (false);

		//ByIF (Change current list)
		SelectedAlgorithmList = CoddyControl.IF_A_Algorithm;

		if (CoddyControl.IF_B_Algorithm.Count != 0) {
			if (AddMethodPosition.y < MainFlow.Y_IF_Layout) {
				IsInIF_B = true;

				IndexToAdd = GetFirstEmptyIndex_ByIF (true);

				SelectedAlgorithmList = CoddyControl.IF_B_Algorithm;

				if(MainFlow.Start_IF_B != null)
				{
					// When adding to B, the B start marker's position becomes
					// MainFlow.IfAddPosition.
					MainFlow.IfAddPosition = MainFlow.Start_IF_B.transform.position;
				}
			}
		}

		if (IndexToAdd != -1) {
		
			int ButtonCount = 1; //During Building
			int DividingValue = 1; //Devides

			if (IsInIF_B) {
				DividingValue = IF_B_J;
			}

			for (int i = 1; i <= IndexToAdd; i++) {
				ButtonCount++;
				if(ButtonCount > 4)
				{
					ButtonCount = 1;
					DividingValue++;
				}
			}
			int ActualActionID = GetActualActionID (MainFlow.SelectedMethod.GetComponent<ActionButton> ().ActionType);
			if(!IsInIF_B)
			{
				CreateMethodInWindow (ButtonCount, DividingValue, ActualActionID,IndexToAdd,"If_A_");
			}
			else
			{
				CreateMethodInWindow (ButtonCount, DividingValue, ActualActionID,IndexToAdd,"If_B_");
			}
						
			SelectedAlgorithmList [IndexToAdd] = ActualActionID;

			if(!IsInIF_B)
			{
				CoddyControl.IF_A_Algorithm[IndexToAdd] = ActualActionID;
			}
			else
			{
				CoddyControl.IF_B_Algorithm[IndexToAdd] = ActualActionID;
			}

				
		}
	}

	/// <summary>
	/// Inserts MainFlow.SelectedMethod's action at AfterIndex + 1, or at AfterIndex when DoPrevious
	/// lowers the index by one (slot 0 with DoPrevious gives -1, so the insert lands at 0). The
	/// list keeps its length: entries from the insertion point shift right and the last entry drops
	/// off.
	/// </summary>
	public void InsertMethod(int AfterIndex, Vector3 AddMethodPosition,bool DoPrevious)
	{
		int _AfterIndex = AfterIndex;

		if (DoPrevious) {
			_AfterIndex --;
		}

		ResetErrorColor ();
		if (SelectedActionLayout != ActionButton.ActionTypes.Algorithm_IF) {
			InsertMethodBase(_AfterIndex);
		}
		else
		{	
			InsertMethodIF(_AfterIndex,AddMethodPosition);
		}
	}

	//InserMethodToLayout
	private void InsertMethodBase(int AfterIndex)
	{
		//Move Next Elements
		int ActualActionID = GetActualActionID (MainFlow.SelectedMethod.GetComponent<ActionButton> ().ActionType);

		// Renames from the end down so renaming Algo_i to Algo_i+1 never meets a button not yet
		// moved; walking upward, a button just renamed to i+1 could be found again and pushed
		// twice.
		for (int i = SelectedAlgorithmList.Count - 1; i >= AfterIndex + 1; i--)
		{
			Transform FindMethod = AlghoritmMethods.transform.FindChild("Algo_" + i.ToString());
			if(FindMethod != null && FindMethod.GetComponent<ActionButton>() != null)
			{
				int NewIndex = FindMethod.GetComponent<ActionButton>().IndexInAlgorithm + 1;
				FindMethod.name = "Algo_" + NewIndex.ToString();
				FindMethod.GetComponent<ActionButton>().IndexInAlgorithm = NewIndex;
				
				FindMethod.GetComponent<TransformOrder>().OrderIndex = NewIndex;
			}
		}
	
		int ButtonCount = 1; //During Building
		int DividingValue = 1; //Devides
		// Same cell walk as AddMethodToAlgorithm_Base, for the new slot AfterIndex + 1; AfterIndex
		// 2, for example, gives column 4, row 1.
		for (int i = 1; i <= AfterIndex + 1; i++) {
			ButtonCount++;
			if(ButtonCount > 4)
			{
				ButtonCount = 1;
				DividingValue++;
			}
		}
		CreateMethodInWindow (ButtonCount, DividingValue, ActualActionID,AfterIndex + 1,string.Empty);

		// Shifts values right from the end. The i != 0 guard covers AfterIndex -1, where the loop
		// reaches i = 0, which has no i - 1.
		for (int i = SelectedAlgorithmList.Count - 1; i >= AfterIndex + 1; i--)
		{
			if(i != 0)
			{
				SelectedAlgorithmList[i] = SelectedAlgorithmList[i-1];
			}
		}
		// For example, [1, 2, 3, -1] with code 5 inserted after index 0 becomes [1, 5, 2, 3].
		SelectedAlgorithmList [AfterIndex + 1] = ActualActionID;


		// Every button is sent toward the cell of its current index. A button whose index now
		// equals the list length was pushed past the last slot, matching the value the shift
		// dropped, and is destroyed.
		foreach (Transform Method in AlghoritmMethods.transform) {
			
			if(Method.GetComponent<ActionButton>() != null)
			{
				//1) Get index
				int ReAlignWinX = 1;
				int ReAlignWinY = 1;
				
				for (int i = 1; i <= Method.GetComponent<ActionButton>().IndexInAlgorithm; i++) {
					ReAlignWinX++;
					if(ReAlignWinX > 4)
					{
						ReAlignWinX = 1;
						ReAlignWinY++;
					}
				}
				
				Vector3 NewPosition = new Vector3 (StartCreationX + (OffsetCreationX * (ReAlignWinX - 1)),StartCreationY - (OffsetCreationY * (ReAlignWinY - 1)),-0.31f);
				if(Method.transform.localPosition != NewPosition)
				{
					Method.GetComponent<ActionButton>().NewPosition = NewPosition;
					Method.GetComponent<ActionButton>().ActionState = ActionButton.ActionStates.InAlghoritmRealign;
				}

				if(Method.GetComponent<ActionButton>().IndexInAlgorithm == SelectedAlgorithmList.Count)
				{
					Destroy (Method.gameObject);
				}
			}
		}
	}

	/// <summary>
	/// IF counterpart of InsertMethodBase. The target list is chosen by drop height as in
	/// AddMethodToAlgorithm_IF, rows for B count from IF_B_J, and only buttons whose name contains
	/// the chosen prefix are renamed and realigned, so A and B move independently.
	/// </summary>
	private void InsertMethodIF(int AfterIndex, Vector3 AddMethodPosition)
	{
		bool IsInIF_B = false;
		string CreatedNameVar = "If_A_";//ovveride if needed

		SelectedAlgorithmList = CoddyControl.IF_A_Algorithm;
		MainFlow.IfAddPosition = MainFlow.Start_IF_A.transform.position;
	
		if (CoddyControl.IF_B_Algorithm.Count != 0) {
			if (AddMethodPosition.y < MainFlow.Y_IF_Layout) {
				IsInIF_B = true;
				CreatedNameVar = "If_B_";

				SelectedAlgorithmList = CoddyControl.IF_B_Algorithm;
				MainFlow.IfAddPosition = MainFlow.Start_IF_B.transform.position;
			}
		}

		int ActualActionID = GetActualActionID (MainFlow.SelectedMethod.GetComponent<ActionButton> ().ActionType);
		int ButtonCount = 1; //During Building
		int DividingValue = 1; //Devides
		if (IsInIF_B) {
			DividingValue = IF_B_J;
		}

		for (int i = 1; i <= AfterIndex + 1; i++) {
			ButtonCount++;
			if(ButtonCount > 4)
			{
				ButtonCount = 1;
				DividingValue++;
			}
		}

		// The new button first gets a "Created_" part in its name, so the renaming loop below,
		// which searches "Algo_<prefix><i>", cannot mistake it for the old button at AfterIndex +
		// 1.
		CreateMethodInWindow (ButtonCount, DividingValue, ActualActionID,AfterIndex + 1,CreatedNameVar + "Created_");
		
		for (int i = SelectedAlgorithmList.Count - 1; i >= AfterIndex + 1; i--)
		{
			if(i != 0)
			{
				SelectedAlgorithmList[i] = SelectedAlgorithmList[i-1];
			}
		}
		SelectedAlgorithmList [AfterIndex + 1] = ActualActionID;
		

		// Renaming here follows the list shift but again runs from the end down, for the same
		// reason as in InsertMethodBase.
		for (int i = SelectedAlgorithmList.Count - 1; i >= AfterIndex + 1; i--)
		{
			Transform FindMethod = AlghoritmMethods.transform.FindChild("Algo_" + CreatedNameVar + i.ToString());
			if(FindMethod != null && FindMethod.GetComponent<ActionButton>() != null)
			{
				int NewIndex = FindMethod.GetComponent<ActionButton>().IndexInAlgorithm + 1;
				FindMethod.name = "Algo_" + CreatedNameVar + NewIndex.ToString();
				FindMethod.GetComponent<ActionButton>().IndexInAlgorithm = NewIndex;
				
				FindMethod.GetComponent<TransformOrder>().OrderIndex = NewIndex;
			}
		}

		// Finds the new button by its temporary name and gives it the final "Algo_<prefix><index>"
		// name.
		Transform FindCreated = AlghoritmMethods.transform.FindChild("Algo_" + CreatedNameVar + "Created_" + (AfterIndex + 1).ToString());
		FindCreated.name = "Algo_" + CreatedNameVar + FindCreated.GetComponent<ActionButton>().IndexInAlgorithm.ToString();

		foreach (Transform Method in AlghoritmMethods.transform) {
			
			if(Method.GetComponent<ActionButton>() != null && Method.name.Contains(CreatedNameVar))
			{
				//1) Get index
				int ReAlignWinX = 1;
				int ReAlignWinY = 1;
				
				// B buttons count rows from IF_B_J; with IF_B_J 2, a B button at index 4 goes to
				// column 1, row 3.
				if(IsInIF_B)
				{
					ReAlignWinY = IF_B_J;
				}
				
				for (int i = 1; i <= Method.GetComponent<ActionButton>().IndexInAlgorithm; i++) {
					ReAlignWinX++;
					if(ReAlignWinX > 4)
					{
						ReAlignWinX = 1;
						ReAlignWinY++;
					}
				}
				
				Vector3 NewPosition = new Vector3 (StartCreationX + (OffsetCreationX * (ReAlignWinX - 1)),StartCreationY - (OffsetCreationY * (ReAlignWinY - 1)),-0.31f);
				if(Method.transform.localPosition != NewPosition)
				{
					Method.GetComponent<ActionButton>().NewPosition = NewPosition;
					Method.GetComponent<ActionButton>().ActionState = ActionButton.ActionStates.InAlghoritmRealign;
				}

				if(Method.GetComponent<ActionButton>().IndexInAlgorithm == SelectedAlgorithmList.Count)
				{
					Destroy (Method.gameObject);
				}
			}
		}
	}

	//REAlignAlghoritms
	public void RealignsAlghoritms(int RealignBeginIndex, Vector3 StartRealign, string SenderName)
	{
		// Removes the action at RealignBeginIndex and closes the gap: each later button moves into
		// the slot of the one before, the first taking StartRealign. In the IF layout, SenderName
		// chooses the list: names containing "If_B_" edit IF_B, all others IF_A.
		ResetErrorColor ();
		if (SelectedActionLayout != ActionButton.ActionTypes.Algorithm_IF) {
			RealignBase(RealignBeginIndex,StartRealign);
		} else {
			RealignIF(RealignBeginIndex,StartRealign,SenderName);
		}
		MainFlow.CheckTutorialHands ();
	}

	/// <summary>
	/// Chains NextIndex and LastAlgorithmRealign so each button above the removed index takes its
	/// predecessor's index and position. With buttons at 0 to 3 and index 1 removed, button 2
	/// becomes index 1 at StartRealign, and button 3 becomes index 2 at button 2's old place.
	/// </summary>
	private void RealignBase(int RealignBeginIndex, Vector3 StartRealign)
	{
		//SelectedAlgorithmList
		Vector3 LastAlgorithmRealign = StartRealign;
		int NextIndex = RealignBeginIndex;

		SelectedAlgorithmList [RealignBeginIndex] = -1;

		// Sorted by TransformOrder.OrderIndex, because inserted buttons are appended as last
		// children and child order need not follow list order.
		foreach (Transform Method in AlghoritmMethods.transform.Cast<Transform>().OrderBy (t => t.GetComponent<TransformOrder>().OrderIndex)) {

			if(Method.GetComponent<ActionButton>() != null && Method.GetComponent<ActionButton>().IndexInAlgorithm > RealignBeginIndex)
			{
				int OldIndex = Method.GetComponent<ActionButton>().IndexInAlgorithm;
				
				Method.GetComponent<ActionButton>().NewPosition = LastAlgorithmRealign;
				Method.GetComponent<ActionButton>().IndexInAlgorithm = NextIndex;
				Method.GetComponent<TransformOrder>().OrderIndex = NextIndex;
				
				NextIndex = OldIndex;
				// This method does not move the transform itself, so localPosition here is still
				// the slot this button is leaving, which the next button takes.
				LastAlgorithmRealign = Method.transform.localPosition;
				
				Method.name = "Algo_" + Method.GetComponent<ActionButton>().IndexInAlgorithm;
				
				Method.GetComponent<ActionButton>().ActionState = ActionButton.ActionStates.InAlghoritmRealign;
			}
		}

		// Shifts the list left from the removed slot and writes -1 to the last one, so [a, b, c,
		// d] with index 1 removed becomes [a, c, d, -1].
		for (int i = RealignBeginIndex; i < SelectedAlgorithmList.Count; i++) {
			int UpIndex = i + 1;
			if(UpIndex == SelectedAlgorithmList.Count)
			{
				SelectedAlgorithmList[i] = -1;
			}
			else
			{
				SelectedAlgorithmList[i] = SelectedAlgorithmList[UpIndex];
			}
		}
	}
	
	/// <summary>
	/// Same chain as RealignBase, limited to buttons whose name contains the prefix, so removing
	/// from A leaves B buttons in place. The list is chosen by the sender's name rather than a
	/// position, and IfAddPosition is set from the matching start marker when one exists.
	/// </summary>
	private void RealignIF(int RealignBeginIndex, Vector3 StartRealign, string SenderName)
	{
		//SelectedAlgorithmList
		bool IsInIF_B = false;
		string CreatedNameVar = "If_A_";//ovveride if needed

		SelectedAlgorithmList = CoddyControl.IF_A_Algorithm;
		if (MainFlow.Start_IF_A != null) {
			MainFlow.IfAddPosition = MainFlow.Start_IF_A.transform.position;
		}

		if (CoddyControl.IF_B_Algorithm.Count != 0) {
			if (SenderName.Contains("If_B_")) {
				IsInIF_B = true;
				CreatedNameVar = "If_B_";

				SelectedAlgorithmList = CoddyControl.IF_B_Algorithm;
				if(MainFlow.Start_IF_B != null)
				{
					MainFlow.IfAddPosition = MainFlow.Start_IF_B.transform.position;
				}
			}
		}

		Vector3 LastAlgorithmRealign = StartRealign;
		int NextIndex = RealignBeginIndex;
		
		// Slot cleared first; the left shift below then overwrites it with the next value.
		SelectedAlgorithmList [RealignBeginIndex] = -1;
		
		foreach (Transform Method in AlghoritmMethods.transform.Cast<Transform>().OrderBy (t => t.GetComponent<TransformOrder>().OrderIndex)) {
			
			if(Method.GetComponent<ActionButton>() != null && Method.name.Contains(CreatedNameVar) && Method.GetComponent<ActionButton>().IndexInAlgorithm > RealignBeginIndex)
			{
				int OldIndex = Method.GetComponent<ActionButton>().IndexInAlgorithm;
				
				Method.GetComponent<ActionButton>().NewPosition = LastAlgorithmRealign;
				Method.GetComponent<ActionButton>().IndexInAlgorithm = NextIndex;
				Method.GetComponent<TransformOrder>().OrderIndex = NextIndex;
				
				NextIndex = OldIndex;
				LastAlgorithmRealign = Method.transform.localPosition;
				
				Method.name = "Algo_" + CreatedNameVar + Method.GetComponent<ActionButton>().IndexInAlgorithm;

				Method.GetComponent<ActionButton>().ActionState = ActionButton.ActionStates.InAlghoritmRealign;
			}
		}
		
		for (int i = RealignBeginIndex; i < SelectedAlgorithmList.Count; i++) {
			int UpIndex = i + 1;
			if(UpIndex == SelectedAlgorithmList.Count)
			{
				SelectedAlgorithmList[i] = -1;
			}
			else
			{
				SelectedAlgorithmList[i] = SelectedAlgorithmList[UpIndex];
			}
		}
	}
	//GETFIRSTEMPTY
	private int GetFirtsEmptyIndex()
	{
		// Counts slots before the first -1 and returns that index, or -1 when no slot is -1, which
		// includes an empty list. For example, [1, 3, -1, 2, -1] gives 2; counting stops for good
		// once IsEmpty is set.
		int Reader = 0;
		bool IsEmpty = false;

		foreach (int MethodReader in SelectedAlgorithmList) {
				
				if (MethodReader == -1) {
						IsEmpty = true;
				}
				if (IsEmpty == false) {
						Reader++;
				}
		}
		if (IsEmpty == false) {
			Reader = -1;
		}
		return Reader;
	}
	
	//GETFIRSTEMPTY_IF
	private int GetFirstEmptyIndex_ByIF(bool AorB_If)
	{
		// Points SelectedAlgorithmList at IF_A (false) or IF_B (true) before searching, which
		// AddMethodToAlgorithm_IF relies on; the search itself is the one in GetFirtsEmptyIndex.
		if (AorB_If == false) {
			SelectedAlgorithmList = CoddyControl.IF_A_Algorithm;
		} 
		else 
		{
			SelectedAlgorithmList = CoddyControl.IF_B_Algorithm;
		}

		int Reader = 0;
		bool IsEmpty = false;
		
		foreach (int MethodReader in SelectedAlgorithmList) {
			
			if (MethodReader == -1) {
				IsEmpty = true;
			}
			if (IsEmpty == false) {
				Reader++;
			}
		}
		
		
		
		if (IsEmpty == false) {
			Reader = -1;
		}
		return Reader;
	}
	
	/// <summary>
	/// Maps a button's action type to the code stored in the lists and read by CreateMethodInWindow
	/// (1-13); any other type gives -1.
	/// </summary>
	private int GetActualActionID(ActionButton.ActionTypes ByActionType)
	{
		int ActualActionID = -1;
		switch (ByActionType) {
		case ActionButton.ActionTypes.MoveForward: { ActualActionID = 1; } break;
		case ActionButton.ActionTypes.TurnLeft: { ActualActionID = 2; } break;
		case ActionButton.ActionTypes.TurnRight: { ActualActionID = 3; } break;
		case ActionButton.ActionTypes.Sleep: { ActualActionID = 4; } break;
		case ActionButton.ActionTypes.Jump: { ActualActionID = 5; } break;
		case ActionButton.ActionTypes.PickUp: { ActualActionID = 6; } break;
		case ActionButton.ActionTypes.Use: { ActualActionID = 7; } break;
		case ActionButton.ActionTypes.CreateBlock: { ActualActionID = 8; } break;
		case ActionButton.ActionTypes.Algorithm_Proc1: { ActualActionID = 9; } break;
		case ActionButton.ActionTypes.Algorithm_Proc2: { ActualActionID = 10; } break;
		case ActionButton.ActionTypes.Algorithm_Proc3: { ActualActionID = 11; } break;
		case ActionButton.ActionTypes.Algorithm_For: { ActualActionID = 12; } break;
		case ActionButton.ActionTypes.Algorithm_IF: { ActualActionID = 13; } break;
		}
		return ActualActionID;
	}
}
