/*
 * Defines a tower unit. Once placed, it blocks its grid cell in Const.GroundArray and registers
 * with TowersStore and any LatticeManager. Each frame it turns toward and attacks the first live
 * target it has been told about. Targets arrive through AppearBackMessage and drop out through
 * DieBackMessage or when they become inactive or destroyed. The level picks which child TowerView
 * is visible, and Boost writes the support fields to track the bonuses it applied.
 */
using System.Collections.Generic;
using Assets.Source.Scripts.HelpTools;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class BaseTower : Unit
{
	public int level = 1;
	public ObscuredFloat attackInterval = 1;
	public ObscuredFloat baseAttackInterval = 1;
	public ObscuredFloat viewRadius = 1;

	public ObscuredBool _powerSupportOn = false;
	public ObscuredBool _nanoPowerSupportOn = false;
	public ObscuredBool _speedSupportOn = false;
	public ObscuredBool _nanoSpeedSupportOn = false;
	public ObscuredFloat _powerSupportEffect = 0;
	public ObscuredFloat _nanoPowerSupportEffect = 0;
	public ObscuredFloat _speedSupportEffect = 0;
	public ObscuredFloat _nanoSpeedSupportEffect = 0;

	protected List<TowerView> _views = new List<TowerView>();
	protected TowerView _activeView;
	protected List<GameObject> _targets = new List<GameObject>();
	protected bool _placed;
	private Position2 _cell;
	private LatticeManager _lattice;
	private float _nextAttackTime;

	protected override void Awake ()
	{
		base.Awake ();
		// The starting interval is copied before any Boost scales attackInterval.
		baseAttackInterval = attackInterval;
	}

	protected override void Place ()
	{
		base.Place ();
		_cell = PositionTools.WorldToPosition (transform.position);
		// Marking the cell blocked makes FindWay's next distance search route around the tower.
		Const.GroundArray [_cell.X, _cell.Y] = true;
		AddToStores ();
		_placed = true;
	}

	protected virtual void AddToStores ()
	{
		TowersStore.AddTower (gameObject);
		_lattice = FindObjectOfType (typeof(LatticeManager)) as LatticeManager;
		// The lattice found here is kept so that RemoveFromStores can unregister from the same
		// one.
		if (_lattice != null)
			_lattice.AddTower (gameObject, viewRadius);
	}

	protected virtual void RemoveFromStores ()
	{
		TowersStore.DelTower (gameObject);
		if (_lattice != null)
			_lattice.RemoveTower (gameObject, viewRadius);
	}

	protected virtual void OnDestroy ()
	{
		// A tower that was never placed never blocked a cell, so it must not clear one.
		if (!_placed)
			return;
		_placed = false;
		Const.GroundArray [_cell.X, _cell.Y] = false;
		RemoveFromStores ();
	}

	protected void AppearBackMessage (Message msg)
	{
		if (!_targets.Contains (msg.sender))
			_targets.Add (msg.sender);
	}

	protected override void DieBackMessage (Message msg)
	{
		_targets.Remove (msg.sender);
	}

	protected override void Update ()
	{
		base.Update ();
		if (!_placed || !startAction)
			return;
		GameObject target = GetTarget ();
		if (target == null)
			return;
		LookAt (target.transform.position);
		// _nextAttackTime starts at 0, so a newly placed tower may fire on its first frame with a
		// target.
		if (Time.time >= _nextAttackTime) {
			Attack (target, target.GetComponent<Unit> ().health);
			// a shot has landed once Attack clears doDamage again
			if (!doDamage)
				_nextAttackTime = Time.time + attackInterval;
		}
	}

	protected GameObject GetTarget ()
	{
		// The null test also catches destroyed objects, because Unity's == treats them as null.
		_targets.RemoveAll (t => t == null || !t.activeSelf);
		foreach (GameObject t in _targets) {
			// The first target in arrival order with health above 0 is picked; dead but still
			// active targets stay in the list.
			if (t.GetComponent<Unit> ().health > 0)
				return t;
		}
		return null;
	}

	protected override void LookAt (Vector3 target)
	{
		Vector3 dir = target - _head.transform.position;
		// Zeroing y turns the head only around the vertical axis. A target straight above or below
		// gives a zero vector, which has no look direction, so it is skipped.
		dir.y = 0;
		if (dir != Vector3.zero)
			_head.transform.rotation = Quaternion.LookRotation (dir);
	}

	protected override void GetMyBody ()
	{
		base.GetMyBody ();
		GetViews (transform);
		SetViewByLevel ();
	}

	protected void GetViews (Transform parent)
	{
		// Only direct children are searched for views.
		_views = new List<TowerView> ();
		foreach (Transform child in parent) {
			TowerView view = child.GetComponent<TowerView> ();
			if (view != null)
				_views.Add (view);
		}
	}

	protected virtual void SetActiveView (TowerView view)
	{
		foreach (TowerView v in _views)
			v.gameObject.SetActive (v == view);
		_activeView = view;
	}

	// the look of the highest stage the level has reached
	private void SetViewByLevel ()
	{
		TowerView best = null;
		foreach (TowerView v in _views) {
			// For example, with views at initLevel 1, 3 and 5 and a level of 4, the view at 3 is
			// picked. If no view is at or below the level, the active view stays as it was.
			if (v.initLevel <= level && (best == null || v.initLevel > best.initLevel))
				best = v;
		}
		if (best != null)
			SetActiveView (best);
	}

	protected virtual void LevelUp (Message msg)
	{
		// msg.data must hold a boxed int, because unboxing to any other type throws.
		level += (int)msg.data;
		SetViewByLevel ();
	}

	protected virtual void LevelDown (Message msg)
	{
		level -= (int)msg.data;
		SetViewByLevel ();
	}
}
