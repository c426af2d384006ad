/*
 * Holds a reference to a bonus popup template and has no behaviour of its own.
 */
using UnityEngine;

public class MonsterRewardActivator : MonoBehaviour 
{
	public GameObject BonusShowerTemplate;
}
