/*
 * When sent ApplySkill, this heals the base by points.
 */
using UnityEngine;

public class HealUpSkill : MonoBehaviour
{
	public float points;

	void ApplySkill ()
	{
		Base.instance.HealUp( points );
	}
}
