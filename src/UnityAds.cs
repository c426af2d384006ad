/*
 * Shows rewarded video ads through either Chartboost or Unity Ads, chosen by UseChartboost. Each
 * frame, Update checks whether a video is ready and shows either the free button or its locked
 * twin. getNm raises the AppState pause flags and starts the video. A finished video pays the
 * player 1 Nanometal through SendMessage("SetBalance"). On the Chartboost path, the static event
 * handlers also mute the main camera's music while the video shows, restore input and volume on
 * close, and clear AppState.showingUnityAds. On the Unity Ads path, a result callback does the
 * same job.
 */
using UnityEngine;
using System.Collections;
using ChartboostSDK;
using UnityEngine.Advertisements;

public class UnityAds : MonoBehaviour
{
    /// <summary>
    /// Chartboost location used to cache, check and show the rewarded video; Awake overwrites it
    /// with CBLocation.Default when Chartboost is used.
    /// </summary>
    public CBLocation cbLocation;
    public MenuControl mc;
    public enum Zone
    {
        defaultVideoAndPictureZone,
        rewardedVideoZone
    }

    private Zone showZone;
	/// <summary>
	/// Update keeps exactly one of these two active: freeButton when a video is ready,
	/// freeButtonLock otherwise.
	/// </summary>
	public GameObject freeButton;
	public GameObject freeButtonLock;
	public gPlayer player;
    /// <summary>
    /// Read once in Awake and OnEnable and again in every Update and getNm call, so a change after
    /// enabling only affects the per-frame and show paths.
    /// </summary>
    public bool UseChartboost = true;

    /// <summary>
    /// Refreshed every frame by Update; getNm does nothing while it is false.
    /// </summary>
    public bool isReady { get; private set; }
    /// <summary>
    /// Set by didCompleteRewardedVideo, then read and reset by didCloseRewardedVideo, to tell a
    /// finished video from one closed early.
    /// </summary>
    private bool videoCompleted;
    [SerializeField]
    private string gameId = "YOUR_UNITY_ADS_GAME_ID";

    /// <summary>
    /// The Chartboost events are static, so each handler added here must be removed in OnDisable,
    /// or the events keep referencing this component after it is disabled.
    /// </summary>
    private void AddChartBoostEvents()
    {
        Chartboost.didFailToLoadInterstitial += didFailToLoadInterstitial;
        Chartboost.didDismissInterstitial += didDismissInterstitial;
        Chartboost.didCloseInterstitial += didCloseInterstitial;
        Chartboost.didClickInterstitial += didClickInterstitial;
        Chartboost.didCacheInterstitial += didCacheInterstitial;
        Chartboost.shouldDisplayInterstitial += shouldDisplayInterstitial;
        Chartboost.didDisplayInterstitial += didDisplayInterstitial;
        Chartboost.didFailToLoadMoreApps += didFailToLoadMoreApps;
        Chartboost.didDismissMoreApps += didDismissMoreApps;
        Chartboost.didCloseMoreApps += didCloseMoreApps;
        Chartboost.didClickMoreApps += didClickMoreApps;
        Chartboost.didCacheMoreApps += didCacheMoreApps;
        Chartboost.shouldDisplayMoreApps += shouldDisplayMoreApps;
        Chartboost.didDisplayMoreApps += didDisplayMoreApps;
        Chartboost.didFailToLoadRewardedVideo += didFailToLoadRewardedVideo;
        Chartboost.didDismissRewardedVideo += didDismissRewardedVideo;
        Chartboost.didCloseRewardedVideo += didCloseRewardedVideo;
        Chartboost.didClickRewardedVideo += didClickRewardedVideo;
        Chartboost.didCacheRewardedVideo += didCacheRewardedVideo;
        Chartboost.shouldDisplayRewardedVideo += shouldDisplayRewardedVideo;
        Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
        Chartboost.didDisplayRewardedVideo += didDisplayRewardedVideo;
        Chartboost.didCacheInPlay += didCacheInPlay;
        Chartboost.didFailToLoadInPlay += didFailToLoadInPlay;
        Chartboost.didPauseClickForConfirmation += didPauseClickForConfirmation;
        Chartboost.willDisplayVideo += willDisplayVideo;
    }

    void OnEnable()
    {
        if (UseChartboost == true)
            AddChartBoostEvents();
    }

    /// <summary>
    /// Removes the handlers unconditionally; removing a delegate that was never added has no
    /// effect, so this also runs harmlessly when UseChartboost is false.
    /// </summary>
    void OnDisable()
    {
        Chartboost.didFailToLoadInterstitial -= didFailToLoadInterstitial;
        Chartboost.didDismissInterstitial -= didDismissInterstitial;
        Chartboost.didCloseInterstitial -= didCloseInterstitial;
        Chartboost.didClickInterstitial -= didClickInterstitial;
        Chartboost.didCacheInterstitial -= didCacheInterstitial;
        Chartboost.shouldDisplayInterstitial -= shouldDisplayInterstitial;
        Chartboost.didDisplayInterstitial -= didDisplayInterstitial;
        Chartboost.didFailToLoadMoreApps -= didFailToLoadMoreApps;
        Chartboost.didDismissMoreApps -= didDismissMoreApps;
        Chartboost.didCloseMoreApps -= didCloseMoreApps;
        Chartboost.didClickMoreApps -= didClickMoreApps;
        Chartboost.didCacheMoreApps -= didCacheMoreApps;
        Chartboost.shouldDisplayMoreApps -= shouldDisplayMoreApps;
        Chartboost.didDisplayMoreApps -= didDisplayMoreApps;
        Chartboost.didFailToLoadRewardedVideo -= didFailToLoadRewardedVideo;
        Chartboost.didDismissRewardedVideo -= didDismissRewardedVideo;
        Chartboost.didCloseRewardedVideo -= didCloseRewardedVideo;
        Chartboost.didClickRewardedVideo -= didClickRewardedVideo;
        Chartboost.didCacheRewardedVideo -= didCacheRewardedVideo;
        Chartboost.shouldDisplayRewardedVideo -= shouldDisplayRewardedVideo;
        Chartboost.didCompleteRewardedVideo -= didCompleteRewardedVideo;
        Chartboost.didDisplayRewardedVideo -= didDisplayRewardedVideo;
        Chartboost.didCacheInPlay -= didCacheInPlay;
        Chartboost.didFailToLoadInPlay -= didFailToLoadInPlay;
        Chartboost.didPauseClickForConfirmation -= didPauseClickForConfirmation;
        Chartboost.willDisplayVideo -= willDisplayVideo;
    }

    #region Events
    /// <summary>
    /// Most handlers below only log; the rewarded-video ones also drive audio, input and the pause
    /// flag.
    /// </summary>
    void didFailToLoadInterstitial(CBLocation location, CBImpressionError error)
    {
        Debug.Log(string.Format("didFailToLoadInterstitial: {0} at location {1}", error, location));

    }

    void didDismissInterstitial(CBLocation location)
    {
        Debug.Log("didDismissInterstitial: " + location);
    }

    void didCloseInterstitial(CBLocation location)
    {
        Debug.Log("didCloseInterstitial: " + location);
    }

    void didClickInterstitial(CBLocation location)
    {
        Debug.Log("didClickInterstitial: " + location);
    }

    void didCacheInterstitial(CBLocation location)
    {
        Debug.Log("didCacheInterstitial: " + location);
    }

    /// <summary>
    /// Returning true lets the interstitial display.
    /// </summary>
    bool shouldDisplayInterstitial(CBLocation location)
    {
        Debug.Log("shouldDisplayInterstitial: " + location);
        return true;
    }

    void didDisplayInterstitial(CBLocation location)
    {
        Debug.Log("didDisplayInterstitial: " + location);
    }

    void didFailToLoadMoreApps(CBLocation location, CBImpressionError error)
    {
        Debug.Log(string.Format("didFailToLoadMoreApps: {0} at location: {1}", error, location));
    }

    void didDismissMoreApps(CBLocation location)
    {
        Debug.Log(string.Format("didDismissMoreApps at location: {0}", location));
    }

    void didCloseMoreApps(CBLocation location)
    {
        Debug.Log(string.Format("didCloseMoreApps at location: {0}", location));
    }

    void didClickMoreApps(CBLocation location)
    {
        Debug.Log(string.Format("didClickMoreApps at location: {0}", location));
    }

    void didCacheMoreApps(CBLocation location)
    {
        Debug.Log(string.Format("didCacheMoreApps at location: {0}", location));
    }

    bool shouldDisplayMoreApps(CBLocation location)
    {
        Debug.Log(string.Format("shouldDisplayMoreApps at location: {0}", location));
        return true;
    }

    void didDisplayMoreApps(CBLocation location)
    {
        Debug.Log("didDisplayMoreApps: " + location);
    }

    void didFailToLoadRewardedVideo(CBLocation location, CBImpressionError error)
    {
        Debug.Log(string.Format("didFailToLoadRewardedVideo: {0} at location {1}", error, location));
    }

    void didDismissRewardedVideo(CBLocation location)
    {
        Debug.Log("didDismissRewardedVideo: " + location);
    }

    void didCloseRewardedVideo(CBLocation location)
    {
        // Input is restored on every close, whether or not the video finished.
        mc.EnablelTouchAndEsc();
        // closed before its end: no completion comes to resume the game
        if (!videoCompleted)
            AppState.showingUnityAds = false;
        // Reset so the next video starts in the not-completed state.
        videoCompleted = false;
        Debug.Log("didCloseRewardedVideo: " + location);
        // Undoes the muting done in shouldDisplayRewardedVideo and didDisplayRewardedVideo,
        // putting the main camera's AudioSource back to AppState.musicVolume.
        Camera.main.gameObject.GetComponent<AudioSource>().volume = AppState.musicVolume;
    }

    void didClickRewardedVideo(CBLocation location)
    {
        Debug.Log("didClickRewardedVideo: " + location);
    }

    void didCacheRewardedVideo(CBLocation location)
    {
        Debug.Log("didCacheRewardedVideo: " + location);
    }

    bool shouldDisplayRewardedVideo(CBLocation location)
    {
        // Music is muted before the video starts and restored in didCloseRewardedVideo.
        Camera.main.gameObject.GetComponent<AudioSource>().volume = 0f;
        Debug.Log("shouldDisplayRewardedVideo: " + location);
        return true;
    }

    void didCompleteRewardedVideo(CBLocation location, int reward)
    {
        videoCompleted = true;
        // Requests the next rewarded video at once, so hasRewardedVideo in Update can turn the
        // free button back on.
        Chartboost.cacheRewardedVideo(cbLocation);
        Debug.Log(string.Format("didCompleteRewardedVideo: reward {0} at location {1}", reward, location));
        // The payout and the unpause happen in a coroutine after a short wait rather than inside
        // this callback.
        StartCoroutine(DelayUnityAdsRelease());
    }

    IEnumerator DelayUnityAdsRelease()
    {
        // Waits through the WaitForRealTime helper for 0.5 before releasing the pause and paying
        // out.
        yield return StartCoroutine(Utils.Misc.CoroutineUtilities.WaitForRealTime(0.5f));
        // The flag is cleared here for completed videos, which is why the close handler clears it
        // only when videoCompleted is false.
        AppState.showingUnityAds = false;
        // Grants 1 Nanometal; DontRequireReceiver avoids an error if player has no SetBalance
        // receiver.
        player.SendMessage("SetBalance", new Message(gameObject, new Sum(1f, Currency.Nanometal)),
            SendMessageOptions.DontRequireReceiver);
        yield break;
    }

    void didDisplayRewardedVideo(CBLocation location)
    {
        Debug.Log("didDisplayRewardedVideo: " + location);
        Camera.main.gameObject.GetComponent<AudioSource>().volume = 0f;
    }

    void didCacheInPlay(CBLocation location)
    {
        Debug.Log("didCacheInPlay called: " + location);
    }

    void didFailToLoadInPlay(CBLocation location, CBImpressionError error)
    {
        Debug.Log(string.Format("didFailToLoadInPlay: {0} at location: {1}", error, location));
    }

    void didPauseClickForConfirmation()
    {
        Debug.Log("didPauseClickForConfirmation called");

    }

    void willDisplayVideo(CBLocation location)
    {
        Debug.Log("willDisplayVideo: " + location);
    }

    #endregion

    void Awake()
    {
        if (UseChartboost==true)
	    {
            // Starts caching a rewarded video at the default location so one may be ready by the
            // first Update.
            cbLocation = CBLocation.Default;
            Chartboost.cacheRewardedVideo(cbLocation);
	    }
        else
	    {
            // Initializes Unity Ads with gameId; the false argument turns test mode off.
            Advertisement.Initialize(gameId, false);
        }
    }

    /// <summary>
    /// Mirrors the active provider's readiness into isReady and the two buttons every frame.
    /// </summary>
    void Update()
    {
        if (UseChartboost == true)
        {
            if (Chartboost.hasRewardedVideo(cbLocation) == true)
            {
                isReady = true;
                freeButton.SetActive(true);
                freeButtonLock.SetActive(false);
            }
            else
            {
                isReady = false;
                freeButton.SetActive(false);
                freeButtonLock.SetActive(true);
            }
        }
        else
        {
            if (Advertisement.isReady())
            {
                Debug.Log(" ################ USING UnityAs !!!!!!!!!!!!! ############### ");
                isReady = true;
                freeButton.SetActive(true);
                freeButtonLock.SetActive(false);
            }
            else
            {
                isReady = false;
                freeButton.SetActive(false);
                freeButtonLock.SetActive(true);
            }
        }
    }

    void ChartBoost_ShowRewardedVideo()
    {
        // Checks availability again at show time; with nothing cached, it only prints a message.
        if (Chartboost.hasRewardedVideo(cbLocation))
        {
            Chartboost.showRewardedVideo(cbLocation);
        }
        else
        {
            print("ChartBoost: RewardedVideo is not ready yet.");
        }
    }

    public void getNm()
    {
        // Acts only while Update reports a ready video; otherwise the call does nothing.
        if (isReady)
        {
            // Pausing the game state...
            AppState.showingUnityAds = true;
            // VideoFlag.OnDisable sets this back to false.
            AppState.VideoAdMode = true;

            if (UseChartboost == true)
            {
                ChartBoost_ShowRewardedVideo();
            } else
            {
                // pause = true asks Unity Ads to pause the game while showing. The callback pays 1
                // Nanometal only for ShowResult.Finished; skipped or failed results only unpause.
                var options = new ShowOptions
                {
                    pause = true,
                    resultCallback = result =>
                    {
                        if (result == ShowResult.Finished)
                        {
                            player.SendMessage("SetBalance", new Message(gameObject, new Sum(1f, Currency.Nanometal)),
                                SendMessageOptions.DontRequireReceiver);
                        }
                        // Resuming the game state
                        AppState.showingUnityAds = false;
                    }
                };
                // A null placement id shows the default placement.
                Advertisement.Show(null, options);
            }
        }
    }
}
