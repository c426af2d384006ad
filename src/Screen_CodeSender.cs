/*
 * Reports a screen code to the shared ScreensFollower, automatically on Start when SendCodeOnStart
 * is set, or on demand. Null or empty codes, codes made only of spaces and tabs, and calls made
 * while no ScreensFollower instance exists are ignored.
 */
using UnityEngine;

public class Screen_CodeSender : MonoBehaviour 
{
	public string ScreenCode;
	public bool SendCodeOnStart = true;

	void Start () 
	{
		if(this.SendCodeOnStart)
		{
			this.SendScreenCode(this.ScreenCode);
		}
	}

	public void SendScreenCode(string screenCode)
	{
		if(string.IsNullOrEmpty(screenCode))
		{
			return;
		}

		if( !string.IsNullOrEmpty(screenCode.Trim(" \t".ToCharArray())) && (ScreensFollower.ScreensFollowerInstance != null) )
		{
			ScreensFollower.ScreensFollowerInstance.SaveButtonInfo(screenCode);
		}
	}
}
