/*
 * Passes a SetScore message with the score on to textGO. The method is private, so it is reached
 * by a SetScore message.
 */
using UnityEngine;

public class ScoreDisplay : MonoBehaviour 
{
	public GameObject textGO;

	private void SetScore ( int score ) 
	{
		textGO.SendMessage( "SetScore", score, SendMessageOptions.DontRequireReceiver );
	}

}
