/*
 * Drives every clickable interface element in the menus and level screens from one component, with
 * the action picked by InterfaceButtonType. Start resolves the GameFlow and the AudioSource used
 * for click sounds by looking at MainParentObject, an object named "GameFlow", an InterfacePanel
 * or the "InterfaceController" object, depending on what exists in the scene. Each frame, Update
 * polls the left mouse button, turns the cursor into a world point through the interface camera,
 * and acts only when the 2D collider found there belongs to this object. Actions spawn panels from
 * Resources, set Animator parameters, edit ResourcesCache selection and progress, or drive
 * GameFlow's step-through flags. CompilationPause sets GameFlow.NeedRestart when a panel opens,
 * and CheckCompileRestarting clears it when a panel closes.
 */
using System;
using UnityEngine.SceneManagement;
using UnityEngine;

/// <summary>
/// Most branches read an Animator on this object and need a Collider2D on it, because a click
/// counts only when Physics2D.OverlapPoint returns a collider whose GameObject is this one.
/// </summary>
public class InterfaceButton : MonoBehaviour
{
    /// <summary>
    /// Selects the single case of the Update switch that runs for this instance. It also decides
    /// whether Start resolves MainFlow at all.
    /// </summary>
    public InterfaceButton.InterfaceButtonTypes InterfaceButtonType;
    /// <summary>
    /// Its meaning depends on the button type: a GameFlow holder for the in-level and step-through
    /// buttons, a MainScreenInterface holder for PlayButton and BackButton, a ChangeLanguagePanel
    /// for the language buttons, or a panel whose Animator receives "ClosePanel".
    /// </summary>
    public GameObject MainParentObject;
    /// <summary>
    /// Set only in Start. It stays null for PlayButton and BackButton, when no "GameFlow" object
    /// exists, and in the final fallback branch. Cases that test it for null then look up
    /// "InterfaceCamera" by name instead.
    /// </summary>
    private GameFlow MainFlow;
    /// <summary>
    /// Public, so it can be assigned in the inspector. Start replaces it for every type except
    /// PlayButton and BackButton, and whenever it finds a GameFlow or the "InterfaceController"
    /// object.
    /// </summary>
    public AudioSource CurrentAudioSource;

    private void Start()
    {
        // PlayButton and BackButton skip all lookups and keep the inspector-assigned sound source,
        // because they reach their screen logic through MainParentObject's MainScreenInterface.
        if (this.InterfaceButtonType != InterfaceButton.InterfaceButtonTypes.PlayButton && this.InterfaceButtonType != InterfaceButton.InterfaceButtonTypes.BackButton)
        {
            // With no parent assigned, the scene-wide object named "GameFlow" supplies both the
            // flow and the sound source. If that object is absent, MainFlow is null and
            // CurrentAudioSource keeps its inspector value.
            if (this.MainParentObject == null)
            {
                GameObject gameFlowObject = GameObject.Find("GameFlow");
                if (gameFlowObject != null)
                {
                    this.MainFlow = gameFlowObject.GetComponent<GameFlow>();
                    this.CurrentAudioSource = this.MainFlow.GetComponent<AudioSource>();
                }
                else
                {
                    this.MainFlow = null;
                }
            }
            else if (this.MainParentObject.GetComponent<GameFlow>() != null)
            {
                // When the parent itself carries GameFlow, MainFlow and MainParentObject's
                // GameFlow are the same component. CourutinePause and CourutineStep depend on
                // this, because they read flags through one and reach the Coddy objects through
                // the other.
                this.MainFlow = this.MainParentObject.GetComponent<GameFlow>();
                this.CurrentAudioSource = this.MainFlow.GetComponent<AudioSource>();
            }
            else if (Application.loadedLevel == 1)
            {
                // In scene index 1, a parent without GameFlow is expected to carry an
                // InterfacePanel that exposes the GameFlow it belongs to.
                this.MainFlow = this.MainParentObject.GetComponent<InterfacePanel>().MainFlow;
                this.CurrentAudioSource = this.MainFlow.GetComponent<AudioSource>();
            }
            else
            {
                // In any other scene the sound comes from "InterfaceController" and MainFlow stays
                // null, so later cases use the camera found by name.
                this.CurrentAudioSource = GameObject.Find("InterfaceController").GetComponent<AudioSource>();
            }
        }
    }

    /// <summary>
    /// Records on the parent's GameFlow how a panel was opened. In the Start state, the first call
    /// sets TracertyStart and NeedRestart to 1. If TracertyStart was already true, it sets
    /// NeedRestart to 2 and leaves TracertyStart alone. In any other state it sets NeedRestart to
    /// 0. Example: state Start with TracertyStart false gives TracertyStart true and NeedRestart 1,
    /// and CheckCompileRestarting later undoes both. The method does nothing when MainParentObject
    /// has no GameFlow.
    /// </summary>
    public void CompilationPause()
    {
        if (this.MainParentObject.GetComponent<GameFlow>() != null)
        {
            if (this.MainParentObject.GetComponent<GameFlow>().GameFlowState == GameFlow.GameFlowStates.Start)
            {
                if (!this.MainParentObject.GetComponent<GameFlow>().TracertyStart)
                {
                    this.MainParentObject.GetComponent<GameFlow>().TracertyStart = true;
                    this.MainParentObject.GetComponent<GameFlow>().NeedRestart = 1;
                }
                else
                {
                    this.MainParentObject.GetComponent<GameFlow>().NeedRestart = 2;
                }
            }
            else
            {
                this.MainParentObject.GetComponent<GameFlow>().NeedRestart = 0;
            }
        }
    }

    public void OpenOptions()
    {
        // The hint object is looked up by name twice, once for the test and once for the Destroy.
        if (GameObject.Find("ChangeLanguageHint") != null)
        {
            Destroy(GameObject.Find("ChangeLanguageHint"));
        }
        if (ResourcesCache.SoundOn)
        {
            this.CurrentAudioSource.PlayOneShot(ResourcesCache.Click);
        }
        // "Clicked" stays true until ClickedRelease sets it back to false.
        this.GetComponent<Animator>().SetBool("Clicked", true);
        // The options panel is attached under the object named "Canvas", keeping its local layout
        // (worldPositionStays false), and is renamed "OppenedPanel", the same name given to the
        // skip-level and exit panels.
        GameObject panel = Instantiate(Resources.Load("Panels/OptionsOpenPanel", typeof(GameObject)) as GameObject);
        panel.name = "OppenedPanel";
        panel.transform.SetParent(GameObject.Find("Canvas").transform, false);
        // Runs after the panel exists, so the GameFlow flags change only once the panel has
        // actually been opened.
        this.CompilationPause();
    }

    /// <summary>
    /// The navigation in BackButtonClicked runs before the click sound. The sound plays from the
    /// inspector-assigned source, since Start skips lookups for BackButton.
    /// </summary>
    public void BackButtonClick()
    {
        this.GetComponent<Animator>().SetBool("Clicked", true);
        this.BackButtonClicked();
        if (ResourcesCache.SoundOn)
        {
            this.CurrentAudioSource.PlayOneShot(ResourcesCache.Click);
        }
    }

    private void Update()
    {
        // Exactly one case runs per frame, chosen by InterfaceButtonType. GetMouseButtonDown(0) is
        // true only on the frame the left button goes down, so each press fires at most once. A
        // return inside a case ends this frame's Update.
        switch (this.InterfaceButtonType)
        {
            case InterfaceButton.InterfaceButtonTypes.PlayButton:
                // PlayButton reads the pause flag from the parent's MainScreenInterface, not from
                // MainFlow, which Start leaves null for this type.
                if (Input.GetMouseButtonDown(0) && !this.MainParentObject.GetComponent<MainScreenInterface>().IsPaused)
                {
                    Camera camera = GameObject.Find("InterfaceCamera").GetComponent<Camera>();
                    Vector3 worldPoint = camera.ScreenToWorldPoint(Input.mousePosition);
                    // OverlapPoint returns a single collider at the point, and the next test
                    // accepts it only when its GameObject is this button itself.
                    Collider2D hit = Physics2D.OverlapPoint(new Vector2(worldPoint.x, worldPoint.y));
                    if (hit != null && hit.GetComponent<Collider2D>().gameObject == this.gameObject)
                    {
                        if (GameObject.Find("ChangeLanguageHint") != null)
                        {
                            Destroy(GameObject.Find("ChangeLanguageHint"));
                        }
                        // Opens the selected pack first and then refreshes pack completion, with
                        // the click sound after both.
                        this.MainParentObject.GetComponent<MainScreenInterface>().StartPackOpen();
                        this.MainParentObject.GetComponent<MainScreenInterface>().CheckPacksComplition();
                        if (ResourcesCache.SoundOn)
                        {
                            this.CurrentAudioSource.PlayOneShot(ResourcesCache.Click);
                        }
                    }
                }
                break;
            case InterfaceButton.InterfaceButtonTypes.FullRestart:
                if (Input.GetMouseButtonDown(0))
                {
                    // A paused GameFlow blocks the restart before any hit test is done.
                    if (this.MainFlow.IsPaused)
                    {
                        return;
                    }
                    Vector3 worldPoint = this.MainFlow.InterfaceCamera.ScreenToWorldPoint(Input.mousePosition);
                    Collider2D hit = Physics2D.OverlapPoint(new Vector2(worldPoint.x, worldPoint.y));
                    if (hit != null && hit.GetComponent<Collider2D>().gameObject == this.gameObject)
                    {
                        // The press animation is set even when a restart is already underway, but
                        // the restart itself is guarded by LevelIsRestarting so it cannot be
                        // triggered twice.
                        this.GetComponent<Animator>().SetBool("Clicked", true);
                        if (!this.MainFlow.LevelIsRestarting)
                        {
                            if (ResourcesCache.SoundOn)
                            {
                                // Two sounds play: the restart effect on GameFlow's own source and
                                // the click on CurrentAudioSource, which Start set to that same
                                // source whenever it resolved a GameFlow.
                                this.MainFlow.GetComponent<AudioSource>().PlayOneShot(ResourcesCache.ReCreateLevel);
                                this.CurrentAudioSource.PlayOneShot(ResourcesCache.Click);
                            }
                            // Control panels are reset before the level reloads, using the name
                            // stored in SelectedLevel.
                            this.MainFlow.RestartControlPanels();
                            this.MainFlow.RestartLevel(this.MainFlow.SelectedLevel);
                        }
                    }
                }
                break;
            case InterfaceButton.InterfaceButtonTypes.SkipLevelOpenPanel:
                if (Input.GetMouseButtonDown(0))
                {
                    if (this.MainFlow.IsPaused)
                    {
                        return;
                    }
                    Vector3 worldPoint = this.MainFlow.InterfaceCamera.ScreenToWorldPoint(Input.mousePosition);
                    Collider2D hit = Physics2D.OverlapPoint(new Vector2(worldPoint.x, worldPoint.y));
                    if (hit != null && hit.GetComponent<Collider2D>().gameObject == this.gameObject)
                    {
                        if (ResourcesCache.SoundOn)
                        {
                            this.CurrentAudioSource.PlayOneShot(ResourcesCache.Click);
                        }
                        this.GetComponent<Animator>().SetBool("Clicked", true);
                        GameObject panel = Instantiate(Resources.Load("Panels/SkipLevelPanel", typeof(GameObject)) as GameObject);
                        // This panel is attached to GameFlow's InterfaceCanvas rather than the
                        // object found by the name "Canvas".
                        panel.transform.SetParent(this.MainFlow.InterfaceCanvas.transform, false);
                        panel.name = "OppenedPanel";
                        // CompilationPause runs after the panel is spawned. A later CloseButton or
                        // SkipLevelOK press runs CheckCompileRestarting to undo a NeedRestart of
                        // 1.
                        this.CompilationPause();
                    }
                }
                break;
            case InterfaceButton.InterfaceButtonTypes.PlayNextLevel:
                if (Input.GetMouseButtonDown(0))
                {
                    Vector3 worldPoint = this.MainFlow.InterfaceCamera.ScreenToWorldPoint(Input.mousePosition);
                    // The mask 256 is a layer bitmask with only bit 8 set, so this test sees
                    // colliders on layer 8 only. The same mask is used by the other panel buttons
                    // below.
                    Collider2D hit = Physics2D.OverlapPoint(new Vector2(worldPoint.x, worldPoint.y), 256);
                    if (hit != null && hit.GetComponent<Collider2D>().gameObject == this.gameObject)
                    {
                        // Starts the "Close" animation on the parent panel before deciding whether
                        // another level exists.
                        this.transform.parent.GetComponent<Animator>().SetBool("Close", true);
                        // The index is advanced first and then checked against the current pack's
                        // level count. Example: with 24 levels and index 23, it becomes 24, which
                        // is at least 24, so it returns to 23 and the main-scene transition
                        // starts. With pack 1 and new index 5, the path becomes "Pack1/Level5".
                        ResourcesCache.SelectionLevelIndex++;
                        if (ResourcesCache.SelectionLevelIndex >= ResourcesCache.CurrentGameProgress.Progress[ResourcesCache.SelectionPackIndex].Pack.Count)
                        {
                            // The click sound plays only on the end-of-pack path. A normal advance
                            // plays the level recreate sound instead.
                            if (ResourcesCache.SoundOn)
                            {
                                this.CurrentAudioSource.PlayOneShot(ResourcesCache.Click);
                            }
                            ResourcesCache.SelectionLevelIndex--;
                            this.MainFlow.BackgroundPanels.GetComponent<Animator>().SetBool("BacktoMainScene", true);
                            return;
                        }
                        this.MainFlow.RestartLevel("Pack" + ResourcesCache.SelectionPackIndex.ToString() + "/Level" + ResourcesCache.SelectionLevelIndex.ToString());
                        if (ResourcesCache.SoundOn)
                        {
                            this.CurrentAudioSource.PlayOneShot(ResourcesCache.ReCreateLevel);
                        }
                    }
                }
                break;
            case InterfaceButton.InterfaceButtonTypes.CloseButton:
                if (Input.GetMouseButtonDown(0))
                {
                    Camera camera = this.MainFlow == null ? GameObject.Find("InterfaceCamera").GetComponent<Camera>() : this.MainFlow.InterfaceCamera;
                    Vector3 worldPoint = camera.ScreenToWorldPoint(Input.mousePosition);
                    Collider2D hit = Physics2D.OverlapPoint(new Vector2(worldPoint.x, worldPoint.y), 256);
                    if (hit != null && hit.GetComponent<Collider2D>().gameObject == this.gameObject)
                    {
                        if (ResourcesCache.SoundOn)
                        {
                            this.CurrentAudioSource.PlayOneShot(ResourcesCache.Click);
                        }
                        // Clears a NeedRestart of 1 left by CompilationPause before the panel
                        // starts closing. CheckCompileRestarting returns without effect when
                        // MainFlow is null.
                        this.CheckCompileRestarting();
                        this.MainParentObject.GetComponent<Animator>().SetBool("ClosePanel", true);
                    }
                }
                break;
            case InterfaceButton.InterfaceButtonTypes.SkipLevelOK:
                if (Input.GetMouseButtonDown(0))
                {
                    Vector3 worldPoint = this.MainFlow.InterfaceCamera.ScreenToWorldPoint(Input.mousePosition);
                    Collider2D hit = Physics2D.OverlapPoint(new Vector2(worldPoint.x, worldPoint.y), 256);
                    if (hit != null && hit.GetComponent<Collider2D>().gameObject == this.gameObject)
                    {
                        if (ResourcesCache.SoundOn)
                        {
                            this.CurrentAudioSource.PlayOneShot(ResourcesCache.Click);
                        }
                        // Stores today's local date as day.month.year text under "LastSkipUse".
                        PlayerPrefs.SetString("LastSkipUse", DateTime.Now.ToString("dd.MM.yyyy"));
                        // Marks the current level of the selected pack with the value 3 in the
                        // progress table.
                        ResourcesCache.CurrentGameProgress.Progress[ResourcesCache.SelectionPackIndex].Pack[ResourcesCache.SelectionLevelIndex] = 3;
                        // The index check comes first so Pack[index + 1] is never read for the
                        // last level. Example: at index 4, a next entry of 1 becomes 0. At the
                        // last index, nothing past the current level is read or changed.
                        if (ResourcesCache.SelectionLevelIndex != ResourcesCache.CurrentGameProgress.Progress[ResourcesCache.SelectionPackIndex].Pack.Count - 1 && ResourcesCache.CurrentGameProgress.Progress[ResourcesCache.SelectionPackIndex].Pack[ResourcesCache.SelectionLevelIndex + 1] == 1)
                        {
                            ResourcesCache.CurrentGameProgress.Progress[ResourcesCache.SelectionPackIndex].Pack[ResourcesCache.SelectionLevelIndex + 1] = 0;
                        }
                        // Progress is saved before the index moves, so the skip is stored even
                        // when the pack ends and the scene reloads.
                        ResourcesCache.SaveProgress();
                        this.MainFlow.SkipButton.SetActive(false);
                        ResourcesCache.SelectionLevelIndex++;
                        // Past the last level, the index is restored and scene 0 loads
                        // asynchronously with MainScenePreload set. The return skips the restart
                        // and never starts this panel's "ClosePanel" animation.
                        if (ResourcesCache.SelectionLevelIndex >= ResourcesCache.CurrentGameProgress.Progress[ResourcesCache.SelectionPackIndex].Pack.Count)
                        {
                            ResourcesCache.SelectionLevelIndex--;
                            ResourcesCache.MainScenePreload = true;
                            SceneManager.LoadSceneAsync(0);
                            return;
                        }
                        if (this.MainFlow.TutorialHand != null)
                        {
                            Destroy(this.MainFlow.TutorialHand);
                        }
                        // The order matters: NeedRestart is cleared and the control panels are
                        // reset before the next level is built from "Pack{pack}/Level{level}", and
                        // only then does this panel close.
                        this.CheckCompileRestarting();
                        this.MainFlow.RestartControlPanels();
                        this.MainFlow.RestartLevel("Pack" + ResourcesCache.SelectionPackIndex.ToString() + "/Level" + ResourcesCache.SelectionLevelIndex.ToString());
                        this.MainParentObject.GetComponent<Animator>().SetBool("ClosePanel", true);
                    }
                }
                break;
            case InterfaceButton.InterfaceButtonTypes.ReplayTutorial:
                if (Input.GetMouseButtonDown(0))
                {
                    if (this.MainFlow.IsPaused)
                    {
                        return;
                    }
                    Vector3 worldPoint = this.MainFlow.InterfaceCamera.ScreenToWorldPoint(Input.mousePosition);
                    Collider2D hit = Physics2D.OverlapPoint(new Vector2(worldPoint.x, worldPoint.y));
                    if (hit != null && hit.GetComponent<Collider2D>().gameObject == this.gameObject)
                    {
                        if (ResourcesCache.SoundOn)
                        {
                            this.CurrentAudioSource.PlayOneShot(ResourcesCache.Click);
                        }
                        this.GetComponent<Animator>().SetBool("Clicked", true);
                        // Hands control to GameFlow.CheckTutorial with true. Only the pause check
                        // and the hit test happen here.
                        this.MainFlow.CheckTutorial(true);
                    }
                }
                break;
            case InterfaceButton.InterfaceButtonTypes.OptionsPanelOpen:
                if (Input.GetMouseButtonDown(0))
                {
                    // The camera is chosen before the pause checks. This case works both with and
                    // without a GameFlow.
                    Camera camera = this.MainFlow == null ? GameObject.Find("InterfaceCamera").GetComponent<Camera>() : this.MainFlow.InterfaceCamera;
                    if (this.MainFlow != null && this.MainFlow.IsPaused)
                    {
                        return;
                    }
                    // In scene index 0 the main screen's pause flag, read from
                    // "InterfaceController", also blocks the click.
                    if (Application.loadedLevel == 0 && GameObject.Find("InterfaceController").GetComponent<MainScreenInterface>().IsPaused)
                    {
                        return;
                    }
                    Vector3 worldPoint = camera.ScreenToWorldPoint(Input.mousePosition);
                    Collider2D hit = Physics2D.OverlapPoint(new Vector2(worldPoint.x, worldPoint.y));
                    if (hit != null && hit.GetComponent<Collider2D>().gameObject == this.gameObject)
                    {
                        // OpenOptions plays the click sound and animation itself, so this case
                        // adds neither.
                        this.OpenOptions();
                    }
                }
                break;
            case InterfaceButton.InterfaceButtonTypes.OpenExit:
                if (Input.GetMouseButtonDown(0))
                {
                    Camera camera = this.MainFlow == null ? GameObject.Find("InterfaceCamera").GetComponent<Camera>() : this.MainFlow.InterfaceCamera;
                    Vector3 worldPoint = camera.ScreenToWorldPoint(Input.mousePosition);
                    Collider2D hit = Physics2D.OverlapPoint(new Vector2(worldPoint.x, worldPoint.y));
                    if (hit != null && hit.GetComponent<Collider2D>().gameObject == this.gameObject)
                    {
                        if (ResourcesCache.SoundOn)
                        {
                            this.CurrentAudioSource.PlayOneShot(ResourcesCache.Click);
                        }
                        this.GetComponent<Animator>().SetBool("Clicked", true);
                        // The exit panel is created before MainParentObject is destroyed. Unity
                        // defers the actual destruction until after the current Update loop, so
                        // the rest of this block still runs.
                        GameObject panel = Instantiate(Resources.Load("Panels/ReallyExitPanel", typeof(GameObject)) as GameObject);
                        Destroy(this.MainParentObject);
                        panel.transform.SetParent(GameObject.Find("Canvas").transform, false);
                        panel.name = "OppenedPanel";
                    }
                }
                break;
            case InterfaceButton.InterfaceButtonTypes.ExitFromScene:
                if (Input.GetMouseButtonDown(0))
                {
                    Camera camera = this.MainFlow == null ? GameObject.Find("InterfaceCamera").GetComponent<Camera>() : this.MainFlow.InterfaceCamera;
                    Vector3 worldPoint = camera.ScreenToWorldPoint(Input.mousePosition);
                    Collider2D hit = Physics2D.OverlapPoint(new Vector2(worldPoint.x, worldPoint.y));
                    if (hit != null && hit.GetComponent<Collider2D>().gameObject == this.gameObject)
                    {
                        this.GetComponent<Animator>().SetBool("Clicked", true);
                        if (ResourcesCache.SoundOn)
                        {
                            this.CurrentAudioSource.PlayOneShot(ResourcesCache.Click);
                        }
                        // In scene index 0 the application quits. In any other scene the
                        // background animator gets "BacktoMainScene", which needs a non-null
                        // MainFlow.
                        if (Application.loadedLevel == 0)
                        {
                            Debug.Log("ПОЛНЫЙ ВЫХОД!");
                            Application.Quit();
                        }
                        else
                        {
                            this.MainFlow.BackgroundPanels.GetComponent<Animator>().SetBool("BacktoMainScene", true);
                        }
                    }
                }
                break;
            case InterfaceButton.InterfaceButtonTypes.BackButton:
                // Two pause checks apply: the parent's MainScreenInterface flag and, in scene
                // index 0, the flag on the "InterfaceController" object.
                if (Input.GetMouseButtonDown(0) && !this.MainParentObject.GetComponent<MainScreenInterface>().IsPaused)
                {
                    if (Application.loadedLevel == 0 && GameObject.Find("InterfaceController").GetComponent<MainScreenInterface>().IsPaused)
                    {
                        return;
                    }
                    Camera camera = GameObject.Find("InterfaceCamera").GetComponent<Camera>();
                    Vector3 worldPoint = camera.ScreenToWorldPoint(Input.mousePosition);
                    Collider2D hit = Physics2D.OverlapPoint(new Vector2(worldPoint.x, worldPoint.y));
                    if (hit != null && hit.GetComponent<Collider2D>().gameObject == this.gameObject)
                    {
                        this.BackButtonClick();
                    }
                }
                break;
            case InterfaceButton.InterfaceButtonTypes.OpenLanguagePanel:
                if (Input.GetMouseButtonDown(0))
                {
                    Camera camera = this.MainFlow == null ? GameObject.Find("InterfaceCamera").GetComponent<Camera>() : this.MainFlow.InterfaceCamera;
                    Vector3 worldPoint = camera.ScreenToWorldPoint(Input.mousePosition);
                    Collider2D hit = Physics2D.OverlapPoint(new Vector2(worldPoint.x, worldPoint.y), 256);
                    if (hit != null && hit.GetComponent<Collider2D>().gameObject == this.gameObject)
                    {
                        if (ResourcesCache.SoundOn)
                        {
                            this.CurrentAudioSource.PlayOneShot(ResourcesCache.Click);
                        }
                        this.GetComponent<Animator>().SetBool("Clicked", true);
                        // The current panel is told to close while the language panel is spawned
                        // under "Canvas". The new panel keeps the name "ChangeLanguagePanel"
                        // rather than "OppenedPanel".
                        this.MainParentObject.GetComponent<Animator>().SetBool("ClosePanel", true);
                        GameObject panel = Instantiate(Resources.Load("Panels/ChangeLanguagePanel", typeof(GameObject)) as GameObject);
                        panel.transform.SetParent(GameObject.Find("Canvas").transform, false);
                        panel.name = "ChangeLanguagePanel";
                    }
                }
                break;
            case InterfaceButton.InterfaceButtonTypes.FreeVersionPlay:
                if (Input.GetMouseButtonDown(0))
                {
                    Camera camera = this.MainFlow == null ? GameObject.Find("InterfaceCamera").GetComponent<Camera>() : this.MainFlow.InterfaceCamera;
                    // Uses the same two pause gates as OptionsPanelOpen.
                    if (this.MainFlow != null && this.MainFlow.IsPaused)
                    {
                        return;
                    }
                    if (Application.loadedLevel == 0 && GameObject.Find("InterfaceController").GetComponent<MainScreenInterface>().IsPaused)
                    {
                        return;
                    }
                    Vector3 worldPoint = camera.ScreenToWorldPoint(Input.mousePosition);
                    Collider2D hit = Physics2D.OverlapPoint(new Vector2(worldPoint.x, worldPoint.y));
                    if (hit != null && hit.GetComponent<Collider2D>().gameObject == this.gameObject)
                    {
                        if (ResourcesCache.SoundOn)
                        {
                            this.CurrentAudioSource.PlayOneShot(ResourcesCache.Click);
                        }
                        this.GetComponent<Animator>().SetBool("Clicked", true);
                        // This panel is neither renamed nor paired with CompilationPause, unlike
                        // the options and skip panels.
                        GameObject panel = Instantiate(Resources.Load("Panels/WasFreePlayPanel", typeof(GameObject)) as GameObject);
                        panel.transform.SetParent(GameObject.Find("Canvas").transform, false);
                    }
                }
                break;
            case InterfaceButton.InterfaceButtonTypes.UsingWasPlay:
                if (Input.GetMouseButtonDown(0))
                {
                    Camera camera = this.MainFlow == null ? GameObject.Find("InterfaceCamera").GetComponent<Camera>() : this.MainFlow.InterfaceCamera;
                    Vector3 worldPoint = camera.ScreenToWorldPoint(Input.mousePosition);
                    Collider2D hit = Physics2D.OverlapPoint(new Vector2(worldPoint.x, worldPoint.y));
                    if (hit != null && hit.GetComponent<Collider2D>().gameObject == this.gameObject)
                    {
                        if (ResourcesCache.SoundOn)
                        {
                            this.CurrentAudioSource.PlayOneShot(ResourcesCache.Click);
                        }
                        this.GetComponent<Animator>().SetBool("Clicked", true);
                        this.MainParentObject.GetComponent<Animator>().SetBool("ClosePanel", true);
                        // Writes 2 into the first 24 entries of packs 0 and 1, so each of those
                        // packs must hold at least 24 entries.
                        for (int i = 0; i < 24; i++)
                        {
                            ResourcesCache.CurrentGameProgress.Progress[0].Pack[i] = 2;
                        }
                        for (int i = 0; i < 24; i++)
                        {
                            ResourcesCache.CurrentGameProgress.Progress[1].Pack[i] = 2;
                        }
                        // Progress is saved before the "Pack0" and "Pack1" selectors re-check
                        // completion, so they read the updated table.
                        ResourcesCache.SaveProgress();
                        GameObject.Find("Pack0").GetComponent<PackSelect>().CheckPackCompleted();
                        GameObject.Find("Pack1").GetComponent<PackSelect>().CheckPackCompleted();
                        Destroy(GameObject.Find("FreeVersionPlayed").gameObject);
                        // Removes the "FreeVersionPlayed" object and stores 0 under "ShowWasPlay"
                        // in PlayerPrefs, after the progress change has been saved.
                        PlayerPrefs.SetInt("ShowWasPlay", 0);
                    }
                }
                break;
            case InterfaceButton.InterfaceButtonTypes.EnLanguage:
                if (Input.GetMouseButtonDown(0))
                {
                    Camera camera = this.MainFlow == null ? GameObject.Find("InterfaceCamera").GetComponent<Camera>() : this.MainFlow.InterfaceCamera;
                    Vector3 worldPoint = camera.ScreenToWorldPoint(Input.mousePosition);
                    Collider2D hit = Physics2D.OverlapPoint(new Vector2(worldPoint.x, worldPoint.y), 256);
                    if (hit != null && hit.GetComponent<Collider2D>().gameObject == this.gameObject)
                    {
                        if (ResourcesCache.SoundOn)
                        {
                            this.CurrentAudioSource.PlayOneShot(ResourcesCache.Click);
                        }
                        this.GetComponent<Animator>().SetBool("Clicked", true);
                        // EnLanguage passes 0, RuLanguage 1, GerLanguage 2 and UkrLanguage 3. Each
                        // button only highlights its choice and stores it in NewLocalization.
                        // Nothing is applied until ApplyLocalization is pressed.
                        this.MainParentObject.GetComponent<ChangeLanguagePanel>().SelectLocalizationButton(0);
                        this.MainParentObject.GetComponent<ChangeLanguagePanel>().NewLocalization = 0;
                    }
                }
                break;
            case InterfaceButton.InterfaceButtonTypes.RuLanguage:
                if (Input.GetMouseButtonDown(0))
                {
                    Camera camera = this.MainFlow == null ? GameObject.Find("InterfaceCamera").GetComponent<Camera>() : this.MainFlow.InterfaceCamera;
                    Vector3 worldPoint = camera.ScreenToWorldPoint(Input.mousePosition);
                    Collider2D hit = Physics2D.OverlapPoint(new Vector2(worldPoint.x, worldPoint.y), 256);
                    if (hit != null && hit.GetComponent<Collider2D>().gameObject == this.gameObject)
                    {
                        if (ResourcesCache.SoundOn)
                        {
                            this.CurrentAudioSource.PlayOneShot(ResourcesCache.Click);
                        }
                        this.GetComponent<Animator>().SetBool("Clicked", true);
                        this.MainParentObject.GetComponent<ChangeLanguagePanel>().SelectLocalizationButton(1);
                        this.MainParentObject.GetComponent<ChangeLanguagePanel>().NewLocalization = 1;
                    }
                }
                break;
            case InterfaceButton.InterfaceButtonTypes.GerLanguage:
                if (Input.GetMouseButtonDown(0))
                {
                    Camera camera = this.MainFlow == null ? GameObject.Find("InterfaceCamera").GetComponent<Camera>() : this.MainFlow.InterfaceCamera;
                    Vector3 worldPoint = camera.ScreenToWorldPoint(Input.mousePosition);
                    Collider2D hit = Physics2D.OverlapPoint(new Vector2(worldPoint.x, worldPoint.y), 256);
                    if (hit != null && hit.GetComponent<Collider2D>().gameObject == this.gameObject)
                    {
                        if (ResourcesCache.SoundOn)
                        {
                            this.CurrentAudioSource.PlayOneShot(ResourcesCache.Click);
                        }
                        this.GetComponent<Animator>().SetBool("Clicked", true);
                        this.MainParentObject.GetComponent<ChangeLanguagePanel>().SelectLocalizationButton(2);
                        this.MainParentObject.GetComponent<ChangeLanguagePanel>().NewLocalization = 2;
                    }
                }
                break;
            case InterfaceButton.InterfaceButtonTypes.UkrLanguage:
                if (Input.GetMouseButtonDown(0))
                {
                    Camera camera = this.MainFlow == null ? GameObject.Find("InterfaceCamera").GetComponent<Camera>() : this.MainFlow.InterfaceCamera;
                    Vector3 worldPoint = camera.ScreenToWorldPoint(Input.mousePosition);
                    Collider2D hit = Physics2D.OverlapPoint(new Vector2(worldPoint.x, worldPoint.y), 256);
                    if (hit != null && hit.GetComponent<Collider2D>().gameObject == this.gameObject)
                    {
                        if (ResourcesCache.SoundOn)
                        {
                            this.CurrentAudioSource.PlayOneShot(ResourcesCache.Click);
                        }
                        this.GetComponent<Animator>().SetBool("Clicked", true);
                        this.MainParentObject.GetComponent<ChangeLanguagePanel>().SelectLocalizationButton(3);
                        this.MainParentObject.GetComponent<ChangeLanguagePanel>().NewLocalization = 3;
                    }
                }
                break;
            case InterfaceButton.InterfaceButtonTypes.ApplyLocalization:
                if (Input.GetMouseButtonDown(0))
                {
                    Camera camera = this.MainFlow == null ? GameObject.Find("InterfaceCamera").GetComponent<Camera>() : this.MainFlow.InterfaceCamera;
                    Vector3 worldPoint = camera.ScreenToWorldPoint(Input.mousePosition);
                    Collider2D hit = Physics2D.OverlapPoint(new Vector2(worldPoint.x, worldPoint.y), 256);
                    if (hit != null && hit.GetComponent<Collider2D>().gameObject == this.gameObject)
                    {
                        if (ResourcesCache.SoundOn)
                        {
                            this.CurrentAudioSource.PlayOneShot(ResourcesCache.Click);
                        }
                        // The chosen localization is applied first, then any NeedRestart of 1 is
                        // cleared, and only then does the panel close.
                        this.MainParentObject.GetComponent<ChangeLanguagePanel>().ApplyLocalization();
                        this.CheckCompileRestarting();
                        this.MainParentObject.GetComponent<Animator>().SetBool("ClosePanel", true);
                    }
                }
                break;
            case InterfaceButton.InterfaceButtonTypes.GoToRate:
                if (Input.GetMouseButtonDown(0))
                {
                    Camera camera = this.MainFlow == null ? GameObject.Find("InterfaceCamera").GetComponent<Camera>() : this.MainFlow.InterfaceCamera;
                    Vector3 worldPoint = camera.ScreenToWorldPoint(Input.mousePosition);
                    Collider2D hit = Physics2D.OverlapPoint(new Vector2(worldPoint.x, worldPoint.y), 256);
                    if (hit != null && hit.GetComponent<Collider2D>().gameObject == this.gameObject)
                    {
                        if (ResourcesCache.SoundOn)
                        {
                            this.CurrentAudioSource.PlayOneShot(ResourcesCache.Click);
                        }
                        // Closes the panel and then opens the store page, built by appending
                        // Application.bundleIdentifier to a fixed prefix.
                        this.MainParentObject.GetComponent<Animator>().SetBool("ClosePanel", true);
                        Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.bundleIdentifier);
                    }
                }
                break;
            case InterfaceButton.InterfaceButtonTypes.GotoFacebook:
                if (Input.GetMouseButtonDown(0))
                {
                    Camera camera = this.MainFlow == null ? GameObject.Find("InterfaceCamera").GetComponent<Camera>() : this.MainFlow.InterfaceCamera;
                    Vector3 worldPoint = camera.ScreenToWorldPoint(Input.mousePosition);
                    Collider2D hit = Physics2D.OverlapPoint(new Vector2(worldPoint.x, worldPoint.y), 256);
                    if (hit != null && hit.GetComponent<Collider2D>().gameObject == this.gameObject)
                    {
                        if (ResourcesCache.SoundOn)
                        {
                            this.CurrentAudioSource.PlayOneShot(ResourcesCache.Click);
                        }
                        // Closes the panel and then opens a fixed external page in the system
                        // browser.
                        this.MainParentObject.GetComponent<Animator>().SetBool("ClosePanel", true);
                        Application.OpenURL("https://www.facebook.com/sample-studio-page/");
                    }
                }
                break;
            case InterfaceButton.InterfaceButtonTypes.CourutinePause:
                // Both step-through cases read the pause flag from the parent's GameFlow and
                // always use the camera found by name, even when MainFlow is set.
                if (Input.GetMouseButtonDown(0) && !this.MainParentObject.GetComponent<GameFlow>().IsPaused)
                {
                    Camera camera = GameObject.Find("InterfaceCamera").GetComponent<Camera>();
                    Vector3 worldPoint = camera.ScreenToWorldPoint(Input.mousePosition);
                    Collider2D hit = Physics2D.OverlapPoint(new Vector2(worldPoint.x, worldPoint.y));
                    if (hit != null && hit.GetComponent<Collider2D>().gameObject == this.gameObject)
                    {
                        this.GetComponent<Animator>().SetBool("Clicked", true);
                        // Toggles step-through mode. Turning it off first sets CoddyTracertyStep
                        // on every Coddy that exists, then clears both TracertyStart and
                        // TracertyStep, hides the text and refreshes the highlight. Turning it on
                        // sets TracertyStart, refreshes the highlight, then shows the text and
                        // replays its Animation.
                        if (this.MainParentObject.GetComponent<GameFlow>().TracertyStart)
                        {
                            if (this.MainFlow.BlueCoddy != null)
                            {
                                this.MainFlow.BlueCoddy.GetComponent<Coddy>().CoddyTracertyStep = true;
                            }
                            if (this.MainFlow.RedCoddy != null)
                            {
                                this.MainFlow.RedCoddy.GetComponent<Coddy>().CoddyTracertyStep = true;
                            }
                            if (this.MainFlow.GreenCoddy != null)
                            {
                                this.MainFlow.GreenCoddy.GetComponent<Coddy>().CoddyTracertyStep = true;
                            }
                            this.MainParentObject.GetComponent<GameFlow>().TracertyStart = false;
                            this.MainParentObject.GetComponent<GameFlow>().TracertyStep = false;
                            this.MainParentObject.GetComponent<GameFlow>().TracertyText.SetActive(false);
                            this.MainParentObject.GetComponent<GameFlow>().CheckTracertyHighlight();
                        }
                        else
                        {
                            this.MainParentObject.GetComponent<GameFlow>().TracertyStart = true;
                            this.MainParentObject.GetComponent<GameFlow>().CheckTracertyHighlight();
                            this.MainParentObject.GetComponent<GameFlow>().TracertyText.SetActive(true);
                            this.MainParentObject.GetComponent<GameFlow>().TracertyText.GetComponent<Animation>().Play();
                        }
                    }
                }
                break;
            case InterfaceButton.InterfaceButtonTypes.CourutineStep:
                if (Input.GetMouseButtonDown(0) && !this.MainParentObject.GetComponent<GameFlow>().IsPaused)
                {
                    Camera camera = GameObject.Find("InterfaceCamera").GetComponent<Camera>();
                    Vector3 worldPoint = camera.ScreenToWorldPoint(Input.mousePosition);
                    Collider2D hit = Physics2D.OverlapPoint(new Vector2(worldPoint.x, worldPoint.y));
                    if (hit != null && hit.GetComponent<Collider2D>().gameObject == this.gameObject)
                    {
                        this.GetComponent<Animator>().SetBool("Clicked", true);
                        // Sets GameFlow's TracertyStep and each existing Coddy's step flag. Unlike
                        // CourutinePause, it does not test TracertyStart first.
                        this.MainParentObject.GetComponent<GameFlow>().TracertyStep = true;
                        if (this.MainFlow.BlueCoddy != null)
                        {
                            this.MainFlow.BlueCoddy.GetComponent<Coddy>().CoddyTracertyStep = true;
                        }
                        if (this.MainFlow.RedCoddy != null)
                        {
                            this.MainFlow.RedCoddy.GetComponent<Coddy>().CoddyTracertyStep = true;
                        }
                        if (this.MainFlow.GreenCoddy != null)
                        {
                            this.MainFlow.GreenCoddy.GetComponent<Coddy>().CoddyTracertyStep = true;
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Acts only when MainFlow exists and NeedRestart is exactly 1, the value CompilationPause sets
    /// on its first call in the Start state. It then sets each Coddy's step flag, clears both
    /// step-through flags and resets NeedRestart to 0. Values 0 and 2 are left as they are, and
    /// unlike CourutinePause it does not hide TracertyText.
    /// </summary>
    public void CheckCompileRestarting()
    {
        if (this.MainFlow != null && this.MainFlow.NeedRestart == 1)
        {
            if (this.MainFlow.BlueCoddy != null)
            {
                this.MainFlow.BlueCoddy.GetComponent<Coddy>().CoddyTracertyStep = true;
            }
            if (this.MainFlow.RedCoddy != null)
            {
                this.MainFlow.RedCoddy.GetComponent<Coddy>().CoddyTracertyStep = true;
            }
            if (this.MainFlow.GreenCoddy != null)
            {
                this.MainFlow.GreenCoddy.GetComponent<Coddy>().CoddyTracertyStep = true;
            }
            this.MainFlow.TracertyStart = false;
            this.MainFlow.TracertyStep = false;
            this.MainFlow.NeedRestart = 0;
        }
    }

    private void BackButtonClicked()
    {
        MainScreenInterface screenInterface = this.MainParentObject.GetComponent<MainScreenInterface>();
        // Nothing happens unless MainScreenInterface allows going back. States not listed in the
        // switch are ignored.
        if (screenInterface.CanBack)
        {
            switch (screenInterface.InterfaceState)
            {
                case MainScreenInterface.InterfaceStates.OnePackOpenned:
                    // Pack completion is refreshed before the open pack is closed.
                    screenInterface.CheckPacksComplition();
                    screenInterface.ClosePack();
                    break;
                case MainScreenInterface.InterfaceStates.OpenPack_Completed:
                    // Only the state field changes here. No method on MainScreenInterface is
                    // called.
                    screenInterface.InterfaceState = MainScreenInterface.InterfaceStates.ClosePack;
                    break;
                case MainScreenInterface.InterfaceStates.OpenScene:
                    // From the scene view, Back spawns the exit confirmation under "Canvas"
                    // without renaming it and without destroying any parent, unlike the OpenExit
                    // case.
                    GameObject panel = Instantiate(Resources.Load("Panels/ReallyExitPanel", typeof(GameObject)) as GameObject);
                    panel.transform.SetParent(GameObject.Find("Canvas").transform, false);
                    break;
            }
        }
    }

    /// <summary>
    /// Resets the "Clicked" parameter that every click path sets to true. Nothing in this class
    /// calls it.
    /// </summary>
    public void ClickedRelease()
    {
        this.GetComponent<Animator>().SetBool("Clicked", false);
    }

    /// <summary>
    /// Unity serializes InterfaceButtonType as this integer value, so changing or reusing a number
    /// changes which action existing configured buttons perform.
    /// </summary>
    public enum InterfaceButtonTypes
    {
        CloseButton = 0,
        SkipLevelOK = 1,
        FullRestart = 2,
        SkipLevelOpenPanel = 3,
        PlayNextLevel = 4,
        ReplayTutorial = 5,
        OptionsPanelOpen = 6,
        OpenExit = 7,
        ExitFromScene = 8,
        PlayButton = 9,
        BackButton = 10,
        OpenLanguagePanel = 11,
        EnLanguage = 12,
        RuLanguage = 13,
        GerLanguage = 14,
        UkrLanguage = 15,
        ApplyLocalization = 16,
        FreeVersionPlay = 17,
        UsingWasPlay = 18,
        GoToRate = 19,
        GotoFacebook = 20,
        CourutinePause = 21,
        CourutineStep = 22,
    }
}
