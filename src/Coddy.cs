/*
 * Runs one coloured Coddy on the level grid. It sizes the player's instruction lists from level
 * data, runs them one slot at a time, animates the model, and reports falls, deaths, stack errors
 * and wins to GameFlow. The lists run as coroutines, with ActionStack serving as an explicit call
 * stack: a call to a procedure, FOR or IF pushes a frame and starts the callee's coroutine, and
 * ResetStack pops it and restarts the caller's coroutine at its saved slot. Action methods change
 * CurrentCoddyPosition and DestinationMove at once; Update tweens the transform toward them and
 * NormalizePosition snaps it to the grid. Start must run before Start_Algorithms, and
 * MainFlow.CurrentLevel.Map is read and written for all three Coddies.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// MainFlow.CurrentLevel.Map is indexed [i, j, k]. The bounds checks here accept i and j from 0 to
/// 7, and the level scans read k from 0 to 3. Each map test reads the cell at the Coddy's own k, so
/// the k in CurrentCoddyPosition names the cell it stands on.
/// </summary>
public class Coddy : MonoBehaviour 
{ 
    /// <summary>
    /// Colour of this Coddy. Its ToString() is appended to the GameObject names of its buttons and
    /// control window. It also picks the per-colour list sizes, the finish cell value and the
    /// control window that gets selected.
    /// </summary>
    public enum CoddyTypes
    {
        Blue,
        Red,
        Green
    }

    public CoddyTypes CoddyType;
    /// <summary>
    /// Cell restored by Start, Start_Algorithms and ResetAlgorithms; every run begins here.
    /// </summary>
    public MapCoords StartCoddyPosition;
    /// <summary>
    /// Rotation restored by ResetAlgorithms. Turns and moves are all relative to the yaw the Coddy
    /// has, so this decides the first move's direction.
    /// </summary>
    public Quaternion CoddyStartRotation;
    /// <summary>
    /// Logical cell. The action methods change it as soon as an action starts, before the model
    /// finishes its tween. Every map check (fall, death, finish, IF condition, pick-up, use) reads
    /// this value, not the transform.
    /// </summary>
    public MapCoords CurrentCoddyPosition;
    public GameObject SelectionRootObject;
    /// <summary>
    /// Target cell computed by ActionMove and ActionJump. Other Coddies read it in
    /// ActionCreateBlock, so a block cannot be built where this Coddy is heading as well as where
    /// it stands.
    /// </summary>
    public MapCoords NewCoddyPosition;
    /// <summary>
    /// World-space point that Update moves the transform toward while CurrentAction is 1 (walk) or
    /// 5 (jump).
    /// </summary>
    private Vector3 DestinationMove = Vector3.zero;
    /// <summary>
    /// Set by CheckingCoddyPosition when CheckError finds nothing under the Coddy. Update then
    /// drops the model straight down, and the death, finish and re-levelling checks skip a falling
    /// Coddy.
    /// </summary>
    public bool FallDown;
    /// <summary>
    /// Set by CheckDead or by a door closing on the Coddy. It stays true until ResetAlgorithms,
    /// which keeps CheckingDead from reporting the same death twice.
    /// </summary>
    public bool IsDead;
    /// <summary>
    /// While true, CompilationError does nothing and returns false, and the Finish judgement never
    /// shows the dead or error animation.
    /// </summary>
    public bool CoddyCollision;
    public bool IsWin;  
    /// <summary>
    /// True from a mouse press that hit this Coddy until the next release. LateUpdate selects the
    /// Coddy only when that release also hits it.
    /// </summary>
    private bool CoddyWasClick;   
    /// <summary>
    /// Units per second for walking tweens, and (times 40) degrees per second for turns. Start and
    /// SetSpeed overwrite it from ResourcesCache.
    /// </summary>
    public float MovingSpeed=9.5f;
    private float CoddyYOffset=2.86f;
    /// <summary>
    /// Set on the other Coddies when a block is created. While this Coddy walks or jumps, Update
    /// calls CheckDestinationBlock so the landing level is recomputed against the changed map.
    /// </summary>
    public bool NeedCheckingPosition;
    /// <summary>
    /// Seconds each interpreter waits after running a slot before it checks the result.
    /// </summary>
    private float CoddyCourutineTime;
    public int i; 
    public int j;
    public int k;
    /// <summary>
    /// Target rotation for turns (CurrentAction 2 and 3). Update rotates toward it, and
    /// NormalizePosition jumps to it.
    /// </summary>
    private Quaternion DestinatonRotate;
    /// <summary>
    /// Step-mode permission for this Coddy. Interpreters wait each frame until it is true before a
    /// plain action, and ResetTracerty clears it again after every slot.
    /// </summary>
    public bool CoddyTracertyStep;
    public GameFlow MainFlow;
    private GameObject MainButton;
    private GameObject Proc1Button;
    private GameObject Proc2Button;
    private GameObject Proc3Button;
    private GameObject IfButton;
    private GameObject ForButton;
    /// <summary>
    /// Each instruction list holds ActionButton.ActionTypes values as ints. Start sizes every list
    /// from the level and fills each slot with -1.
    /// </summary>
    public List<int> MainAlgorithm = new List<int>();
    public List<int> Proc1Algorithm = new List<int>();
    public List<int> Proc2Algorithm = new List<int>();
    public List<int> Proc3Algorithm = new List<int>();
    /// <summary>
    /// Slot 0 is a header holding 90 plus the repeat count: the default 91 means one pass. The body
    /// starts at slot 1.
    /// </summary>
    public List<int> ForAlgorithm = new List<int>();
    /// <summary>
    /// Branch run when the IF cell holds 2. Slot 0 holds the header 101 and the body starts at slot
    /// 1.
    /// </summary>
    public List<int> IF_A_Algorithm = new List<int>();
    /// <summary>
    /// Branch run when the IF cell holds 3. Slot 0 holds the header 102 and the body starts at slot
    /// 1.
    /// </summary>
    public List<int> IF_B_Algorithm = new List<int>();
    /// <summary>
    /// Marker created by Start_Algorithms and reparented by RealignExecuting under the button of
    /// the list being run. ResetAlgorithms destroys it.
    /// </summary>
    private GameObject ExecutionAccess;
    private GameObject ExecutionAccessDetails;
    /// <summary>
    /// Looked up by name in Start_Algorithms. Highlight and error methods use it, so they need a
    /// run to have started.
    /// </summary>
    private ControlWindow CoddyWindow;
    /// <summary>
    /// Code of the action in progress, as written by this class: 0 idle, 1 walk, 2 turn left, 3
    /// turn right, 4 sleep, 5 jump, 6 take, switch or build, 7 nothing to take or use, 81 cannot
    /// build. Update picks its tween from this value, and NormalizePosition picks what to complete.
    /// </summary>
    public int CurrentAction;
    /// <summary>
    /// Names of CurrentAction values; there is no lift, so no action has the OnLift code.
    /// </summary>
    public enum CoddyActions
    {
        Sleeping = 4,
        OnLift = 100
    }
    /// <summary>
    /// Index of the top frame in ActionStack. Pushes increment it and pops decrement it, so during
    /// a run it stays equal to ActionStack.Count - 1, and every interpreter reads the frame at this
    /// index.
    /// </summary>
    private int CurrentStackIndex;
    /// <summary>
    /// Set by CheckBreakPoint when it restarts Main on a fresh stack. The interpreter that was
    /// running sees it right after its position check, clears it and exits.
    /// </summary>
    private bool EnterBreakPoint;
    /// <summary>
    /// GameObject name of the button whose list held the first error of the run. It is empty while
    /// no error is marked, which is also the guard that lets only the first error be marked.
    /// </summary>
    private string ErrorIn = string.Empty;
    /// <summary>
    /// ActionIndex of the top frame when the error was raised; this is one past the slot that
    /// failed.
    /// </summary>
    private int ErrorInAlgo = -1;
    /// <summary>
    /// Explicit call stack for the program. A run starts with a single Main frame, and each Proc,
    /// FOR or IF call adds one frame on top.
    /// </summary>
    private List<ActionStackValue> ActionStack = new List<ActionStackValue>();
    /// <summary>
    /// Procedure that CheckCycleProcedure is trying to reach again through the slot-0 calls of the
    /// procedures.
    /// </summary>
    private int CycleProcedureCheck;
    /// <summary>
    /// Result of CheckCycleProcedure; only ResetAlgorithms clears it.
    /// </summary>
    private bool FoundCycleProcedure;
    /// <summary>
    /// Set by CheckPickStar or CheckPickBlock during ActionPickUp. It decides between the Take and
    /// the UseNothing animation.
    /// </summary>
    private bool HaveTake;
    /// <summary>
    /// Cell of the other teleport of the same colour, found by ActionUse.
    /// </summary>
    private MapCoords TeleportDestination;

    /// <summary>
    /// Last plain action that ran. Calls to Proc, FOR and IF leave it unchanged, so it carries over
    /// into and out of callees.
    /// </summary>
    private int PrevAlgo = -1;
    private int CurrentFOR_Index =  1;

    /// <summary>
    /// Picks an idle variant 0, 1 or 2 (the integer Random.Range excludes its upper bound), and
    /// only while GameFlow is still in Init.
    /// </summary>
    public void SetStayAnim() 
    {
        if (MainFlow != null)
        {
            if (MainFlow.GameFlowState == GameFlow.GameFlowStates.Init)
            {
                int RandomStayAnim = UnityEngine.Random.Range(0, 3);
                GetComponent<Animator>().SetInteger("StayAnim", RandomStayAnim);
            }
        }
    }

    /// <summary>
    /// Clears the Selected flag that LateUpdate sets when this Coddy is clicked.
    /// </summary>
    public void Unselect() 
    {
        GetComponent<Animator>().SetBool("Selected", false);
    }

    /// <summary>
    /// MainFlow is assigned first because ResetAlgorithms reads MainFlow.CollisionEnabled and
    /// GeneratedLevelStartPos. Every list is then rebuilt from this colour's counts in the current
    /// level, discarding anything the lists held before.
    /// </summary>
    void Start() 
    {
        // GameFlow is found by object name. All level data and shared state are then reached
        // through MainFlow.
        MainFlow = GameObject.Find("GameFlow").GetComponent<GameFlow>();  
        ResourcesCache.CoddyEye.mainTexture = ResourcesCache.NormalEyeTexture;        
        NeedCheckingPosition = false;    
        MovingSpeed = ResourcesCache.MovingCoddySpeed;
        CurrentCoddyPosition = StartCoddyPosition;
        ResetAlgorithms();

        // Grid to world: x = start.x + i × 3.5, y = start.y + k × 1.8 + 1.7869, z = start.z + j ×
        // 3.5. For cell (2, 1, 0) the Coddy stands at start + (7, 1.7869, 3.5). Every other
        // placement in the class uses the same formula.
        transform.localPosition = new Vector3(
            MainFlow.GeneratedLevelStartPos.x + (CurrentCoddyPosition.i) * 3.5f,
            MainFlow.GeneratedLevelStartPos.y + CurrentCoddyPosition.k * 1.8f + 1.7869f,
            MainFlow.GeneratedLevelStartPos.z + CurrentCoddyPosition.j * 3.5f);

        GetComponent<Animator>().Rebind();

        MainAlgorithm = new List<int>();

        // Main gets one empty slot (-1) per slot the level allows for this colour. A count of 0
        // leaves Main empty, and StartMain then finds no slot to run.
        int MainLength = 0;
        switch (CoddyType)
        {
            case CoddyTypes.Blue:
                MainLength = MainFlow.CurrentLevel.BlueCoddy_Main;
                break;
            case CoddyTypes.Red:
                MainLength = MainFlow.CurrentLevel.RedCoddy_Main;
                break;
            case CoddyTypes.Green:
                MainLength = MainFlow.CurrentLevel.GreenCoddy_Main;
                break;
        }
        for (int m = 0; m < MainLength; m++)
        {
            MainAlgorithm.Add(-1);
        }

        Proc1Algorithm = new List<int>();

        int Proc1Length = 0;
        switch (CoddyType)
        {
            case CoddyTypes.Blue:
                Proc1Length = MainFlow.CurrentLevel.BlueCoddy_Proc1;
                break;
            case CoddyTypes.Red:
                Proc1Length = MainFlow.CurrentLevel.RedCoddy_Proc1;
                break;
            case CoddyTypes.Green:
                Proc1Length = MainFlow.CurrentLevel.GreenCoddy_Proc1;
                break;
        }
        for (int m = 0; m < Proc1Length; m++)
        {
            Proc1Algorithm.Add(-1);
        }

        Proc2Algorithm = new List<int>();

        int Proc2Length = 0;
        switch (CoddyType)
        {
            case CoddyTypes.Blue:
                Proc2Length = MainFlow.CurrentLevel.BlueCoddy_Proc2;
                break;
            case CoddyTypes.Red:
                Proc2Length = MainFlow.CurrentLevel.RedCoddy_Proc2;
                break;
            case CoddyTypes.Green:
                Proc2Length = MainFlow.CurrentLevel.GreenCoddy_Proc2;
                break;
        }
        for (int m = 0; m < Proc2Length; m++)
        {
            Proc2Algorithm.Add(-1);
        }

        Proc3Algorithm = new List<int>();

        int Proc3Length = 0;
        switch (CoddyType)
        {
            case CoddyTypes.Blue:
                Proc3Length = MainFlow.CurrentLevel.BlueCoddy_Proc3;
                break;
            case CoddyTypes.Red:
                Proc3Length = MainFlow.CurrentLevel.RedCoddy_Proc3;
                break;
            case CoddyTypes.Green:
                Proc3Length = MainFlow.CurrentLevel.GreenCoddy_Proc3;
                break;
        }
        for (int m = 0; m < Proc3Length; m++)
        {
            Proc3Algorithm.Add(-1);
        }

        ForAlgorithm = new List<int>();

        int ForAlgoLenght = 0;
        switch (CoddyType)
        {
            case CoddyTypes.Blue:
                ForAlgoLenght = MainFlow.CurrentLevel.BlueCoddy_FOR;
                break;
            case CoddyTypes.Red:
                ForAlgoLenght = MainFlow.CurrentLevel.RedCoddy_FOR;
                break;
            case CoddyTypes.Green:
                ForAlgoLenght = MainFlow.CurrentLevel.GreenCoddy_FOR;
                break;
        }
        // FOR, IF A and IF B each need a header in slot 0 plus at least one body slot, so a count
        // of 0 or 1 leaves the list empty. For example, a FOR count of 4 gives [91, -1, -1, -1]:
        // three body slots, run once.
        if (ForAlgoLenght > 1)
        {
            for (int m = 0; m < ForAlgoLenght; m++)
            {
                ForAlgorithm.Add(-1);
            }

            ForAlgorithm[0] = 91;
        }
        else
        {
            ForAlgorithm.Clear();
        }

        IF_A_Algorithm = new List<int>();

        int IF_A_Lenght = 0;
        switch (CoddyType)
        {
            case CoddyTypes.Blue:
                IF_A_Lenght = MainFlow.CurrentLevel.BlueCoddy_IF_A;
                break;
            case CoddyTypes.Red:
                IF_A_Lenght = MainFlow.CurrentLevel.RedCoddy_IF_A;
                break;
            case CoddyTypes.Green:
                IF_A_Lenght = MainFlow.CurrentLevel.GreenCoddy_IF_A;
                break;
        }
        if (IF_A_Lenght > 1)
        {
            for (int m = 0; m < IF_A_Lenght; m++)
            {
                IF_A_Algorithm.Add(-1);
            }
            // StartIF_A never runs this header, because IF frames start at ActionIndex 1.
            IF_A_Algorithm[0] = 101;
        }
        else
        {
            IF_A_Algorithm.Clear();
        }

        IF_B_Algorithm = new List<int>();

        int IF_B_Lenght = 0;
        switch (CoddyType)
        {
            case CoddyTypes.Blue:
                IF_B_Lenght = MainFlow.CurrentLevel.BlueCoddy_IF_B;
                break;
            case CoddyTypes.Red:
                IF_B_Lenght = MainFlow.CurrentLevel.RedCoddy_IF_B;
                break;
            case CoddyTypes.Green:
                IF_B_Lenght = MainFlow.CurrentLevel.GreenCoddy_IF_B;
                break;
        }
        if (IF_B_Lenght > 1)
        {
            for (int m = 0; m < IF_B_Lenght; m++)
            {
                IF_B_Algorithm.Add(-1);
            }
            // As for branch A, the header is skipped because the frame starts at slot 1.
            IF_B_Algorithm[0] = 102;
        }
        else
        {
            IF_B_Algorithm.Clear();
        }
    }

    /// <summary>
    /// Buttons are found by list name plus colour, e.g. "Proc1_Red" for the red Coddy.
    /// RealignExecuting ignores a button that was not found.
    /// </summary>
    public void SetCoddyButtons() 
    {
        MainButton = GameObject.Find("Main_" + CoddyType.ToString());
        Proc1Button = GameObject.Find("Proc1_" + CoddyType.ToString());
        Proc2Button = GameObject.Find("Proc2_" + CoddyType.ToString());
        Proc3Button = GameObject.Find("Proc3_" + CoddyType.ToString());
        IfButton = GameObject.Find("If_" + CoddyType.ToString());
        ForButton = GameObject.Find("For_" + CoddyType.ToString());
    }

    #region  CHECKINGZONE

    /// <summary>
    /// Re-levels a Coddy that is still walking or jumping after the map changed. It searches from
    /// one level above the current k (capped at 3) downward and takes the highest cell that is not
    /// -2. Example: walking at k = 0 when another Coddy builds at k = 1 in this column, the search
    /// starts at 1, finds the new cell and retargets the tween to k = 1. Nothing happens while
    /// falling, off the 8×8 grid, or when the found level equals the current one.
    /// </summary>
    public void CheckDestinationBlock()
    {
        if (!FallDown)
        {
            bool DestinationBlockValid = false;
            if (CurrentCoddyPosition.i >= 0 && CurrentCoddyPosition.i <= 7 && CurrentCoddyPosition.j >= 0 && CurrentCoddyPosition.j <= 7)
            {
                DestinationBlockValid = true;
            }
            if (DestinationBlockValid)
            {
                bool FoundRaiseble = false;
                int NewK = CurrentCoddyPosition.k;
                int CheckK = CurrentCoddyPosition.k + 1;
                if (CheckK > 3)
                {
                    CheckK = 3;
                }
                for (int k = CheckK; k >= 0; k--)
                {
                    if (!FoundRaiseble && MainFlow.CurrentLevel.Map[CurrentCoddyPosition.i, CurrentCoddyPosition.j, k] != -2)
                    {
                        NewK = k;
                        FoundRaiseble = true;
                    }
                }
                // The new cell takes i and j from NewCoddyPosition, the walk target. Clearing the
                // flag stops further checks until another block is built.
                if (FoundRaiseble && NewK != CurrentCoddyPosition.k )
                {
                    CurrentCoddyPosition = new MapCoords(NewCoddyPosition.i, NewCoddyPosition.j, NewK);
                    DestinationMove = new Vector3(
                        MainFlow.GeneratedLevelStartPos.x + (CurrentCoddyPosition.i) * 3.5f,
                        MainFlow.GeneratedLevelStartPos.y + CurrentCoddyPosition.k * 1.8f + 1.7869f,
                        MainFlow.GeneratedLevelStartPos.z + CurrentCoddyPosition.j * 3.5f);
                    NeedCheckingPosition = false;
                }
            }
        }
    }

	/// <summary>
	/// Flags every existing Coddy, this one included, and then clears this one's flag. Only the
	/// other Coddies re-level; the builder stays where it is.
	/// </summary>
	public void SetAllCoddyCheckDestination() 
	{        
		if (MainFlow.BlueCoddy != null)
		{
			MainFlow.BlueCoddy.GetComponent<Coddy>().NeedCheckingPosition = true;
		}
		if (MainFlow.RedCoddy != null)
		{
			MainFlow.RedCoddy.GetComponent<Coddy>().NeedCheckingPosition = true;
		}
		if (MainFlow.GreenCoddy != null)
		{
			MainFlow.GreenCoddy.GetComponent<Coddy>().NeedCheckingPosition = true;
		}
        NeedCheckingPosition = false;
    }

    /// <summary>
    /// Completes a click. The Coddy is selected only if the press recorded in Update and this
    /// release both hit it, no interface button took the click, and the camera was not moving.
    /// Selection also points GameFlow at this colour's control window.
    /// </summary>
    void LateUpdate() 
    { 
        if (!MainFlow.LevelIsRestarting)
        {            
            if (Input.GetMouseButtonUp(0) && !MainFlow.InterfaceButtonClick && !MainFlow.MainCameraCameraIsMove && CoddyWasClick)
                {
                RaycastHit hit;
                Ray ray = MainFlow.Main3dCamera.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(ray, out hit))
                {
                    if (hit.collider.gameObject == gameObject)
                    {
                        CoddyWasClick = false;
                        GetComponent<Animator>().SetBool("Selected", true);
                        switch (CoddyType)
                        {
                            case CoddyTypes.Blue:
                                MainFlow.SelectedControlWindow = GameFlow.Selected_ControlWindows.Blue;
                                break;
                            case CoddyTypes.Red:
                                MainFlow.SelectedControlWindow = GameFlow.Selected_ControlWindows.Red;
                                break;
                            case CoddyTypes.Green:
                                MainFlow.SelectedControlWindow = GameFlow.Selected_ControlWindows.Green;
                                break;
                        }
                    }
                }
            }
        }
        // Any release ends the pending press. A press on this Coddy released elsewhere therefore
        // cannot select it on a later click.
        if (Input.GetMouseButtonUp(0) && CoddyWasClick)
        {
            CoddyWasClick = false;
        }
    }

    /// <summary>
    /// Records presses on this Coddy, cuts the walk sound once walking stops, and, once GameFlow
    /// has left Init, tweens the model toward the targets set by the action methods. It also
    /// triggers the one-time judgement at Finish.
    /// </summary>
    void Update() 
    {
         if (!MainFlow.LevelIsRestarting)
        {
            if (Input.GetMouseButtonDown(0) && !MainFlow.InterfaceButtonClick)
            {
                RaycastHit hit;
                Ray ray = MainFlow.Main3dCamera.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(ray, out hit))
                {
                    if (hit.collider.gameObject == gameObject)
                    {
                        CoddyWasClick = true;                        
                    }
                }
            }
        }
        if (IsWin) 
        {
            GetComponent<AudioSource>().Stop();
        }
        // ActionMove loops the walk clip. It is stopped as soon as CurrentAction is no longer 1,
        // unless the Coddy has won.
        if (GetComponent<AudioSource>().isPlaying
            && CurrentAction != 1
            && !IsWin
            && GetComponent<AudioSource>().clip.name == "Walk"
            )
        {
            GetComponent<AudioSource>().loop = false;
            GetComponent<AudioSource>().clip = null;
            GetComponent<AudioSource>().Stop();
        }
        // Until GameFlow leaves Init, no tween, turn or fall is applied.
        if (MainFlow.GameFlowState != GameFlow.GameFlowStates.Init)
        {           
            if (CurrentAction == 1)
            {
                if(NeedCheckingPosition)
                {
                    CheckDestinationBlock();
                }
                // MoveTowards covers MovingSpeed units per second. At a speed of 9.5, a 3.5-unit
                // step takes about 0.37 s.
                transform.localPosition = Vector3.MoveTowards(transform.localPosition, DestinationMove, Time.deltaTime * (MovingSpeed));
            }
            if (CurrentAction == 5)
            {
                if (NeedCheckingPosition)
                {
                    CheckDestinationBlock();
                }
                // Jumps add 0.1 units per frame on top of the walking distance, so they reach
                // their target sooner than a walk at the same speed.
                transform.localPosition = Vector3.MoveTowards(transform.localPosition, DestinationMove, (Time.deltaTime * MovingSpeed)+0.1f);
            }

            if (CurrentAction == 2 || CurrentAction == 3)
            {
                // Turn rate is MovingSpeed × 40 degrees per second. At 9.5 that is 380°/s, so a
                // 90° turn takes about 0.24 s.
                transform.localRotation = Quaternion.RotateTowards(transform.localRotation, DestinatonRotate, MovingSpeed * ((0.4f * Time.deltaTime) * 100));
            }

            if (FallDown)
            {
                // A fall ignores DestinationMove and drops straight down at 125 units per second
                // toward y = -300.
                Vector3 FallingDestination = new Vector3(transform.localPosition.x, -300, transform.localPosition.z);
                transform.localPosition = Vector3.MoveTowards(transform.localPosition, FallingDestination, Time.deltaTime * 125);
            }
        }
        // Once GameFlow reaches Finish, an idle Coddy that has neither shown the error animation
        // nor fallen is judged here as dead, in error, or not at all.
        if (MainFlow.GameFlowState == GameFlow.GameFlowStates.Finish
            && CurrentAction == 0
            && GetComponent<Animator>().GetBool("CompilationError") == false
            && FallDown == false         
            )
        {
            if (CompilationError() == true)
            {
                return;
            }
        }
    }
    #endregion


    #region ALGHORITHMS_START


    /// <summary>
    /// Begins a run. It clears highlights and the previous error marking, restores speeds and the
    /// start cell, pushes a Main frame at slot 0, creates the execution marker and starts
    /// StartMain. It does not move the transform back to the start; ResetAlgorithms does that.
    /// </summary>
    public void Start_Algorithms() 
    {
        // The window is found by colour name, e.g. "Blue_ControlWindow".
        CoddyWindow = GameObject.Find(CoddyType.ToString() + "_ControlWindow").GetComponent<ControlWindow>();
        CoddyWindow.CurrentHighLightList.Clear();
        CoddyWindow.ClearHighLight();
        EnterBreakPoint = false;
        SetCoddyButtons();

        // Restores the white colour on the button that RaiseActionPictureError tinted in the
        // previous run, found again through its stored name.
        if (ErrorIn != string.Empty)
        {
            GameObject ZeroInAlgoritm = GameObject.Find(ErrorIn);
            if (ZeroInAlgoritm != null)
            {
                ZeroInAlgoritm.GetComponent<SpriteRenderer>().color = Color.white;
            }
            ErrorIn = string.Empty;
            ErrorInAlgo = -1;
        }

        // SetSpeed also sets CurrentAction to 0, so no tween left over from a previous run
        // continues.
        SetSpeed();

        CurrentCoddyPosition = StartCoddyPosition;
        i = CurrentCoddyPosition.i;
        j = CurrentCoddyPosition.j;
        k = CurrentCoddyPosition.k;

        // A new list replaces whatever stack the previous run left behind.
        ActionStack = new List<ActionStackValue>();

        GetComponent<Animator>().SetBool("Compile", true);

        // ActionIndex is the next slot the interpreter will run, so Main begins at slot 0.
        ActionStack.Add(new ActionStackValue((byte)ActionButton.ActionTypes.Algorithm_Main, 0));
        CurrentStackIndex = 0;
        CoddyCourutineTime = ResourcesCache.CourutineTime;

        // A new marker is created for every run; ResetAlgorithms destroys the old one.
        ExecutionAccess = Instantiate(ResourcesCache.ExecutingObject) as GameObject;
   
        StartCoroutine(StartMain());
    }

    /// <summary>
    /// Marks the list and slot of the top frame as the error site, for the first error of a run
    /// only. The window is told ErrorInAlgo - 1 because every interpreter advances ActionIndex
    /// before running a slot. A failure in Proc2 slot 3 leaves ActionIndex at 4, and the window
    /// receives 3.
    /// </summary>
    public void RaiseActionPictureError() 
    {
        if (ErrorIn == string.Empty)
        {
            // Frame types not listed below leave ErrorIn empty and the layout Null.
            ActionButton.ActionTypes tempActionType = ActionButton.ActionTypes.Null;
            switch (ActionStack[CurrentStackIndex].ActionType)
            {
                case (byte)ActionButton.ActionTypes.Algorithm_Main:
                    ErrorIn = "Main_" + CoddyType.ToString();
                    tempActionType = ActionButton.ActionTypes.Algorithm_Main;
                    break;
                case (byte)ActionButton.ActionTypes.Algorithm_Proc1:
                    ErrorIn = "Proc1_" + CoddyType.ToString();
                    tempActionType = ActionButton.ActionTypes.Algorithm_Proc1;
                    break;
                case (byte)ActionButton.ActionTypes.Algorithm_Proc2:
                    ErrorIn = "Proc2_" + CoddyType.ToString();
                    tempActionType = ActionButton.ActionTypes.Algorithm_Proc2;
                    break;
                case (byte)ActionButton.ActionTypes.Algorithm_Proc3:
                    ErrorIn = "Proc3_" + CoddyType.ToString();
                    tempActionType = ActionButton.ActionTypes.Algorithm_Proc3;
                    break;
                case (byte)ActionButton.ActionTypes.Algorithm_For:
                    ErrorIn = "For_" + CoddyType.ToString();
                    tempActionType = ActionButton.ActionTypes.Algorithm_For;
                    break;
                case (byte)ActionButton.ActionTypes.Algorithm_IF:
                    ErrorIn = "If_" + CoddyType.ToString();
                    tempActionType = ActionButton.ActionTypes.Algorithm_IF;
                    break;
            }
            ErrorInAlgo = ActionStack[CurrentStackIndex].ActionIndex;
            CoddyWindow.ErrorInLayout = tempActionType;
            CoddyWindow.ErrorInAlgo = ErrorInAlgo-1;
            // For IF frames IndexFOR holds the branch (2 for B), so the window can tell which half
            // of the IF failed.
            if (ActionStack[CurrentStackIndex].ActionType == (byte)ActionButton.ActionTypes.Algorithm_IF)
            {
                if (ActionStack[CurrentStackIndex].IndexFOR == 2)
                {
                    CoddyWindow.ErrorInIfB = true;
                }
                else
                {
                    CoddyWindow.ErrorInIfB = false;
                }                
            }
            CoddyWindow.CheckErrorInLayout();

            GameObject ErrorInAlgoritm = GameObject.Find(ErrorIn);
            if (ErrorInAlgoritm != null)
            {
                // The button is tinted dark, and an ErrorObject is placed at the button's local
                // position under the same parent.
                ErrorInAlgoritm.GetComponent<SpriteRenderer>().color = new Color32(83, 71, 71, 255);
                GameObject ErrorObject = Instantiate(ResourcesCache.ErrorInAlghorithm, ErrorInAlgoritm.transform.localPosition, Quaternion.identity) as GameObject;
                ErrorObject.transform.SetParent(ErrorInAlgoritm.transform.parent, false);
                ErrorObject.name = "ErrorObject";
                ErrorObject.tag = "ErrorObject";
            }
        }
    }

    /// <summary>
    /// A win needs this colour's own finish value at the Coddy's cell (100 blue, 101 red, 102
    /// green) and no fall in progress. CheckingCoddyPosition calls this only once all stars are
    /// gone.
    /// </summary>
    private void CheckInFinish() 
    {
        switch (CoddyType)
        {
            case CoddyTypes.Blue:
                if (MainFlow.CurrentLevel.Map[CurrentCoddyPosition.i, CurrentCoddyPosition.j, CurrentCoddyPosition.k] == 100 && !FallDown)
                {
                    NormalizePosition();
                    InitializeWIN();
                }
                break;
            case CoddyTypes.Red:
                if (MainFlow.CurrentLevel.Map[CurrentCoddyPosition.i, CurrentCoddyPosition.j, CurrentCoddyPosition.k] == 101 && !FallDown)
                {
                    NormalizePosition();
                    InitializeWIN();
                }
                break;
            case CoddyTypes.Green:
                if (MainFlow.CurrentLevel.Map[CurrentCoddyPosition.i, CurrentCoddyPosition.j, CurrentCoddyPosition.k] == 102 && !FallDown)
                {
                    NormalizePosition();
                    InitializeWIN();
                }
                break;
        }
    }

    /// <summary>
    /// On a cell of value 13 whose BreakPointBlock has not been entered yet, marks the block and
    /// restarts the program from Main slot 0. StartCoroutine runs this body up to its first yield
    /// immediately, so EnterBreakPoint is already true when the interpreter that called
    /// CheckingCoddyPosition tests it, and that interpreter exits. The new StartMain starts one
    /// fixed update later, with the step flags cleared.
    /// </summary>
    IEnumerator CheckBreakPoint() 
    {
        if (MainFlow.CurrentLevel.Map[CurrentCoddyPosition.i, CurrentCoddyPosition.j, CurrentCoddyPosition.k] == 13)
        {
            GameObject FoundBlockOBJ = MainFlow.FoundBlockByCoord(new MapCoords(CurrentCoddyPosition.i, CurrentCoddyPosition.j, CurrentCoddyPosition.k));
            BreakPointBlock FoundBlock = FoundBlockOBJ.GetComponent<BreakPointBlock>();
            // Each break-point block restarts the program only the first time it is reached.
            if (!FoundBlock.EnteringBreakPoint)
            {
                FoundBlock.SetEnterBreakPoint();

                // The whole call stack is discarded rather than unwound, so pending Proc, FOR and
                // IF frames are dropped along with their positions.
                ActionStack.Clear();
                ActionStack = new List<ActionStackValue> { new ActionStackValue((byte)ActionButton.ActionTypes.Algorithm_Main, 0) };
                CurrentStackIndex = 0;
                EnterBreakPoint = true;
                CoddyWindow.CurrentHighLightList.Clear();
                RefreshHighLight(ActionButton.ActionTypes.Algorithm_Main, "Algo_0");
                yield return new WaitForFixedUpdate();
                ResetTracerty();
                StartCoroutine(StartMain());
            }
        }
    }

    /// <summary>
    /// Check that every interpreter runs after its wait. A fall ends the run with ALGORITM_ERROR
    /// and more than 1000 frames ends it with STACK_ERROR. Otherwise the finish is tested once no
    /// stars remain, and then any break point.
    /// </summary>
    public void CheckingCoddyPosition()
    {
        if (CheckError() == true)
        {
            FallDown = true;
            MainFlow.ALGORITM_ERROR();
            RaiseActionPictureError();
            return;
        }
        // Frames pile up when calls keep nesting without returning. Slot-0 self-calls are refused
        // earlier, but Proc1 = [MOVE, Proc1] pushes one frame per pass until this limit.
        if (ActionStack.Count > 1000)
        {
            MainFlow.STACK_ERROR();
            RaiseActionPictureError();
            return;
        }
        if (CheckStars())
        {
            CheckInFinish();
        }
        // Break points are checked only when GameFlow asks for it, and after the win test.
        if (MainFlow.NeedCheckBreakPoint)
        {
            StartCoroutine(CheckBreakPoint());
        }
    }

    /// <summary>
    /// CheckPickStar unparents each collected star from AllStars, so zero children means every star
    /// has been taken.
    /// </summary>
    private bool CheckStars() 
    {
        if (MainFlow.AllStars.transform.childCount == 0)
        {
            return true;
        }
        else 
        {
            return false;
        }
    }

    /// <summary>
    /// Stops the interpreter and the current action, turns the model to a yaw taken from
    /// CameraLook, and plays the win animation and sound. GameFlow then decides whether the whole
    /// level is won.
    /// </summary>
    private void InitializeWIN() 
    {
        StopAllAction();
        IsWin = true;
        transform.localRotation = Quaternion.Euler(0, MainFlow.CameraLook.localRotation.eulerAngles.y - 200, 0);
        GetComponent<Animator>().SetBool("Win", true);
        GetComponent<Animator>().Play("Win", 0);
        if (ResourcesCache.SoundOn)
        {
            MainFlow.GetComponent<AudioSource>().PlayOneShot(ResourcesCache.LevelCompletedEffect);
        }
        MainFlow.CheckWinConditions();
    }

    /// <summary>
    /// Skipped for a Coddy that is already dead or falling, so the error is raised once per death.
    /// </summary>
    private void CheckingDead() 
    {
        if (!IsDead && !FallDown)
        {
            if (CheckDead())
            {
                StopAllAction();
                MainFlow.ALGORITM_ERROR();
                RaiseActionPictureError();
            }
        }
    }

    /// <summary>
    /// A map value of 1 at the Coddy's own cell kills it; IsDead stays set until ResetAlgorithms.
    /// </summary>
    private bool CheckDead() 
    {
        if (MainFlow.CurrentLevel.Map[CurrentCoddyPosition.i, CurrentCoddyPosition.j, CurrentCoddyPosition.k] == 1)
        {
            IsDead = true;
            return true;
        }
        else 
        {
            return false;
        }
    }

    /// <summary>
    /// True when the cell is off the 8×8 grid, or when no level at or below the Coddy's k (up to 3)
    /// holds anything other than -2. Example: at (3, 4, 2) with -2 at k = 2, 1 and 0, the result is
    /// true and the Coddy falls.
    /// </summary>
    bool CheckError() 
    {
        if (CurrentCoddyPosition.i < 0 || CurrentCoddyPosition.i > 7 || CurrentCoddyPosition.j < 0 || CurrentCoddyPosition.j > 7)
        {
            return true;
        }

        bool FoundRaiseble = false;

        // Levels are scanned from the Coddy's k downward; the k <= 3 test skips any level above 3.
        for (int k = CurrentCoddyPosition.k; k >= 0; k--)
        {
            if (!FoundRaiseble && k <=3 && MainFlow.CurrentLevel.Map[CurrentCoddyPosition.i, CurrentCoddyPosition.j, k] != -2)
            {
                FoundRaiseble = true;
            }
        }
        
        if (!FoundRaiseble)
        {
            return true;
        }
        else
        {
            return false;
        }   
    }
    /// <summary>
    /// Same test for a given cell. ActionJump applies it to NewCoddyPosition to see whether a step
    /// down would land on nothing.
    /// </summary>
    bool CheckError(MapCoords CheckingCoords)
    {
        if (CheckingCoords.i < 0 || CheckingCoords.i > 7 || CheckingCoords.j < 0 || CheckingCoords.j > 7)
        {
            return true;
        }

        bool FoundRaiseble = false;

        for (int k = CheckingCoords.k; k >= 0; k--)
        {
            if (!FoundRaiseble && k<=3 && MainFlow.CurrentLevel.Map[CheckingCoords.i, CheckingCoords.j, k] != -2)
            {
                FoundRaiseble = true;
            }
        }

        if (!FoundRaiseble)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Ends the run with STACK_ERROR for a call the interpreters refuse. These are a procedure
    /// calling itself or a cycle in slot 0, a nested FOR, and an IF as the first slot of an IF
    /// branch. The model is snapped to its cell first.
    /// </summary>
    private void ErrorInStack() 
    {
        NormalizePosition();
        // Every caller rejects its slot before advancing the frame's index; stepping past it here
        // makes RaiseActionPictureError (index - 1) mark that slot.
        ActionStack[CurrentStackIndex].ActionIndex++;
        RaiseActionPictureError();
        MainFlow.STACK_ERROR();
        StopAllAction();
    }

    /// <summary>
    /// Completes any pending tween at once, returns the animator to COMPILE, and then places the
    /// model from CurrentCoddyPosition. The logical cell, not the tween target, decides where the
    /// model ends up.
    /// </summary>
    public void NormalizePosition() { 
        // Completes a walk or jump, then a turn, according to the action still recorded.
        if (CurrentAction == 1 || CurrentAction == 5)
        {
            transform.localPosition = DestinationMove;
        }
        if (CurrentAction == 2 || CurrentAction == 3)
        {
            transform.localRotation = DestinatonRotate;
        }
        GetComponent<Animator>().SetInteger("CurrentAction", 0);
        GetComponent<Animator>().Play("COMPILE", 0);
        // This overrides the DestinationMove placement above, so after a teleport (which sets no
        // tween) the model still reaches its new cell here.
        transform.localPosition = new Vector3(
            MainFlow.GeneratedLevelStartPos.x + (CurrentCoddyPosition.i) * 3.5f,
            MainFlow.GeneratedLevelStartPos.y + CurrentCoddyPosition.k * 1.8f + 1.7869f,
            MainFlow.GeneratedLevelStartPos.z + CurrentCoddyPosition.j * 3.5f);
    }

    /// <summary>
    /// Decides whether the model is snapped before a step. It is snapped when a plain action
    /// differs from the previous plain action, and always before a JUMP. Calls to Proc, FOR and IF
    /// neither snap nor change PrevAlgo, so a sequence of MOVE, call, MOVE keeps one smooth walk.
    /// </summary>
    void PrevAlgoGenerate(int Algo) { 
        if(PrevAlgo != Algo)
        {
            if (Algo != (byte)ActionButton.ActionTypes.Algorithm_Proc1
             && Algo != (byte)ActionButton.ActionTypes.Algorithm_Proc2
             && Algo != (byte)ActionButton.ActionTypes.Algorithm_Proc3
             && Algo != (byte)ActionButton.ActionTypes.Algorithm_For
             && Algo != (byte)ActionButton.ActionTypes.Algorithm_IF)
            {
                NormalizePosition();
            }
        }
        if (Algo == (byte)ActionButton.ActionTypes.Action_JUMP)
        {
            NormalizePosition();
        }
        // Stored after the test above, so DoAction sees the current plain action in PrevAlgo.
        if (Algo != (byte)ActionButton.ActionTypes.Algorithm_Proc1
            && Algo != (byte)ActionButton.ActionTypes.Algorithm_Proc2
            && Algo != (byte)ActionButton.ActionTypes.Algorithm_Proc3
            && Algo != (byte)ActionButton.ActionTypes.Algorithm_For
            && Algo != (byte)ActionButton.ActionTypes.Algorithm_IF)
        {
            PrevAlgo = Algo;
        }
    }

    /// <summary>
    /// Follows the procedure calls found in slot 0 of each procedure and sets FoundCycleProcedure
    /// when the chain comes back to CycleProcedureCheck. Example: with Proc1 = [Proc2, …] and Proc2
    /// = [Proc1, …], running Proc1 sets the check to Proc2; Proc2's slot 0 is Proc1, whose slot 0
    /// is Proc2, so a cycle is found. A call in slot 0 starts the callee at once, up to its first
    /// yield, so such a cycle would keep pushing frames without ever yielding.
    /// </summary>
    void CheckCycleProcedure(int CheckingProcedure) 
    {
        switch (CheckingProcedure)
        {
            case (int)ActionButton.ActionTypes.Algorithm_Proc1:
                if (Proc1Algorithm[0] == CycleProcedureCheck)
                {
                    FoundCycleProcedure = true;
                }
                else
                {
                    if (Proc1Algorithm[0] == (int)ActionButton.ActionTypes.Algorithm_Proc2 || Proc1Algorithm[0] == (int)ActionButton.ActionTypes.Algorithm_Proc3)
                    {
                        CheckCycleProcedure(Proc1Algorithm[0]);
                    }
                }
                break;
            case (int)ActionButton.ActionTypes.Algorithm_Proc2:
                if (Proc2Algorithm[0] == CycleProcedureCheck)
                {
                    FoundCycleProcedure = true;
                }
                else
                {
                    if (Proc2Algorithm[0] == (int)ActionButton.ActionTypes.Algorithm_Proc1 || Proc2Algorithm[0] == (int)ActionButton.ActionTypes.Algorithm_Proc3)
                    {
                        CheckCycleProcedure(Proc2Algorithm[0]);
                    }
                }
                break;
            case (int)ActionButton.ActionTypes.Algorithm_Proc3:
                if (Proc3Algorithm[0] == CycleProcedureCheck)
                {
                    FoundCycleProcedure = true;
                }
                else
                {
                    if (Proc3Algorithm[0] == (int)ActionButton.ActionTypes.Algorithm_Proc1 || Proc3Algorithm[0] == (int)ActionButton.ActionTypes.Algorithm_Proc2)
                    {
                        CheckCycleProcedure(Proc3Algorithm[0]);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Stops the sound, every coroutine on this Coddy (interpreters and block creation included)
    /// and the current action, and returns the animator to normal speed.
    /// </summary>
    public void StopAllAction() 
    {
        GetComponent<AudioSource>().Stop();
        GetComponent<Animator>().speed = 1.0f; 	    
        GetComponent<Animator>().SetInteger("CurrentAction",0);
        StopAllCoroutines();
        CurrentAction = 0;
    }

    /// <summary>
    /// Judges the Coddy once GameFlow is in Finish. It snaps the model and runs the position and
    /// death checks. A death shows the dead animation; a Coddy still standing stops, faces the
    /// camera rig and shows the error animation. It returns true in all these cases, including
    /// after a fall, and the interpreters stop on true. It returns false outside Finish, or once
    /// the error or dead animator flag or CoddyCollision is set.
    /// </summary>
    bool CompilationError() 
    {

        if (MainFlow.GameFlowState == GameFlow.GameFlowStates.Finish
            && GetComponent<Animator>().GetBool("CompilationError") == false
            && GetComponent<Animator>().GetBool("Dead") == false
            && CoddyCollision == false
            )
        {
            GetComponent<AudioSource>().Stop();
            NormalizePosition();
            CheckingCoddyPosition();
            CheckingDead();
            // Death takes priority. A Coddy that fell or collided gets neither animation but still
            // returns true.
            if (IsDead && !FallDown && !CoddyCollision)
            {
                GetComponent<Animator>().SetBool("Dead", true);
                GetComponent<Animator>().Play("Dead", 0);
                return true;
            }
            else if (!FallDown && !IsDead && !CoddyCollision)
            {
                StopAllAction();

                transform.localRotation = Quaternion.Euler(0, MainFlow.CameraLook.localRotation.eulerAngles.y - 200, 0);
                GetComponent<Animator>().SetBool("CompilationError", true);
                GetComponent<Animator>().Play("Error", 0);
                return true;
            }
            // Reached when the checks above made the Coddy fall; no animation flag is set for that
            // case.
            return true;
        }
        return false;
    }

    /// <summary>
    /// Moves the execution marker under the button of the list now running and restarts its
    /// animation. This happens only during Start, only for a button that was found, and only when
    /// the marker is elsewhere, so repeated Main steps don't restart it.
    /// </summary>
    void RealignExecuting(GameObject Method) {
        if (MainFlow.GameFlowState == GameFlow.GameFlowStates.Start
            && Method != null
            && ExecutionAccess.transform.parent != Method.transform)
        {
            ExecutionAccess.GetComponent<Animation>().Stop();
            ExecutionAccess.GetComponent<Animation>().Play();
            ExecutionAccess.transform.SetParent(Method.transform, false);
            ExecutionAccess.transform.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// This method keeps one highlight entry per layout: an existing entry is moved to the new slot
    /// name, otherwise a new one is added. The window then repositions the highlights.
    /// </summary>
    private void RefreshHighLight(ActionButton.ActionTypes CheckExecution, string AlgoHighlight) 
    { 
        ControlWindow.CurrentHighLightListType FoundExec = CoddyWindow.CurrentHighLightList.Find(x => x.HighLightLayout == CheckExecution);
        if (FoundExec == null)
        {
            CoddyWindow.CurrentHighLightList.Add(new ControlWindow.CurrentHighLightListType(CheckExecution, AlgoHighlight));
        }
        else
        {
            FoundExec.HighLightAlgo = AlgoHighlight;
        }
        CoddyWindow.HighLightReposition();
    }

    /// <summary>
    /// Removes the layout's entry and clears its highlight. It is called when a Proc, FOR or IF
    /// returns, so only the layouts still on the stack stay lit.
    /// </summary>
    private void ClearHighLightMethod(ActionButton.ActionTypes ClearMethod) 
    { 
        ControlWindow.CurrentHighLightListType FoundExec = CoddyWindow.CurrentHighLightList.Find(x => x.HighLightLayout == ClearMethod);
        if (FoundExec != null)
        {
            CoddyWindow.CurrentHighLightList.Remove(FoundExec);
        }
        CoddyWindow.ClearHighLight(ClearMethod);
    }

    /// <summary>
    /// In step mode, consumes the step: the global flag and this Coddy's flag are both cleared, so
    /// the next plain action waits for a new step. The interpreters call it after every slot they
    /// pass over.
    /// </summary>
    private void ResetTracerty() 
    {
        if (MainFlow.TracertyStart)
        {
            if (MainFlow.TracertyStep)
            {
                MainFlow.TracertyStep = false;
            }
            CoddyTracertyStep = false;
        }
    }

	/// <summary>
	/// Interprets Main. The foreach visits every slot but runs only the one equal to the top
	/// frame's ActionIndex, which is advanced before the slot runs. A coroutine restarted after a
	/// call returns therefore skips straight to the slot after the call. No range pre-check is
	/// needed: when the call was Main's last slot, no slot matches and the loop simply ends.
	/// </summary>
	public IEnumerator StartMain()
	{
        int IndexInAlghoritm = -1;
		foreach (int Algo in MainAlgorithm) 
		{
            IndexInAlghoritm++;
			// Slots run only while GameFlow is in Start.
			if (MainFlow.GameFlowState == GameFlow.GameFlowStates.Start && IndexInAlghoritm == ActionStack[CurrentStackIndex].ActionIndex)
			{
                RealignExecuting(MainButton);
                RefreshHighLight(ActionButton.ActionTypes.Algorithm_Main, "Algo_" + IndexInAlghoritm.ToString());
                
                if (MainFlow.TracertyStart)
                {
                    NormalizePosition();
                    // In step mode only plain actions wait for a step; calls go through at once.
                    if (Algo == (byte)ActionButton.ActionTypes.Action_MOVE
                        || Algo == (byte)ActionButton.ActionTypes.Action_LEFT
                        || Algo == (byte)ActionButton.ActionTypes.Action_RIGHT
                        || Algo == (byte)ActionButton.ActionTypes.Action_SLEEP
                        || Algo == (byte)ActionButton.ActionTypes.Action_JUMP
                        || Algo == (byte)ActionButton.ActionTypes.Action_TAKE
                        || Algo == (byte)ActionButton.ActionTypes.Action_USE
                        || Algo == (byte)ActionButton.ActionTypes.Action_CREATE)
                    {
                        GetComponent<AudioSource>().Stop();
                        // Polls every frame. CompilationError ends the coroutine if GameFlow
                        // reaches Finish during the wait.
                        while (!CoddyTracertyStep)
                        {
                            if (CompilationError() == true)
                            {
                                yield break;
                            }
                            yield return new WaitForEndOfFrame();
                        }
                    }
                }     
                
                // The IF branch is entered only when CheckIfCondition holds; otherwise the slot is
                // skipped and Main continues with the next one.
                if (Algo == (byte)ActionButton.ActionTypes.Algorithm_IF)
				{
					if(CheckIfCondition())
					{
						ActionStack[CurrentStackIndex].ActionIndex = IndexInAlghoritm+1;

                        PrevAlgoGenerate(Algo);
                        DoAction(Algo);

                        // When DoAction started a callee, the Action method's StopAllCoroutines
                        // stops this coroutine at this yield, and ResetStack restarts it later.
                        yield return new WaitForSeconds(CoddyCourutineTime);    
                        CheckingCoddyPosition();
                        CheckingDead();
                    }
					else 
					{
						ActionStack[CurrentStackIndex].ActionIndex = IndexInAlghoritm+1;               
					}
				}
				
				if (Algo != (int)ActionButton.ActionTypes.Null && Algo != (byte)ActionButton.ActionTypes.Algorithm_IF)
				{
                    ActionStack[CurrentStackIndex].ActionIndex = IndexInAlghoritm+1;

                    PrevAlgoGenerate(Algo);
                    DoAction(Algo);

                    yield return new WaitForSeconds(CoddyCourutineTime);
                    CheckingCoddyPosition();
                    CheckingDead();
                }	 

				// A break point restarted Main on a new stack, so this older coroutine must exit.
				if (EnterBreakPoint)
				{
					EnterBreakPoint = false;
				   yield break;
				}
				if (IsWin)
				{				 
					yield break;
				}
				// A Null slot or the last slot ends the program: the model is snapped, everything
				// stops and all highlights are cleared.
				if (Algo == (int)ActionButton.ActionTypes.Null || IndexInAlghoritm >= MainAlgorithm.Count-1)
				{							
					NormalizePosition();
					StopAllAction();
                    CoddyWindow.ClearHighLight();
					yield break;
				}
			}
            // Checked for every slot passed over, skipped ones included.
            if (CompilationError() == true)
            {
                yield break;
            }
            ResetTracerty();
        }
        // Reached when the loop ran out without the ending branch, for example after a call in
        // Main's last slot returned. The model is snapped unless it is falling.
        if (!FallDown)
        {
            NormalizePosition();
        }
	}

	/// <summary>
	/// Interprets Proc1 the way StartMain interprets Main, but ends by returning to its caller.
	/// When the list is empty, the frame has run past its end, a Null slot is reached or the last
	/// slot finishes, ResetStack pops the frame and restarts the caller's coroutine.
	/// </summary>
	public IEnumerator StartProc1()
	{
        // This is how a call in Proc1's last slot returns: the frame's ActionIndex equals Count,
        // so it is popped at once.
        if (Proc1Algorithm.Count == 0 || ActionStack[CurrentStackIndex].ActionIndex >= Proc1Algorithm.Count)
        {
            ResetStack();
            ClearHighLightMethod(ActionButton.ActionTypes.Algorithm_Proc1);
            yield break;
        }

        int IndexInAlghoritm = -1;

        foreach (int Algo in Proc1Algorithm) 
		{
            IndexInAlghoritm++;
			if (MainFlow.GameFlowState == GameFlow.GameFlowStates.Start && !IsWin && IndexInAlghoritm == ActionStack[CurrentStackIndex].ActionIndex)
			{
                RefreshHighLight(ActionButton.ActionTypes.Algorithm_Proc1, "Algo_" + IndexInAlghoritm.ToString());
                
                if (MainFlow.TracertyStart)
                {
                    NormalizePosition();
                    if (Algo == (byte)ActionButton.ActionTypes.Action_MOVE
                        || Algo == (byte)ActionButton.ActionTypes.Action_LEFT
                        || Algo == (byte)ActionButton.ActionTypes.Action_RIGHT
                        || Algo == (byte)ActionButton.ActionTypes.Action_SLEEP
                        || Algo == (byte)ActionButton.ActionTypes.Action_JUMP
                        || Algo == (byte)ActionButton.ActionTypes.Action_TAKE
                        || Algo == (byte)ActionButton.ActionTypes.Action_USE
                        || Algo == (byte)ActionButton.ActionTypes.Action_CREATE)
                    {
                        GetComponent<AudioSource>().Stop();
                        while (!CoddyTracertyStep)
                        {
                            if (CompilationError() == true)
                            {
                                yield break;
                            }
                            yield return new WaitForEndOfFrame();
                        }
                    }
                }
                
                // A self-call in slot 0 would recurse without any yield (see CheckCycleProcedure),
                // so it is refused as a stack error.
                if (Algo == (byte)ActionButton.ActionTypes.Algorithm_Proc1)
                {
                 if (IndexInAlghoritm == 0)
                 {
                     ErrorInStack();
                        break;                
                 }
                }
                // A call in slot 0 to another procedure is followed further, to catch longer
                // cycles through the other procedures' first slots.
                if (Algo == (byte)ActionButton.ActionTypes.Algorithm_Proc1 || Algo == (byte)ActionButton.ActionTypes.Algorithm_Proc2 || Algo == (byte)ActionButton.ActionTypes.Algorithm_Proc3)
                {
                    if (IndexInAlghoritm == 0)
                    {
                        CycleProcedureCheck = Algo;
                        CheckCycleProcedure(Algo);
                        if (FoundCycleProcedure)
                        {
                            ErrorInStack();
                            break;
                        }
                    }
                }

                // Plain actions and calls both advance ActionIndex before running, so a coroutine
                // restarted by ResetStack resumes after the call.
                if (Algo != (int)ActionButton.ActionTypes.Null && Algo != (byte)ActionButton.ActionTypes.Algorithm_IF)
				{
					ActionStack[CurrentStackIndex].ActionIndex = IndexInAlghoritm+1;

                    PrevAlgoGenerate(Algo);
                    DoAction(Algo);

					yield return new WaitForSeconds(CoddyCourutineTime);     
                    CheckingCoddyPosition();
                    CheckingDead();
                }
				
				if (Algo == (byte)ActionButton.ActionTypes.Algorithm_IF)
				{
					if(CheckIfCondition())
					{ 
						ActionStack[CurrentStackIndex].ActionIndex = IndexInAlghoritm+1;

                        PrevAlgoGenerate(Algo);
                        DoAction(Algo);

                        yield return new WaitForSeconds(CoddyCourutineTime);     
                        CheckingCoddyPosition();
                        CheckingDead();
                    }
					else 
					{
						ActionStack[CurrentStackIndex].ActionIndex = IndexInAlghoritm+1;             
					}					
				}

				// A win or a break point ends this coroutine without popping its frame.
				if (IsWin)
				{
					break;
				}
				if (EnterBreakPoint)
				{
					EnterBreakPoint = false;
					break;
				}
				// A Null slot or the last slot returns to the caller through ResetStack.
				if (Algo == (int)ActionButton.ActionTypes.Null || IndexInAlghoritm >= Proc1Algorithm.Count-1)
				{				
                    ClearHighLightMethod(ActionButton.ActionTypes.Algorithm_Proc1);
                    ResetStack();
					break;					
				}
			}
            // Checked for every slot passed over; true means the Finish judgement has already run.
            if (CompilationError() == true)
            {
                break;
            }
            ResetTracerty();
        }           
	}

	/// <summary>
	/// Procedure 2 runs the same way as Procedure 1, except that it moves its highlight after the
	/// step-mode wait, where Procedure 1 moves it before.
	/// </summary>
	public IEnumerator StartProc2()
	{
        if (Proc2Algorithm.Count == 0 || ActionStack[CurrentStackIndex].ActionIndex >= Proc2Algorithm.Count)
        {
            ResetStack();
            ClearHighLightMethod(ActionButton.ActionTypes.Algorithm_Proc2);
            yield break;
        }

        int IndexInAlghoritm = -1;

        foreach (int Algo in Proc2Algorithm) 
		{	
            IndexInAlghoritm++;		
            // State and index are tested separately here. The step-mode wait sits under the first
            // test, the highlight and the action under the second.
            if (MainFlow.GameFlowState == GameFlow.GameFlowStates.Start && !IsWin)
			{				

                if (MainFlow.TracertyStart && IndexInAlghoritm == ActionStack[CurrentStackIndex].ActionIndex)
                {
                    NormalizePosition();
                    if (Algo == (byte)ActionButton.ActionTypes.Action_MOVE
                    || Algo == (byte)ActionButton.ActionTypes.Action_LEFT
                    || Algo == (byte)ActionButton.ActionTypes.Action_RIGHT
                    || Algo == (byte)ActionButton.ActionTypes.Action_SLEEP
                    || Algo == (byte)ActionButton.ActionTypes.Action_JUMP
                    || Algo == (byte)ActionButton.ActionTypes.Action_TAKE
                    || Algo == (byte)ActionButton.ActionTypes.Action_USE
                    || Algo == (byte)ActionButton.ActionTypes.Action_CREATE)
                    {
                        GetComponent<AudioSource>().Stop();
                        while (!CoddyTracertyStep)
                        {
                            if (CompilationError() == true)
                            {
                                yield break;
                            }
                            yield return new WaitForEndOfFrame();
                        }
                    }
                }
                
                if (IndexInAlghoritm == ActionStack[CurrentStackIndex].ActionIndex)
				{
                    RefreshHighLight(ActionButton.ActionTypes.Algorithm_Proc2, "Algo_" + IndexInAlghoritm.ToString());

                    // Same slot-0 self-call rule as Proc1, applied to Proc2.
                    if (Algo == (byte)ActionButton.ActionTypes.Algorithm_Proc2)
                    {
                        if (IndexInAlghoritm == 0)
                        {
                            ErrorInStack();
                            break;                        
                        }
                    }
                    if (Algo == (byte)ActionButton.ActionTypes.Algorithm_Proc1 || Algo == (byte)ActionButton.ActionTypes.Algorithm_Proc2 || Algo == (byte)ActionButton.ActionTypes.Algorithm_Proc3)
                    {
                        if (IndexInAlghoritm == 0)
                        {                       
                            CycleProcedureCheck = Algo;
                            CheckCycleProcedure(Algo);
                            if (FoundCycleProcedure)
                            {
                                ErrorInStack();
                                break;
                            }
                        }
                    }
                    if (Algo != (int)ActionButton.ActionTypes.Null && Algo != (byte)ActionButton.ActionTypes.Algorithm_IF)
					{
					    ActionStack[CurrentStackIndex].ActionIndex = IndexInAlghoritm+1;

                        PrevAlgoGenerate(Algo);
                        DoAction(Algo);

					    yield return new WaitForSeconds(CoddyCourutineTime); 
                        CheckingCoddyPosition();
                        CheckingDead();
                    }
					
					if (Algo == (byte)ActionButton.ActionTypes.Algorithm_IF)
					{
						if(CheckIfCondition())
						{
							ActionStack[CurrentStackIndex].ActionIndex = IndexInAlghoritm+1;

                            PrevAlgoGenerate(Algo);
                            DoAction(Algo);

							yield return new WaitForSeconds(CoddyCourutineTime);     
                            CheckingCoddyPosition();
                            CheckingDead();
                        }
						else 
						{
							ActionStack[CurrentStackIndex].ActionIndex = IndexInAlghoritm+1;             
						}
					}
				
				    if (IsWin)
				    {
					    break;
				    }
				    if (EnterBreakPoint)
				    {
					    EnterBreakPoint = false;
					    break;
				    }
				    if (Algo == (int)ActionButton.ActionTypes.Null || IndexInAlghoritm >= Proc2Algorithm.Count-1)
				    {					
                        ResetStack();
                        ClearHighLightMethod(ActionButton.ActionTypes.Algorithm_Proc2);
                        break;
				    }
			    }
			}
            if (CompilationError() == true)
            {
                break;
            }
            ResetTracerty();
        }
    }

	/// <summary>
	/// Interprets Proc3 with the same rules as Proc1: returns through ResetStack, refuses a slot-0
	/// self-call and checks slot-0 cycles.
	/// </summary>
	public IEnumerator StartProc3()
	{
        if (Proc3Algorithm.Count == 0 || ActionStack[CurrentStackIndex].ActionIndex >= Proc3Algorithm.Count)
        {
            ResetStack();
            ClearHighLightMethod(ActionButton.ActionTypes.Algorithm_Proc3);
            yield break;
        }

        int IndexInAlghoritm = -1;

        foreach (int Algo in Proc3Algorithm) 
		{	
            IndexInAlghoritm++;		
            if (MainFlow.GameFlowState == GameFlow.GameFlowStates.Start && !IsWin && IndexInAlghoritm == ActionStack[CurrentStackIndex].ActionIndex)
			{					
                RefreshHighLight(ActionButton.ActionTypes.Algorithm_Proc3, "Algo_" + IndexInAlghoritm.ToString());
                
                if (MainFlow.TracertyStart)
                {
                    NormalizePosition();
                    if (Algo == (byte)ActionButton.ActionTypes.Action_MOVE
                    || Algo == (byte)ActionButton.ActionTypes.Action_LEFT
                    || Algo == (byte)ActionButton.ActionTypes.Action_RIGHT
                    || Algo == (byte)ActionButton.ActionTypes.Action_SLEEP
                    || Algo == (byte)ActionButton.ActionTypes.Action_JUMP
                    || Algo == (byte)ActionButton.ActionTypes.Action_TAKE
                    || Algo == (byte)ActionButton.ActionTypes.Action_USE
                    || Algo == (byte)ActionButton.ActionTypes.Action_CREATE)
                    {
                        GetComponent<AudioSource>().Stop();
                        while (!CoddyTracertyStep)
                        {
                            if (CompilationError() == true)
                            {
                                yield break;
                            }
                            yield return new WaitForEndOfFrame();
                        }
                    }
                }
                
                // Same slot-0 self-call rule, applied to Proc3.
                if (Algo == (byte)ActionButton.ActionTypes.Algorithm_Proc3)
				{
                    if (IndexInAlghoritm == 0)
                    {
                        ErrorInStack();
                        break;                        
                    }
                }
                if (Algo == (byte)ActionButton.ActionTypes.Algorithm_Proc1 || Algo == (byte)ActionButton.ActionTypes.Algorithm_Proc2 || Algo == (byte)ActionButton.ActionTypes.Algorithm_Proc3)
                {
                    if (IndexInAlghoritm == 0)
                    {                        
                        CycleProcedureCheck = Algo;
                        CheckCycleProcedure(Algo);
                        if (FoundCycleProcedure)
                        {
                            ErrorInStack();
                            break;
                        }
                    }
                }

                if (Algo != (int)ActionButton.ActionTypes.Null && Algo != (byte)ActionButton.ActionTypes.Algorithm_IF)
				{				
					ActionStack[CurrentStackIndex].ActionIndex = IndexInAlghoritm+1;

                    PrevAlgoGenerate(Algo);
                    DoAction(Algo);

					yield return new WaitForSeconds(CoddyCourutineTime);     
					CheckingCoddyPosition();
					CheckingDead();
				}

				if (Algo == (byte)ActionButton.ActionTypes.Algorithm_IF)
				{
					if(CheckIfCondition())
					{
						ActionStack[CurrentStackIndex].ActionIndex = IndexInAlghoritm+1;

                        PrevAlgoGenerate(Algo);
                        DoAction(Algo);

						yield return new WaitForSeconds(CoddyCourutineTime);     
						CheckingCoddyPosition();
						CheckingDead();
                    }
					else 
					{
						ActionStack[CurrentStackIndex].ActionIndex = IndexInAlghoritm+1;             
					}
				}
				if (IsWin)
				{
					break;
				}
				if (EnterBreakPoint)
				{
					EnterBreakPoint = false;
					break;
				}
				if (Algo == (int)ActionButton.ActionTypes.Null || IndexInAlghoritm >= Proc3Algorithm.Count-1)
				{				
                    ResetStack();
                    ClearHighLightMethod(ActionButton.ActionTypes.Algorithm_Proc3);
                    break;
                }
			}
            if (CompilationError() == true)
            {
                break;
            }
            ResetTracerty();
            }
    }

	/// <summary>
	/// Interprets branch A of an IF. The frame starts at ActionIndex 1, past the header. A list of
	/// length 0 or 1, or a frame that has run past the end, pops the frame at once. The
	/// ActionStack.Count test only guards the frame lookup.
	/// </summary>
	public IEnumerator StartIF_A()
	{
        if (ActionStack.Count != 0)
        {
            if (ActionStack[CurrentStackIndex].ActionIndex >= IF_A_Algorithm.Count || IF_A_Algorithm.Count <= 1)
            {
                ResetStack();
                ClearHighLightMethod(ActionButton.ActionTypes.Algorithm_IF);
                yield break;
            }
        }

        int IndexInAlghoritm = -1;

        foreach (int Algo in IF_A_Algorithm) 
		{
            IndexInAlghoritm++;
			if (MainFlow.GameFlowState == GameFlow.GameFlowStates.Start && !IsWin && IndexInAlghoritm == ActionStack[CurrentStackIndex].ActionIndex)
			{
                RefreshHighLight(ActionButton.ActionTypes.Algorithm_IF, "Algo_If_A_" + IndexInAlghoritm.ToString());
                
                if (MainFlow.TracertyStart)
                {
                    NormalizePosition();
                    if (Algo == (byte)ActionButton.ActionTypes.Action_MOVE
                    || Algo == (byte)ActionButton.ActionTypes.Action_LEFT
                    || Algo == (byte)ActionButton.ActionTypes.Action_RIGHT
                    || Algo == (byte)ActionButton.ActionTypes.Action_SLEEP
                    || Algo == (byte)ActionButton.ActionTypes.Action_JUMP
                    || Algo == (byte)ActionButton.ActionTypes.Action_TAKE
                    || Algo == (byte)ActionButton.ActionTypes.Action_USE
                    || Algo == (byte)ActionButton.ActionTypes.Action_CREATE)
                    {
                        GetComponent<AudioSource>().Stop();
                        while (!CoddyTracertyStep)
                        {
                            if (CompilationError() == true)
                            {
                                yield break;
                            }
                            yield return new WaitForEndOfFrame();
                        }
                    }
                }
                
                // An IF as the first body slot is refused. The cell has not changed since the
                // outer IF, so the condition and branch would repeat without any yield in between.
                if (Algo == (byte)ActionButton.ActionTypes.Algorithm_IF && IndexInAlghoritm == 1)
				{
                    ErrorInStack();
                    break;
                }
                if (Algo == (byte)ActionButton.ActionTypes.Algorithm_Proc1 || Algo == (byte)ActionButton.ActionTypes.Algorithm_Proc2 || Algo == (byte)ActionButton.ActionTypes.Algorithm_Proc3)
                {
                    if (IndexInAlghoritm == 0)
                    {
                        CycleProcedureCheck = Algo;
                        CheckCycleProcedure(Algo);
                        if (FoundCycleProcedure)
                        {
                            ErrorInStack();
                            break;
                        }
                    }
                }
                if (Algo != (int)ActionButton.ActionTypes.Null && Algo != (byte)ActionButton.ActionTypes.Algorithm_IF)
				{			
					ActionStack[CurrentStackIndex].ActionIndex = IndexInAlghoritm+1;

                    PrevAlgoGenerate(Algo);
                    DoAction(Algo);

					yield return new WaitForSeconds(CoddyCourutineTime);      
					CheckingCoddyPosition();
					CheckingDead();
				}
				
				if (Algo == (byte)ActionButton.ActionTypes.Algorithm_IF)
				{
					if(CheckIfCondition())
					{
                        // A nested IF entered here consumes the pending global step.
                        if (MainFlow.TracertyStep && MainFlow.TracertyStart)
                        {
                            MainFlow.TracertyStep = false;
                        }
                        ActionStack[CurrentStackIndex].ActionIndex = IndexInAlghoritm+1;

                        PrevAlgoGenerate(Algo);
                        DoAction(Algo);

						yield return new WaitForSeconds(CoddyCourutineTime);     
						CheckingCoddyPosition();
						CheckingDead();
                    }
					else 
					{
						ActionStack[CurrentStackIndex].ActionIndex = IndexInAlghoritm+1;             
					}
				}
				if (IsWin)
				{
					break;
				}
				if (EnterBreakPoint)
				{
					EnterBreakPoint = false;
					break;
				}
				if (Algo == (int)ActionButton.ActionTypes.Null || IndexInAlghoritm >= IF_A_Algorithm.Count-1)
				{				
                    ResetStack();
                    ClearHighLightMethod(ActionButton.ActionTypes.Algorithm_IF);
                    break;
				}
			}
            if (CompilationError() == true)
            {
                break;
            }
            ResetTracerty();
        }
    }

	/// <summary>
	/// Branch B, run when the IF cell holds 3. Same rules as branch A; the highlight names use the
	/// Algo_If_B_ prefix.
	/// </summary>
	public IEnumerator StartIF_B()
	{
        if (ActionStack.Count != 0)
        {
            if (ActionStack[CurrentStackIndex].ActionIndex >= IF_B_Algorithm.Count || IF_B_Algorithm.Count <= 1)
            {
                ResetStack();
                ClearHighLightMethod(ActionButton.ActionTypes.Algorithm_IF);
                yield break;
            }
        }

        int IndexInAlghoritm = -1;

        foreach (int Algo in IF_B_Algorithm) 
		{
            IndexInAlghoritm++;
			if (MainFlow.GameFlowState == GameFlow.GameFlowStates.Start && !IsWin && IndexInAlghoritm == ActionStack[CurrentStackIndex].ActionIndex)
			{
                RefreshHighLight(ActionButton.ActionTypes.Algorithm_IF , "Algo_If_B_" + IndexInAlghoritm.ToString());
                
                if (MainFlow.TracertyStart)
                {
                    NormalizePosition();
                    if (Algo == (byte)ActionButton.ActionTypes.Action_MOVE
                    || Algo == (byte)ActionButton.ActionTypes.Action_LEFT
                    || Algo == (byte)ActionButton.ActionTypes.Action_RIGHT
                    || Algo == (byte)ActionButton.ActionTypes.Action_SLEEP
                    || Algo == (byte)ActionButton.ActionTypes.Action_JUMP
                    || Algo == (byte)ActionButton.ActionTypes.Action_TAKE
                    || Algo == (byte)ActionButton.ActionTypes.Action_USE
                    || Algo == (byte)ActionButton.ActionTypes.Action_CREATE)
                    {
                        GetComponent<AudioSource>().Stop();
                        while (!CoddyTracertyStep)
                        {
                            if (CompilationError() == true)
                            {
                                yield break;
                            }
                            yield return new WaitForEndOfFrame();
                        }
                    }
                }
                // Same first-slot IF rule as branch A.
                if (Algo == (byte)ActionButton.ActionTypes.Algorithm_IF && IndexInAlghoritm == 1)
				{
                    ErrorInStack();
                    break;
                }
                if (Algo == (byte)ActionButton.ActionTypes.Algorithm_Proc1 || Algo == (byte)ActionButton.ActionTypes.Algorithm_Proc2 || Algo == (byte)ActionButton.ActionTypes.Algorithm_Proc3)
                {
                    if (IndexInAlghoritm == 0)
                    {                        
                        CycleProcedureCheck = Algo;
                        CheckCycleProcedure(Algo);
                        if (FoundCycleProcedure)
                        {
                            ErrorInStack();
                            break;
                        }
                    }
                }
                if (Algo != (int)ActionButton.ActionTypes.Null && Algo != (byte)ActionButton.ActionTypes.Algorithm_IF)
				{
                    ActionStack[CurrentStackIndex].ActionIndex = IndexInAlghoritm+1;

                    PrevAlgoGenerate(Algo);
                    DoAction(Algo);

					yield return new WaitForSeconds(CoddyCourutineTime);      
					CheckingCoddyPosition();
					CheckingDead();
				}
				
				if (Algo == (byte)ActionButton.ActionTypes.Algorithm_IF)
				{
					if(CheckIfCondition())
					{
						ActionStack[CurrentStackIndex].ActionIndex = IndexInAlghoritm+1;

                        PrevAlgoGenerate(Algo);
                        DoAction(Algo);

						yield return new WaitForSeconds(CoddyCourutineTime);     
						CheckingCoddyPosition();
						CheckingDead();
                    }
					else 
					{
						ActionStack[CurrentStackIndex].ActionIndex = IndexInAlghoritm+1;             
					}
				}
				if (IsWin)
				{
					break;
				}
				if (EnterBreakPoint)
				{
					EnterBreakPoint = false;
					break;
				}
				if (Algo == (int)ActionButton.ActionTypes.Null || IndexInAlghoritm >= IF_B_Algorithm.Count-1)
				{				
                    ResetStack();
                    ClearHighLightMethod(ActionButton.ActionTypes.Algorithm_IF);
                    break;
				}
			}
            if (CompilationError() == true)
            {
                break;
            }
            ResetTracerty();
            }
    }

	/// <summary>
	/// Interprets the FOR body from slot 1. When the body ends, ResetStack takes one repeat off the
	/// frame and restarts here at slot 1, popping the frame once the count reaches 0. A FOR in any
	/// body slot is refused as a stack error.
	/// </summary>
	public IEnumerator StartFOR()
	{ 
		// A pass whose last slot was a call ends here after the call returns: the index is past
		// the body, and ResetStack counts the pass.
		if (ActionStack.Count != 0 && ActionStack[CurrentStackIndex].ActionIndex >= ForAlgorithm.Count)
		{
			ResetStack();
            yield break;
        }

        int IndexInAlghoritm = -1;

        foreach (int Algo in ForAlgorithm) 
		{
            IndexInAlghoritm++;
			if (MainFlow.GameFlowState == GameFlow.GameFlowStates.Start
                && !IsWin 
                && IndexInAlghoritm == ActionStack[CurrentStackIndex].ActionIndex)
			{
                RefreshHighLight(ActionButton.ActionTypes.Algorithm_For, "Algo_" + IndexInAlghoritm.ToString());
                
                if (MainFlow.TracertyStart)
                {
                    NormalizePosition();
                    if (Algo == (byte)ActionButton.ActionTypes.Action_MOVE 
                    || Algo == (byte)ActionButton.ActionTypes.Action_LEFT 
                    || Algo == (byte)ActionButton.ActionTypes.Action_RIGHT 
                    || Algo == (byte)ActionButton.ActionTypes.Action_SLEEP 
                    || Algo == (byte)ActionButton.ActionTypes.Action_JUMP 
                    || Algo == (byte)ActionButton.ActionTypes.Action_TAKE 
                    || Algo == (byte)ActionButton.ActionTypes.Action_USE 
                    || Algo == (byte)ActionButton.ActionTypes.Action_CREATE)
                    {
                        GetComponent<AudioSource>().Stop();
                        while (!CoddyTracertyStep)
                        {
                            if (CompilationError() == true)
                            {
                                yield break;
                            }
                            yield return new WaitForEndOfFrame();
                        }
                    }
                }
                
                // A FOR inside the FOR body, in any slot, ends the run as a stack error.
                if (Algo == (byte)ActionButton.ActionTypes.Algorithm_For)
                {
                    ErrorInStack();
                    break;
                }
                
                if (Algo == (byte)ActionButton.ActionTypes.Algorithm_Proc1 || Algo == (byte)ActionButton.ActionTypes.Algorithm_Proc2 || Algo == (byte)ActionButton.ActionTypes.Algorithm_Proc3)
                {
                    if (IndexInAlghoritm == 0)
                    {                        
                        CycleProcedureCheck = Algo;
                        CheckCycleProcedure(Algo);
                        if (FoundCycleProcedure)
                        {
                            ErrorInStack();
                            break;
                        }
                    }
                }
                if (Algo != (int)ActionButton.ActionTypes.Null && Algo != (byte)ActionButton.ActionTypes.Algorithm_IF)
				{
					ActionStack[CurrentStackIndex].ActionIndex = IndexInAlghoritm+1;

                    PrevAlgoGenerate(Algo);
                    DoAction(Algo);

					yield return new WaitForSeconds(CoddyCourutineTime);      
					CheckingCoddyPosition();
					CheckingDead();
				}
				
				if (Algo == (byte)ActionButton.ActionTypes.Algorithm_IF)
				{
					if(CheckIfCondition())
					{
						ActionStack[CurrentStackIndex].ActionIndex = IndexInAlghoritm+1;

                        PrevAlgoGenerate(Algo);
                        DoAction(Algo);

						yield return new WaitForSeconds(CoddyCourutineTime);     
						CheckingCoddyPosition();
						CheckingDead();
                    }
					else 
					{
						ActionStack[CurrentStackIndex].ActionIndex = IndexInAlghoritm+1;             
					}
				}
				if (IsWin)
				{
					break;
				}
				if (EnterBreakPoint)
				{
					EnterBreakPoint = false;
					break;
				}
				if (Algo == (int)ActionButton.ActionTypes.Null || IndexInAlghoritm >= ForAlgorithm.Count-1)
				{				
                    ResetStack();
                    break;
                }
			}
            if (CompilationError() == true)
            {
                break;
            }
            ResetTracerty();
            }
    }

	/// <summary>
	/// Returns from the top frame. A FOR frame loses one repeat and restarts at slot 1 until its
	/// count reaches 0; any other frame is removed. The coroutine for the frame now on top is
	/// started, and it skips to its saved ActionIndex. Example: header 93 gives IndexFOR 3. After
	/// passes one and two the count is 2, then 1, and StartFOR restarts; after pass three it is 0
	/// and the caller resumes.
	/// </summary>
	void ResetStack() 
	{
		CurrentAction = 0;
		// ResetStack is called from inside the callee's coroutine; stopping all coroutines ends
		// it, so only the restarted coroutine keeps running.
		StopAllCoroutines();
		if (ActionStack[CurrentStackIndex].ActionType == (byte)ActionButton.ActionTypes.Algorithm_For)
		{
			ActionStack[CurrentStackIndex].IndexFOR--;
			ActionStack[CurrentStackIndex].ActionIndex = 1;
			// After the pop, the FOR's highlight is cleared too, since ResetStack is its only way
			// out.
			if (ActionStack[CurrentStackIndex].IndexFOR <= 0)
			{
				ActionStack.RemoveAt(CurrentStackIndex);
				CurrentStackIndex--;
                ClearHighLightMethod(ActionButton.ActionTypes.Algorithm_For);
            }
		}
		else 
		{
			ActionStack.RemoveAt(CurrentStackIndex);
			CurrentStackIndex--;
		}

		switch (ActionStack[CurrentStackIndex].ActionType)
		{
			case (byte)ActionButton.ActionTypes.Algorithm_Main:					
				StartCoroutine(StartMain());
				break;
			case (byte)ActionButton.ActionTypes.Algorithm_Proc1:					
				StartCoroutine(StartProc1());
				break;
			case (byte)ActionButton.ActionTypes.Algorithm_Proc2:					
				StartCoroutine(StartProc2());
				break;
			case (byte)ActionButton.ActionTypes.Algorithm_Proc3:					
				StartCoroutine(StartProc3());
				break;
			case (byte)ActionButton.ActionTypes.Algorithm_For:					
				StartCoroutine(StartFOR());
				break;
			case (byte)ActionButton.ActionTypes.Algorithm_IF:
				// In an IF frame IndexFOR is the branch: 1 for A, 2 for B.
				if (ActionStack[CurrentStackIndex].IndexFOR == 1)
				{
					StartCoroutine(StartIF_A());
				}
				else 
				{
					StartCoroutine(StartIF_B());
				}
				break;
		}
	}

	/// <summary>
	/// Runs one slot's action or call. Nothing runs once GameFlow is in Finish and CompilationError
	/// has judged the Coddy.
	/// </summary>
	void DoAction(int Action) 
	{ 
		if (CompilationError() == true)
		{
			return;
		}

        // PrevAlgoGenerate has already stored the current plain action in PrevAlgo. This snap is
        // therefore skipped for MOVE and SLEEP, so consecutive walks flow, and for calls whenever
        // the last plain action was one of those two.
        if (PrevAlgo != (int)ActionButton.ActionTypes.Action_MOVE && PrevAlgo != (int)ActionButton.ActionTypes.Action_SLEEP)
        {
            NormalizePosition();
        }

        switch (Action)
		{
			case (byte)ActionButton.ActionTypes.Action_MOVE:
				ActionMove();
				break;

			case (byte)ActionButton.ActionTypes.Action_LEFT:
                // Actions that neither walk nor jump clear NeedCheckingPosition, so a flag left
                // over from an earlier build is not applied to a later walk.
                NeedCheckingPosition = false;
				ActionTurnLeft();
				break;

			case (byte)ActionButton.ActionTypes.Action_RIGHT:
                NeedCheckingPosition = false;
                ActionTurnRight();
				break;

			case (byte)ActionButton.ActionTypes.Action_SLEEP:
                NeedCheckingPosition = false;
				ActionSleep();
				break;

			case (byte)ActionButton.ActionTypes.Action_JUMP:
				ActionJump(true, -1);
				break;

			case (byte)ActionButton.ActionTypes.Action_TAKE:
				NeedCheckingPosition = false;
				ActionPickUp();
				break;

			case (byte)ActionButton.ActionTypes.Action_USE:
                NeedCheckingPosition = false;
                ActionUse();
				break;

			case (byte)ActionButton.ActionTypes.Action_CREATE:
                NeedCheckingPosition = false;
                // Runs as a coroutine because building waits one fixed update before comparing the
                // other Coddies' positions.
                StartCoroutine(ActionCreateBlock());
                break;

			case (byte)ActionButton.ActionTypes.Algorithm_Proc1:
				ActionProc1();
				break;
          
			case (byte)ActionButton.ActionTypes.Algorithm_Proc2:
				ActionProc2();
				break;

			case (byte)ActionButton.ActionTypes.Algorithm_Proc3:
				ActionProc3();
				break;

			case (byte)ActionButton.ActionTypes.Algorithm_For:
				ActionFOR();
				break;

			case (byte)ActionButton.ActionTypes.Algorithm_IF:
				ActionIF();
				break;
		}
	}

	/// <summary>
	/// True when the Coddy's cell holds 2 or 3, the two values ActionIF maps to branch A and branch
	/// B. Off the grid it is false.
	/// </summary>
	bool CheckIfCondition() 
	{		
		if (CurrentCoddyPosition.i < 0 || CurrentCoddyPosition.i > 7 || CurrentCoddyPosition.j < 0 || CurrentCoddyPosition.j > 7)
		{
			return false;
		}
		else 
		{
			if (MainFlow.CurrentLevel.Map[CurrentCoddyPosition.i, CurrentCoddyPosition.j, CurrentCoddyPosition.k] == 2
				|| MainFlow.CurrentLevel.Map[CurrentCoddyPosition.i, CurrentCoddyPosition.j, CurrentCoddyPosition.k] == 3)
			{				 
				return true;
			}
			else 
			{
                return false;
			}
		}
	}

    /// <summary>
    /// Calls Proc1: stops the running interpreter, pushes a frame at slot 0, moves the marker and
    /// starts StartProc1. The caller's frame already points past the call, so ResetStack later
    /// resumes it there.
    /// </summary>
    void ActionProc1()
    {
        StopAllCoroutines();
		ActionStack.Add(new ActionStackValue((byte)ActionButton.ActionTypes.Algorithm_Proc1, 0));

        RealignExecuting(Proc1Button);

        // The new frame is the last element, so the increment makes it the top.
        CurrentStackIndex++;
        StartCoroutine(StartProc1()); 		
	}

    /// <summary>
    /// Same call sequence as ActionProc1, for Proc2.
    /// </summary>
    void ActionProc2()
    {
        StopAllCoroutines();
        ActionStack.Add(new ActionStackValue((byte)ActionButton.ActionTypes.Algorithm_Proc2, 0));

        RealignExecuting(Proc2Button);

        CurrentStackIndex++;
        StartCoroutine(StartProc2()); 		
	}

    /// <summary>
    /// Same call sequence as ActionProc1, for Proc3.
    /// </summary>
    void ActionProc3()
    {
        StopAllCoroutines();
        ActionStack.Add(new ActionStackValue((byte)ActionButton.ActionTypes.Algorithm_Proc3, 0));

        RealignExecuting(Proc3Button);

        CurrentStackIndex++;
        StartCoroutine(StartProc3()); 		
	}

    /// <summary>
    /// Pushes a FOR frame that starts at slot 1 with a repeat count of ForAlgorithm[0] - 90. The
    /// default header 91 gives one pass; 93 would give three.
    /// </summary>
    void ActionFOR()
    {
        StopAllCoroutines();

        ActionStack.Add(new ActionStackValue((byte)ActionButton.ActionTypes.Algorithm_For, 1, ForAlgorithm[0]-90));             
        CurrentStackIndex++;   
        
        RealignExecuting(ForButton);	
		StartCoroutine(StartFOR());
    }

    /// <summary>
    /// Cell 2 pushes an IF frame for branch A, and cell 3 one for branch B (IndexFOR 1 or 2); both
    /// start at slot 1. Any other cell, or a cell off the grid, does nothing.
    /// </summary>
    void ActionIF()
    {
        if (CurrentCoddyPosition.i < 0 || CurrentCoddyPosition.i > 7 || CurrentCoddyPosition.j < 0 || CurrentCoddyPosition.j > 7)
        {
            return;
        }
        if (MainFlow.CurrentLevel.Map[CurrentCoddyPosition.i, CurrentCoddyPosition.j, CurrentCoddyPosition.k] == 2)
        {
            StopAllCoroutines();
            ActionStack.Add(new ActionStackValue((byte)ActionButton.ActionTypes.Algorithm_IF, 1, 1));

            RealignExecuting(IfButton);

            CurrentStackIndex++;
            StartCoroutine(StartIF_A());
            return;
        }
        if (MainFlow.CurrentLevel.Map[CurrentCoddyPosition.i, CurrentCoddyPosition.j, CurrentCoddyPosition.k] == 3)
        {
			StopAllCoroutines ();
			ActionStack.Add(new ActionStackValue((byte)ActionButton.ActionTypes.Algorithm_IF, 1,  2));

            RealignExecuting(IfButton);

            CurrentStackIndex++;
			StartCoroutine (StartIF_B());
			return;
        }
    }

	/// <summary>
	/// Computes the cell ahead from the rounded yaw (0 → j + 1, 90 → i + 1, 180 → j - 1, 270 → i -
	/// 1). It then decides whether the Coddy walks there, stays put, or steps down through
	/// ActionJump. The logical cell changes at once, and Update tweens the model.
	/// </summary>
	void ActionMove()
    { 
		// The walk clip loops and starts only when nothing is playing, so consecutive walks share
		// one clip.
		if(!GetComponent<AudioSource>().isPlaying)
		{
			GetComponent<AudioSource>().clip = ResourcesCache.Walk;
			GetComponent<AudioSource>().loop = true;
			GetComponent<AudioSource>().Play();
		}
        switch (Mathf.RoundToInt(transform.localRotation.eulerAngles.y))
        {
        	case 0:
        		NewCoddyPosition = new MapCoords(CurrentCoddyPosition.i, CurrentCoddyPosition.j+1, CurrentCoddyPosition.k);
        		break;            
	        case 270:
				NewCoddyPosition = new MapCoords(CurrentCoddyPosition.i-1, CurrentCoddyPosition.j, CurrentCoddyPosition.k);
	        	break;
	       	case 180:
        		NewCoddyPosition = new MapCoords(CurrentCoddyPosition.i, CurrentCoddyPosition.j-1, CurrentCoddyPosition.k);
	        	break;					
            case 90:
        		NewCoddyPosition = new MapCoords(CurrentCoddyPosition.i+1, CurrentCoddyPosition.j, CurrentCoddyPosition.k);
        	   break;
        }

        bool MatrixError = false;
        if (NewCoddyPosition.i < 0 || NewCoddyPosition.i > 7 || NewCoddyPosition.j < 0 || NewCoddyPosition.j > 7)
        {
            MatrixError = true;
        }
        // A pathless block ahead keeps the Coddy on its own cell, and the walk plays in place.
        if (!MatrixError
            && ResourcesCache.PathlessBlocks.IndexOf(MainFlow.CurrentLevel.Map[NewCoddyPosition.i, NewCoddyPosition.j, NewCoddyPosition.k]) != -1)
        {
            NewCoddyPosition = CurrentCoddyPosition;
        }

		// The cell ahead at this level is -2, so ActionJump takes over with ByMethod false and
		// looks for a lower cell to step down to.
		if (!MatrixError
			&& MainFlow.CurrentLevel.Map[NewCoddyPosition.i, NewCoddyPosition.j, NewCoddyPosition.k] == -2) 
		{
			ActionJump (false, NewCoddyPosition.k);
			return;
		}
		// Below the top level the Coddy enters only if the cell above the target is -2 or -1. At
		// level 3 there is no level above, so it moves. Off the grid it also moves, and the next
		// CheckingCoddyPosition makes it fall.
		if (NewCoddyPosition.k < 3 && !MatrixError)
		{
			if (MainFlow.CurrentLevel.Map[NewCoddyPosition.i, NewCoddyPosition.j, NewCoddyPosition.k + 1] == -2
                || MainFlow.CurrentLevel.Map[NewCoddyPosition.i, NewCoddyPosition.j, NewCoddyPosition.k + 1] == -1)
			{
				CurrentCoddyPosition = NewCoddyPosition;			
			}
		}
		else
        {
            CurrentCoddyPosition = NewCoddyPosition;
        }
        // DestinationMove follows CurrentCoddyPosition, so a blocked walk tweens to the same cell.
        DestinationMove = new Vector3(
        	MainFlow.GeneratedLevelStartPos.x + (CurrentCoddyPosition.i) * 3.5f, 
        	MainFlow.GeneratedLevelStartPos.y + CurrentCoddyPosition.k * 1.8f + 1.7869f,
        	MainFlow.GeneratedLevelStartPos.z + CurrentCoddyPosition.j * 3.5f);

        GetComponent<Animator>().SetInteger("CurrentAction",1);
		GetComponent<Animator>().Play("Move");
		CurrentAction = 1;
	}

	/// <summary>
	/// Turns set a target 90° from the current yaw. DoAction always snaps before a turn, so a
	/// previous turn is complete and the yaw is exact: from yaw 90 a left turn targets 0.
	/// </summary>
	void ActionTurnLeft()
	{
        GetComponent<Animator>().SetInteger("CurrentAction",2);
		GetComponent<Animator>().Play("TurnLeft", 0);
		DestinatonRotate = Quaternion.Euler(0, transform.localRotation.eulerAngles.y - 90, 0);	
		CurrentAction = 2;		
	}

	void ActionTurnRight()
	{
		GetComponent<Animator>().SetInteger("CurrentAction",3);
		GetComponent<Animator>().Play("TurnRight", 0);
		DestinatonRotate = Quaternion.Euler(0, transform.localRotation.eulerAngles.y + 90, 0);
		CurrentAction = 3;	
	}

	/// <summary>
	/// Sleeping leaves the cell unchanged; CurrentAction becomes the Sleeping code, 4.
	/// </summary>
	void ActionSleep()
	{
        if (CurrentAction != (int)ActionButton.ActionTypes.Action_SLEEP)
		{
			GetComponent<Animator>().SetInteger("CurrentAction",(int)CoddyActions.Sleeping);
			GetComponent<Animator>().Play("Sleep", 0);
		}
		CurrentAction = (int)CoddyActions.Sleeping;
	}

    /// <summary>
    /// Computes the cell one ahead and one level up. A JUMP slot (ByMethod true) always plays the
    /// jump animation. A step-down from ActionMove (ByMethod false) falls back to the walk
    /// animation when it fails. MoveK is the level the Coddy was walking at, kept when the
    /// step-down finds nothing to land on.
    /// </summary>
    void ActionJump(bool ByMethod, int MoveK)
    {
        bool Jump = true;
        switch (Mathf.RoundToInt(transform.localRotation.eulerAngles.y))
        {
            case 0:
                NewCoddyPosition = new MapCoords(CurrentCoddyPosition.i, CurrentCoddyPosition.j + 1, CurrentCoddyPosition.k + 1);
                break;
            case 270:
                NewCoddyPosition = new MapCoords(CurrentCoddyPosition.i - 1, CurrentCoddyPosition.j, CurrentCoddyPosition.k + 1);
                break;
            case 180:
                NewCoddyPosition = new MapCoords(CurrentCoddyPosition.i, CurrentCoddyPosition.j - 1, CurrentCoddyPosition.k + 1);
                break;
            case 90:
                NewCoddyPosition = new MapCoords(CurrentCoddyPosition.i + 1, CurrentCoddyPosition.j, CurrentCoddyPosition.k + 1);
                break;
        }
        bool MatrixError = false;
        if (NewCoddyPosition.i < 0 || NewCoddyPosition.i > 7 || NewCoddyPosition.j < 0 || NewCoddyPosition.j > 7)
        {
            MatrixError = true;
            Jump = false;
        }
        // If the cell above the target (level k + 2) is -2, the Coddy lands on the highest non -2
        // cell of the target column at or below k + 1; otherwise it stays put. Example of a
        // step-down: walking at k = 1 into -2 at (2, 3, 1), the target is (2, 3, 2); with -2 at
        // levels 3 and 1 and a block at 0, it lands on (2, 3, 0).
        if (NewCoddyPosition.k < 3 && !MatrixError)
			{
				if (MainFlow.CurrentLevel.Map[NewCoddyPosition.i, NewCoddyPosition.j, NewCoddyPosition.k+1] == -2) {
					
					bool FoundRaiseble = false;
					int NewK = NewCoddyPosition.k;
					for (int k = NewCoddyPosition.k; k >= 0; k--) {
						if (!FoundRaiseble && MainFlow.CurrentLevel.Map[NewCoddyPosition.i, NewCoddyPosition.j, k] != -2) {
							NewK = k;
							FoundRaiseble = true;
						}
					}
                    if (ResourcesCache.PathlessBlocks.IndexOf(MainFlow.CurrentLevel.Map[NewCoddyPosition.i, NewCoddyPosition.j, NewK]) != -1)
                    {
                        NewCoddyPosition = CurrentCoddyPosition;
                        Jump = false;
                    }
                    else
                    {
                        CurrentCoddyPosition = new MapCoords(NewCoddyPosition.i, NewCoddyPosition.j, NewK);                      
					}
					DestinationMove = new Vector3(
					MainFlow.GeneratedLevelStartPos.x + (CurrentCoddyPosition.i) * 3.5f, 
					MainFlow.GeneratedLevelStartPos.y + CurrentCoddyPosition.k * 1.8f + 1.7869f,
					MainFlow.GeneratedLevelStartPos.z + CurrentCoddyPosition.j * 3.5f);

					CurrentAction = 5;	
				}
				else 
				{
					DestinationMove = new Vector3(
					MainFlow.GeneratedLevelStartPos.x + (CurrentCoddyPosition.i) * 3.5f, 
					MainFlow.GeneratedLevelStartPos.y + CurrentCoddyPosition.k * 1.8f + 1.7869f,
					MainFlow.GeneratedLevelStartPos.z + CurrentCoddyPosition.j * 3.5f);
					CurrentAction = 5;		
				}
			} 
			else 
			{
				// Target at level 3 or higher, or off the grid: the column is searched from level
				// 3 down. If nothing is found, a k of 4 (jumping from level 3) is pulled back to
				// 3.
				bool FoundRaiseble = false;
				int NewK = NewCoddyPosition.k;
                if (!MatrixError)
                {
                    for (int k = 3; k >= 0; k--)
                    {
                        if (!FoundRaiseble && MainFlow.CurrentLevel.Map[NewCoddyPosition.i, NewCoddyPosition.j, k] != -2)
                        {
                            NewK = k;
                            FoundRaiseble = true;
                        }
                    }
                }
				if (NewK > 3) 
				{
					NewK--;
				}
                if (!MatrixError)
				{
                    if (ResourcesCache.PathlessBlocks.IndexOf(
                           MainFlow.CurrentLevel.Map[NewCoddyPosition.i, NewCoddyPosition.j, NewK]) != -1)
                    {
                        NewCoddyPosition = CurrentCoddyPosition;
                        Jump = false;
                    }
                    else
                    {
                        CurrentCoddyPosition = new MapCoords(NewCoddyPosition.i, NewCoddyPosition.j, NewK);
                    }
                }
                else 
                {
					CurrentCoddyPosition = new MapCoords(NewCoddyPosition.i, NewCoddyPosition.j, NewK);
                }
				DestinationMove = new Vector3(
					MainFlow.GeneratedLevelStartPos.x + (CurrentCoddyPosition.i) * 3.5f, 
					MainFlow.GeneratedLevelStartPos.y + CurrentCoddyPosition.k * 1.8f + 1.7869f,
					MainFlow.GeneratedLevelStartPos.z + CurrentCoddyPosition.j * 3.5f);
        }
        // A step-down with nothing under the target keeps the walking level MoveK (clamped to
        // 0..3) in that column and plays a walk. The next CheckingCoddyPosition then makes the
        // Coddy fall.
        if (CheckError(NewCoddyPosition) && !ByMethod)
        {
            Jump = false;
            if (MoveK > 3)
            {
                MoveK = 3;
            }
            if (MoveK < 0)
            {
                MoveK = 0;
            }
            CurrentCoddyPosition = new MapCoords(CurrentCoddyPosition.i, CurrentCoddyPosition.j, MoveK);
            DestinationMove = new Vector3(
                MainFlow.GeneratedLevelStartPos.x + (CurrentCoddyPosition.i) * 3.5f,
                MainFlow.GeneratedLevelStartPos.y + CurrentCoddyPosition.k * 1.8f + 1.7869f,
                MainFlow.GeneratedLevelStartPos.z + CurrentCoddyPosition.j * 3.5f);
        }
        // A JUMP slot shows the jump even when the Coddy stayed on its own cell.
        if (ByMethod)
        {
            Jump = true;
        }
        if (Jump)
        {
            GetComponent<Animator>().SetInteger("CurrentAction", 5);
            GetComponent<Animator>().Play("Jump", 0, 0.0f);
            CurrentAction = 5;
            if (ResourcesCache.SoundOn)
            {
                GetComponent<AudioSource>().loop = false;
                GetComponent<AudioSource>().clip = ResourcesCache.Jump;
                GetComponent<AudioSource>().Play();
            }
        }
        else
        {
            // Blocked landings and failed step-downs play a walk (CurrentAction 1) toward
            // DestinationMove.
            GetComponent<Animator>().SetInteger("CurrentAction", 1);
            GetComponent<Animator>().Play("Move", 0);
            CurrentAction = 1;            
        }
    }

	/// <summary>
	/// Plays Take and collects any star and any block on the Coddy's cell; with nothing there it
	/// switches to UseNothing (7). The position check runs right away, so the last star can end the
	/// level before the interpreter's wait is over.
	/// </summary>
	void ActionPickUp() {
		GetComponent<Animator>().SetInteger("CurrentAction", 6);
		GetComponent<Animator>().Play("Take", 0, 0.0f);
		CurrentAction = 6;

        HaveTake = false;
        CheckPickStar();
        CheckPickBlock();
        if (!HaveTake) 
        { 
			GetComponent<Animator>().SetInteger("CurrentAction", 7);
			GetComponent<Animator>().Play("UseNothing", 0, 0.0f);
			CurrentAction = 7;
        }
        CheckingCoddyPosition();
    }

	/// <summary>
	/// Acts on the Coddy's cell. Values 10, 11 and 12 teleport it to the other teleport of the
	/// blue, red or green tag; 15, 17 and 19 press a switch that toggles every door of that colour.
	/// Any other value plays UseNothing.
	/// </summary>
	void ActionUse() {

        bool UsePerformed = false;
        if (MainFlow.CurrentLevel.Map[CurrentCoddyPosition.i, CurrentCoddyPosition.j, CurrentCoddyPosition.k] == 10)
        {
            UsePerformed = true;
            GameObject TeleportStart = null;
            GameObject TeleportEnd = null;

            // The teleport at the Coddy's coordinates is the start; another object of that tag
            // with the same name becomes the destination.
            foreach (GameObject TeleportObject in GameObject.FindGameObjectsWithTag("BlueTeleport"))
            {
                if (TeleportObject.name == "BlueTeleport")
                {
                    if (TeleportObject.GetComponent<GameBlock>().BlockCoords.i == CurrentCoddyPosition.i
                        && TeleportObject.GetComponent<GameBlock>().BlockCoords.j == CurrentCoddyPosition.j
                        && TeleportObject.GetComponent<GameBlock>().BlockCoords.k == CurrentCoddyPosition.k)
                    {
                        TeleportStart = TeleportObject;
                    }
                    else
                    {
                        TeleportEnd = TeleportObject;
                        TeleportDestination = TeleportEnd.GetComponent<GameBlock>().BlockCoords;
                    }
                }
            }

            GetComponent<Animator>().SetInteger("CurrentAction", 71);
            GetComponent<Animator>().Play("Teleport", 0, 0.0f);
            // CurrentAction 0 means Update runs no tween; the model moves to the destination at
            // the next NormalizePosition.
            CurrentCoddyPosition = TeleportDestination;
            NewCoddyPosition = TeleportDestination;
            CurrentAction = 0;
            if (ResourcesCache.SoundOn)
            {
                MainFlow.GetComponent<AudioSource>().PlayOneShot(ResourcesCache.Teleport);
            }
            TeleportStart.GetComponent<Animator>().Play("TeleportStart", 0, 0.0f);
            TeleportEnd.GetComponent<Animator>().Play("TeleportEnd", 0, 0.0f);
            return;
        }
        if (MainFlow.CurrentLevel.Map[CurrentCoddyPosition.i, CurrentCoddyPosition.j, CurrentCoddyPosition.k] == 11)
        {
            UsePerformed = true;
            GameObject TeleportStart = null;
            GameObject TeleportEnd = null;

            foreach (GameObject TeleportObject in GameObject.FindGameObjectsWithTag("RedTeleport"))
            {
                if (TeleportObject.name == "RedTeleport")
                {
                    if (TeleportObject.GetComponent<GameBlock>().BlockCoords.i == CurrentCoddyPosition.i
                        && TeleportObject.GetComponent<GameBlock>().BlockCoords.j == CurrentCoddyPosition.j
                        && TeleportObject.GetComponent<GameBlock>().BlockCoords.k == CurrentCoddyPosition.k)
                    {
                        TeleportStart = TeleportObject;
                    }
                    else
                    {
                        TeleportEnd = TeleportObject;
                        TeleportDestination = TeleportEnd.GetComponent<GameBlock>().BlockCoords;
                    }
                }
            }
            CurrentCoddyPosition = TeleportDestination;
            NewCoddyPosition = TeleportDestination;
            CurrentAction = 0;
            GetComponent<Animator>().SetInteger("CurrentAction", 71);
            GetComponent<Animator>().Play("Teleport", 0, 0.0f);
            if (ResourcesCache.SoundOn)
            {
                MainFlow.GetComponent<AudioSource>().PlayOneShot(ResourcesCache.Teleport);
            }
            TeleportStart.GetComponent<Animator>().Play("TeleportStart", 0, 0.0f);
            TeleportEnd.GetComponent<Animator>().Play("TeleportEnd", 0, 0.0f);
            return;
        }
        if (MainFlow.CurrentLevel.Map[CurrentCoddyPosition.i, CurrentCoddyPosition.j, CurrentCoddyPosition.k] == 12)
        {
            UsePerformed = true;
            GameObject TeleportStart = null;
            GameObject TeleportEnd = null;

            foreach (GameObject TeleportObject in GameObject.FindGameObjectsWithTag("GreenTeleport"))
            {
                if (TeleportObject.name == "GreenTeleport")
                {
                    if (TeleportObject.GetComponent<GameBlock>().BlockCoords.i == CurrentCoddyPosition.i
                        && TeleportObject.GetComponent<GameBlock>().BlockCoords.j == CurrentCoddyPosition.j
                        && TeleportObject.GetComponent<GameBlock>().BlockCoords.k == CurrentCoddyPosition.k)
                    {
                        TeleportStart = TeleportObject;
                    }
                    else
                    {
                        TeleportEnd = TeleportObject;
                        TeleportDestination = TeleportEnd.GetComponent<GameBlock>().BlockCoords;
                    }
                }
            }
            CurrentCoddyPosition = TeleportDestination;
            NewCoddyPosition = TeleportDestination;
            CurrentAction = 0;
            GetComponent<Animator>().SetInteger("CurrentAction", 71);
            GetComponent<Animator>().Play("Teleport", 0, 0.0f);
            if (ResourcesCache.SoundOn)
            {
                MainFlow.GetComponent<AudioSource>().PlayOneShot(ResourcesCache.Teleport);
            }
            TeleportStart.GetComponent<Animator>().Play("TeleportStart", 0, 0.0f);
            TeleportEnd.GetComponent<Animator>().Play("TeleportEnd", 0, 0.0f);
            return;
        }
        // A blue switch: the switch block at the Coddy's cell, if GameFlow finds it, plays its
        // press animation.
        if (MainFlow.CurrentLevel.Map[CurrentCoddyPosition.i, CurrentCoddyPosition.j, CurrentCoddyPosition.k] == 15)
        {
            GameObject FoundBlock = MainFlow.FoundBlockByCoord(CurrentCoddyPosition);
            if (FoundBlock != null)
            {
                FoundBlock.GetComponent<Animator>().Play("PushDown", 0, 0.0f);
            }
            UsePerformed = true;
            // Each door of this colour flips on its own. Closing a door asks every Coddy whether
            // it stands in that door's cell.
            foreach (GameObject DoorObject in GameObject.FindGameObjectsWithTag("BlueDoor"))
            {
                if (DoorObject.GetComponent<Animator>().GetBool("Openned") == false)
                {
                    GetComponent<AudioSource>().loop = false;
                    GetComponent<AudioSource>().clip = ResourcesCache.DoorOpen;
                    GetComponent<AudioSource>().Play();

                    DoorObject.GetComponent<Animator>().SetBool("Openned", true);
                    // 160 marks an opened door cell; closing writes back 16, 18 or 20
                    // per colour, which ActionCreateBlock also refuses to build on.
                    MainFlow.CurrentLevel.Map[DoorObject.GetComponent<GameBlock>().BlockCoords.i, DoorObject.GetComponent<GameBlock>().BlockCoords.j, DoorObject.GetComponent<GameBlock>().BlockCoords.k] = 160;
                }
                else
                {
                    GetComponent<AudioSource>().loop = false;
                    GetComponent<AudioSource>().clip = ResourcesCache.DoorOpen;
                    GetComponent<AudioSource>().Play();

                    DoorObject.GetComponent<Animator>().SetBool("Openned", false);
                    MainFlow.CurrentLevel.Map[DoorObject.GetComponent<GameBlock>().BlockCoords.i, DoorObject.GetComponent<GameBlock>().BlockCoords.j, DoorObject.GetComponent<GameBlock>().BlockCoords.k] = 16;

                    if (MainFlow.BlueCoddy != null)
                    {
                        MainFlow.BlueCoddy.GetComponent<Coddy>().CheckCoddyInClosedDoor(DoorObject.GetComponent<GameBlock>().BlockCoords);
                    }
                    if (MainFlow.RedCoddy != null)
                    {
                        MainFlow.RedCoddy.GetComponent<Coddy>().CheckCoddyInClosedDoor(DoorObject.GetComponent<GameBlock>().BlockCoords);
                    }
                    if (MainFlow.GreenCoddy != null)
                    {
                        MainFlow.GreenCoddy.GetComponent<Coddy>().CheckCoddyInClosedDoor(DoorObject.GetComponent<GameBlock>().BlockCoords);
                    }
                }
            }

            // CurrentAction 0 keeps Update from moving the model while the Take animation plays.
            CurrentAction = 0;
            GetComponent<Animator>().SetInteger("CurrentAction", 6);
            GetComponent<Animator>().Play("Take", 0, 0.0f);
        }
        if (MainFlow.CurrentLevel.Map[CurrentCoddyPosition.i, CurrentCoddyPosition.j, CurrentCoddyPosition.k] == 17)
        {
            GameObject FoundBlock = MainFlow.FoundBlockByCoord(CurrentCoddyPosition);
            if (FoundBlock != null)
            {
                FoundBlock.GetComponent<Animator>().Play("PushDown", 0, 0.0f);
            }
            UsePerformed = true;
            foreach (GameObject DoorObject in GameObject.FindGameObjectsWithTag("RedDoor"))
            {
                if (DoorObject.GetComponent<Animator>().GetBool("Openned") == false)
                {
                    GetComponent<AudioSource>().loop = false;
                    GetComponent<AudioSource>().clip = ResourcesCache.DoorOpen;
                    GetComponent<AudioSource>().Play();

                    DoorObject.GetComponent<Animator>().SetBool("Openned", true);
                    MainFlow.CurrentLevel.Map[DoorObject.GetComponent<GameBlock>().BlockCoords.i, DoorObject.GetComponent<GameBlock>().BlockCoords.j, DoorObject.GetComponent<GameBlock>().BlockCoords.k] = 160;
                }
                else
                {
                    GetComponent<AudioSource>().loop = false;
                    GetComponent<AudioSource>().clip = ResourcesCache.DoorOpen;
                    GetComponent<AudioSource>().Play();

                    DoorObject.GetComponent<Animator>().SetBool("Openned", false);
                    MainFlow.CurrentLevel.Map[DoorObject.GetComponent<GameBlock>().BlockCoords.i, DoorObject.GetComponent<GameBlock>().BlockCoords.j, DoorObject.GetComponent<GameBlock>().BlockCoords.k] = 18;

                    if (MainFlow.BlueCoddy != null)
                    {
                        MainFlow.BlueCoddy.GetComponent<Coddy>().CheckCoddyInClosedDoor(DoorObject.GetComponent<GameBlock>().BlockCoords);
                    }
                    if (MainFlow.RedCoddy != null)
                    {
                        MainFlow.RedCoddy.GetComponent<Coddy>().CheckCoddyInClosedDoor(DoorObject.GetComponent<GameBlock>().BlockCoords);
                    }
                    if (MainFlow.GreenCoddy != null)
                    {
                        MainFlow.GreenCoddy.GetComponent<Coddy>().CheckCoddyInClosedDoor(DoorObject.GetComponent<GameBlock>().BlockCoords);
                    }
                }
            }

            CurrentAction = 0;
            GetComponent<Animator>().SetInteger("CurrentAction", 6);
            GetComponent<Animator>().Play("Take", 0, 0.0f);

        }
        if (MainFlow.CurrentLevel.Map[CurrentCoddyPosition.i, CurrentCoddyPosition.j, CurrentCoddyPosition.k] == 19)
        {
            GameObject FoundBlock = MainFlow.FoundBlockByCoord(CurrentCoddyPosition);
            if (FoundBlock != null)
            {
                FoundBlock.GetComponent<Animator>().Play("PushDown", 0, 0.0f);
            }
            UsePerformed = true;
            foreach (GameObject DoorObject in GameObject.FindGameObjectsWithTag("GreenDoor"))
            {
                if (DoorObject.GetComponent<Animator>().GetBool("Openned") == false)
                {
                    GetComponent<AudioSource>().loop = false;
                    GetComponent<AudioSource>().clip = ResourcesCache.DoorOpen;
                    GetComponent<AudioSource>().Play();

                    DoorObject.GetComponent<Animator>().SetBool("Openned", true);
                    MainFlow.CurrentLevel.Map[DoorObject.GetComponent<GameBlock>().BlockCoords.i, DoorObject.GetComponent<GameBlock>().BlockCoords.j, DoorObject.GetComponent<GameBlock>().BlockCoords.k] = 160;
                }
                else
                {
                    DoorObject.GetComponent<Animator>().SetBool("Openned", false);
                    GetComponent<AudioSource>().loop = false;
                    GetComponent<AudioSource>().clip = ResourcesCache.DoorOpen;
                    GetComponent<AudioSource>().Play();

                    MainFlow.CurrentLevel.Map[DoorObject.GetComponent<GameBlock>().BlockCoords.i, DoorObject.GetComponent<GameBlock>().BlockCoords.j, DoorObject.GetComponent<GameBlock>().BlockCoords.k] = 20;
                    if (MainFlow.BlueCoddy != null)
                    {
                        MainFlow.BlueCoddy.GetComponent<Coddy>().CheckCoddyInClosedDoor(DoorObject.GetComponent<GameBlock>().BlockCoords);
                    }
                    if (MainFlow.RedCoddy != null)
                    {
                        MainFlow.RedCoddy.GetComponent<Coddy>().CheckCoddyInClosedDoor(DoorObject.GetComponent<GameBlock>().BlockCoords);
                    }
                    if (MainFlow.GreenCoddy != null)
                    {
                        MainFlow.GreenCoddy.GetComponent<Coddy>().CheckCoddyInClosedDoor(DoorObject.GetComponent<GameBlock>().BlockCoords);
                    }
                }
            }
            CurrentAction = 0;
            GetComponent<Animator>().SetInteger("CurrentAction", 6);
            GetComponent<Animator>().Play("Take", 0, 0.0f);

        }


        // None of the cell values above matched, so the Coddy plays UseNothing.
        if (!UsePerformed)
        {
            GetComponent<Animator>().SetInteger("CurrentAction", 7);
            GetComponent<Animator>().Play("UseNothing", 0, 0.0f);
            CurrentAction = 7;
        }
    }

	/// <summary>
	/// Called on every Coddy when a door closes. A Coddy standing in the door's cell dies, and the
	/// run ends with ALGORITM_ERROR.
	/// </summary>
	public void CheckCoddyInClosedDoor(MapCoords DoorCoords)
	{
		if (CurrentCoddyPosition.i == DoorCoords.i
            && CurrentCoddyPosition.j == DoorCoords.j
            && CurrentCoddyPosition.k == DoorCoords.k)
		{
			IsDead = true;
			StopAllAction();
			MainFlow.ALGORITM_ERROR();
			RaiseActionPictureError();
        }
    }

    /// <summary>
    /// Builds a block in the cell ahead when possible. The cell ahead at the Coddy's level is used
    /// when it holds -2 or -1; otherwise the cell one level up is used if it is -2. A door value
    /// below, a Coddy in the way, or no collected blocks refuse the build with the NoNo animation
    /// (81).
    /// </summary>
    IEnumerator ActionCreateBlock()
    {
        MapCoords CreationPosition = CurrentCoddyPosition;
		bool FoundCreationPosition = false;
        switch (Mathf.RoundToInt(transform.localRotation.eulerAngles.y))
        {
			case 0:
                CreationPosition = new MapCoords(CurrentCoddyPosition.i, CurrentCoddyPosition.j + 1, CurrentCoddyPosition.k);
                break;
			case 270:
				CreationPosition = new MapCoords(CurrentCoddyPosition.i - 1, CurrentCoddyPosition.j, CurrentCoddyPosition.k);
                break;
			case 180:
                CreationPosition = new MapCoords(CurrentCoddyPosition.i, CurrentCoddyPosition.j - 1, CurrentCoddyPosition.k);
                break;
			case 90:
                CreationPosition = new MapCoords(CurrentCoddyPosition.i + 1, CurrentCoddyPosition.j, CurrentCoddyPosition.k);
                break;
        }
		bool MatrixError = false;
        if (CreationPosition.i < 0 || CreationPosition.i > 7 || CreationPosition.j < 0 || CreationPosition.j > 7)
        {
            MatrixError = true;
        }
		if (!MatrixError) 
		{
			if (MainFlow.CurrentLevel.Map[CreationPosition.i, CreationPosition.j, CreationPosition.k] == -2 
                || MainFlow.CurrentLevel.Map[CreationPosition.i, CreationPosition.j, CreationPosition.k] == -1)
			{
				FoundCreationPosition = true;
			}
			// Example: at (1, 1, 0) facing yaw 90, with a solid cell at (2, 1, 0) and -2 at (2, 1,
			// 1), the block goes to (2, 1, 1).
			if (CreationPosition.k < 3 && !FoundCreationPosition 
                && MainFlow.CurrentLevel.Map[CreationPosition.i, CreationPosition.j, CreationPosition.k + 1] == -2)
			{
				CreationPosition = new MapCoords(CreationPosition.i, CreationPosition.j, CreationPosition.k + 1);
				FoundCreationPosition = true;
			}

			// Building on a door cell (16, 18, 20, or 160 when open) is refused. At level 0 there
			// is no cell below, so the target cell itself is tested.
			if (CreationPosition.k > 0)
			{
				if (MainFlow.CurrentLevel.Map[CreationPosition.i, CreationPosition.j, CreationPosition.k - 1] == 16
					|| MainFlow.CurrentLevel.Map[CreationPosition.i, CreationPosition.j, CreationPosition.k - 1] == 18
					|| MainFlow.CurrentLevel.Map[CreationPosition.i, CreationPosition.j, CreationPosition.k - 1] == 20
					|| MainFlow.CurrentLevel.Map[CreationPosition.i, CreationPosition.j, CreationPosition.k - 1] == 160
					)
				{
					FoundCreationPosition = false;
				}
			}
			else if (MainFlow.CurrentLevel.Map[CreationPosition.i, CreationPosition.j, CreationPosition.k] == 16
					|| MainFlow.CurrentLevel.Map[CreationPosition.i, CreationPosition.j, CreationPosition.k] == 18
					|| MainFlow.CurrentLevel.Map[CreationPosition.i, CreationPosition.j, CreationPosition.k] == 20
					|| MainFlow.CurrentLevel.Map[CreationPosition.i, CreationPosition.j, CreationPosition.k] == 160
					)
			{
				FoundCreationPosition = false;
			}

			// One fixed update passes before the other Coddies' positions are compared.
			yield return new WaitForFixedUpdate();

			if (FoundCreationPosition)
			{
				if (MainFlow.BlueCoddy != null)
				{
					// A Coddy whose current or pending cell is directly under the new block stands
					// in its space: at k - 1 its y is (k - 1) × 1.8 + 1.7869, within 0.02 of the
					// block's k × 1.8.
					if ((MainFlow.BlueCoddy.GetComponent<Coddy>().CurrentCoddyPosition.i == CreationPosition.i 
                         && MainFlow.BlueCoddy.GetComponent<Coddy>().CurrentCoddyPosition.j == CreationPosition.j 
                         && MainFlow.BlueCoddy.GetComponent<Coddy>().CurrentCoddyPosition.k == CreationPosition.k - 1)
                         || (MainFlow.BlueCoddy.GetComponent<Coddy>().NewCoddyPosition.i == CreationPosition.i
						 && MainFlow.BlueCoddy.GetComponent<Coddy>().NewCoddyPosition.j == CreationPosition.j
						 && MainFlow.BlueCoddy.GetComponent<Coddy>().NewCoddyPosition.k == CreationPosition.k - 1)
						 )
					{
						FoundCreationPosition = false;
					}
				}
				if (MainFlow.RedCoddy != null)
				{
					if ((MainFlow.RedCoddy.GetComponent<Coddy>().CurrentCoddyPosition.i == CreationPosition.i 
                         && MainFlow.RedCoddy.GetComponent<Coddy>().CurrentCoddyPosition.j == CreationPosition.j 
                         && MainFlow.RedCoddy.GetComponent<Coddy>().CurrentCoddyPosition.k == CreationPosition.k - 1)
                         || (MainFlow.RedCoddy.GetComponent<Coddy>().NewCoddyPosition.i == CreationPosition.i
						 && MainFlow.RedCoddy.GetComponent<Coddy>().NewCoddyPosition.j == CreationPosition.j
						 && MainFlow.RedCoddy.GetComponent<Coddy>().NewCoddyPosition.k == CreationPosition.k - 1)
						 )
					{
						FoundCreationPosition = false;
					}
				}
				if (MainFlow.GreenCoddy != null)
				{
					if ((MainFlow.GreenCoddy.GetComponent<Coddy>().CurrentCoddyPosition.i == CreationPosition.i 
                         && MainFlow.GreenCoddy.GetComponent<Coddy>().CurrentCoddyPosition.j == CreationPosition.j 
                         && MainFlow.GreenCoddy.GetComponent<Coddy>().CurrentCoddyPosition.k == CreationPosition.k - 1)
                         || (MainFlow.GreenCoddy.GetComponent<Coddy>().NewCoddyPosition.i == CreationPosition.i
						 && MainFlow.GreenCoddy.GetComponent<Coddy>().NewCoddyPosition.j == CreationPosition.j
						 && MainFlow.GreenCoddy.GetComponent<Coddy>().NewCoddyPosition.k == CreationPosition.k - 1)
						 )
					{
						FoundCreationPosition = false;
					}
				}
			}
		}
		else 
		{
			FoundCreationPosition = false;
		}

		// Tested last, so having no collected block refuses even a valid cell.
		if (MainFlow.BlockToCreateCount == 0) 
		{ 
			FoundCreationPosition = false;
        }


        if (!FoundCreationPosition)
        {
			GetComponent<Animator>().SetInteger("CurrentAction", 81);
			GetComponent<Animator>().Play("NoNo", 0, 0.0f);
			CurrentAction = 81;
        }
        else
        {
            // Building over a panel cell (70, 71 or 72 below) lets GameFlow activate the blue, red
            // or green doors.
            if (CreationPosition.k > 0)
            {
                MapCoords CheckPanelPosition = new MapCoords(CreationPosition.i, CreationPosition.j, CreationPosition.k - 1);
                if (MainFlow.CurrentLevel.Map[CheckPanelPosition.i, CheckPanelPosition.j, CheckPanelPosition.k] == 70
                    || MainFlow.CurrentLevel.Map[CheckPanelPosition.i, CheckPanelPosition.j, CheckPanelPosition.k] == 71
                    || MainFlow.CurrentLevel.Map[CheckPanelPosition.i, CheckPanelPosition.j, CheckPanelPosition.k] == 72)
                {
                    int SelectedPanel = MainFlow.CurrentLevel.Map[CheckPanelPosition.i, CheckPanelPosition.j, CheckPanelPosition.k];
                    switch (SelectedPanel)
                    {
                        case 70:
                            MainFlow.ActivateDoorPanel("BlueDoor", gameObject);
                            break;
                        case 71:
                            MainFlow.ActivateDoorPanel("RedDoor", gameObject);
                            break;
                        case 72:
                            MainFlow.ActivateDoorPanel("GreenDoor", gameObject);
                            break;
                    }
                }
            }
            // The map cell becomes 0, and the other Coddies re-level through
            // SetAllCoddyCheckDestination in case they are walking into this column.
            MainFlow.CurrentLevel.Map[CreationPosition.i, CreationPosition.j, CreationPosition.k] = 0;
            SetAllCoddyCheckDestination();
            MainFlow.BlockToCreateCount--;
            GetComponent<Animator>().SetInteger("CurrentAction", 6);
            GetComponent<Animator>().Play("Take", 0, 0.0f);
            CurrentAction = 6;

            // Placed without the 1.7869 lift that Coddies get, so a Coddy later standing on this
            // cell appears on top of it.
            GameObject LevelCell = Instantiate(ResourcesCache.MyCreatedBlock,
                new Vector3(
                MainFlow.GeneratedLevelStartPos.x + (CreationPosition.i) * 3.5f,
                MainFlow.GeneratedLevelStartPos.y + CreationPosition.k * 1.8f,
                MainFlow.GeneratedLevelStartPos.z + CreationPosition.j * 3.5f),
                Quaternion.identity) as GameObject;
            // Marked as Created so GameBlock can tell it apart from blocks the level started with.
            LevelCell.GetComponent<GameBlock>().BlockState = GameBlock.BlockStates.Created;
            LevelCell.transform.parent = MainFlow.Map.transform;
            LevelCell.GetComponent<GameBlock>().BlockCoords = CreationPosition;
            LevelCell.name = "MyCreatedBlock";
            LevelCell.tag = "MyCreatedBlock";

            if (ResourcesCache.SoundOn)
                {
                    GetComponent<AudioSource>().loop = false;
                    GetComponent<AudioSource>().clip = ResourcesCache.CreateBlock;
                    GetComponent<AudioSource>().Play();
                }
            }
        }

	/// <summary>
	/// Takes every star whose StarPosition equals the Coddy's cell. Unparenting it from AllStars is
	/// what makes CheckStars count it as taken, and GameFlow is told after each pick.
	/// </summary>
	void CheckPickStar() 
	{
		foreach(Transform StarObj in MainFlow.AllStars.transform) 
		{
			if(StarObj.GetComponent<Star>().StarPosition.i == CurrentCoddyPosition.i
			&& StarObj.GetComponent<Star>().StarPosition.j == CurrentCoddyPosition.j
			&& StarObj.GetComponent<Star>().StarPosition.k == CurrentCoddyPosition.k)
			{
				GetComponent<AudioSource>().loop = false;
				GetComponent<AudioSource>().clip = ResourcesCache.PickUp;
				GetComponent<AudioSource>().Play();
                HaveTake = true;
				StarObj.transform.parent = null;
				StarObj.GetComponent<Animator>().SetBool("StarTaken", true);
				MainFlow.CheckFinishReady();
			}
		}
	}

    /// <summary>
    /// Each block picked up here adds one to BlockToCreateCount, which ActionCreateBlock spends.
    /// </summary>
    void CheckPickBlock()
    {
        foreach (Transform BlockObj in MainFlow.AllBlockToCreate.transform)
        {
            if (BlockObj.GetComponent<BlockToCreation>().BlockPosition.i == CurrentCoddyPosition.i
            && BlockObj.GetComponent<BlockToCreation>().BlockPosition.j == CurrentCoddyPosition.j
            && BlockObj.GetComponent<BlockToCreation>().BlockPosition.k == CurrentCoddyPosition.k)
            {
                HaveTake = true;
                BlockObj.transform.parent = null;
                BlockObj.GetComponent<Animator>().SetBool("BlockTaken", true);
                GetComponent<AudioSource>().loop = false;
                GetComponent<AudioSource>().clip = ResourcesCache.PickUp;
                GetComponent<AudioSource>().Play();
                MainFlow.BlockToCreateCount++;
            }
        }
    }

    #endregion

    /// <summary>
    /// Applies ResourcesCache's speeds to the step wait, the movement and the animator, and marks
    /// the Coddy idle.
    /// </summary>
    public void SetSpeed() 
    {
        CoddyCourutineTime = ResourcesCache.CourutineTime;
        CurrentAction = 0;
        MovingSpeed = ResourcesCache.MovingCoddySpeed;
        GetComponent<Animator>().speed = ResourcesCache.AnimatorSpeed;
    }

    /// <summary>
    /// Puts the Coddy back to its pre-run state. The marker is destroyed, highlights and all flags
    /// are cleared, the stack is emptied, animator parameters are reset, and the model is placed at
    /// the start cell and rotation. Start calls it before CoddyWindow or the marker exist, hence
    /// the null checks.
    /// </summary>
    public void ResetAlgorithms() 
    {        
        if (ExecutionAccess != null)
        {
            Destroy(ExecutionAccess);
        }
        if (CoddyWindow != null)
        {
            CoddyWindow.CurrentHighLightList.Clear();            
            CoddyWindow.ClearHighLight();
        }
        EnterBreakPoint = false;
        StopAllAction();
        FallDown = false;
        IsDead = false;
        IsWin = false;
        CoddyCollision = false;
        FoundCycleProcedure = false;
        ActionStack.Clear();

        CurrentAction = 0;
        GetComponent<Animator>().SetBool("Win", false);
        GetComponent<Animator>().SetBool("CompilationError", false);
        GetComponent<Animator>().SetBool("Dead", false);
        GetComponent<Animator>().SetInteger("CurrentAction", 0);
        GetComponent<Animator>().SetBool("Compile", false);
        GetComponent<Animator>().SetBool("Selected", false);
        GetComponent<Animator>().SetInteger("StayAnim", 0);
        GetComponent<Animator>().speed = 1;

        // The CollisionEnabled object held by GameFlow is destroyed by whichever Coddy resets
        // first.
        if (MainFlow.CollisionEnabled != null)
        {
            Destroy(MainFlow.CollisionEnabled);
        }

        CurrentCoddyPosition = StartCoddyPosition;
        transform.localPosition = new Vector3(
                    MainFlow.GeneratedLevelStartPos.x + (StartCoddyPosition.i) * 3.5f,
                    MainFlow.GeneratedLevelStartPos.y + StartCoddyPosition.k * 1.8f + 1.7869f,
                    MainFlow.GeneratedLevelStartPos.z + StartCoddyPosition.j * 3.5f);
        // Restores the start rotation, which fixes the direction of the first move of the next
        // run.
        transform.localRotation = CoddyStartRotation;
        GetComponent<Animator>().Play("Start", 0);
    }

    /// <summary>
    /// One frame of ActionStack. ActionType is the ActionTypes value of the list being run, and
    /// ActionIndex is the next slot to run. IndexFOR holds the remaining repeats for a FOR frame,
    /// the branch (1 = A, 2 = B) for an IF frame, and 0 for Main and procedures.
    /// </summary>
    private class ActionStackValue
    {
        public ActionStackValue(int ActionType_, int ActionIndex_)
        {
            this._ActionType = ActionType_;
            this._ActionIndex = ActionIndex_;
            this._IndexFOR = 0;
        }
        
        public ActionStackValue(int ActionType_, int ActionIndex_ , int Index_For_)
        {
            this._ActionType = ActionType_;
            this._ActionIndex = ActionIndex_;
            this._IndexFOR = Index_For_;
        }

        private int _ActionType;
        /// <summary>
        /// Fixed at construction; ResetStack switches on it to pick which interpreter to restart.
        /// </summary>
        public int ActionType
        {
            get
            {
                return this._ActionType;
            }
        }

        private int _ActionIndex;
        /// <summary>
        /// Advanced by the interpreters before each slot runs, and set back to 1 by ResetStack for
        /// a FOR pass.
        /// </summary>
        public int ActionIndex
        {
            get
            {
                return this._ActionIndex;
            }
            set
            {
                this._ActionIndex = value;
            }
        }

        private int _IndexFOR;
        /// <summary>
        /// Decremented by ResetStack on each FOR pass; the frame is popped when it reaches 0 or
        /// less.
        /// </summary>
        public int IndexFOR
        {
            get
            {
                return this._IndexFOR;
            }
            set
            {
                this._IndexFOR = value;
            }
        }
    }	
}
