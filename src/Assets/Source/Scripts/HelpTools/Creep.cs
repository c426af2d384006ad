using UnityEngine;

// Используется для хранения информации о существующих на карте крипах

namespace Assets.Source.Scripts.HelpTools {
	public class Creep{

		public Creep(GameObject go, int numberWave){
			this.NumberWave = numberWave;
			this.Go = go;
		}
		
		public int NumberWave { get; private set; }
		public GameObject Go { get; private set; }
		
		public string CreepName() {
			return Go.name;
		}
		
	}
}
