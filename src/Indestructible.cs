/*
 * Keeps this GameObject and its children alive across scene loads.
 */
using UnityEngine;

public class Indestructible : MonoBehaviour
{
	void Awake ()
	{
		DontDestroyOnLoad( gameObject );
	}
}
