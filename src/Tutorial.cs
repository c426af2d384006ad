/*
 * Runs the in-game tutorial and the end-of-game popups as a queue of panels. The Action_ methods
 * push panels into queueActions and show the first one through startDialog. Each tap or click,
 * handled in Update, hides the current panel and shows the next. When the queue is empty, the
 * flags the action set decide which arrows appear or which step follows.
 * AppState.activeTutorialDialog mirrors whether a panel is showing, and MenuControl reads it to
 * ignore the back key.
 */
using System;
using System.Globalization;
using UnityEngine;
using System.Collections.Generic;
using Utils.Misc;
using System.Collections;

public class Tutorial : MonoBehaviour
{

    public GameObject dp1;

    public GameObject dp2;

    public GameObject dp3;

    public GameObject dp4;

    public GameObject dp5;

    public GameObject dp_3_1;

    public GameObject dp_4_1;

    public GameObject dp_5_1;

    public GameObject dp_5_2;

    public GameObject gp_1;
    public GameObject gp_2;
    public GameObject gp_3;
    public GameObject gp_4;

    public GameObject gp;

    public GameObject p1;

    public GameObject p2;

    public GameObject finishGamePanel;

    public GameObject ShareInSocial;

    public GameObject social;

    public GameObject targetMenu;

    public GameObject targetGun;

    public GameObject targetShop;

    public GameObject targetField;

    public GameObject targetBoost_1;
    public GameObject targetBoost_2;
    public GameObject targetBoost_3;
    public GameObject targetGun_2;
    public GameObject targetGun_3;
    public GameObject targetGun_4;

    public GameObject textScore;
    public GameObject infoPanel;

    public float TimeoutForSetSocialText;

    [HideInInspector]
    public bool arrowMenu = false;

    [HideInInspector]
    public bool arrowGun = false;

    [HideInInspector]
    public bool arrowShop = false;

    [HideInInspector]
    public bool arrowField = false;

    [HideInInspector]
    public bool activDialog = false;

    [HideInInspector]
    public bool actionNewBoosts = false;

    [HideInInspector]
    public bool hideBoostArrows = false;

    [HideInInspector]
    public bool actionShowArrowsBoosrs = false;

    private static bool bShowDialogue = true;

    /// <summary>
    /// Panels waiting to be shown, in order: startDialog takes the first one and topDialoge takes
    /// each later one on a tap.
    /// </summary>
    Queue<GameObject> queueActions = new Queue<GameObject>();

    [HideInInspector]
    public bool lostGame = false;

    [HideInInspector]
    public bool endGame = false;

    [HideInInspector]
    public bool bHideSocialMenu = false;

    // some parameters to getting really last time online
    private float timerCounter = 0;
    /// <summary>
    /// Kept so that StartReturnTimer can stop the running SetSocialText.
    /// </summary>
    private IEnumerator SocialCoroutine = null;
    private IEnumerator TimerCoroutine = null;
    private bool bCheckTimeOk = false;
    private bool bShowSocialDialog = false;

    private GameObject targetDialog;
    private Controls control;
    private LockIcons lockIcons;

    private Vocabulary voc = null;

    void Awake()
    {
        // Found by name in Awake so that Start can lock icons on the GameManager's LockIcons.
        lockIcons = GameObject.Find("GameManager").GetComponent<LockIcons>();

    }

    // Use this for initialization
    void Start() 
    {
        // The tutorial counts as active until the PlayerPrefs key "Tutorial" holds 1.
        AppState.tutorialActive = (PlayerPrefs.GetInt("Tutorial") != 1);

        // Only a save at wave 0 with the tutorial still active gets the early tower locks and the
        // first dialog.
        if (UnCrack.GetInt("WaveNumberSave") == 0 && AppState.tutorialActive)
        {
            lockIcons.lockGrenade();
            lockIcons.lockOil();
            lockIcons.lockPvo();
            lockIcons.lockNano();
            lockIcons.lockTank();
            lockIcons.lockToxic();
            lockIcons.lockNano();
            this.Action_1();
        }

            // These three are locked on every start, whether or not the tutorial is active.
            lockIcons.lockPortal();
            lockIcons.lockRocket();
            lockIcons.lockSeismic();

        // The structure icon stays locked until the saved wave number reaches 20.
        if (UnCrack.GetInt("WaveNumberSave") < 20)
        {
            lockIcons.lockStructure();
        }
    }

    // Update is called once per frame
    void Update()
    {
        topDialoge();
    }


    /// <summary>
    /// First step: it holds back the next wave through AppState.tutorLetNextWave, queues two
    /// panels, and marks the gun arrow to appear once both are dismissed.
    /// </summary>
    public void Action_1()
    {
        AppState.tutorLetNextWave = false;
        queueActions.Enqueue(dp1);
        queueActions.Enqueue(p1);
        arrowGun = true;

        startDialog();
    }

    public void Action_2()
    {
        arrowGun = false;
        queueActions.Enqueue(dp2);
        startDialog();
    }

    /// <summary>
    /// Queues six panels. topDialoge checks arrowMenu for both the menu and shop arrows; arrowShop
    /// is what cancelArrowsMenu checks later.
    /// </summary>
    public void Action_3()
    {
        AppState.tutorLetNextWave = true;
        queueActions.Enqueue(infoPanel);
        queueActions.Enqueue(dp3);
        queueActions.Enqueue(dp_3_1);
        queueActions.Enqueue(p2);
        queueActions.Enqueue(dp4);
        queueActions.Enqueue(dp_4_1);

        arrowMenu = true;
        arrowShop = true;

        startDialog();
    }

    /// <summary>
    /// actionShowArrowsBoosrs makes topDialoge call Action_5 after the last of these three panels
    /// is dismissed.
    /// </summary>
    public void Action_4()
    {
        queueActions.Enqueue(dp5);
        queueActions.Enqueue(dp_5_1);
        queueActions.Enqueue(dp_5_2);

        actionShowArrowsBoosrs = true;

        startDialog();
    }


    /// <summary>
    /// Shows the boost and gun arrows and unlocks the six towers locked in Start. It also sets
    /// hideBoostArrows, so the next tap with no dialog open hides these arrows.
    /// </summary>
    public void Action_5()
    {
        targetBoost_1.SetActive(true);
        targetBoost_2.SetActive(true);
        targetBoost_3.SetActive(true);
        targetGun_2.SetActive(true);
        targetGun_3.SetActive(true);
        targetGun_4.SetActive(true);

        lockIcons.unLockNano();
        lockIcons.unLockToxic();
        lockIcons.unLockTank();
        lockIcons.unLockPvo();
        lockIcons.unLockOil();
        lockIcons.unLockGrenade();

        hideBoostArrows = true;
    }

    /// <summary>
    /// After TImeout seconds it stops SetSocialText and clears bShowSocialDialog, which makes
    /// Action_6 leave out the share panel.
    /// </summary>
    private IEnumerator StartReturnTimer(float TImeout)
    {
        yield return new WaitForSeconds(TImeout);
        StopCoroutine(SocialCoroutine);
        bShowSocialDialog = false;
        yield break;
    }

    /// <summary>
    /// Waits for SetSocialText to finish before queueing anything, so the share panel's text is set
    /// before it can be shown. NumOfDefeats is checked before the increment, so the gp panels are
    /// queued only on the first defeat.
    /// </summary>
    public IEnumerator Action_6()
    {
        bShowSocialDialog = true;
        SocialCoroutine = SetSocialText(0.3f, 3);
        yield return StartCoroutine(SocialCoroutine);
        if (AppState.NumOfDefeats == 0)
        {
            queueActions.Enqueue(gp);
            queueActions.Enqueue(gp_1);
            queueActions.Enqueue(gp_2);
            queueActions.Enqueue(gp_3);
            queueActions.Enqueue(gp_4);
        }

        AppState.NumOfDefeats++;

        bCheckTimeOk = false;
        // Still true unless StartReturnTimer cleared it while the text was being set.
        if (bShowSocialDialog)
            queueActions.Enqueue(ShareInSocial);

        queueActions.Enqueue(finishGamePanel);
        // lostGame becomes endGame once the last queued panel is dismissed.
        lostGame = true;
        startDialog();
        yield break;
    }
    // second pass for setting SocialText in Popup window before MainManu scene ends
    private IEnumerator SetSocialText(float WaitBeforeNewAttempt, int MaxNumOfAttempts)
    {
        bool bConnectError = false;

        float StartTime = Time.realtimeSinceStartup;
        // check timestamp for receive new nanometals
        if (AppState.nAwards < 3)
        {
            AppState.bShowNano = true;
            float t0 = Time.realtimeSinceStartup;
            bool bRepeat = false;

            // A result that is neither a DateTime nor the "WRONG" (try again) marker becomes
            // "ERROR", which is treated as a connection error and hides the nano reward.
            string TimeInfo = TimeFunctions.NetTime;
            DateTime wdt;
            bool TimeInfoOk = DateTime.TryParse(TimeInfo, DateTimeFormatInfo.InvariantInfo, DateTimeStyles.None, out wdt);
            if (!TimeInfoOk && !TimeInfo.Contains("WRONG"))
                TimeInfo = "ERROR";
            // waiting the adequate answer during given time
                if (!TimeInfo.Contains("ERROR"))
                {
                    if (TimeInfo.Contains("WRONG"))
                        bRepeat = true;

                    int cntr = 0;
                    bool bRiseOk = false;
                    // With Action_6's arguments this tries at most 3 more reads, 0.3 s apart,
                    // which waits about 0.9 s at most.
                    while (bRepeat && cntr < MaxNumOfAttempts)
                    {
                        yield return new WaitForSeconds(WaitBeforeNewAttempt);
                        TimeInfo = TimeFunctions.NetTime;
                        if (!TimeInfo.Contains("WRONG"))
                            bRepeat = false;

                        cntr++;
                    }
                }
                else // communications error
                {
                    bConnectError = true;
                    AppState.bShowNano = false;
                }

                // Only a result that is neither an error nor "WRONG" is stored in
                // AppState.TimeStamp.
                if (!TimeInfo.Contains("WRONG") && !bConnectError)
                {
                    bCheckTimeOk = true;
                    AppState.TimeStamp = TimeInfo;
                }
        }

        else
        {
            // Three or more awards already are handled like a connection error, so the dialog
            // shows the no-reward text.
            bConnectError = true;
            AppState.bShowNano = false;
        }
        // fill dialog depending on Connection error or rewards
        ShowRewardDialog(bConnectError, false);

        yield break;
    }

    /// <summary>
    /// Sets the share panel's Description text to entry 0 of the Vocabulary when a reward is
    /// available, or entry 1 when awards are at 3 or more or the connection failed.
    /// </summary>
    void ShowRewardDialog(bool bConnectionError, bool bCreateNewVoc)
    {
        Transform DescriptionRoot = MiscFunctions.GetChild(ShareInSocial.transform, "Description");
        if (DescriptionRoot == null)
        {
            Debug.LogError("Cannot find the child 'Description' in the hierarchy of " + ShareInSocial);
        }
        // The vocabulary is loaded for the current language on the first call, cached in voc, and
        // reused on later calls.
        if (voc == null)
        {
            voc = DescriptionRoot.gameObject.GetComponent<Vocabulary>();
            if (voc == null)
            {
                Debug.LogError("Cannot find the component 'Vocabulary' on the object Description!!");
            }
            voc.GetVocabulary(LanguageManager.currentLang);

        }
        int wIndex = 0;
        if (AppState.nAwards >= 3 || bConnectionError)
            wIndex = 1;
        
        UnityEngine.UI.Text text = DescriptionRoot.gameObject.GetComponent<UnityEngine.UI.Text>();
        text.text = voc.text[wIndex];
    }

    /// <summary>
    /// Hides the NanoIcon child of the named button under ShareInSocial.
    /// </summary>
    void LockButton(string ButtonName)
    {
        GameObject button = MiscFunctions.GetChild(ShareInSocial.transform, ButtonName).gameObject;
        GameObject NanoIcon = MiscFunctions.GetChild(button.transform, "NanoIcon").gameObject;
        NanoIcon.SetActive(false);
    }

    /// <summary>
    /// The queue must hold at least one panel, because Dequeue throws on an empty queue; every
    /// Action_ method enqueues before calling this.
    /// </summary>
    void startDialog()
    {
        activDialog = true;
        AppState.activeTutorialDialog = activDialog;

        targetDialog = queueActions.Dequeue();
        targetDialog.SetActive(true);
    }

    void topDialoge()
    {
        // While AppState keeps the social window open, taps are ignored unless bHideSocialMenu
        // asks for it to close.
        if (AppState.bKeepSocialWindow && !bHideSocialMenu)
            return;

        // Because && binds tighter than ||, this reads as a touch that began, or a left click, or
        // a close request.
        if (Input.touchCount != 0 && Input.GetTouch(0).phase == TouchPhase.Began || (Input.GetMouseButtonDown(0) || bHideSocialMenu))
        {
            bool hasTargetDialog, notSocialMenu, closeRequested;
            hasTargetDialog = (targetDialog != null);
            if (hasTargetDialog)
                notSocialMenu = (targetDialog.name != "SocialMenu");
            else notSocialMenu = false;
            closeRequested = bHideSocialMenu;
            // Goes on only if a panel is current and either it is not named "SocialMenu" or a
            // close was requested, so taps alone never dismiss a panel named SocialMenu.
            if (hasTargetDialog && (notSocialMenu || closeRequested))
        {
                if (bHideSocialMenu)
                {
                    bHideSocialMenu = false;
                }

                if (activDialog)
                {
                    targetDialog.SetActive(false);

                    if (queueActions.Count != 0)
                    {
                        targetDialog = queueActions.Dequeue();
                        targetDialog.SetActive(true);
                        activDialog = true;
                        AppState.activeTutorialDialog = activDialog;

                    }
                    else
                    {
                        // Queue exhausted: the flags set by the Action_ method that queued the
                        // panels now decide what follows.
                        activDialog = false;
                        AppState.activeTutorialDialog = activDialog;

                        if (arrowGun == true)
                            targetGun.SetActive(true);
                        if (arrowMenu == true)
                            targetMenu.SetActive(true);
                        // The shop arrow is driven by arrowMenu as well, so both arrows appear
                        // together.
                        if (arrowMenu == true)
                            targetShop.SetActive(true);
                        if (actionNewBoosts)
                            actionNewBoosts = false;
                        if (actionShowArrowsBoosrs)
                            this.Action_5();
                        if (lostGame)
                        {
                            lostGame = false;
                            endGame = true;
                        }
                    }
                }

                else if (hideBoostArrows)
                {
                    targetBoost_1.SetActive(false);
                    targetBoost_2.SetActive(false);
                    targetBoost_3.SetActive(false);
                    targetGun_2.SetActive(false);
                    targetGun_3.SetActive(false);
                    targetGun_4.SetActive(false);

                    hideBoostArrows = false;
                    actionShowArrowsBoosrs = false;
                }
            }
        }
    }

    /// <summary>
    /// Called through MenuControl.cancelArrowsMenu. It acts only while both arrows are set, hides
    /// them, and flags actionNewBoosts so that ActionAfterShop runs Action_4.
    /// </summary>
    public void cancelArrowsMenu()
    {
        if (arrowMenu == true && arrowShop == true)
        {
            targetMenu.SetActive(false);
            targetShop.SetActive(false);
            arrowMenu = false;
            arrowShop = false;

            actionNewBoosts = true;
        }
    }

    /// <summary>
    /// Called from MenuControl.AfterCloseLast when the last popup is closed.
    /// </summary>
    public void ActionAfterShop()
    {
        if (actionNewBoosts)
            this.Action_4();
    }

}
