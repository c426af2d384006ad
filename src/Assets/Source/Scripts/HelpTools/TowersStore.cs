/*
 * Keeps one static list of tower objects shared by all code. Nothing here clears it, so it
 * persists across scene loads, and DelTower removes only the first match.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace Assets.Source.Scripts.HelpTools
{
	public class TowersStore : MonoBehaviour
	{
		
		public static List<GameObject> Towers = new List<GameObject> ();
		
		public static void AddTower (GameObject go)
		{
			try
			{
				Towers.Add (go);
			}
			catch(IndexOutOfRangeException)
			{
			}
		}
		
		public static void DelTower (GameObject go)
		{
			if (Towers.Contains (go))
				Towers.Remove (go);
		}
	}

}
