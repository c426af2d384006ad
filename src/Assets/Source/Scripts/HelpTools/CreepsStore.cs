/*
 * Keeps a static list of the creeps on the map. Each creep is tagged with the wave number read
 * from PlayerPrefs when it is added.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Assets.Source.Scripts.HelpTools{
	public class CreepsStore:MonoBehaviour{

		// Хранение информации о крипах на карте

		public static List<Creep> Creeps = new List<Creep>();

		public static void AddCreep(GameObject go) {
			Creeps.Add(new Creep(go, UnityEngine.PlayerPrefs.GetInt(PlayerPrefKeys.WaveNumber.ToString())));
		}

		public static void DelCreep(GameObject go) {
			foreach(Creep creep in Creeps) {
				if(creep.Go!=go)
					continue;
				Creeps.Remove(creep);
				// Stopping right after Remove is required, because continuing a foreach over a
				// List that has changed throws an exception.
				break;
			}
		}
	}
}
