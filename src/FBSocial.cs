/*
 * A persistent singleton that shares by opening Facebook's feed dialog in the browser with each
 * query value URL-escaped. The callback passed in runs right away, before the URL is opened.
 */
using System;
using UnityEngine;



public class FBSocial : MonoBehaviour {
  private const string FEED_ADDRESS = "https://www.facebook.com/dialog/feed";

  private static FBSocial _instance;

  public string appId = "YOUR_FACEBOOK_APP_ID";
  public string gameLink = "https://store.example/apps/game";

  public static FBSocial instance {
    get {
      // A missing instance is logged as a warning, but null is still returned.
      if( _instance == null ) {
        Debug.LogWarning( "Trying to use non initialized FBSocial" );
      }
      return _instance;
    }
  }

  void Awake()
  {
    _instance = this;
    DontDestroyOnLoad( this );
  }

  public void postOnWall(string text, Action OnPostComplete = null)
  {
    // The short form uses gameLink as both link and redirect and leaves picture, name and caption
    // empty.
    postOnWall(gameLink, string.Empty, string.Empty, string.Empty, text, gameLink, OnPostComplete);
  }

  public void postOnWall(string link, string pictureLink, string name, string caption, string description,
    string redirectUri, Action OnPostComplete = null)
  {
    if (OnPostComplete != null)
    {
      OnPostComplete();
    }

    Application.OpenURL(FEED_ADDRESS + "?app_id=" + WWW.EscapeURL(appId) + "&link=" + WWW.EscapeURL(link)
      + "&picture=" + WWW.EscapeURL(pictureLink) + "&name=" + WWW.EscapeURL(name) + "&caption=" + WWW.EscapeURL(caption)
      + "&description=" + WWW.EscapeURL(description) + "&redirect_uri=" + WWW.EscapeURL(redirectUri));
  }
}
