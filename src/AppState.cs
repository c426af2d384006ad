/*
 * Holds game state that every scene reads and writes through static members: service references,
 * counters, tutorial and ad flags, and volume settings. Plain fields live only in memory. Some
 * properties store their values in PlayerPrefs or UnCrack instead, under fixed keys. Flags are
 * stored as the strings of bool.ToString(). TakeScreenshot renders the main camera once into a
 * texture held in screenShot.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public static class AppState
{
	public static StoreManager storeManager;
	public static GoogleServices GSScr;
	public static SaveLoad XmlSerializer;
	public static CloudData cloudData;
	public static ShowHideOne returnDialogShow;
	public static List<GameObject> popupWindows = new List<GameObject>();
	public static Texture2D screenShot;

	public static int CurrentWave;
	public static int WaveToAskForStars = 65;
	public static int nowScene;
	public static int prevScene;
	/// <summary>
	/// Program watches this counter to print kills as they change.
	/// </summary>
	public static ObscuredInt killedMonsters = 0;
	public static string activeLang;
	public static string TimeStamp;

	public static float musicVolume = 1f;
	public static float soundVolume = 1f;

	/// <summary>
	/// Starts true. Program's tutorial loop stops as soon as it reads true.
	/// </summary>
	public static bool tutorLetNextWave = true;
	public static bool tutorialActive;
	public static bool activeTutorialDialog;
	public static bool showHealUpDialog;
	public static bool showBuyTowerDialog;
	public static bool showingUnityAds;
	public static bool VideoAdMode;
	public static bool GoogleInitialized;
	public static bool gPTry;
	public static bool bShowNano;
	public static bool bKeepSocialWindow;

	public static bool noAds
	{
		// StoreManager must already be assigned, because this reads through it on every call.
		get { return storeManager.getNoAds() > 0; }
	}

	public static int NumOfDefeats
	{
		// Reads and writes under the key "DefeatsNum", with 0 as the default.
		get { return UnCrack.GetInt( "DefeatsNum", 0 ); }
		set { UnCrack.SetInt( "DefeatsNum", value ); }
	}

	// Social keeps these in PlayerPrefs, so they are read from and written to there
	public static int nAwards
	{
		get { return PlayerPrefs.GetInt( "nAwards", 0 ); }
		set { PlayerPrefs.SetInt( "nAwards", value ); }
	}

	public static string LastNano
	{
		get { return PlayerPrefs.GetString( "LastNano" ); }
		set { PlayerPrefs.SetString( "LastNano", value ); }
	}

	public static bool bNanoWait { get { return GetFlag( "bNanoWait" ); } set { SetFlag( "bNanoWait", value ); } }
	public static bool bVK_OK { get { return GetFlag( "bVK_OK" ); } set { SetFlag( "bVK_OK", value ); } }
	public static bool bFB_OK { get { return GetFlag( "bFB_OK" ); } set { SetFlag( "bFB_OK", value ); } }
	public static bool bTw_OK { get { return GetFlag( "bTw_OK" ); } set { SetFlag( "bTw_OK", value ); } }

	private static bool GetFlag ( string key )
	{
		// A flag is true only if the stored string equals "True". A missing or different value
		// reads as false.
		return PlayerPrefs.GetString( key ) == true.ToString();
	}

	private static void SetFlag ( string key, bool value )
	{
		PlayerPrefs.SetString( key, value.ToString() );
	}

	public static void TakeScreenshot ()
	{
		Camera camera = Camera.main;
		int resWidth = Screen.width;
		int resHeight = Screen.height;
		RenderTexture rt = new RenderTexture( resWidth, resHeight, 24 );
		// ReadPixels copies from RenderTexture.active. The texture is therefore made active after
		// rendering and before reading, and both links are cleared before it is destroyed.
		camera.targetTexture = rt;
		screenShot = new Texture2D( resWidth, resHeight, TextureFormat.RGB24, false );
		camera.Render();
		RenderTexture.active = rt;
		screenShot.ReadPixels( new Rect( 0, 0, resWidth, resHeight ), 0, 0 );
		screenShot.Apply();
		camera.targetTexture = null;
		RenderTexture.active = null;
		Object.Destroy( rt );
	}

	public static bool CheckForInternetConnection ()
	{
		// Reports only whether some network type is available. It does not check that any host
		// answers.
		return Application.internetReachability != NetworkReachability.NotReachable;
	}
}
