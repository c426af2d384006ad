/*
 * Spins the object forward about its local X axis at one full turn per second, only while playing.
 */
using UnityEngine;

public class BunkerLight_anim_02 : MonoBehaviour 
{

	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		transform.Rotate (360f * Time.deltaTime, 0, 0);
	}
}
