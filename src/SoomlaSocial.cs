/*
 * Keeps one persistent instance that initializes the Soomla profile module and shares text by
 * opening the Twitter intent URL. Before Awake, the getter logs a warning and returns null.
 */
using System;
using UnityEngine;

using Soomla.Profile;



public class SoomlaSocial : MonoBehaviour {
  private const string TWITTER_ADDRESS = "http://twitter.com/intent/tweet";

  private static SoomlaSocial _instance;
  private const string TWEET_LANGUAGE = "ru";

  public static SoomlaSocial instance {
    get {
      if( _instance == null ) {
        Debug.LogWarning( "Trying to use non initialized SoomlaSocial" );
      }
      return _instance;
    }
  }

  void Awake()
  {
    _instance = this;
    SoomlaProfile.Initialize();  //Initializing the Profile module
    DontDestroyOnLoad( this );
  }

  /// <summary>
  /// The completion action runs before the URL opens, so it confirms only the launch. Text and
  /// language are URL-escaped.
  /// </summary>
  public void PostToWall(string textToDisplay,  Action OnPostComplete = null)
  {
    if (OnPostComplete != null)
    {
      OnPostComplete();
    }

    Application.OpenURL(TWITTER_ADDRESS + "?text=" + WWW.EscapeURL(textToDisplay) + "&lang=" + WWW.EscapeURL(TWEET_LANGUAGE));
  }
}
