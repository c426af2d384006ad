/*
 * Handles the Escape or back key, tracks open popups and loads scenes. Popups opened through
 * Switch are appended to AppState.popupWindows and removed when closed, so the back key closes the
 * most recently opened one; the list is emptied on every level load. Each frame starts WaitEscape,
 * which does nothing while a level is loading, a tutorial dialog is showing, or DisabelTouchAndEsc
 * has forbidden it. GetInstance returns the last instance that ran Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MenuControl : MonoBehaviour
{
    public GameObject PauseMenuPanel;

    private bool _isLoadingLevel;
    private Tutorial tutorial;

    private static MenuControl _instance;

    public static MenuControl GetInstance()
    {
        return _instance;
    }

    /// <summary>
    /// Toggles the target. The list gains it only when it is opened and loses it when it is closed,
    /// so list order is the order of opening.
    /// </summary>
    public void Switch(GameObject target)
    {
        if (target.activeSelf)
        {
            target.SetActive(false);
            AppState.popupWindows.Remove(target);
        }
        else
            if (!target.activeSelf)
            {
                target.SetActive(true);
                AppState.popupWindows.Add(target);
            }
    }

    /// <summary>
    /// Unity calls this after a scene loads. It records the previous and current scene index and
    /// empties the popup list, because the old popups belonged to the old scene.
    /// </summary>
    private void OnLevelWasLoaded(int level)
    {
        AppState.prevScene = AppState.nowScene;
        AppState.nowScene = level;
        AppState.popupWindows.Clear();
    }

    // Use this for initialization
    private void Start()
    {
        _instance = this;

        // The exit dialog is found by tag once and cached in AppState for later scenes.
        if (AppState.returnDialogShow == null)
        {
            AppState.returnDialogShow = GameObject.FindGameObjectWithTag("DialogExit").GetComponent<ShowHideOne>();
        }

        if (tutorial == null)
        {
            GameObject tutorGO = GameObject.Find("Tutorial");
            if (tutorGO != null)
                tutorial = tutorGO.GetComponent<Tutorial>();
        }

        forbidEsc = false;
    }

    private bool forbidEsc;
    // Update is called once per frame
    private void Update()
    {
        // A new coroutine starts every frame. It runs at once up to its first yield, so the key is
        // checked in the same frame.
        StartCoroutine(WaitEscape());
    }
    public IEnumerator WaitEscape()
    {
        if (_isLoadingLevel){ yield break;}
        if (AppState.activeTutorialDialog){ yield break;}
        if (forbidEsc){ yield break;}

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Controls c = FindObjectOfType(typeof(Controls)) as Controls;
            // A timeScale of 0 is taken to mean the game is paused.
            if (c != null && Time.timeScale == 0)
            {
                // With the exit dialog open, back resumes play, hides the pause panel, turns
                // camera touch back on and hides the dialog.
                if (AppState.returnDialogShow.shownNow)
                {
                    c.PlayPause();
                    ActiveGameControls();
                    EnableTouchControl();
                    AppState.returnDialogShow.Hide();
                }
                else if (AppState.popupWindows.Count > 0)
                {
                    ActiveGameControls();    
                    // AfterCloseLast runs before Switch removes the popup, so its Count == 1 test
                    // means the popup about to close is the only one, and only then does play
                    // resume.
                    AfterCloseLast(c);
                    EnableTouchControl();
                    Switch(AppState.popupWindows[AppState.popupWindows.Count - 1]);
                }
            }
            else if (c != null && AppState.popupWindows.Count == 0)
            {
                c.Pause();
                AppState.returnDialogShow.Show();
            }
            else if (AppState.popupWindows.Count > 0)
            {
                Switch(AppState.popupWindows[AppState.popupWindows.Count - 1]);
            }
            else
            {
                AppState.returnDialogShow.Switch();
            }
        }
        yield return new WaitForEndOfFrame();
    }

    public void startGame()
    {
        // The flag stops WaitEscape from acting while the scene change is under way.
        _isLoadingLevel = true;
        StartCoroutine(Load("game"));
    }

    public void goHome()
    {
        Application.LoadLevel(1);
    }

    public void SetVolumeMusic(float val)
    {
        AppState.musicVolume = val;
        // Needs an AudioSource on the main camera.
        Camera.main.GetComponent<AudioSource>().volume = val;
    }

    public void SetVolumeSound(float val)
    {
        // Only stored in AppState; no audio source is changed here.
        AppState.soundVolume = val;
    }

    public void EnableTouchControl()
    {
        CamController.active = true;
    }

    public void DisableTouchControl()
    {
        CamController.active = false;
    }

    /// <summary>
    /// Blocks both the back key and camera touch until EnablelTouchAndEsc is called.
    /// </summary>
    public void DisabelTouchAndEsc()
    {
        forbidEsc = true;
        DisableTouchControl();
    }
    public void EnablelTouchAndEsc()
    {
        forbidEsc = false;
        EnableTouchControl();
    }

    public void HideGameControls()
    {
        PauseMenuPanel.SetActive(true);
    }

    public void ActiveGameControls()
    {
        PauseMenuPanel.SetActive(false);
    }

    private IEnumerator Load(string lvlName = "game")
    {
        Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Large);
        Handheld.StartActivityIndicator();
        // Waiting zero seconds still yields a frame, so the activity indicator gets a chance to
        // appear before LoadLevel runs.
        yield return new WaitForSeconds(0);
        Application.LoadLevel(lvlName);
    }
    public void cancelArrowsMenu()
    {
        GameObject.Find("Tutorial").GetComponent<Tutorial>().cancelArrowsMenu();
    }

    /// <summary>
    /// c must not be null when Count is 1; WaitEscape calls this only from a branch where c was
    /// found.
    /// </summary>
    private void AfterCloseLast(Controls c = null)
    {
        if (AppState.popupWindows.Count == 1)
        {
            c.PlayPause();
            if (tutorial != null)
            {
                tutorial.ActionAfterShop();
            }
        }
    }

    public void ShowBestiary()
    {
        _isLoadingLevel = true;
        StartCoroutine(Load("bestiary"));
    }

    public void CloseApplication()
    {
        Application.Quit();
    }

    public void ReturnToStart()
    {
        Application.LoadLevel("start_menu");
    }

    public void ShowLeaderBord()
    {
        AppState.GSScr.ShowLeaderBord(string.Empty);
    }

    public void ShowSomeLeaderBord(string lbId)
    {
       AppState.GSScr.ShowLeaderBord(lbId);
        
    }
}
