/*
 * Drives one instruction button that can be picked from a palette, dragged into an algorithm list,
 * tapped or long-pressed, and removed again. Each frame, Update plays the drop-in slide, stops on
 * pause, handles releases in CheckButtonUp, moves the dragged copy and its insertion highlight,
 * slides realigned buttons, and starts a press timer on mouse-down. LateUpdate drops and destroys
 * recreated buttons. When a press lasts past MainFlow.TimeToCreateMethodDuplicate, it either
 * spawns a dragged copy or lifts the button out of its algorithm. State shared between buttons
 * lives on GameFlow, mainly SelectedMethod (the one dragged object), InsertToAlgorithmHighLight,
 * IfAddPosition and ActiveControlWindow.
 */
using UnityEngine;

public class ActionButton : MonoBehaviour {

    /// <summary>
    /// Several members are aliases with the same numeric value as a base member, for example
    /// Action_MOVE, MoveToForward and MoveForward are all 1. A switch on a value therefore matches
    /// the base-name case. Algorithm_Main is 0 and Null is -1, and neither has a prefab in
    /// CreateToAlgoMethod.
    /// </summary>
    public enum ActionTypes
    {
        MoveForward = 1,
        TurnLeft = 2,
        TurnRight = 3,
        Sleep = 4,
        Jump = 5,
        PickUp = 6,
        Use = 7,
        CreateBlock = 8,
        Algorithm_Main = 0,
        Algorithm_Proc1 = 9,
        Algorithm_Proc2 = 10,
        Algorithm_Proc3 = 11,
        Algorithm_IF = 13,
        Algorithm_For = 12, 
        Null = -1,
        Action_MOVE = MoveForward,
        Action_LEFT = TurnLeft,
        Action_RIGHT = TurnRight,
        Action_SLEEP = Sleep,
        Action_JUMP = Jump,
        Action_TAKE = PickUp,
        Action_USE = Use,
        Action_CREATE = CreateBlock,
        MoveToForward = MoveForward
    }

    /// <summary>
    /// Selects the prefab that CreateToAlgoMethod instantiates and the layout that LayoutRecreate
    /// switches to. CheckButtonUp compares it with the dragged copy's type.
    /// </summary>
    public ActionTypes ActionType;
    public int ActionID;

    /// <summary>
    /// Used only by LayoutRecreate and not assigned in this class, so it must be set from outside
    /// before a WindowSelection button is released.
    /// </summary>
    public ControlWindow SenderWindow;
    /// <summary>
    /// Assigned in Start by looking up the object named "GameFlow", so it is unset until Start has
    /// run.
    /// </summary>
    public GameFlow MainFlow;

    /// <summary>
    /// Created slides the button to y 0.88 and then becomes Normal. ReCreated falls and is
    /// destroyed. Normal is a palette button, InAlgorithm is placed in a list, and ToAlgorithm is
    /// the copy being dragged. InAlghoritmRealign slides to NewPosition and then becomes
    /// InAlgorithm. WindowSelection buttons switch the algorithm layout.
    /// </summary>
    public enum ActionStates
    {
        Created,
        ReCreated,
        Normal,
        InAlgorithm,
        ToAlgorithm, 
        InAlghoritmRealign, 
        WindowSelection
    }

    public ActionStates ActionState = ActionStates.Normal;
    /// <summary>
    /// Position of this button in its algorithm list, or -1 when it is in none. It is passed to
    /// RealignsAlghoritms and InsertMethod and compared with SelectedAlgorithmList.Count - 1.
    /// </summary>
    public int IndexInAlgorithm = -1;

    public Vector3 OldPosition;
    /// <summary>
    /// Target that Update slides toward while the state is InAlghoritmRealign. It is set from
    /// outside.
    /// </summary>
    public Vector3 NewPosition;

    /// <summary>
    /// Press tracking: ClickState is 0 when idle, 1 after a mouse-down on this button and 2 once
    /// the long-press time has passed. Tap handling in CheckButtonUp requires 1, so a long press
    /// never also counts as a tap.
    /// </summary>
    float ClickTime;
    bool ClickTimerEnable;
    int ClickState;

    void Start()
    {
        MainFlow = GameObject.Find("GameFlow").GetComponent<GameFlow>();
    }

	void Update () 
	{

        // Runs before the pause check, so the drop-in finishes even while paused. The step is
        // smoothDeltaTime * 20 per frame, about 0.33 units at 60 fps. The state flips to Normal
        // within 0.0001 of y 0.88.
        if (ActionState == ActionStates.Created)
        {
            Vector3 NewPos = transform.localPosition;
            Vector3 TargetPosition = new Vector3(NewPos.x, 0.88f, NewPos.z);
            transform.localPosition = Vector3.MoveTowards(NewPos, TargetPosition, Time.smoothDeltaTime * 20);
            if (Vector3.Distance(transform.localPosition, TargetPosition) <= 0.0001f)
            {
                ActionState = ActionStates.Normal;
            }
        }

        // While paused, no press, drag or realign handling happens here; LateUpdate still runs.
        if (MainFlow.IsPaused == true)
        {
            return;
        }

        if (!MainFlow.LevelIsRestarting)
        {

            // Releases are handled before the drag update and mouse-down check, so a drop is
            // processed in the same frame as the mouse-up.
            CheckButtonUp();

            MovingSelectedMethodWithHighLight();

            if (ActionState == ActionStates.InAlghoritmRealign)
            {
                // The step is proportional to the remaining distance, so the slide eases out. For
                // example, a distance of 1 at 60 fps gives a step of 1/60 * 1 * 15 = 0.25. It
                // snaps to InAlgorithm within 0.001.
                transform.localPosition = Vector3.MoveTowards(transform.localPosition, NewPosition, Time.deltaTime * Vector3.Distance(transform.localPosition, NewPosition) * 15);
                if (Vector3.Distance(transform.localPosition, NewPosition) <= 0.001f)
                {
                    ActionState = ActionStates.InAlgorithm;
                }
            }

            // Every ActionButton runs this test, but only the one whose collider is returned by
            // the hit test starts its timer. The mask ~(1 << 11) tests every layer except 11.
            if (Input.GetMouseButtonDown(0))
            {
                Vector3 TouchPosition = MainFlow.InterfaceCamera.ScreenToWorldPoint(Input.mousePosition);
                Vector2 touchPos = new Vector2(TouchPosition.x, TouchPosition.y);
                int layerMask = 1 << 11;
                layerMask = ~layerMask;

                Collider2D InterfaceObject = Physics2D.OverlapPoint(touchPos, layerMask);

                if (InterfaceObject)
                {
                    // This compares the hit collider's object with this button.
                    if (InterfaceObject.GetComponent<Collider2D>().gameObject == this.gameObject)
                    {
                        if (ResourcesCache.SoundOn == true)
                        {
                            MainFlow.GetComponent<AudioSource>().PlayOneShot(ResourcesCache.Click);
                        }
                        // Cleared again in LateUpdate on mouse-up.
                        MainFlow.InterfaceButtonClick = true;
                        
                        ClickTimerEnable = true;
                        ClickTime = Time.time;
                        ClickState = 1;
                    }
                }
            }
        }

    }

    /// <summary>
    /// Runs without the pause check, so falling buttons and long-press timers keep working while
    /// paused.
    /// </summary>
    void LateUpdate()
    {

        if (ActionState == ActionStates.ReCreated)
        {
            Vector3 NewPos = transform.localPosition;
            // The fall is 0.2 per frame, not scaled by time. From y 0.88 it needs (0.88 + 6) / 0.2
            // = 34.4, so 35 frames before the destroy.
            NewPos.y -= 0.2f;
            transform.localPosition = NewPos;
            if (NewPos.y <= -6)
            {
                Destroy(this.gameObject);
            }
        }

        if (ClickTimerEnable == true)
        { 
            // Fires once, because ClickTimerEnable is cleared here. Setting ClickState to 2 stops
            // the later release from being treated as a tap. Palette and window-selection buttons
            // spawn a dragged copy, while placed buttons detach themselves.
            if (Time.time - ClickTime >= MainFlow.TimeToCreateMethodDuplicate)
            {
                ClickState = 2;
                ClickTime = 0;
                ClickTimerEnable = false;
                if (ActionState == ActionStates.Normal || ActionState == ActionStates.WindowSelection)
                {
                    SelectMethod();
                }
                if (ActionState == ActionStates.InAlgorithm)
                {
                    CatchMethodInActionWindows();
                }
            }
        }    

        if (Input.GetMouseButtonUp(0))
        {
            // Runs after CheckButtonUp in the same frame, so the release branches still see
            // InterfaceButtonClick as it was.
            MainFlow.InterfaceButtonClick = false;
        }

    }

    /// <summary>
    /// Every ActionButton instance runs the first block, so the shared SelectedMethod follows the
    /// pointer as long as any button exists. The copy is unparented, so localPosition here equals
    /// its world position.
    /// </summary>
    void MovingSelectedMethodWithHighLight()
    {
        if (MainFlow.SelectedMethod != null)
        {
            Vector3 MethodPosition = MainFlow.InterfaceCamera.ScreenToWorldPoint(Input.mousePosition);
            MethodPosition.z = 1.5f;
            MainFlow.SelectedMethod.transform.localPosition = MethodPosition;
        }

        // Only the dragged copy gets this far. Its own collider is disabled, so the layer 9 test
        // finds the placed button underneath.
        if (ActionState == ActionStates.ToAlgorithm && MainFlow.SelectedMethod != null)
        {
            Vector3 MethodPosition = MainFlow.InterfaceCamera.ScreenToWorldPoint(Input.mousePosition);
            Vector2 touchPos = new Vector2(MethodPosition.x, MethodPosition.y);
            int layerMask = 1 << 9;

            Collider2D InterfaceObject = Physics2D.OverlapPoint(touchPos, layerMask);
            if (InterfaceObject)
            {
                if (InterfaceObject.gameObject.GetComponent<ActionButton>() != null && InterfaceObject.gameObject.GetComponent<ActionButton>().ActionState == ActionStates.InAlgorithm)
                {
                    GameObject TargetedMethod = InterfaceObject.gameObject;

                    // A button name containing "If_A_" or "If_B_" switches SelectedAlgorithmList,
                    // so the index check below is made against the IF branch the button belongs
                    // to.
                    if (InterfaceObject.gameObject.name.Contains("If_A_"))
                    {
                        MainFlow.ActiveControlWindow.SelectedAlgorithmList = MainFlow.ActiveControlWindow.CoddyControl.IF_A_Algorithm;
                    }
                    if (InterfaceObject.gameObject.name.Contains("If_B_"))
                    {
                        MainFlow.ActiveControlWindow.SelectedAlgorithmList = MainFlow.ActiveControlWindow.CoddyControl.IF_B_Algorithm;
                    }

                    // If the pointer is on the right half of the target, the highlight goes 0.77
                    // to its right, except after the last item in the list, where any highlight is
                    // removed instead. The left half always puts it 0.77 to the left. z -2.5 keeps
                    // it in front.
                    if (MethodPosition.x >= TargetedMethod.transform.position.x)
                    {
                        if (InterfaceObject.gameObject.GetComponent<ActionButton>().IndexInAlgorithm < MainFlow.ActiveControlWindow.SelectedAlgorithmList.Count - 1)
                        {
                            CreateHighLight(TargetedMethod.transform.localPosition, TargetedMethod.transform.parent);

                            Vector3 NewHighLightPosition = TargetedMethod.transform.localPosition;
                            NewHighLightPosition.x += 0.77f;
                            NewHighLightPosition.z = -2.5f;
                            MainFlow.InsertToAlgorithmHighLight.transform.localPosition = NewHighLightPosition;
                            MainFlow.InsertToAlgorithmHighLight.GetComponent<Animation>().Play();
                        }
                        else
                        {
                            if (MainFlow.InsertToAlgorithmHighLight != null)
                            {
                                Destroy(MainFlow.InsertToAlgorithmHighLight);
                            }
                        }
                    }
                    else
                    {
                        CreateHighLight(TargetedMethod.transform.localPosition, TargetedMethod.transform.parent);

                        Vector3 NewHighLightPosition = TargetedMethod.transform.localPosition;
                        NewHighLightPosition.x -= 0.77f;
                        NewHighLightPosition.z = -2.5f;
                        MainFlow.InsertToAlgorithmHighLight.transform.localPosition = NewHighLightPosition;
                        MainFlow.InsertToAlgorithmHighLight.GetComponent<Animation>().Play();
                    }
                }
                else
                {
                    // The pointer is over a layer 9 object that is not a placed button, or over
                    // nothing, so the highlight is removed.
                    if (MainFlow.InsertToAlgorithmHighLight != null)
                    {
                        Destroy(MainFlow.InsertToAlgorithmHighLight);
                    }
                }
            }
            else
            {
                if (MainFlow.InsertToAlgorithmHighLight != null)
                {
                    Destroy(MainFlow.InsertToAlgorithmHighLight);
                }
            }
        }

    }

    /// <summary>
    /// Also stops any running press timer, so a falling button cannot fire a long press.
    /// </summary>
    public void StartRecreate()
    {
        ClickTimerEnable = false;
        ActionState = ActionStates.ReCreated;
    }

    /// <summary>
    /// Creates the highlight only if none exists, so one highlight is shared through MainFlow. Both
    /// callers then overwrite its position, which makes the position argument matter only on the
    /// first frame.
    /// </summary>
    void CreateHighLight (Vector3 HighLightPosition, Transform HighLightParent)
    {
        if (MainFlow.InsertToAlgorithmHighLight == null)
        {
            MainFlow.InsertToAlgorithmHighLight = Instantiate(ResourcesCache.InsertHighLight);
            MainFlow.InsertToAlgorithmHighLight.transform.SetParent(HighLightParent, false);
            MainFlow.InsertToAlgorithmHighLight.transform.localPosition = HighLightPosition;
        }
    }

    /// <summary>
    /// Hit-tests again at the moment the long press fires. If the pointer has left the button by
    /// then, no copy is created.
    /// </summary>
    void SelectMethod ()
    {
        if (ActionState == ActionStates.Normal || ActionState == ActionStates.WindowSelection)
        {
            Vector3 TouchPosition = MainFlow.InterfaceCamera.ScreenToWorldPoint(Input.mousePosition);
            Vector2 touchPos = new Vector2(TouchPosition.x, TouchPosition.y);
            int layerMask = 1 << 11;
            layerMask = ~layerMask;

            Collider2D InterfaceObject = Physics2D.OverlapPoint(touchPos, layerMask);

            if (InterfaceObject)
            {
                if (InterfaceObject.GetComponent<Collider2D>().gameObject == this.gameObject)
                {
                    CreateToAlgoMethod();
                }

            }
        }
    }

    /// <summary>
    /// Algorithm_Main and Null have no case, so SelectedMethod is not assigned for them. Parenting
    /// to ActionPanel with worldPositionStays false places the copy at local (0, 0, -1.5) in the
    /// panel. SetParent(null, true) then detaches it and keeps that world position.
    /// </summary>
    void CreateToAlgoMethod ()
    {
      
        Vector3 MethodPosition = Vector3.zero;
        MethodPosition.z = -1.5f;
       
        switch (ActionType)
        {
            case ActionTypes.MoveForward:
                MainFlow.SelectedMethod = Instantiate(ResourcesCache.MoveForward_Button, MethodPosition, Quaternion.identity) as GameObject;
                break;
            case ActionTypes.TurnLeft:
                MainFlow.SelectedMethod = Instantiate(ResourcesCache.TurnLeft_Button, MethodPosition, Quaternion.identity) as GameObject;
                break;
            case ActionTypes.TurnRight:
                MainFlow.SelectedMethod = Instantiate(ResourcesCache.TurnRight_Button, MethodPosition, Quaternion.identity) as GameObject;
                break;
            case ActionTypes.Sleep:
                MainFlow.SelectedMethod = Instantiate(ResourcesCache.Sleep_Button, MethodPosition, Quaternion.identity) as GameObject;
                break;
            case ActionTypes.Jump:
                MainFlow.SelectedMethod = Instantiate(ResourcesCache.Jump_Button, MethodPosition, Quaternion.identity) as GameObject;
                break;
            case ActionTypes.PickUp:
                MainFlow.SelectedMethod = Instantiate(ResourcesCache.PickUp_Button, MethodPosition, Quaternion.identity) as GameObject;
                break;
            case ActionTypes.Use:
                MainFlow.SelectedMethod = Instantiate(ResourcesCache.Use_Button, MethodPosition, Quaternion.identity) as GameObject;
                break;
            case ActionTypes.CreateBlock:
                MainFlow.SelectedMethod = Instantiate(ResourcesCache.CreateBlock_Button, MethodPosition, Quaternion.identity) as GameObject;
                break;
            case ActionTypes.Algorithm_Proc1:
                MainFlow.SelectedMethod = Instantiate(ResourcesCache.Algorithm_Proc1, MethodPosition, Quaternion.identity) as GameObject;
                break;
            case ActionTypes.Algorithm_Proc2:
                MainFlow.SelectedMethod = Instantiate(ResourcesCache.Algorithm_Proc2, MethodPosition, Quaternion.identity) as GameObject;
                break;
            case ActionTypes.Algorithm_Proc3:
                MainFlow.SelectedMethod = Instantiate(ResourcesCache.Algorithm_Proc3, MethodPosition, Quaternion.identity) as GameObject;
                break;
            case ActionTypes.Algorithm_For:
                MainFlow.SelectedMethod = Instantiate(ResourcesCache.Algorithm_For, MethodPosition, Quaternion.identity) as GameObject;
                break;
            case ActionTypes.Algorithm_IF:
                MainFlow.SelectedMethod = Instantiate(ResourcesCache.Algorithm_IF, MethodPosition, Quaternion.identity) as GameObject;
                break;
        }

        if (MainFlow.SelectedMethod != null)
        {
            // The ToAlgorithm state makes the copy's own Update drive the highlight and handle the
            // drop. With its collider off, drop hit tests find the target underneath instead of
            // the copy.
            MainFlow.SelectedMethod.name = "ToAlgo";
            MainFlow.SelectedMethod.transform.SetParent(MainFlow.ActionPanel.transform, false);
            MainFlow.SelectedMethod.transform.localPosition = MethodPosition;
            MainFlow.SelectedMethod.GetComponent<ActionButton>().ActionState = ActionStates.ToAlgorithm;
            MainFlow.SelectedMethod.GetComponent<BoxCollider2D>().enabled = false;
            MainFlow.SelectedMethod.GetComponent<Animator>().SetBool("CreateDuplicate", true);
            MainFlow.SelectedMethod.transform.SetParent(null, true);
        }

    }

    /// <summary>
    /// Only a button on layer 9 can be lifted out. RealignsAlghoritms is called with the index and
    /// position while the button is still parented.
    /// </summary>
    void CatchMethodInActionWindows ()
    {
        Vector3 TouchPosition = MainFlow.InterfaceCamera.ScreenToWorldPoint(Input.mousePosition);
        Vector2 touchPos = new Vector2(TouchPosition.x, TouchPosition.y);
        int layerMask = 1 << 11;
        layerMask = ~layerMask;

        Collider2D InterfaceObject = Physics2D.OverlapPoint(touchPos, layerMask);

        if (InterfaceObject)
        {
            if (InterfaceObject.GetComponent<Collider2D>().gameObject == this.gameObject)
            {
                if (InterfaceObject.GetComponent<Collider2D>().gameObject.layer == 9)
                {
                    MainFlow.ActiveControlWindow.RealignsAlghoritms(IndexInAlgorithm, transform.localPosition, this.gameObject.name);

                    transform.SetParent(null, true);
                    GetComponent<Animator>().SetBool("CreateDuplicate", true);
                    GetComponent<Animator>().SetBool("CreateInActionWindow", false);
                    ActionState = ActionStates.ToAlgorithm;

                    Vector3 MethodPosition = MainFlow.InterfaceCamera.ScreenToWorldPoint(Input.mousePosition);
                    // z 5 holds only for this frame; the next Update's drag code resets z to 1.5.
                    MethodPosition.z = 5;
                    MainFlow.SelectedMethod = this.gameObject;
                    MainFlow.SelectedMethod.name = "ToAlgo";
                    MainFlow.SelectedMethod.transform.localPosition = MethodPosition;
                    MainFlow.SelectedMethod.GetComponent<BoxCollider2D>().enabled = false;
                }
            }
        }

    }

    /// <summary>
    /// Only the six algorithm kinds do anything; action types fall through. The SelectionAlgorithm
    /// marker is put 0.004 right of and 0.048851 below this button, at z -0.11. The layout is set
    /// before ChangeAlgorithmLayout is called.
    /// </summary>
    public void LayoutRecreate (ActionTypes SelectedAction)
    {
        switch (SelectedAction)
        {
            case ActionTypes.Algorithm_Main:
                {
                    SenderWindow.SelectedActionLayout = ActionTypes.Algorithm_Main;
                    SenderWindow.SelectionAlgorithm.transform.localPosition = new Vector3(transform.localPosition.x + 0.004f, transform.localPosition.y - 0.048851f, -0.11f);
                    SenderWindow.ChangeAlgorithmLayout();
                }
                break;
            case ActionTypes.Algorithm_Proc1:
                {
                    SenderWindow.SelectedActionLayout = ActionTypes.Algorithm_Proc1;
                    SenderWindow.SelectionAlgorithm.transform.localPosition = new Vector3(transform.localPosition.x + 0.004f, transform.localPosition.y - 0.048851f, -0.11f);
                    SenderWindow.ChangeAlgorithmLayout();
                }
                break;
            case ActionTypes.Algorithm_Proc2:
                {
                    SenderWindow.SelectedActionLayout = ActionTypes.Algorithm_Proc2;
                    SenderWindow.SelectionAlgorithm.transform.localPosition = new Vector3(transform.localPosition.x + 0.004f, transform.localPosition.y - 0.048851f, -0.11f);
                    SenderWindow.ChangeAlgorithmLayout();
                }
                break;
            case ActionTypes.Algorithm_Proc3:
                {
                    SenderWindow.SelectedActionLayout = ActionTypes.Algorithm_Proc3;
                    SenderWindow.SelectionAlgorithm.transform.localPosition = new Vector3(transform.localPosition.x + 0.004f, transform.localPosition.y - 0.048851f, -0.11f);
                    SenderWindow.ChangeAlgorithmLayout();
                }
                break;
            case ActionTypes.Algorithm_IF:
                {
                    SenderWindow.SelectedActionLayout = ActionTypes.Algorithm_IF;
                    SenderWindow.SelectionAlgorithm.transform.localPosition = new Vector3(transform.localPosition.x + 0.004f, transform.localPosition.y - 0.048851f, -0.11f);
                    SenderWindow.ChangeAlgorithmLayout();
                }
                break;
            case ActionTypes.Algorithm_For:
                {
                    SenderWindow.SelectedActionLayout = ActionTypes.Algorithm_For;
                    SenderWindow.SelectionAlgorithm.transform.localPosition = new Vector3(transform.localPosition.x + 0.004f, transform.localPosition.y - 0.048851f, -0.11f);
                    SenderWindow.ChangeAlgorithmLayout();
                }
                break;
        }
    }

    /// <summary>
    /// ButtonUpFlag is local and starts false on each call. Once a branch handles the release, the
    /// later branches skip it. This matters most within the drop branch, which tests several
    /// targets one after another.
    /// </summary>
    void CheckButtonUp ()
    {
        bool ButtonUpFlag = false;

        // Releasing on a layout button switches the layout. If a dragged copy of a different type
        // exists, it is added to the algorithm and then destroyed.
        if (Input.GetMouseButtonUp(0) && ActionState == ActionStates.WindowSelection && ButtonUpFlag == false)
        {
            Vector3 TouchPosition = MainFlow.InterfaceCamera.ScreenToWorldPoint(Input.mousePosition);
            Vector2 touchPos = new Vector2(TouchPosition.x, TouchPosition.y);
            int layerMask = 1 << 11;
            layerMask = ~layerMask;

            Collider2D InterfaceObject = Physics2D.OverlapPoint(touchPos, layerMask);
            if (InterfaceObject)
            {
                if (InterfaceObject.GetComponent<Collider2D>().gameObject == this.gameObject)
                {
                    if (GetComponent<Animator>().GetBool("Clicked") == false)
                    {
                        GetComponent<Animator>().SetBool("Clicked", true);
                    }
                    LayoutRecreate(ActionType);
                    if (MainFlow.SelectedMethod != null && MainFlow.SelectedMethod.GetComponent<ActionButton>().ActionType != ActionType)
                    {
                        if (MainFlow.SelectedMethod.GetComponent<ActionButton>().ActionType != ActionType)
                        {
                            MainFlow.ActiveControlWindow.AddMethodToAlgorithm(TouchPosition);
                        }
                        Destroy(MainFlow.SelectedMethod);
                    }
                    ButtonUpFlag = true;
                }
            }
        }

        // A tap on a placed button, released before the long press fired, removes it: the rest of
        // the list realigns and the Deleted animation plays.
        if (Input.GetMouseButtonUp(0) && ActionState == ActionStates.InAlgorithm && ClickState == 1 && ButtonUpFlag == false)
        {
            Vector3 TouchPosition = MainFlow.InterfaceCamera.ScreenToWorldPoint(Input.mousePosition);
            Vector2 touchPos = new Vector2(TouchPosition.x, TouchPosition.y);
            int layerMask = 1 << 11;
            layerMask = ~layerMask;

            Collider2D InterfaceObject = Physics2D.OverlapPoint(touchPos, layerMask);
            if (InterfaceObject)
            {
                if (InterfaceObject.GetComponent<Collider2D>().gameObject.GetComponent<ActionButton>() != null && InterfaceObject.GetComponent<Collider2D>().gameObject.GetComponent<ActionButton>().ActionState == ActionStates.InAlgorithm && InterfaceObject.GetComponent<Collider2D>().gameObject == this.gameObject)
                {
                    MainFlow.ActiveControlWindow.RealignsAlghoritms(IndexInAlgorithm, transform.localPosition, this.gameObject.name);
                    GetComponent<Animator>().SetBool("Deleted", true);
                    ButtonUpFlag = true;
                    ResetClickTimer();
                }
            }
        }

        // A tap on a palette button appends its action right away through a short-lived copy,
        // which is destroyed afterwards.
        if (Input.GetMouseButtonUp(0) && ActionState == ActionStates.Normal && ButtonUpFlag == false && ClickState == 1)
        {
            Vector3 TouchPosition = MainFlow.InterfaceCamera.ScreenToWorldPoint(Input.mousePosition);
            Vector2 touchPos = new Vector2(TouchPosition.x, TouchPosition.y);
            int layerMask = 1 << 11;
            layerMask = ~layerMask;

            Collider2D InterfaceObject = Physics2D.OverlapPoint(touchPos, layerMask);
            if (InterfaceObject)
            {
                if (InterfaceObject.GetComponent<Collider2D>().gameObject.GetComponent<ActionButton>() != null && InterfaceObject.GetComponent<Collider2D>().gameObject.GetComponent<ActionButton>().ActionState == ActionStates.Normal && InterfaceObject.GetComponent<Collider2D>().gameObject == this.gameObject)
                {
                    GetComponent<Animator>().SetBool("Clicked", true);
                    if (MainFlow.ActiveControlWindow.SelectedActionLayout != ActionTypes.Algorithm_IF)
                    {
                        CreateToAlgoMethod();
                        MainFlow.ActiveControlWindow.AddMethodToAlgorithm(Vector3.zero);
                    }
                    else
                    {
                        CreateToAlgoMethod();
                        // In the IF layout, once IfAddPosition is still at Start_IF_A and
                        // IF_A_Algorithm holds no -1 entry, additions move to Start_IF_B. This
                        // switch needs Start_IF_B to exist.
                        if (MainFlow.Start_IF_A != null && MainFlow.IfAddPosition == MainFlow.Start_IF_A.transform.position && MainFlow.ActiveControlWindow.CoddyControl.IF_A_Algorithm.Contains(-1) == false && MainFlow.Start_IF_B != null)
                        {
                            MainFlow.IfAddPosition = MainFlow.Start_IF_B.transform.position;
                        }
                        MainFlow.ActiveControlWindow.AddMethodToAlgorithm(MainFlow.IfAddPosition);
                    }
                    if (MainFlow.SelectedMethod != null)
                    {
                        Destroy(MainFlow.SelectedMethod);
                    }
                    ButtonUpFlag = true;
                }
            }
        }

        // The dropped copy goes back to Normal first. Targets are checked in order: the control
        // window itself, a StartIfButton, another button for insertion, and finally a palette
        // button of the same type.
        if (Input.GetMouseButtonUp(0) && MainFlow.SelectedMethod != null && ActionState == ActionStates.ToAlgorithm && ButtonUpFlag == false)
        {
            ActionState = ActionStates.Normal;
            Vector3 TouchPosition = MainFlow.InterfaceCamera.ScreenToWorldPoint(Input.mousePosition);

            Vector2 touchPos = new Vector2(TouchPosition.x, TouchPosition.y);
            int layerMask = 1 << 11;
            layerMask = ~layerMask;

            Collider2D InterfaceObject = Physics2D.OverlapPoint(touchPos, layerMask);

            if (InterfaceObject)
            {
                // Dropping on the window appends at the touch point. The window's collider must be
                // on a layer other than 11 to be hit.
                if (InterfaceObject.GetComponent<Collider2D>().gameObject == MainFlow.ActiveControlWindow.gameObject && ButtonUpFlag == false)
                {
                    MainFlow.ActiveControlWindow.AddMethodToAlgorithm(TouchPosition);
                    if (MainFlow.SelectedMethod != null)
                    {
                        MainFlow.SelectedMethod.GetComponent<Animator>().SetBool("Deleted", true);
                    }
                    ButtonUpFlag = true;
                }
                if (InterfaceObject.GetComponent<Collider2D>().gameObject.GetComponent<StartIfButton>() != null)
                {
                    // Dropping on an IF start button records that point as IfAddPosition, so later
                    // IF-layout taps and drops add there.
                    MainFlow.IfAddPosition = InterfaceObject.GetComponent<Collider2D>().transform.position;
                    MainFlow.ActiveControlWindow.AddMethodToAlgorithm(InterfaceObject.GetComponent<Collider2D>().transform.position);
                    if (MainFlow.SelectedMethod != null)
                    {
                        MainFlow.SelectedMethod.GetComponent<Animator>().SetBool("Deleted", true);
                    }
                    ButtonUpFlag = true;
                }
                if (InterfaceObject.GetComponent<Collider2D>().gameObject.GetComponent<ActionButton>()!= null && InterfaceObject.GetComponent<Collider2D>().gameObject != this.gameObject && ButtonUpFlag == false)
                {
                    GameObject ObjectIn = InterfaceObject.GetComponent<Collider2D>().gameObject;
                    // Inserting only happens while a highlight is shown, and the left or right
                    // half decides the side. When the drop is on the right half of the last item
                    // there is no highlight, so the drop only removes the copy.
                    if (ObjectIn.GetComponent<ActionButton>().ActionState == ActionStates.InAlgorithm)
                    {
                        if (MainFlow.InsertToAlgorithmHighLight != null)
                        {
                            if (TouchPosition.x > ObjectIn.transform.position.x)
                            {
                                int IndexIn = ObjectIn.GetComponent<ActionButton>().IndexInAlgorithm;
                                MainFlow.ActiveControlWindow.InsertMethod(IndexIn, TouchPosition, false);
                                ButtonUpFlag = true;
                            }
                            else
                            {
                                int IndexIn = ObjectIn.GetComponent<ActionButton>().IndexInAlgorithm;
                                MainFlow.ActiveControlWindow.InsertMethod(IndexIn, TouchPosition, true);
                                ButtonUpFlag = true;
                            }
                        }
                    }

                    if (MainFlow.InsertToAlgorithmHighLight != null)
                    {
                        Destroy(MainFlow.InsertToAlgorithmHighLight);
                    }
                    if (MainFlow.SelectedMethod != null)
                    {
                        MainFlow.SelectedMethod.GetComponent<Animator>().SetBool("Deleted", true);
                    }
                }
                // Dropping back on the matching palette button counts as a tap-add. In the IF
                // layout the copy goes to the current IfAddPosition.
                if (InterfaceObject.GetComponent<Collider2D>().gameObject.GetComponent<ActionButton>() != null && InterfaceObject.GetComponent<Collider2D>().gameObject.GetComponent<ActionButton>().ActionType == ActionType && ButtonUpFlag == false && InterfaceObject.GetComponent<Collider2D>().gameObject.GetComponent<ActionButton>().ActionState == ActionStates.Normal)
                {
                    if (MainFlow.ActiveControlWindow.SelectedActionLayout != ActionTypes.Algorithm_IF)
                    {
                        MainFlow.ActiveControlWindow.AddMethodToAlgorithm(Vector3.zero);
                    }
                    else
                    {
                        MainFlow.ActiveControlWindow.AddMethodToAlgorithm(MainFlow.IfAddPosition);
                    }
                    ButtonUpFlag = true;
                }
            }
            // No target took the drop, so the copy plays its Deleted animation.
            if (ButtonUpFlag == false)
            {
                MainFlow.SelectedMethod.GetComponent<Animator>().SetBool("Deleted", true);
            }
            ResetClickTimer();
        }

        // Any release stops a running timer, so a short press cannot turn into a long press later.
        if (Input.GetMouseButtonUp(0) && ClickTimerEnable == true)
        {
            ResetClickTimer();
        }

        // Every release removes the highlight, whether or not a drop happened.
        if (Input.GetMouseButtonUp(0) && MainFlow.InsertToAlgorithmHighLight != null)
        {
            Destroy(MainFlow.InsertToAlgorithmHighLight);
        }
    }

    /// <summary>
    /// Returns the button to the idle press state with ClickState 0.
    /// </summary>
    void ResetClickTimer ()
    {
        ClickTimerEnable = false;
        ClickTime = 0;
        ClickState = 0;
    }

    /// <summary>
    /// Clears the Clicked flag that CheckButtonUp sets on release.
    /// </summary>
    public void ClickedRelease ()
    {
        GetComponent<Animator>().SetBool("Clicked", false);
    }

    /// <summary>
    /// Removes the shared highlight along with the button, so no highlight is left without a
    /// dragged copy.
    /// </summary>
    public void DeleteObject ()
    {
        if (MainFlow.InsertToAlgorithmHighLight != null)
        {
            Destroy(MainFlow.InsertToAlgorithmHighLight);
        }
        Destroy(this.gameObject);
    }

}
