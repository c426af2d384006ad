/*
 * Runs the creep waves. When no creeps remain and AppState.tutorLetNextWave allows it, NextWave
 * advances the counter, picks the wave from listWaves in a cycle, raises the bonuses and queues
 * the wave's creep names. Update then spawns one queued creep every creepInterval seconds from
 * poolCreeps at this object's position. Health bonuses are kept per creep kind and one power bonus
 * applies to all; Start loads them from UnCrack and SaveWaveParams writes them back. Each frame it
 * also passes active creeps to LatticeManager and tells the main camera when a boss enters or
 * leaves.
 */
using System.Collections.Generic;
using Assets.Source.Scripts.HelpTools;
using UnityEngine;

public class SpawnUnits : MonoBehaviour
{
	public ListWaves listWaves;
	public PoolCreeps poolCreeps;
	public int currentWave;
	public float creepInterval = 1f;
	public float healthGrowth = 1f;
	public float powerGrowth = 0.1f;

	// creep name -> its part of the UnCrack keys "PointHelth..."
	private static readonly Dictionary<string, string> HealthKeys = new Dictionary<string, string> {
		{"Demon", "Demon"}, {"Bes", "Evil"}, {"Fatman", "Goon"}, {"Harpy", "Harpy"},
		{"Boss", "Boss"}, {"Hunger", "Hunger"}, {"HellDog", "Hell"}
	};
	private Dictionary<string, float> _healthBonus = new Dictionary<string, float>();
	private float _powerBonus;
	// creep name -> health and attack power of its pooled sample before any bonus
	private Dictionary<string, float[]> _baseValues = new Dictionary<string, float[]>();
	private Queue<string> _pending = new Queue<string>();
	private float _nextCreepTime;
	private bool _grow;
	private Wave _wave;
	private GameObject _boss;
	private LatticeManager _lattice;

	void Start ()
	{
		_lattice = FindObjectOfType (typeof(LatticeManager)) as LatticeManager;
		// the saved wave is replayed with the bonuses it had
		currentWave = Mathf.Max (UnCrack.GetInt ("WaveNumberSave", 0) - 1, 0);
		AppState.CurrentWave = currentWave;
		_powerBonus = UnCrack.GetFloat ("PointPowerWave", 0);
		foreach (string key in HealthKeys.Values)
			_healthBonus [key] = UnCrack.GetFloat ("PointHelth" + key, 0);
	}

	void Update ()
	{
		if (_pending.Count > 0) {
			if (Time.time >= _nextCreepTime) {
				SpawnCreep (_pending.Dequeue ());
				_nextCreepTime = Time.time + creepInterval;
			}
		} else if (CreepsStore.Creeps.Count == 0 && AppState.tutorLetNextWave) {
			NextWave ();
		}

		if (_boss != null && !_boss.activeSelf) {
			_boss = null;
			Camera.main.gameObject.SendMessage ("BossOutScene", SendMessageOptions.DontRequireReceiver);
		}

		if (_lattice != null) {
			foreach (Creep creep in CreepsStore.Creeps) {
				if (creep.Go.activeSelf)
					_lattice.CheckMonster (creep.Go);
			}
		}
	}

	void NextWave ()
	{
		currentWave++;
		AppState.CurrentWave = currentWave;
		PlayerPrefs.SetInt (PlayerPrefKeys.WaveNumber.ToString (), currentWave);
		// Waves repeat cyclically; with 3 waves listed, wave 4 uses index 0.
		_wave = listWaves.Waves [(currentWave - 1) % listWaves.Waves.Length];

		// _grow is false for the first wave after Start, so the restored bonuses are not raised
		// again for the replayed wave.
		if (_grow) {
			_powerBonus += powerGrowth;
			// The set gives each creep kind in the wave one increase, however many times it
			// appears.
			foreach (string name in new HashSet<string> (_wave.creeps)) {
				if (HealthKeys.ContainsKey (name))
					_healthBonus [HealthKeys [name]] += healthGrowth;
			}
		}
		_grow = true;

		foreach (string name in _wave.creeps)
			_pending.Enqueue (name);
		_nextCreepTime = Time.time;
	}

	void SpawnCreep (string name)
	{
		GameObject go = poolCreeps.getCreepByName (name);
		if (go == null)
			return;
		AdditionalMonster added = go.GetComponent<AdditionalMonster> ();
		// A creep whose wave has not come yet is dropped from this wave, not delayed.
		if (added != null && currentWave < added.WaveToAppear)
			return;

		BaseMonster monster = go.GetComponent<BaseMonster> ();
		// Base values are recorded from the first object returned for a name, so later spawns add
		// the bonus to those numbers and not to a value an earlier spawn already raised.
		if (!_baseValues.ContainsKey (name))
			_baseValues [name] = new float[] { monster.health, monster.attackPower };
		float healthBonus;
		// A missing key leaves healthBonus at 0; names outside HealthKeys are looked up as they
		// are.
		_healthBonus.TryGetValue (HealthKeys.ContainsKey (name) ? HealthKeys [name] : name, out healthBonus);
		monster.health = _baseValues [name] [0] + healthBonus;
		monster.attackPower = _baseValues [name] [1] + _powerBonus;
		monster.prizeMin = _wave.prizeMin;
		monster.prizeMax = _wave.prizeMax;

		go.transform.position = transform.position;
		go.SetActive (true);
		// Place is sent before SetPath, and the path starts from the spawner's grid cell.
		go.SendMessage ("Place", SendMessageOptions.DontRequireReceiver);
		go.SendMessage ("SetPath", PositionTools.WorldToPosition (transform.position), SendMessageOptions.DontRequireReceiver);

		// Only the exact name "Boss" is followed for the camera's boss messages.
		if (name == "Boss") {
			_boss = go;
			Camera.main.gameObject.SendMessage ("BossInScene", SendMessageOptions.DontRequireReceiver);
		}
	}

	void SaveWaveParams ()
	{
		UnCrack.SetFloat ("PointPowerWave", _powerBonus);
		foreach (KeyValuePair<string, float> bonus in _healthBonus)
			UnCrack.SetFloat ("PointHelth" + bonus.Key, bonus.Value);
	}
}
