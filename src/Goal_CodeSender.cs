/*
 * Forwards a goal code to the shared ScreensFollower with fixed category and action values, or
 * logs an error when the code is empty after trimming spaces and tabs.
 */
using UnityEngine;

public class Goal_CodeSender : MonoBehaviour 
{
	public void SendGoalCode(string GoalCode)
	{
		if(!string.IsNullOrEmpty(GoalCode.Trim(" \t".ToCharArray())))
		{
			ScreensFollower.ScreensFollowerInstance.GoalExpInfo_save(GoalCode, "TestCategory", "TestAction", 0);
		}
		else
		{
			Debug.LogError("Attention!! Empty AnalyticsGoal on the object " + this.gameObject.name);
		}
	}
}
