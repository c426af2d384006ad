/*
 * Component whose Start and Update methods do nothing.
 */
using UnityEngine;

public class GoalsAndExperience : MonoBehaviour 
{
	void Start () 
	{
	
	}

	void Update () 
	{
	
	}
}
