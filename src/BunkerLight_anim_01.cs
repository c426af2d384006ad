/*
 * Spins the object backwards about its local X axis at one full turn per second, in the editor as
 * well as in play.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BunkerLight_anim_01 : MonoBehaviour 
{

	// Update is called once per frame
	void Update () 
	{
		transform.Rotate (-360f * Time.deltaTime, 0, 0);
	}
}
