/*
 * Decides whether to show the rating invitation dialog, a child named ScoreInvitator_Google, using
 * saved progress and reminder data. Awake first publishes the wave threshold. It then stops if the
 * invitation was already handled or there is no internet connection. Otherwise it shows the dialog
 * when the saved wave reaches the threshold or a saved flag is set, and any stored reminder date
 * has arrived. A second path, driven by a login result, waits, fetches a listing through
 * GetPostWrapper into GameDescription, and shows the same dialog only when that text is non-empty.
 */
using UnityEngine;
using System.Collections;
using Utils;
using Utils.Misc;
using System;
using System.Globalization;

public class AskForScore : MonoBehaviour 
{
    public int WaveToPropose = 65;
	public string PackageName = "com.example.towerdefense";
	private string GameDescription;


	void Awake () 
	{
		// Publishing the threshold before the early returns means AppState holds it even when no
		// dialog is considered.
		AppState.WaveToAskForStars = WaveToPropose;
        int LastPassedWave =  UnCrack.GetInt( "WaveNumberSave", 0);
		string NextReminderDate = PlayerPrefs.GetString("NextReminderDate");
        int ScoreInvitationPassed = PlayerPrefs.GetInt("ScoreInvitationPassed");

        bool bInvitationPassed = ScoreInvitationPassed > 0;
		if(bInvitationPassed)
		{
			return;
		}

		if( ! AppState.CheckForInternetConnection() )
        {
			return;
		}

        int WaveToAskForStarsPassed = PlayerPrefs.GetInt("WaveToAskForStarsPassed");

        // Example: with WaveToPropose 65, a saved wave of 64 alone gives false, but a nonzero
        // WaveToAskForStarsPassed still gives true.
        bool bShowProposition = ( LastPassedWave >= WaveToPropose ) || (WaveToAskForStarsPassed > 0);

        DateTime ParsedReminderDate;
		// Parsed with the invariant culture to match how ButtonsReactions_GI writes the date. A
		// missing or unparsable date leaves the decision unchanged, and a parsed one can only
		// narrow it.
		if( (!string.IsNullOrEmpty(NextReminderDate)) && DateTime.TryParse(NextReminderDate, DateTimeFormatInfo.InvariantInfo, DateTimeStyles.None, out ParsedReminderDate) )
        {
			// Comparing dates only ignores time of day, so a reminder stored for tomorrow hides
			// the dialog for all of today.
			bShowProposition = bShowProposition && ( ParsedReminderDate.Date <= DateTime.Now.Date );
        }


        if(bShowProposition)
        {
            GameObject Dialog = MiscFunctions.GetChild(this.transform, "ScoreInvitator_Google").gameObject;
            Dialog.SetActive(true);
        }
    }

	private void ShowRequestForScore(bool logined)
	{
		// The login result is recorded even when no invitation follows.
		AppState.GoogleInitialized = logined;
		if(logined)
		{
			StartCoroutine( ShowScoreInvitation() );
		}
	}

	private IEnumerator ShowScoreInvitation()
	{
		yield return new WaitForSeconds(3.5f);

		Debug.Log(Time.realtimeSinceStartup + ": ------------- ShowScoreInvitation -- Asking for GameInfo" );
		// Yielding on the nested coroutine makes sure GameDescription is assigned before it is
		// read below.
		yield return StartCoroutine(this.GetGameInfo());

		Debug.Log(Time.realtimeSinceStartup + ": ------------- ShowScoreInvitation -- Obtained GameInfo = " + this.GameDescription );

		if(string.IsNullOrEmpty(this.GameDescription))
		{
			yield break;
		}

		GameObject Dialog = Utils.Misc.MiscFunctions.GetChild(this.transform, "ScoreInvitator_Google").gameObject;
		Dialog.SetActive(true);

		yield break;
	}

	private IEnumerator GetGameInfo()
	{
		string res = null;
		WWW Result = null;


		string PreparedPostString = "https://www.googleapis.com/androidpublisher/v2/applications/" + PackageName + "/edits/editId/listings";


		GetPostWrapper aWrapper =  gameObject.GetComponent<GetPostWrapper>();
		// Without the wrapper, Result stays null, so GameDescription becomes null and the caller
		// shows nothing.
		if(aWrapper == null)
		{
			Debug.LogError("GetPostWrapper was not added to the object " + gameObject.name + " !");
		}
		else
		{
			Debug.Log(Time.realtimeSinceStartup + ": +++++++++++ GetGameInfo -- Invoking method GET ");
			Result =  aWrapper.GET(PreparedPostString);
			// Yielding a WWW suspends this coroutine until the download completes.
			yield return Result;
		}
		if(Result != null)
		{
			res = Result.text;
		}

		Debug.Log(Time.realtimeSinceStartup + ": +++++++++++ GetGameInfo -- Method GET Finished");


		this.GameDescription = res;
		yield break;
	}
}
