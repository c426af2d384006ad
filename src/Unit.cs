/*
 * Base behaviour for units, driven by SendMessage calls carrying a Message. Place stores the
 * starting health and queues place audio and effects. Each Update, action starts only once those
 * have finished or are absent, and a unit flagged for removal is destroyed once its destroy audio
 * and effects stop. Damage handlers subtract flat or percentage amounts and call SelfDestroy once
 * health reaches zero or below.
 */
using Assets.Source.Scripts.HelpTools;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class Unit : MonoBehaviour
{
	public ObscuredFloat _baseHealth;
	protected GameObject _head;
	protected GameObject _body;

	protected bool _rotating;
	public UnitTags[] targetTags;	//ARRAY of tags, which agent can attack
	public ObscuredFloat health = 1;
	public ObscuredFloat rotateSpeed = 1;
	protected Vector3 _prevForvard = Vector3.forward;
	public ObscuredFloat attackPower = 1;
	public bool isActive
	{
		get {
			return startAction;
		}
	}
	public ObscuredFloat _baseAttackPower {get;set;}
	public bool playStartVisualization = true;
	protected bool startAction, doSelfDestroy, doDamage;
	
	protected AudioController audCont;
	protected FXController fxCont;



	protected virtual void DieBackMessage(Message msg)
	{
	}

	protected virtual void Place ()
	{
		// The starting health is saved as the reference for SetDamagePercent.
		_baseHealth = health;
		GetMyBody();
		
		if(playStartVisualization)
		{
			if (audCont != null){
				audCont.AddToQueue(AudioEvent.OnPlace, true);
			}
			if (fxCont != null){
				fxCont.AddToQueue(FXEvents.OnPlace, true);
			}
		}
	}

	protected virtual bool CheckToStartAction ()
	{
		// Action may start when the place sound and effect have played, cannot play or do not
		// exist.
		if (!playStartVisualization || audCont == null || !audCont.CanBePlayed(AudioEvent.OnPlace) || audCont.GetEverPlayed(AudioEvent.OnPlace) )
		{
			if( fxCont == null || !fxCont.CanBePlayed(FXEvents.OnPlace) || fxCont.GetEverPlayed(FXEvents.OnPlace) )
			{
				startAction = true;
				return true;
			}
		}
		return false;
	}

	protected virtual void CheckToSelfDestroy ()
	{
		if (doSelfDestroy)
		{
			if (audCont == null || !audCont.CanBePlayed(AudioEvent.OnDestroy) || !audCont.CheckForPlaying(AudioEvent.OnDestroy) )
			{
				if( fxCont == null || !fxCont.CanBePlayed(FXEvents.OnDestroy) || !fxCont.CheckForPlaying(FXEvents.OnDestroy) )
				{
					CreepsStore.DelCreep(this.gameObject);
					Destroy(gameObject);
				}			
			}
		}
	}
		
	protected virtual void LookAt (Vector3 target)
	{
	}

	protected virtual void GetMyBody ()
	{
		_head = GetBodyPart(transform, "Head");
		_body = GetBodyPart(transform, "Body");
	}

	/// <summary>
	/// When the named child is missing, the unit's own object stands in for the part.
	/// </summary>
	protected GameObject GetBodyPart (Transform parent, string name)
	{
		if (parent.FindChild(name))
			return parent.FindChild(name).gameObject;
		return parent.gameObject;
	}

	/// <summary>
	/// Accepts Damage, float or ObscuredFloat payloads; any other payload changes nothing. The
	/// doSelfDestroy check makes SelfDestroy run only once, even when later hits arrive.
	/// </summary>
	protected virtual void SetDamage (Message msg)
	{
		if (msg.data is Damage)
		{
			Damage dmg = (Damage)msg.data;
			health -= dmg.value;
		}
		else if (msg.data is float)
			health -= (float)msg.data;
		else if (msg.data is ObscuredFloat)
			health -= (ObscuredFloat)msg.data;
		if (health <= 0 && !doSelfDestroy) {
			SelfDestroy (msg.sender);
		}
	}
	/// <summary>
	/// Takes a percent of the starting health, rounded up: base 250 at 3% loses ceil(7.5) = 8.
	/// </summary>
	protected virtual void SetDamagePercent (Message msg)
	{
		if (msg.data is Damage) {
			Damage dmg = (Damage)msg.data;
			health -= Mathf.Ceil (_baseHealth * 0.01f * dmg.value);
		}else if (msg.data is float) {
			health -= Mathf.Ceil (_baseHealth * 0.01f * (float)msg.data);
		}else if (msg.data is ObscuredFloat) {
			health -= Mathf.Ceil (_baseHealth * 0.01f * (ObscuredFloat)msg.data);
		}

		if(health <= 0 && !doSelfDestroy) {
			SelfDestroy(msg.sender);
		}
	}
	/// <summary>
	/// Takes a percent of the current health, rounded up, so each tick shrinks: health 50 at 5%
	/// loses ceil(2.5) = 3.
	/// </summary>
	protected void Poison (Message msg)
	{
		if (msg.data is Damage) {
			Damage dmg = (Damage)msg.data;
			health -= Mathf.Ceil (health * 0.01f * dmg.value);
		}else if(msg.data is float) {
			health -= Mathf.Ceil(health * 0.01f * (float)msg.data);
		}else if(msg.data is ObscuredFloat) {
			health -= Mathf.Ceil(health * 0.01f * (ObscuredFloat)msg.data);
		}
		
		if(health <= 0 && !doSelfDestroy) {
			SelfDestroy(msg.sender);
		}
	}
	protected virtual void SelfDestroy (GameObject killer)
	{
		if (audCont != null) {
			audCont.AddToQueue (AudioEvent.OnDestroy, true);
		}
		if (fxCont != null) {
			fxCont.AddToQueue (FXEvents.OnDestroy, true);
		}

		doSelfDestroy = true;
	}
	
	/// <summary>
	/// The attack runs in two calls. The first call queues the attack sound and arms doDamage. A
	/// later call deals the damage once there is no audio controller, nothing is playing, or the
	/// attack sound is the one playing.
	/// </summary>
	protected virtual void Attack (GameObject target, float TargetHealth)
	{	if (ValidateTarget(target, TargetHealth)) {
			if (!doDamage){
				if  (audCont != null && audCont.CanBePlayed(AudioEvent.OnAttack)) {
					audCont.AddToQueue (AudioEvent.OnAttack, true);
				}
				doDamage = true;
			}else {
				if (audCont == null || audCont.playing == null || audCont.playing.ev == AudioEvent.OnAttack){
					doDamage = false;
					DoDamage(target, TargetHealth);
				}
			}
		}
	}
	
	protected virtual void DoDamage (GameObject target, float TargetHealth)
	{
		if (target == null) {
			return;
		}
		if (ValidateTarget(target, TargetHealth)) {
			target.gameObject.SendMessage ("SetDamage", new Message (gameObject, attackPower), 
				SendMessageOptions.DontRequireReceiver);
		}
	}
	
	protected virtual bool ValidateTarget (GameObject target, float TargetHealth)
	{
		if (target != null && target.activeSelf && TargetHealth > 0)
			return true;
		return false;
	}

	protected virtual void Awake ()
	{
		audCont = gameObject.GetComponent<AudioController>();
		fxCont = gameObject.GetComponent<FXController>();
		// The attack power is saved on wake as a reference value.
		_baseAttackPower = attackPower;
		GetMyBody ();
	}
	protected virtual void Update()
	{
		CheckToStartAction ();
		CheckToSelfDestroy ();
	}
	private void OnBecameInvisible()
	{
		rigidbody.Sleep();
	}
}
