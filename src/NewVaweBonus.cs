/*
 * Grants a random experience bonus to the player, shows its value in TextField and activates
 * ObjectToActivate.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class NewVaweBonus : MonoBehaviour 
{
	public gPlayer aPLayer;
	public Text TextField;
	public GameObject ObjectToActivate;
	
	public void NexWaveBonus()
	{
		// Random.Range with int bounds excludes the maximum, so the bonus is 5 to 14.
		int NewBonus = UnityEngine.Random.Range(5, 15);

		if(aPLayer == null)
		{
			Debug.LogError("gPlayer was NOT added to NewVaweBonus!");
		}

		aPLayer.SetExperiance(NewBonus);
		TextField.text = NewBonus.ToString();
		ObjectToActivate.SetActive(true);
	}
}
