/*
 * Sends analytics data through a ScreensFollower found on a GameObject named GAv3. It sends
 * InfoToSend after each lookup, goals on request, and skill-purchase goals through a callback
 * hooked into BuySkillButton.OnPurchase in Start. The lookup runs in both OnEnable and Start while
 * no follower is cached. Each attempt sends InfoToSend, so a failed lookup ends in an error log.
 */
using UnityEngine;

public class SaveInfo : MonoBehaviour 
{
	private ScreensFollower Follower;
	
	public string InfoToSend;
	
	void Start () 
	{
		// Plain assignment replaces any handler another instance placed on the delegate.
		BuySkillButton.OnPurchase = this.OnSkillBought;

		if(Follower == null)
		{
			if(GameObject.Find("GAv3") != null)
			{
				Follower = GameObject.Find("GAv3").GetComponent<ScreensFollower>();
			}
			else 
			{
				Debug.LogError("Can't find GAv3 game object. Please start from first scene");
			}
			this.SendInfo(InfoToSend);
		}
	}

	/// <summary>
	/// Goals depend on the total purchase count. Exactly 1 sends SingleSkillSell and clears the
	/// MultiplePurchases flag. Above 5 sends MultipleSkillSell once, guarded by that flag, and
	/// counts 2 to 5 send nothing. Example: the 6th purchase sends the goal and sets the flag, and
	/// the 7th returns early.
	/// </summary>
	private void OnSkillBought()
	{
		string GoalName = string.Empty;
		int TotalBuyCount = Shop.GetTotalBuyCount("BuySkillButton");
		bool bSendGoal = false;

		if(TotalBuyCount == 1)
		{
			GoalName = "SingleSkillSell";
			PlayerPrefs.SetInt("MultiplePurchases", 0);
			bSendGoal = true;
		}

		if(TotalBuyCount > 5)
		{
			bool bAlreadySent = PlayerPrefs.GetInt("MultiplePurchases") > 0;
			if(bAlreadySent)
			{
				return;
			}
			bSendGoal = true;
			PlayerPrefs.SetInt("MultiplePurchases", 1);
			GoalName = "MultipleSkillSell";
		}

		if(bSendGoal)
		{
			if(Follower != null)
			{
				Follower.GoalExpInfo_save(GoalName, "TestCategory", "TestAction", 0);
			}
			else 
			{
				Debug.LogError("Can't find Follower game object. Please start from first scene");
			}
		}
	}

	void OnEnable()
	{
		if(Follower == null)
		{
			if(GameObject.Find("GAv3") != null)
			{
				Follower = GameObject.Find("GAv3").GetComponent<ScreensFollower>();
			}
			else 
			{
				Debug.LogError("Can't find GAv3 game object. Please start from first scene");
			}
			this.SendInfo(InfoToSend);
		}
	}
	
	public void SendInfo(string Info)
	{
		if(Follower != null)
		{
			Follower.SaveButtonInfo(Info);
		}
		else 
		{
			Debug.LogError("Can't find Follower game object. Please start from first scene");
		}
	}
	
	public void SendGoal(string Goal)
	{
		// The SkillSell goal is dropped and never forwarded.
		if(Goal == "SkillSell")
		{
			return;
		}

		if(Follower != null)
		{
			Follower.GoalExpInfo_save(Goal, "TestCategory", "TestAction", 0);
		}
		else 
		{
			Debug.LogError("Can't find Follower game object. Please start from first scene");
		}
	}
}
