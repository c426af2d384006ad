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

	public void SendScreenCode(string SendScreenCode)
	{
		if(string.IsNullOrEmpty(SendScreenCode))
		{
			return;
		}

		if( !string.IsNullOrEmpty(SendScreenCode.Trim(" \t".ToCharArray())) && (ScreensFollower.ScreensFollowerInstance != null) )
		{
			ScreensFollower.ScreensFollowerInstance.SaveButtonInfo(SendScreenCode);
		}
	}
}
