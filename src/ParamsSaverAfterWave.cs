/*
 * Saves progress whenever the oldest wave still on the map changes. Each frame it finds the lowest
 * NumberWave among live creeps and compares it with the stored WaveNumberSave.
 */
using UnityEngine;
using Assets.Source.Scripts.HelpTools;
using System.IO;

using System;

public class ParamsSaverAfterWave : MonoBehaviour
{
	public ShowHide DiscFullDialog;
	private int _minimumWave;
	
	
	Tutorial tutorial;
	void Start ()
	{
		tutorial = GameObject.Find ("Tutorial").GetComponent<Tutorial> ();
	}
	
	void Update ()
	{
		if (CreepsStore.Creeps.Count != 0) {
			// For creeps from waves 5, 4 and 6, the minimum is 4. An empty list skips saving
			// entirely.
			_minimumWave = CreepsStore.Creeps[0].NumberWave;
			for (int i = 1; i < CreepsStore.Creeps.Count; i++) {
				if (_minimumWave > CreepsStore.Creeps[i].NumberWave) {
					_minimumWave = CreepsStore.Creeps[i].NumberWave;
				}
			}
			if (UnCrack.GetInt("WaveNumberSave", 0) != _minimumWave) {
				save();
			}
		}
	}
	void OnDestroy() {
		// Clears the static list so creeps from this scene do not carry into the next one.
		CreepsStore.Creeps.Clear();
	}

	public void save()
	{
		CheckPassedWave();
		UnCrack.SetInt("WaveNumberSave", _minimumWave);
		// The receivers are optional, so a missing handler does not raise an error.
		GameObject.Find("GameManager").SendMessage("SaveGame", SendMessageOptions.DontRequireReceiver);
		GameObject.Find("Spawn").SendMessage("SaveWaveParams", SendMessageOptions.DontRequireReceiver);
		GameObject.Find("gPlayer").SendMessage("SaveBalance", SendMessageOptions.DontRequireReceiver);
		try {
			PlayerPrefs.Save();
		} catch(IOException exception) {
			// A write failure shows the disk-full dialog instead of throwing.
			DiscFullDialog.Show();
		} catch(UnauthorizedAccessException exception) {
			DiscFullDialog.Show();
		}
	}
	
	private void CheckPassedWave()
	{
		if (_minimumWave >= AppState.WaveToAskForStars)
		{
			PlayerPrefs.SetInt("WaveToAskForStarsPassed", 1);
		}
	}
}
