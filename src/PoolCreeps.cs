/*
 * Maps a creep name to its object pool, and publishes the stars pool statically once Awake has
 * run.
 */
using UnityEngine;


public class PoolCreeps : MonoBehaviour
{
	public Pool starsPool;
	
	public Pool BesPool;
	public Pool BossPool;
	public Pool DemonPool;
	public Pool FatmanPool;
	public Pool HarpyPool;
	public Pool HungerPool;
	public Pool HellPool;
	
	
	public static Pool StarsPool { get; private set; }
	
	void Awake() 	
	{ 
		StarsPool = starsPool;
	}
	
	public GameObject getCreepByName(string name){
		switch (name) {
		case "Bes": 
		{return (BesPool.GetFromPool());
		}
		case "Boss": 
		{return (BossPool.GetFromPool());
		}
		case "Demon": 
		{return (DemonPool.GetFromPool());
		}
		case "Fatman": 
		{return (FatmanPool.GetFromPool());
		}
		case "Harpy": 
		{return (HarpyPool.GetFromPool());
		}
		case "Hunger": 
		{return (HungerPool.GetFromPool());
		}
		// The name "HellDog" is served by HellPool.
		case "HellDog": 
		{return (HellPool.GetFromPool());
		}
		default	:
			// Unknown names log a message and return null, so callers must handle null.
			Debug.Log(string.Format("There is no pool for {0}", name));
			return null;
		}
	}
}
