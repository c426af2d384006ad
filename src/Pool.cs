/*
 * Pre-creates count copies of sample under this object and hands out copies that are inactive when
 * requested, so deactivating a copy returns it. When none is free, autoIncrement makes another
 * clone; otherwise the newest copy is returned even though it is in use.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Pool : MonoBehaviour 
{
	public GameObject sample;
	public int count = 0;

	private List<GameObject> pull = new List<GameObject>();
	private Queue<GameObject> queue = new Queue<GameObject>();
	public bool autoIncrement = true;

	void Awake ()
	{
		// Instantiate copies the active state, so hiding the template first makes every clone
		// start inactive.
		if ( sample.activeSelf ) sample.SetActive( false );
		for ( int i = 0; i < count; i++ )
			CloneSample( sample );
	}

	public GameObject GetFromPool ()
	{
		if ( queue.Count == 0 ) 
		{
			foreach( GameObject go in pull ) 
			{
				if ( !go.activeSelf ) queue.Enqueue( go );
			}

			if ( queue.Count == 0 ) 
			{
				if ( autoIncrement ) CloneSample( sample );
				else return pull[pull.Count - 1];
			}
		}
		return queue.Dequeue();
	}

	private GameObject CloneSample ( GameObject sample ) 
	{
		GameObject newGO = (GameObject)Instantiate( sample );
		newGO.transform.SetParent( transform, false );
		pull.Add( newGO );
		queue.Enqueue( newGO );
		return newGO;
	}
}
