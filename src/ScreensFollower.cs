/*
 * A persistent singleton that adds every screen and goal record to hits, which only grows, and
 * logs each record with a fixed prefix.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScreensFollower : MonoBehaviour
{
	public static ScreensFollower ScreensFollowerInstance;
	public List<string> hits = new List<string>();

	void Awake()
	{
		ScreensFollowerInstance = this;
		DontDestroyOnLoad(gameObject);
	}

	public void SaveButtonInfo(string screen)
	{
		Record("screen " + screen);
	}

	public void GoalExpInfo_save(string goal, string category, string action, long value)
	{
		// For example, goal "win", category "play", action "end" and value 3 give "goal win
		// (play/end) 3".
		Record(string.Format("goal {0} ({1}/{2}) {3}", goal, category, action, value));
	}

	private void Record(string hit)
	{
		hits.Add(hit);
		Debug.Log("GAv3: " + hit);
	}
}
