/*
 * Sets game speed through Time.timeScale: pause, resume at normal or sped-up rate, and a pause
 * while AppState.showingUnityAds, after which the earlier scale returns.
 */
using UnityEngine;

public class Controls : MonoBehaviour
{
	public float maxSpeedUpRate = 2f;
	public bool speedUp = false;
	private bool _pausedForAds = false;
	private float _scaleBeforeAds = 1f;

	public void Pause()
	{
		Time.timeScale = 0;
	}

	public void PlayPause()
	{
		if (Time.timeScale == 0)
			Time.timeScale = speedUp ? maxSpeedUpRate : 1f;
		else
			Pause();
	}

	public void SpeedUp()
	{
		speedUp = !speedUp;
		// While paused, toggling only flips the flag, and PlayPause applies it on resume.
		if (Time.timeScale != 0)
			Time.timeScale = speedUp ? maxSpeedUpRate : 1f;
	}

	void Update()
	{
		if (AppState.showingUnityAds && !_pausedForAds)
		{
			_pausedForAds = true;
			_scaleBeforeAds = Time.timeScale;
			Pause();
		}
		else if (!AppState.showingUnityAds && _pausedForAds)
		{
			_pausedForAds = false;
			Time.timeScale = _scaleBeforeAds;
		}
	}

	void OnDestroy()
	{
		// Destroying the component resets the scale to 1.
		Time.timeScale = 1f;
	}
}
