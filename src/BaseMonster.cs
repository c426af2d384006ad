/*
 * Path-following enemy that is reused rather than destroyed. Place registers it in CreepsStore,
 * hides the body and swaps in a model variant for the current wave. Once the inherited start check
 * passes, Update walks the waypoints from SetPath through MoveTo and LookAt and lifts expired
 * slowdowns. A kill by another object pays a random experience prize, notifies towers and shows a
 * reward popup. Reaching a target damages it and removes the monster with no prize. Removal waits
 * for the destroy sound and effect, then deactivates the object.
 */
using Assets.Source.Scripts.HelpTools;
using Assets.Source.Scripts.MoveTools;
using UnityEngine;
using System.Collections.Generic;
using Utils.Misc;
using CodeStage.AntiCheat.ObscuredTypes;

public class BaseMonster : Unit
{
	protected float _normalSpeed;
	protected bool _moving;
	protected bool _slowpoke;
	protected float _slowpokeEndTime;
	public string BaseName;
	public Currency prizeCurrency;
	
	
	public ObscuredFloat prizeMin { get; set; }
	
	public ObscuredFloat prizeMax { get; set; }
	public ObscuredFloat moveSpeed = 1;
	protected List<Vector3> _path = new List<Vector3>();
	protected readonly FindWay _findWay = new FindWay();
	protected Vector3 target;
	protected int _pathCounter;
	private GameObject player;
	protected bool _go;
	protected bool _playDestroyFX;

	public int NumOfWavesBeforeChange = 1;
	public int TotalNumOfChanges = 5;
	
	public Transform[] bulletPlaces;

	/// <summary>
	/// Returns the bullet place closest to outPlace by straight-line distance, or the monster's own
	/// transform when none are set.
	/// </summary>
	public Transform GetBulletPlace(Vector3 outPlace) 
	{
		Transform nearestBulletPlace;
		if (bulletPlaces != null && bulletPlaces.Length > 0) 
		{			
			float distance = Vector3.Distance(outPlace, bulletPlaces[0].position);
			nearestBulletPlace = bulletPlaces[0];
			for (int i = 1; i < bulletPlaces.Length; i++) 
			{
				float d = Vector3.Distance(outPlace, bulletPlaces[i].position);
				if(d < distance)
				{
					distance = d;
					nearestBulletPlace = bulletPlaces[i];
				}
			}
		} else {
			nearestBulletPlace = transform;
		}
		return nearestBulletPlace;
	}
	
	/// <summary>
	/// Stage is (wave-1)/NumOfWavesBeforeChange, capped at TotalNumOfChanges. With 2 waves per
	/// change, wave 5 gives stage 2: BaseName and BaseName_01 are hidden and BaseName_02 is shown.
	/// Waves 1 and 2 give stage 0 and change nothing.
	/// </summary>
	protected virtual void ChangeBodyAccordingToWaveNum(int CurrentWave)
	{
		if(NumOfWavesBeforeChange == 0)
		{
			return;
		}

		
		var added = gameObject.GetComponent<AdditionalMonster>();
		
		
		bool go = true;
		int cw = CurrentWave;

		// An AdditionalMonster counts waves from its WaveToAppear and changes only once more than
		// NumOfWavesBeforeChange waves have passed since then.
		if(added != null)
		{
			go = NumOfWavesBeforeChange < AppState.CurrentWave - added.WaveToAppear;

			cw = CurrentWave - added.WaveToAppear;
		}
		
		if(!go)
		{
			return;
		}

		int currentStage = (cw-1)/NumOfWavesBeforeChange;
		
		string lastactive = BaseName;
		if(currentStage > 0)
		{
			int newIndex = TotalNumOfChanges > currentStage ? currentStage : TotalNumOfChanges;
			
			if(newIndex >= 1)
			{
				if(newIndex > 1)
				{
					lastactive = BaseName + "_0" + (newIndex - 1);
					var disable_this = MiscFunctions.GetChild(this.transform, BaseName);
					if(disable_this != null)
					{
						disable_this.gameObject.SetActive(false);
					}
				}
						
				var gameObjTemp = MiscFunctions.GetChild(this.transform, BaseName + "_0" + newIndex);
				var disableThis = MiscFunctions.GetChild(this.transform, lastactive);
				if(disableThis != null)
				{
					disableThis.gameObject.SetActive(false);
				}
				if(gameObjTemp != null)
				{
					gameObjTemp.gameObject.SetActive(true);
				}
			}
		}
	}


	/// <summary>
	/// Hiding the body here keeps the monster invisible until CheckToStartAction shows it. _go then
	/// lets Update follow the path.
	/// </summary>
	protected override void Place ()
	{		
			CreepsStore.AddCreep(this.gameObject);

		HideBody ();
		ChangeBodyAccordingToWaveNum(AppState.CurrentWave);
		
		base.Place ();
		_go = true;
	}

	protected override bool CheckToStartAction ()
	{
		if (base.CheckToStartAction ()) {
			// A monster already flagged for removal must not reappear.
			if (!doSelfDestroy) {
				ShowBody ();
			}
			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// rotateSpeed follows moveSpeed, so faster monsters turn faster. The head turns five times
	/// faster than the body. Each part turns only around the vertical axis because its own
	/// forward.y is kept. _rotating records whether the facing changed this frame.
	/// </summary>
	protected override void LookAt (Vector3 target)
	{
		rotateSpeed = moveSpeed * 3f;
		
		if (_head.transform != transform) {
			Vector3 targetDir = target - _head.transform.position;
			float step = rotateSpeed * Time.deltaTime * 5f;
			Vector3 newDir = Vector3.RotateTowards (_head.transform.forward, targetDir, step, 0.0f);
			_head.transform.rotation = Quaternion.LookRotation (new Vector3 (newDir.x, _head.transform.forward.y, newDir.z));
		}
		if (_body.transform != transform) {
			Vector3 targetDir = target - _body.transform.position;
			float step = rotateSpeed * Time.deltaTime;
			Vector3 newDir = Vector3.RotateTowards (_body.transform.forward, targetDir, step, 0.0f);
			_body.transform.rotation = Quaternion.LookRotation (new Vector3 (newDir.x, _body.transform.forward.y, newDir.z));
		}
		Vector3 targetDir1 = target - transform.position;
		float step1 = rotateSpeed * Time.deltaTime;
		Vector3 newDir1 = Vector3.RotateTowards (transform.forward, targetDir1, step1, 0.0f);
		transform.rotation = Quaternion.LookRotation (new Vector3 (newDir1.x, transform.forward.y, newDir1.z));
		
		if (_prevForvard == transform.forward) {
			_rotating = false;
		} else {
			_rotating = true;
		}
		_prevForvard = transform.forward;
		
	}
	
	protected virtual void MoveTo (Vector3 target, float distance = 0.15f)
	{
		// The arrival radius scales with timeScale and moveSpeed: 0.15 with moveSpeed 2 at normal
		// time counts anything within 0.3 as reached, so fast monsters do not overshoot a
		// waypoint.
		if (Vector3.Distance (target, transform.position) > distance * Time.timeScale * moveSpeed) {
			LookAt (target);
			// While still turning, the monster moves at a third of its speed so it does not drift
			// off the route.
			if (_rotating) {
				transform.Translate (Vector3.forward * moveSpeed * Time.deltaTime / 3f);
			} else {
				transform.Translate ( Vector3.forward * moveSpeed * Time.deltaTime);
			}
			if (!_moving) {
				_moving = true;
			}
		} else if (_moving) {
			_moving = false;
		}
	}
	private Position2 prevCell;
	/// <summary>
	/// Keeps Const.GroundArray occupancy in step with the cell under pos. The first in-bounds call
	/// only records the cell. Later, when the cell changes, the old cell is cleared and the new one
	/// set.
	/// </summary>
	private void TrackCell (Vector3 pos)
	{
		Position2 cell = PositionTools.WorldToPosition (pos);
		if (cell.X < Const.GroundArray.GetLength (0) && cell.X >= 0 && 	cell.Y < Const.GroundArray.GetLength (1) && cell.Y >= 0) {
			if (prevCell != null) {
				Debug.LogError ("++++++++++++++++++++++++++++++");
				if (prevCell.X < Const.GroundArray.GetLength (0) && prevCell.X >= 0 &&
				    prevCell.Y < Const.GroundArray.GetLength (1) && prevCell.Y >= 0 &&
				    prevCell != cell) {

					Const.GroundArray [prevCell.X, prevCell.Y] = false;

					Const.GroundArray [cell.X, cell.Y] = true;

					prevCell = cell;

				}
			} else {
				prevCell = cell;
			}
		}
	}

	/// <summary>
	/// exposure is a percent cut: speed 4 with exposure 25 becomes 3 until Time.time passes the end
	/// time. A slow arriving while another is active is ignored, not extended or stacked.
	/// </summary>
	protected void Slowdown (Message msg)
	{
		TempExposure exp = (TempExposure)msg.data;
		if (!_slowpoke) {
			_slowpokeEndTime = Time.time + exp.time;
			_normalSpeed = moveSpeed;
			moveSpeed = moveSpeed - exp.exposure * 0.01f * moveSpeed;
			_slowpoke = true;
		}
	}

	protected void CheckSlowdownOff ()
	{
		if (_slowpoke && Time.time >= _slowpokeEndTime) {
			moveSpeed = _normalSpeed;
			_slowpoke = false;
		}
	}
	
	protected virtual void SetPath (Position2 from)
	{
		_path = _findWay.GetWay(from);
		_pathCounter = 0;
	}
	
	/// <summary>
	/// An arrival, shown by _moving going false, advances to the next waypoint. After the last one
	/// the list is cleared, which stops movement until SetPath runs again.
	/// </summary>
	protected void GoThroughPath ()
	{
		if (_path.Count > 0) {
			MoveTo (_path [_pathCounter]);
			if (!_moving) {
				_pathCounter++;
				if (_pathCounter == _path.Count) {
					_pathCounter = 0;
					_path.Clear ();
				}
			}
		}
	}
		
	/// <summary>
	/// Teleports back stepsBack waypoints and clamps at the first one. At counter 5, 2 steps lands
	/// on waypoint 3, and 7 steps lands on waypoint 0.
	/// </summary>
	protected void GoBack (Message msg)
	{
		int stepsBack = (int)msg.data;
		if (stepsBack >= _pathCounter) {
			transform.position = _path [0];
			_pathCounter = 0;
		} else {
			transform.position = _path [_pathCounter - stepsBack];
			_pathCounter -= stepsBack;
		}
	}

	/// <summary>
	/// Takes a reward popup from the pool, shows the prize rounded down and places it at the screen
	/// position of the health UI.
	/// </summary>
	private void CreateCopyOfUI(float Reward)
	{
		var move = PoolCreeps.StarsPool.GetFromPool().GetComponent<MonsterBonusScript>();

		move.Digits.text = Mathf.FloorToInt(Reward).ToString();

		var moveRect = (RectTransform)move.StarRoot.transform;
		moveRect.position = Camera.main.WorldToScreenPoint(showHideUI.transform.position);
		var holderRect = (RectTransform)move.Holder.transform;
		holderRect.position = Camera.main.WorldToScreenPoint(showHideUI.transform.position);

		move.gameObject.SetActive(true);

	}

	protected override void SelfDestroy (GameObject killer)
	{
		float prize = UnityEngine.Random.Range(prizeMin, prizeMax);
		// A monster that destroyed itself on a target passes itself as killer, so it pays no prize
		// and triggers no towers or popup.
		if (player != null && killer != this.gameObject) {
			player.SendMessage ("SetBalance", new Message (this.gameObject, new Sum (prize, Currency.Experience)), SendMessageOptions.DontRequireReceiver);
			
			foreach( var tower in TowersStore.Towers){

				tower.SendMessage("DieBackMessage", new Message (this.gameObject, true) , SendMessageOptions.DontRequireReceiver);
			}	

			CreateCopyOfUI(prize);

			// Only rewarded kills wait for the destroy sound and effect before the object is
			// released.
			_playDestroyFX = true;
		}

		AppState.killedMonsters++;
		HideBody ();
		if (audCont != null) {
			audCont.AddToQueue (AudioEvent.OnDestroy, true);
		}
		if (fxCont != null) {
			fxCont.AddToQueue (FXEvents.OnDestroy, true);
		}
		
		doSelfDestroy = true;
		_go = false;
	}

	/// <summary>
	/// Instead of Destroy, the object is unregistered, reset to its parent's position and
	/// deactivated, with its flags cleared, so it can be placed again. Without destroy effects this
	/// happens on the next check.
	/// </summary>
	protected override void CheckToSelfDestroy ()
	{
		if (doSelfDestroy)
		{
			if ( !_playDestroyFX || audCont == null || !audCont.CanBePlayed(AudioEvent.OnDestroy) || audCont.GetEverPlayed(AudioEvent.OnDestroy) )
			{
				if( !_playDestroyFX || fxCont == null || !fxCont.CanBePlayed(FXEvents.OnDestroy) || fxCont.GetEverPlayed(FXEvents.OnDestroy) )
				{
					CreepsStore.DelCreep(this.gameObject);
					startAction = false;
					doSelfDestroy = false;
					transform.position = transform.parent.position;
					this.gameObject.SetActive(false);
				}			
			}
		}
	}

	protected override void Awake ()
	{
		base.Awake ();
		// The prize receiver is found by name once and may be null, which turns off rewards.
		player = GameObject.Find ("gPlayer"); 
		fxCont = gameObject.GetComponent<FXController>();
	}

	protected override void Update ()
	{
		base.Update ();
		if (startAction) {
			if (_go) {
				GoThroughPath ();
			}
			CheckSlowdownOff ();
		}
	}

	protected virtual void OnTriggerEnter (Collider target)
	{
		// The other object's health is passed along so dead or inactive targets are rejected by
		// ValidateTarget.
		for (var i = 0; i < targetTags.Length; i++) {
			if (target.gameObject.tag == targetTags [i].ToString ()) {
				DoDamage(target.gameObject, target.gameObject.GetComponent<Unit> ().health);
			}
		}
	}

	/// <summary>
	/// The hit target receives attackPower, and the monster spends itself on that single hit.
	/// </summary>
	protected virtual void DoDamage(GameObject target, float TargetHealth)
	{
		if (ValidateTarget(target, TargetHealth)) {
			target.gameObject.SendMessage ("SetDamage", new Message (gameObject, attackPower), 
				SendMessageOptions.DontRequireReceiver);
			SelfDestroy (gameObject);
		}
	}
	protected void HideBody ()
	{
		// GetBodyPart falls back to the monster's own object, and deactivating that would switch
		// off the whole monster.
		if (_body != gameObject) {
			_body.SetActive (false);
		}
		if (_head != gameObject) {
			_head.SetActive (false);
		}
		showHideUI.Hide();
	}
	
	protected void ShowBody ()
	{
		if (_body != gameObject) {
			_body.SetActive (true);
		}
		if (_head != gameObject) {
			_head.SetActive (true);
		}
		showHideUI.Show();
	}

	public ShowHide showHideUI;
}
