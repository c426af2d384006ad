/*
 * Shows a bonus popup each time it is enabled. Holder is lowered by yMovementAmplitude and then
 * moved to the same distance above its starting point while Digits and Stars fade in. They hold
 * and fade out, then the object deactivates itself.
 */
using UnityEngine;
using System.Collections;
using EngineObjects;
using UnityEngine.UI;

public class MonsterBonusScript : MonoBehaviour 
{
	public GameObject Holder;
	public Text Digits;
	public Image Stars;
	public GameObject StarRoot;

	private float TotalTime;

	public float yMovementAmplitude = 35.0f;
	public float FadingTime = 1.5f;
	public float KeepTime = 2.0f;

	private Vector3 pos;

	void OnEnable()
	{
		this.pos = Holder.transform.position;
		
		// Default length is 1.5 + 2.0 + 1.5 = 5.0 seconds, used as the movement duration.
		TotalTime = FadingTime + KeepTime + FadingTime;

		pos.y -= yMovementAmplitude;
		Holder.transform.position = pos;

		StartCoroutine(this.ShowRewardValue());
	}

	private IEnumerator ShowRewardValue()
	{
		Digits.CrossFadeAlpha(0, 0, true);
		Stars.CrossFadeAlpha(0, 0, true);

		Digits.CrossFadeAlpha(1.0f, this.FadingTime, true);
		Stars.CrossFadeAlpha(1.0f, this.FadingTime, true);


		// pos already holds the lowered start, so the target lies amplitude above the original
		// position; the default of 35 gives a 70-unit climb.
		Vector3 FinalPos = pos;
		FinalPos.y += 2*yMovementAmplitude;
		MovingObj.CreateMovingObject(this.Holder, FinalPos, false, false, TotalTime, false);

		yield return new WaitForSeconds(FadingTime + KeepTime);

		Digits.CrossFadeAlpha(0, this.FadingTime, true);
		Stars.CrossFadeAlpha(0, this.FadingTime, true);

		// The extra 0.1 s lets the fade-out complete before the object is hidden.
		yield return new WaitForSeconds(FadingTime + 0.1f);

		this.gameObject.SetActive(false);
		yield break;
	}
}
