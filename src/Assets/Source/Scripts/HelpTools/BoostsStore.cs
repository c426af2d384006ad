/*
 * Keeps one shared static list of boost GameObjects that callers add to and remove from. Remove
 * drops only the first match.
 */
using UnityEngine;
using System.Collections.Generic;
namespace Assets.Source.Scripts.HelpTools {
	public class BoostsStore{

		public static List<GameObject> boosts = new List<GameObject>();

		public BoostsStore(){
		}

		public static void AddBoost(GameObject go) {
			boosts.Add(go);
		}
		
		public static void DelBoost(GameObject go) {
			boosts.Remove(go);
		}

	}
}
