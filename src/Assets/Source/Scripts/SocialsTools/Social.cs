/*
 * Drives sharing to VK, Facebook and Twitter and the daily reward for doing so. Each share method
 * fills and shows the message editor and wires its post button to the network component. A
 * Facebook share with a picture posts at once instead. The success callback runs the caller's
 * action, then shows a confirmation if the response came within the wait interval. The
 * after-defeat shares pass a delegate to CheckNano, which counts rewards against a 24-hour window,
 * keeps counters and flags in AppState and PlayerPrefs, and toggles each button's reward icon.
 */
using System;
using System.Collections;
using System.Globalization;

using UnityEngine;
using UnityEngine.UI;
using System.Net;
using System.Net.Sockets;
using Soomla.Profile;

using Utils.Misc;



namespace Assets.Source.Scripts.SocialsTools {
  public class Social : MonoBehaviour {
    private const string TwitterAddress = "http://twitter.com/intent/tweet";
    private const string FacebookAddress = "http://www.facebook.com/dialog/feed";
    private const string FacebookAppId = "YOUR_FACEBOOK_APP_ID";

    /// <summary>
    /// Confirmation panel activated by OnMessageSentSuccess; no shown code hides it again.
    /// </summary>
    public UserMesage messageSentInfo ;
    /// <summary>
    /// Shared editor panel. Every share that goes through it replaces its OnPostBtnClick, so the
    /// button runs only the most recent share's post action.
    /// </summary>
    public MsgEditorBtns MessageEditor;
    /// <summary>
    /// Taken from this object in Awake. When it is absent, GetVocString returns a marker string
    /// instead of text.
    /// </summary>
    private Vocabulary voc;

    /// <summary>
    /// Cached delegate to OnPostSuccess_FB. All three after-defeat shares pass it as their success
    /// action, so a successful post on any network runs CheckNano.
    /// </summary>
    private System.Action PostingOK_FB;

    private int HoursShift;

    private int NanometalsToGive = 1;  // Amount of Nanometals to give as a reward for social media action

    private int MaxNumOfAttempts = 5;  // Maximum number of attempt to connect to a social network
    private float WaitBeforeNewAttempt = 0.8f;

    /// <summary>
    /// Realtime of the last share call or post click; OnMessageSentSuccess measures the response
    /// delay from it.
    /// </summary>
    private float ButtonPushTime;

    /// <summary>
    /// Seconds a post may take after its click and still show the confirmation.
    /// </summary>
    public float MaxSocialRespWaitInterv = 5;

    [Serializable]
    public class SocialLinks {
      public string comunityLink = string.Empty;
      public string shareGameLink = string.Empty;
      public string shareScoreLink = string.Empty;
      public string shareScoreAfterDefeat = string.Empty;
    }

    private enum BtnCodes {
      VK,
      FB,
      TW
    };

    public SocialLinks vkLinks = new SocialLinks();
    public SocialLinks fbLinks = new SocialLinks();
    public SocialLinks twLinks = new SocialLinks();

    private Tutorial _tutorial;

    /// <summary>
    /// FillLinks runs first so later calls see filled links. The Tutorial lookup happens once and
    /// may leave _tutorial null, which the after-defeat routines only log.
    /// </summary>
    void Awake()
    {
      FillLinks();

      var tutGo = GameObject.Find("Tutorial");
      if (tutGo != null)
      {
        _tutorial = tutGo.GetComponent<Tutorial>();
      }

      PostingOK_FB = OnPostSuccess_FB;

      voc = gameObject.GetComponent<Vocabulary>();

      if (!FB.IsInitialized) {
        FB.Init(null, FacebookAppId);
      }
    }


    /// <summary>
    /// Shares a messsage on the Twitter
    /// </summary>
    /// <param name="text">Text of the message</param>
    /// <param name="url">First attachment link of the message</param>
    /// <param name="related">Second attachment link of the message</param>
    /// <param name="lang">Language to be set</param>
    ///
    /// <remarks>
    /// Call this method to share a message on Twitter.
    /// </remarks>
    /// 
    public void TwitterShare(string text, string url, string related, string lang = "en", System.Action OnPostSuccess = null)
    {
      ButtonPushTime = Time.realtimeSinceStartup;

      MessageEditor.mesageTextField.text = text;
      // Only the editor opens here; nothing is sent until its post button runs the action below.
      MessageEditor.gameObject.SetActive(true);

      MessageEditor.OnPostBtnClick = () =>
      {
        // Restarting the clock at the click makes the confirmation window cover the post itself,
        // not the time spent in the editor.
        ButtonPushTime = Time.realtimeSinceStartup;
        // On completion the caller's action runs first, then the shared confirmation check.
        SoomlaSocial.instance.PostToWall(text, () =>
        {
          if (OnPostSuccess != null)
          {
            OnPostSuccess();
          }

          OnMessageSentSuccess();                
        });
      };
    }
	/// <summary>
	/// Sharing via Facebook
	/// </summary>
	/// <param name="link">Link of the game</param>
	/// <param name="pictureLink">Link of the picture posted with the message</param>
	/// <param name="name">Message title</param>
	/// <param name="caption">Text that appears while posting a message</param>
	/// <param name="description">Text of the message</param>
	/// <param name="redirectUri">On which link the user will be redirected</param>
	public void FacebookShare(string link, string pictureLink, string name, string caption, string description,
		string redirectUri, System.Action OnPostSucces = null){

    ButtonPushTime = Time.realtimeSinceStartup;

    // Without a picture the post goes through the editor like the other networks. With one it is
    // sent immediately, and ButtonPushTime stays at the call time.
    if (String.IsNullOrEmpty(pictureLink))
    {
      MessageEditor.mesageTextField.text = description;
      MessageEditor.gameObject.SetActive(true);

      MessageEditor.OnPostBtnClick = () =>
      {
        ButtonPushTime = Time.realtimeSinceStartup;
        FBSocial.instance.postOnWall(link, pictureLink, name, caption, description, redirectUri, () =>
        {
          if (OnPostSucces != null)
          {
            OnPostSucces();
          }

          OnMessageSentSuccess();
        });
      };         
    }
    else
    {
      FBSocial.instance.postOnWall(link, pictureLink, name, caption, description, redirectUri, () =>
      {
        if (OnPostSucces != null)
        {
          OnPostSucces();
        }

        OnMessageSentSuccess();
      });
    }
  }



    /// <summary>
    /// Shares a messsage on the VK
    /// </summary>
    /// <param name="text">Text of the message</param>
    /// <param name="image">Image attached to the message</param>
    ///
    /// <remarks>
    /// Call this method to share a message on VK.
    /// </remarks>
    /// 
    public void VkShare(string text, string image, System.Action OnPostSuccess = null)
    {
      ButtonPushTime = Time.realtimeSinceStartup;

      MessageEditor.mesageTextField.text = text;
      MessageEditor.gameObject.SetActive(true);

      MessageEditor.OnPostBtnClick = () =>
      {
        ButtonPushTime = Time.realtimeSinceStartup;
        VkSocial.instance.postOnWall(text, image, () =>
        {
          if (OnPostSuccess != null)
          {
            OnPostSuccess();
          }

          OnMessageSentSuccess();
        });
      };
    }



    //								SHARES							     //


  public void GoToFacebook() {
    // Opens the community page with Application.OpenURL; the link comes from the inspector or the
    // FillLinks default.
    Application.OpenURL(fbLinks.comunityLink);
  }
    
  public void GoToVK() {
    Application.OpenURL(vkLinks.comunityLink);
  }

  public void GoToTwitter() {
    Application.OpenURL(twLinks.comunityLink);
  }

  //---------------------------------------------
  public void VkShareGameLink() {
    // Vocabulary entry 0 is formatted with the network's game link as its only argument.
    VkShare(string.Format(GetVocString(0), vkLinks.shareGameLink), "YOUR_VK_PHOTO_ATTACHMENT", null);
  }

  public void FbShareGameLink() {
    FacebookShare(fbLinks.shareGameLink, "https://images.example/share.jpg", "Endless TD", "Example Studio", string.Format(GetVocString(0), fbLinks.shareGameLink), fbLinks.shareGameLink, null);
  }

  public void TwShareGameLink() {
    TwitterShare(string.Format(GetVocString(0), twLinks.shareGameLink), string.Empty, "@ExampleStudio", "ru", null);
  }


  //---------------------------------------------
  public void VkShareWaveNumber() {
    // Entry 1 takes two format arguments: the saved wave number, 0 when none is stored, and the
    // score link.
    VkShare(string.Format(GetVocString(1), UnCrack.GetInt("WaveNumberSave", 0), vkLinks.shareScoreLink), "YOUR_VK_PHOTO_ATTACHMENT", null);
  }

  public void FbShareWaveNumber() {
    FacebookShare(fbLinks.shareScoreLink, "https://images.example/share.jpg", "Endless TD", "Example Studio", string.Format(GetVocString(1), UnCrack.GetInt("WaveNumberSave", 0), fbLinks.shareScoreLink), fbLinks.shareScoreLink, null);
  }

  public void TwShareWaveNumber() {
    TwitterShare(string.Format(GetVocString(1), UnCrack.GetInt("WaveNumberSave", 0), twLinks.shareScoreLink), string.Empty, "@ExampleStudio", "ru", null);
  }


//----------------------------------------------
  public void VkShareAfterDefeat()
  {
    StartCoroutine(VkShareAfterDefeatRoutine());
  }

  /// <summary>
  /// Yields nothing, so it runs to completion inside StartCoroutine. The VK flag is set and saved
  /// as "True" as soon as the editor opens, before any post succeeds.
  /// </summary>
  private IEnumerator VkShareAfterDefeatRoutine()
  {
    // Passing PostingOK_FB makes a successful post run CheckNano for the reward.
    VkShare(string.Format(GetVocString(2), UnCrack.GetInt("WaveNumberSave", 0), vkLinks.shareScoreAfterDefeat), "YOUR_VK_PHOTO_ATTACHMENT", PostingOK_FB);

    AppState.bVK_OK = true;
    PlayerPrefs.SetString("bVK_OK", AppState.bVK_OK.ToString());
    
    // Hides the social menu through the Tutorial cached in Awake; without it only an error is
    // logged.
    if (_tutorial != null)
    {
      _tutorial.bHideSocialMenu = true;
    }
    else
    {
      Debug.LogError("!!!!!!!!!!! Tutorial is null");
    }
    yield break;
  }

  public void FbShareAfterDefeat() {
    StartCoroutine(FbShareAfterDefeatRoutine());
  }

  private IEnumerator FbShareAfterDefeatRoutine()
  {
    // The empty picture link routes this share through the editor rather than posting at once.
    FacebookShare(fbLinks.shareScoreAfterDefeat, string.Empty, "Endless TD", "Example Studio", string.Format(GetVocString(2), UnCrack.GetInt("WaveNumberSave", 0), fbLinks.shareScoreAfterDefeat), fbLinks.shareScoreAfterDefeat, PostingOK_FB);
    AppState.bFB_OK = true;
    PlayerPrefs.SetString("bFB_OK", AppState.bFB_OK.ToString());
    
    if( _tutorial != null )
    {
      _tutorial.bHideSocialMenu = true;
    }
    else
    {
      Debug.LogError("!!!!!!!!!!! Tutorial is null");
    }
    yield break;
  }

  public void TwShareAfterDefeat() {
    StartCoroutine(TwShareAfterDefeatRoutine());
  }

  private IEnumerator TwShareAfterDefeatRoutine()
  {
    // Same flow as the VK and Facebook routines, setting and saving the Twitter flag.
    TwitterShare(string.Format(GetVocString(2), UnCrack.GetInt("WaveNumberSave", 0), twLinks.shareScoreAfterDefeat), string.Empty, "@ExampleStudio", "ru", PostingOK_FB);
    AppState.bTw_OK = true;
    PlayerPrefs.SetString("bTw_OK", AppState.bTw_OK.ToString());
    
    if( _tutorial != null )
    {
      _tutorial.bHideSocialMenu = true;
    }
    else
    {
      Debug.LogError("!!!!!!!!!!! Tutorial is null");
    }
    yield break;
  }


//--------------------------------------------------
    private IEnumerator CheckTime_Nano(BtnCodes BtnCode, BtnCodes NetCode)
    {
      if( AppState.storeManager != null )
      {
        GoToSocNet( NetCode );
      }

      switch (BtnCode)
      {
      case (BtnCodes.VK):
        {
          AppState.bVK_OK = true;
          PlayerPrefs.SetString("bVK_OK", AppState.bVK_OK.ToString());
          break;
        }
      case BtnCodes.TW:
        {
          AppState.bTw_OK = true;
          PlayerPrefs.SetString("bTw_OK", AppState.bTw_OK.ToString());
          break;
        }
      case BtnCodes.FB:
        {
          AppState.bFB_OK = true;
          PlayerPrefs.SetString("bFB_OK", AppState.bFB_OK.ToString());
          break;
        }
      }
      ClickOnSocial();
      yield break;
    }

    /// <summary>
    /// Shares the defeat message for one network with a fixed store link; here entry 2 receives
    /// only the wave number.
    /// </summary>
    private void GoToSocNet(BtnCodes NetCode)
    {
      switch (NetCode)
      {
        case BtnCodes.FB:
          FacebookShare("https://store.example/apps/endless-td", string.Empty, "Endless TD", "Example Studio", string.Format(GetVocString(2), UnCrack.GetInt("WaveNumberSave", 0)), "https://store.example/apps/endless-td", PostingOK_FB);
          break;
        case BtnCodes.TW:
          TwitterShare(string.Format(GetVocString(2), UnCrack.GetInt("WaveNumberSave", 0)), string.Empty, "@ExampleStudio", "ru", PostingOK_FB);
          break;
        case BtnCodes.VK:
          VkShare(string.Format(GetVocString(2), UnCrack.GetInt("WaveNumberSave", 0)), string.Empty, PostingOK_FB);
          break;
      }
    }

    /// <summary>
    /// Looks up Tutorial on every call instead of using _tutorial, so an object created after Awake
    /// is still found; a missing one only logs an error.
    /// </summary>
    public void ClickOnSocial()
    {
      var tutGo = GameObject.Find("Tutorial");
      if (tutGo != null)
      {
        var thisTutorial = tutGo.GetComponent<Tutorial>();
        thisTutorial.bHideSocialMenu = true;
      }
      else
      {
        Debug.LogError("Cannot find object Tutorial !!!!");
      }

    }

    private DateTime ChangeTime(DateTime dateTime, int HoursShift)
    {
      return new DateTime(
        dateTime.Year, dateTime.Month, dateTime.Day,
        0, dateTime.Minute, dateTime.Second,
        0, dateTime.Kind).AddHours(dateTime.Hour + HoursShift);
    }



    /// <summary>
    /// Only empty fields are replaced, so values serialized in the inspector take precedence; an
    /// empty Twitter game link remains empty.
    /// </summary>
    private void FillLinks() {
      if (string.IsNullOrEmpty(vkLinks.comunityLink)) {
        vkLinks.comunityLink = "https://vk.example/examplestudio";
      }

      if (string.IsNullOrEmpty(fbLinks.comunityLink)) {
        fbLinks.comunityLink = "https://facebook.example/examplestudio";
      }

      if (string.IsNullOrEmpty(twLinks.comunityLink)) {
        twLinks.comunityLink = "https://twitter.example/examplestudio";
      }

      if (string.IsNullOrEmpty(vkLinks.shareGameLink)) {
        vkLinks.shareGameLink = "https://share.example/vk";
      }
      if (string.IsNullOrEmpty(fbLinks.shareGameLink)) {
        fbLinks.shareGameLink = "https://share.example/fb";
      }
      if (string.IsNullOrEmpty(twLinks.shareGameLink)) {
        twLinks.shareGameLink = string.Empty;
      }

      if (string.IsNullOrEmpty(vkLinks.shareScoreLink)) {
        vkLinks.shareScoreLink = "https://share.example/vk";    
      }
      if (string.IsNullOrEmpty(fbLinks.shareScoreLink)) {
        fbLinks.shareScoreLink = "https://share.example/fb";    
      }
      if (string.IsNullOrEmpty(twLinks.shareScoreLink)) {
        twLinks.shareScoreLink = "https://share.example/tw";    
      }

      if (string.IsNullOrEmpty(vkLinks.shareScoreAfterDefeat)) {
        vkLinks.shareScoreAfterDefeat = "https://share.example/vk";
      }
      if (string.IsNullOrEmpty(fbLinks.shareScoreAfterDefeat)) {
        fbLinks.shareScoreAfterDefeat = "https://share.example/fb";
      }
      if (string.IsNullOrEmpty(twLinks.shareScoreAfterDefeat)) {
        twLinks.shareScoreAfterDefeat = "https://share.example/tw";
      }
    }

    /// <summary>
    /// Reloads the vocabulary for LanguageManager.currentLang on every call, so the returned text
    /// follows a language change.
    /// </summary>
    protected string GetVocString(int i) {
      if (voc != null) {
        voc.GetVocabulary(LanguageManager.currentLang);
	      return voc.text[i];
      }
      else {
	      return "<<NoString>>";
      }
    }

    /// <summary>
    /// The result of CheckNano is dropped; whether a reward was granted shows only through AppState
    /// and the icons.
    /// </summary>
    public void OnPostSuccess_FB() {
      CheckNano();
    }


  /// <summary>
  /// Example: ButtonPushTime 100.0 and a response at 103.2 gives 3.2, which is within 5, so the
  /// confirmation shows; a response at 106.0 leaves it hidden.
  /// </summary>
  public void OnMessageSentSuccess()
  {
    if (Time.realtimeSinceStartup - ButtonPushTime <=
        MaxSocialRespWaitInterv)
    {
      messageSentInfo.gameObject.SetActive(true);
    }
  }

    // Checks if a player is able to get the reward for social activity and gives it;
    // If a new day just came it gets the time and resets all social button for a new day.
    private bool CheckNano()
    {
      // AppState.TimeStamp, not the clock, serves as the current time here. DateTime.Now is used
      // only when the stamp fails to parse, and it is then written back in invariant "G" format.
      var TimeString = AppState.TimeStamp;
      double timeInterval = 0.0;
      var CurrNanoByDate = AppState.nAwards;
      var RW = true;
      DateTime CurrentTime;
      DateTime LastTime = DateTime.Now;


      if (!DateTime.TryParse(TimeString, DateTimeFormatInfo.InvariantInfo, DateTimeStyles.None, out CurrentTime))
      {
        CurrentTime = DateTime.Now;
        TimeString = CurrentTime.ToString("G", DateTimeFormatInfo.InvariantInfo);
        AppState.TimeStamp = TimeString;
      }

      //------------ check if a day has passed and if so sets time value for a new day -----
      DateTime.TryParse(AppState.LastNano, DateTimeFormatInfo.InvariantInfo, DateTimeStyles.None, out LastTime);
      // If LastNano fails to parse, TryParse leaves LastTime at DateTime.MinValue, so the interval
      // is huge and the window resets.
      var dif = CurrentTime.Subtract(LastTime);
      timeInterval = dif.TotalHours;

      var NeedSaveToPrefs = false;

      // Example: 30 hours since LastNano resets the count and flags and sets the interval to 0, so
      // the award below is granted in the same call. Exactly 24.0 hours neither resets nor awards.
      if (timeInterval > 24)
      {
        timeInterval = 0;
        CurrNanoByDate = 0;

        AppState.LastNano = TimeString;

        AppState.bVK_OK = false;
        AppState.bFB_OK = false;
        AppState.bTw_OK = false;

        // This object is forced active while the icons are toggled, and its previous state is
        // restored afterwards.
        var save = gameObject.activeInHierarchy;
        gameObject.SetActive(true);

        UnlockButton("VK");
        UnlockButton("Facebook");
        UnlockButton("Twitter");

        gameObject.SetActive(save);

        AppState.bNanoWait = false;
        
        PlayerPrefs.SetString("bNanoWait", AppState.bNanoWait.ToString());
        PlayerPrefs.SetString("LastNano", AppState.LastNano);
        PlayerPrefs.SetString("bVK_OK", AppState.bVK_OK.ToString());
        PlayerPrefs.SetString("bFB_OK", AppState.bFB_OK.ToString());
        PlayerPrefs.SetString("bTw_OK", AppState.bTw_OK.ToString());

        NeedSaveToPrefs = true;
      }
      //------------------------------------------------------------------------------------


      if (timeInterval < 24 && CurrNanoByDate < 3 )
      {
        AppState.storeManager.giveNanometals(NanometalsToGive);

        CurrNanoByDate++;
        AppState.nAwards = CurrNanoByDate;
        PlayerPrefs.SetInt("nAwards", AppState.nAwards);

        NeedSaveToPrefs = true;

        Debug.Log(" ******* NanoCntr =  " + CurrNanoByDate + ", AppState.nAwards = " + AppState.nAwards);

        // The third award hides all three reward icons and saves bNanoWait as "True".
        if (CurrNanoByDate >= 3)
        {
          var save = gameObject.activeInHierarchy;
          gameObject.SetActive(true);
          LockButton("VK");
          LockButton("Facebook");
          LockButton("Twitter");
          AppState.bNanoWait = true;
          PlayerPrefs.SetString("bNanoWait", AppState.bNanoWait.ToString());
          gameObject.SetActive(save);
        }
      }
      else
        RW = false;

      // One PlayerPrefs.Save flushes every key written above.
      if( NeedSaveToPrefs )
        PlayerPrefs.Save();

      return RW;
    }

  /// <summary>
  /// Hides the NanoIcon child of the named button under the UI object. GameObject.Find returns only
  /// active objects, so UI must be active.
  /// </summary>
  private void LockButton(string ButtonName)
  {
    var UI_Go = GameObject.Find("UI");
    var GoButton = MiscFunctions.GetChild(UI_Go.transform, ButtonName).gameObject;
    var Nano = MiscFunctions.GetChild(GoButton.transform, "NanoIcon").gameObject;
    Nano.SetActive(false);
  }

  /// <summary>
  /// Shows the named button's NanoIcon again, as done when the 24-hour window resets.
  /// </summary>
  private void UnlockButton(string ButtonName)
  {
    var UI_Go = GameObject.Find("UI");
    var GoButton = MiscFunctions.GetChild(UI_Go.transform, ButtonName).gameObject;
    var Nano = MiscFunctions.GetChild(GoButton.transform, "NanoIcon").gameObject;
    Nano.SetActive(true);
  }
  }
}
