/*
 * Defines a timed tower that boosts nearby towers instead of attacking. On placement it registers
 * only in BoostsStore and sets deathTime lifeTime seconds ahead. Until then, Support(true) runs
 * every frame and applies its bonuses to towers within viewRadius. At expiry it destroys itself
 * and Support(false) takes the bonuses back. Each tower's support flags stop a bonus from stacking
 * across frames.
 */
using UnityEngine;
using Assets.Source.Scripts.HelpTools;

// attackPower is added to the power of the towers in viewRadius; an attackInterval
// between 0 and 1 multiplies their attack interval
public class Boost : BaseTower
{
	public float deathTime;
	public float lifeTime = 30;

	public float GetTrueAttackPower ()
	{
		return attackPower - _powerSupportEffect - _nanoPowerSupportEffect;
	}

	public float GetTrueAttackInterval ()
	{
		// An effect of 0 means none is applied and counts as a factor of 1. For example, an
		// interval of 0.8 with no effects stays 0.8.
		float k = _speedSupportEffect == 0 ? 1 : _speedSupportEffect;
		float n = _nanoSpeedSupportEffect == 0 ? 1 : _nanoSpeedSupportEffect;
		return attackInterval / (k * n);
	}

	protected override void AddToStores ()
	{
		BoostsStore.AddBoost (gameObject);
		// A deathTime already set to a nonzero value is kept.
		if (deathTime == 0)
			deathTime = Time.time + lifeTime;
	}

	protected override void RemoveFromStores ()
	{
		// This check lets removal run once, although both the expiry branch and OnDestroy reach
		// it.
		if (!BoostsStore.boosts.Contains (gameObject))
			return;
		BoostsStore.DelBoost (gameObject);
		Support (false);
	}

	protected override void Update ()
	{
		base.Update ();
		if (!_placed || doSelfDestroy)
			return;
		if (Time.time >= deathTime) {
			SelfDestroy (gameObject);
			RemoveFromStores ();
		} else {
			Support (true);
		}
	}

	private void Support (bool on)
	{
		float power = GetTrueAttackPower ();
		float interval = GetTrueAttackInterval ();
		foreach (GameObject go in TowersStore.Towers) {
			BaseTower tower = go.GetComponent<BaseTower> ();
			if (Vector3.Distance (transform.position, go.transform.position) > viewRadius)
				continue;
			if (power > 0 && tower._powerSupportOn != on) {
				// Removal subtracts the recorded effect rather than this boost's current power.
				// For example, a tower at 10 with a boost of 5 becomes 15 with effect 5, then goes
				// back to 15 - 5 = 10.
				tower.attackPower = on ? tower.attackPower + power : tower.attackPower - tower._powerSupportEffect;
				tower._powerSupportEffect = on ? power : 0;
				tower._powerSupportOn = on;
			}
			// Only factors strictly between 0 and 1 apply, which shortens the interval. For
			// example, an interval of 2 times 0.5 gives 1, and switching off gives 1 / 0.5 = 2.
			if (interval > 0 && interval < 1 && tower._speedSupportOn != on) {
				tower.attackInterval = on ? tower.attackInterval * interval : tower.attackInterval / tower._speedSupportEffect;
				tower._speedSupportEffect = on ? interval : 0;
				tower._speedSupportOn = on;
			}
		}
	}
}
