/*
 * Moves the game between scenes in two hops, first to the loading scene and then to the target
 * scene, and drives the on-screen loading bar. LoadLevel pauses Photon message dispatch, records
 * the target and starts ChangeLevel toward the loading scene. When that scene arrives,
 * OnLevelWasLoaded starts ChangeLevel again toward the target. When the target arrives,
 * OnLoadComplete resumes dispatch if asked to. The fields changeToLevelName, totalLoadStages,
 * currentTargetLoadStage and drawOverlay carry one request across both hops. With one stage the
 * bar and controller are destroyed at once; with more, ReadyGame progress events finish the bar
 * and then destroy both.
 */
using System;
using System.Collections;

using UnityEngine;


public class LoadingController : SingletonInstantiatingMonoBehaviour<LoadingController> {

    /// <summary>
    /// The object must survive the scene loads it starts itself, or the running ChangeLevel
    /// coroutine would die with it. The rename turns "X(Clone)" at frame 120 in scene MainMenu into
    /// "X(120) MainMenu".
    /// </summary>
    void Awake () {
        DontDestroyOnLoad(gameObject);
        defaultLoadText = "...";
        gameObject.name = gameObject.name.Replace("Clone", Time.frameCount.ToString() ) + " " + Application.loadedLevelName;
    }

    // Use this for initialization
    void Start () {
    }
    
    // Update is called once per frame
    void Update () {
        if(Input.GetKeyUp(KeyCode.F3)) {
            PrintStreamProgress();
        }

        // Runs every frame, so the headline stays empty for the whole time the target is the main
        // menu.
        if (Loadingbar.Present && changeToLevelName == LevelNames.MainMenu) {
            Loadingbar.Instance.SetHeadline(string.Empty);
        }
    }

    LevelNames changeToLevelName;
    private bool drawOverlay;
    private bool enableNetworkOnLoadComplete;
    float totalLoadStages;
    float currentTargetLoadStage;
    AsyncOperation levelLoad;
    string defaultLoadText;

    #region LevelLoad
    /// <summary>
    /// Both checks can fire in one call only if the target is the loading scene itself; normally
    /// the first starts the second hop and the second ends the request.
    /// </summary>
    void OnLevelWasLoaded(int level) {
        if(Application.loadedLevelName == LevelNames.LoadingLevel.ToString() ) {
            StartCoroutine(ChangeLevel(changeToLevelName));
        }

        if(Application.loadedLevelName == changeToLevelName.ToString()) {
            OnLoadComplete();
        }
    }

    void OnDestroy() {
        if (levelLoad != null) {
            Debug.Log("OnDestroy levelLoad:'" + levelLoad + "', isDone:'" + levelLoad.isDone + "', '" + levelLoad.priority + "', " + levelLoad.progress);
            levelLoad.allowSceneActivation = true;
            levelLoad = null;
        }

        // Without this, ReadyGame would keep a delegate to a destroyed controller.
        ReadyGame.OnCheckForReadyProgress -= OnCheckForReadyProgress;
    }

    void OnApplicationQuit() {
        Debug.Log("OnApplicationQuit levelLoad:'" + levelLoad);
        if (levelLoad != null) {
            Debug.Log(" levelLoad:'" + levelLoad + "', '" + levelLoad.isDone + "', '" + levelLoad.priority + "', " + levelLoad.progress);
        }
        if (levelLoad != null && levelLoad.allowSceneActivation == false) {
            levelLoad.allowSceneActivation = true;
        }
    }

    public void LoadLevel(LevelNames levelName, bool shouldDrawOverlay = false, bool aEnableNetworkOnLoad = true, int numberOfLoadStages = 1) {
        Debug.Log("LoadLevel " + levelName);

        // Dispatch stays paused after the load when aEnableNetworkOnLoad is false, because only
        // OnLoadComplete turns it back on.
        PhotonNetwork.isMessageQueueRunning = false;// Hack to ensure no network playerdata gets instanstiated while loading new level
        enableNetworkOnLoadComplete = aEnableNetworkOnLoad;

        totalLoadStages = numberOfLoadStages;
        currentTargetLoadStage = 1;
        drawOverlay = shouldDrawOverlay;

        changeToLevelName = levelName;
        StartCoroutine(ChangeLevel(LevelNames.LoadingLevel));

        if (Loadingbar.Present && drawOverlay) {
            try {
                Loadingbar.Instance.SetProgress(0f, defaultLoadText, string.Empty, drawOverlay);
                Loadingbar.Instance.StartLoading();
            } catch (Exception e) {
                Debug.LogError("Exception in gui\n" + e);
            }
        }

    }

    IEnumerator ChangeLevel(LevelNames newLevel) {
        Debug.Log("ChangeLevel " + newLevel);
        yield return StartCoroutine(this.WaitInRealTime(0.1f));

        if (Loadingbar.Present && drawOverlay && newLevel != LevelNames.LoadingLevel) {
            Loadingbar.Instance.SetProgress(0f, defaultLoadText, drawOverlay);
        }

       
        // If no ClearMemory object exists, the level change goes ahead without waiting.
        var clear = FindObjectOfType(typeof(ClearMemory)) as ClearMemory;
        if (clear != null) {
            while (!clear.isClear) {
                yield return 0;
            }
        }

        //granting the GUI to draw a new image
        yield return StartCoroutine(this.WaitInRealTime(0.1f));
       
        bool canGoOn = false;
        do {
            float changeLevelProgress = Application.GetStreamProgressForLevel((int)newLevel);

            if (Loadingbar.Present && drawOverlay && newLevel != LevelNames.LoadingLevel ) {
                Debug.Log("ChangeLevel " + newLevel + " changeLevelProgress=" + changeLevelProgress);
                // Maps this stage's stream progress into its slice of the bar, e.g. 2 stages,
                // stage 1 and 0.5 streamed gives Lerp(0, 0.5, 0.5) = 0.25.
                float progress = Mathf.Lerp((currentTargetLoadStage - 1f) / totalLoadStages, currentTargetLoadStage / totalLoadStages, changeLevelProgress);

                Loadingbar.Instance.SetProgress(progress, defaultLoadText, drawOverlay);
            }

            //giving gui the control to draw the next frame
            yield return StartCoroutine(this.WaitInRealTime(0.2f));
            // The loop waits on the final target's streaming state, not newLevel's, so even the
            // hop to the loading scene waits until the target can be loaded.
            canGoOn = (Application.CanStreamedLevelBeLoaded(changeToLevelName.ToString()) == false);
            Debug.Log(" canGoOn:" + (canGoOn != true) + " " + changeLevelProgress + ", newLevel=" + newLevel);


        } while (canGoOn);


        Application.LoadLevel(newLevel.ToString());

        //granting the GUI to draw a new image
        yield return StartCoroutine(this.WaitInRealTime(0.1f));

        if (drawOverlay) {
            if (Loadingbar.Present && newLevel != LevelNames.LoadingLevel) {
                // The bar jumps to the end of the finished stage, e.g. 0.5 of 2 stages. The
                // increment makes later ReadyGame progress fill the next slice.
                var progress = currentTargetLoadStage / totalLoadStages;
                Loadingbar.Instance.SetProgress(progress, defaultLoadText, drawOverlay);
                currentTargetLoadStage++;

                ReadyGame.OnCheckForReadyProgress += OnCheckForReadyProgress;
            }else if(newLevel == LevelNames.LoadingLevel) {
                Loadingbar.Instance.Touch();
            }
        }

        yield return StartCoroutine(this.WaitInRealTime(0.5f));
        if(levelLoad!=null)
            levelLoad.allowSceneActivation = true;

    }

    void OnCheckForReadyProgress(float progress, string progressText) {
        // With 2 stages and currentTargetLoadStage at 2, a progress of 0.5 gives Lerp(0.5, 1, 0.5)
        // = 0.75, and only progress 1 reaches the 1.0 that tears the bar down.
        var currentProgress = Mathf.Lerp((currentTargetLoadStage - 1) / totalLoadStages, currentTargetLoadStage / totalLoadStages, progress);
        Loadingbar.Instance.SetProgress(currentProgress, progressText, drawOverlay);

        if (Mathf.Approximately(currentProgress, 1.0f)) {
            Debug.Log("Destroy Loadingbar");
            Destroy(Loadingbar.Instance.transform.parent.gameObject , 1f); //Before this, GUIController will DestroyChildren
            Loadingbar.Instance.StartFadeOut(1f);
            ReadyGame.OnCheckForReadyProgress -= OnCheckForReadyProgress;

            Destroy(gameObject); //Destroy this first load controller
        }
    }

    void OnLoadComplete () {
        if (enableNetworkOnLoadComplete) {
            PhotonNetwork.isMessageQueueRunning = true;
        }
        // Only a single-stage load is finished here; multi-stage loads are torn down in
        // OnCheckForReadyProgress instead.
        if (Mathf.Approximately(totalLoadStages, 1.0f) ) { //Collapse to one frame if only one step
            Destroy(Loadingbar.Instance.transform.parent.gameObject); //Destroy canvas as well
            Destroy(gameObject); //Destroy this first load controller
        }
    }

    
    #endregion

    #region Debug and Performance info

    /// <summary>
    /// Logs one line per build scene, "index progress canLoad", when F3 is released.
    /// </summary>
    public static void PrintStreamProgress() {
        string mem = string.Empty;
        for (int i = 0; i < Application.levelCount; i++) {
            bool canLoad = Application.CanStreamedLevelBeLoaded(i);
            float progress = Application.GetStreamProgressForLevel(i);
            mem += i + " " + progress + " " + canLoad + "\n";
        }
        Debug.Log(mem);
    }

    public void OnLeftRoom()
    {
        Debug.Log("LoadingController.OnLeftRoom");
    }

    #endregion
}
