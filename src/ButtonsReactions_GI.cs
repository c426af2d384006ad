/*
 * Handles the rating dialog's buttons. Accepting or denying sets the ScoreInvitationPassed flag
 * that makes AskForScore stop early. Postponing stores a date DaysBetweenReminders ahead. Every
 * handler ends by hiding the dialog.
 */
using UnityEngine;
using System;
using System.Globalization;

public class ButtonsReactions_GI : MonoBehaviour {

	public string GamePageAddress = "https://play.google.com/store/apps/details?id=com.example.towerdefense";
	public int DaysBetweenReminders = 3;

	public void ButtonGoToScores()
	{
		Application.OpenURL(this.GamePageAddress);
		PlayerPrefs.SetInt("ScoreInvitationPassed", 1);
		PlayerPrefs.Save();
		this.CloseDialog();
	}

	public void DenyBtn()
	{
		PlayerPrefs.SetInt("ScoreInvitationPassed", 1);
		PlayerPrefs.Save();
		this.CloseDialog();
	}

	public void CloseDialog()
	{
		gameObject.SetActive(false);
	}


	public void RemindLaterBtn()
	{
		DateTime ReminderDate = DateTime.Now.AddDays(this.DaysBetweenReminders);

		// The invariant "G" pattern lets AskForScore's invariant parse read the date back. With 3
		// days, pressing today suppresses the dialog until the third calendar day after.
		PlayerPrefs.SetString("NextReminderDate", ReminderDate.ToString("G", DateTimeFormatInfo.InvariantInfo));
		PlayerPrefs.Save();
		this.CloseDialog();
	}
}
