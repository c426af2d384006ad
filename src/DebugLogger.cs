/*
 * Captures every Unity log message into a text buffer, mirrors it into a child InputField named
 * DebugText, and writes it to numbered files under the persistent data path. The callback is
 * registered in OnEnable and removed in OnDisable, and the object survives scene loads. When the
 * buffer would reach StringBuilderSize characters, it is written to debugfile_N.txt, N is
 * incremented and the buffer restarts. OnDestroy writes whatever remains under the current N.
 */
using UnityEngine;
using System.Text;
using System.IO;
using Utils;
using Utils.Misc;
using UnityEngine.UI;

public class DebugLogger : MonoBehaviour {
	
	private StringBuilder StrBuilder;
	private int SavingCntr;
	private string SavePath;
	private string output = string.Empty;
	private string stack = string.Empty;
	private string LogData = string.Empty;
	private InputField DebugText;

	public int StringBuilderSize = 100;

	public bool bSaveToDisc = true;

	void OnEnable () 
	{
		DontDestroyOnLoad(this.gameObject);

		Debug.Log("88888888888888 Application.persistentDataPath = " + Application.persistentDataPath);
		Debug.Log(" 111111111111111 ");

		DebugText = MiscFunctions.GetChild(this.transform, "DebugText").gameObject.GetComponent<InputField>();

		SavePath = Application.persistentDataPath;
		Application.RegisterLogCallback(HandleLog);


		Debug.Log(" 222222222222222 ");
	}
	
	void OnDisable () 
	{
		Application.RegisterLogCallback(null);
	}

	void Awake()
	{
		Debug.Log(" 3333333333333 ");

	}

	void Start () 
	{
	}


	void OnDestroy()
	{
		// Uses the counter already advanced by earlier flushes, so this file holds only what was
		// logged since the last one.
		File.WriteAllText(SavePath + "/debugfile_" + SavingCntr + ".txt", LogData);
	}

	void HandleLog(string logString, string stackTrace, LogType type)
	{
		output = logString;
		stack = stackTrace;


		string NewInfo = "\nLogStr = " + output + "\nstackTrace = " + stackTrace;


		// Example: with size 100, a buffer of 80 characters and an entry of 30, 110 >= 100 writes
		// the 80 characters first, and the buffer then holds only the new entry. A single entry
		// longer than the limit is still appended whole.
		if ( LogData.Length + NewInfo.Length >=  StringBuilderSize)
		{
			File.WriteAllText(SavePath + "/debugfile_" + SavingCntr + ".txt", LogData);
			SavingCntr ++;
			LogData = string.Empty;
		}

		LogData += NewInfo;
		DebugText.text = LogData;

	}
}
