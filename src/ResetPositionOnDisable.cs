/*
 * Records the RectTransform's anchored position at Start and puts it back whenever the object is
 * disabled, undoing any moves made while it was shown.
 */
using UnityEngine;

public class ResetPositionOnDisable : MonoBehaviour {

	private Vector2 position;
	private RectTransform rectTransform;

	// Use this for initialization
	void Start () 
	{
		rectTransform = transform as RectTransform;
		position = rectTransform.anchoredPosition;
	}

	void OnDisable () 
	{
		rectTransform.anchoredPosition = position;
	}
}
