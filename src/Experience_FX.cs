/*
 * Plays a floating reward effect each time the object is enabled. The TextForFX text and the Stars
 * image fade in while MovingObj moves the text upward. They hold, then fade out, and the object
 * finally deactivates itself.
 */
using UnityEngine;
using System.Collections;
using EngineObjects;
using UnityEngine.UI;

public class Experience_FX : MonoBehaviour 
{
	public float yMovementAmplitude = 35.0f;
	public float FadingTime = 1.5f;
	public float KeepTime = 2.0f;

	public GameObject TextForFX;
	
	private float TotalTime;
	public Image Stars;

	private Vector3 pos;


	private Text Digits;

	void OnEnable()
	{
		Digits = this.TextForFX.GetComponent<Text>();
		// Full effect length, fade in plus hold plus fade out; the defaults give 1.5 + 1.5 + 2.0 =
		// 5.0 seconds, which is also the movement duration.
		this.TotalTime = this.FadingTime + this.FadingTime + this.KeepTime;
		this.pos = TextForFX.transform.position;

		pos.y -= yMovementAmplitude;
		this.TextForFX.transform.localPosition = pos;

		StartCoroutine(this.ShowRewardValue());
	}

	private IEnumerator ShowRewardValue()
	{
		// Zero-duration fades snap both graphics to transparent so the fade-in starts from
		// nothing.
		Digits.CrossFadeAlpha(0, 0, true);
		Stars.CrossFadeAlpha(0, 0, true);
		
		Digits.CrossFadeAlpha(1.0f, this.FadingTime, true);
		Stars.CrossFadeAlpha(1.0f, this.FadingTime, true);


		// Resetting to the parent origin first makes the start amplitude below and the target
		// amplitude above that point; the default of 35 gives a 70-unit climb.
		this.TextForFX.transform.localPosition =  Vector3.zero;

		Vector3 FinalPos = TextForFX.transform.position;
		FinalPos.y -= yMovementAmplitude;
		TextForFX.transform.position = FinalPos;

		FinalPos.y += 2*yMovementAmplitude;
		MovingObj.CreateMovingObject(TextForFX, FinalPos, false, false, TotalTime, false);

		yield return new WaitForSeconds(FadingTime + KeepTime);

		Digits.CrossFadeAlpha(0, this.FadingTime, true);
		Stars.CrossFadeAlpha(0, this.FadingTime, true);

		// The extra 0.1 s lets the fade-out complete before the object is hidden.
		yield return new WaitForSeconds(FadingTime + 0.1f);

		this.gameObject.SetActive(false);
		yield break;
	}
}
