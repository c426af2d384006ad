/*
 * Marks one look of a tower and the level from which it applies.
 */
using UnityEngine;

public class TowerView : MonoBehaviour
{
	public float initLevel;
}
