/*
 * Player base tower, reachable through the static instance set in Awake. A hit runs the inherited
 * damage logic, plays the hit effect, raises OnDamage and may step the model down; healing
 * re-picks the model without effects. Destruction takes a screenshot and deactivates every
 * registered creep and tower.
 */
using UnityEngine;

public class Base : BaseTower
{
	public ParticleSystem hitLose;
	public ParticleSystem changeFX;
		
	private static Base _instance;
	public static Base instance
	{
		get { return _instance;}
	}
	
	public static System.Action OnDamage;
	
	protected override void Awake()
	{
		_instance = this;
		base.Awake ();
	}
	
	protected override void SetDamage (Message msg)
	{
		base.SetDamage (msg);
		hitLose.Play();
		
		if (OnDamage != null) OnDamage();
		SetViewByHealth(health, _activeView, true);

	}
	
	public void HealUp(float points)
	{
		health += points;
		SetViewByHealth(health, _activeView);
	}
	
	protected override void LevelUp (Message msg)
	{
		level+=(int)msg.data;
	}
	
	protected override void LevelDown (Message msg)
	{
		level-=(int)msg.data;
	}
		
	protected override void SelfDestroy (GameObject killer)
	{
		AppState.TakeScreenshot();
		
		foreach(var creeper in Assets.Source.Scripts.HelpTools.CreepsStore.Creeps)
		{
			creeper.Go.SetActive(false);
		}
		foreach(var tower in Assets.Source.Scripts.HelpTools.TowersStore.Towers)
		{
			tower.SetActive(false);
		}
	}
	
	protected override void GetMyBody ()
	{
		GetViews(transform);
		SetViewByHealth(health);
	}
	/// <summary>
	/// Walks all views in list order. Without showFX, the last view whose initLevel is at least
	/// health wins. With showFX, only views below the active view's initLevel qualify, so the model
	/// only steps down, and each switch plays the effect and sound. If nothing qualifies,
	/// defaultView is used, or the first view when it is null. SetDamage passes the active view
	/// here, so that view stays when no lower one matches.
	/// </summary>
	public void SetViewByHealth(float health, TowerView defaultView = null, bool showFX = false)
	{	
		if (_views.Count > 0){
			if (defaultView == null){
				defaultView = _views[0];
			}
			bool haveTheView = false;
			foreach(var view in _views)
			{
				if(showFX){
					if(health<= view.initLevel && _activeView!=null && _activeView.initLevel > view.initLevel){
						SetActiveView(view);
						haveTheView = true;
						if(showFX)
						{
							changeFX.Play();
							audio.volume = AppState.soundVolume;
							audio.Play();
						}
					}
				}else{
					if(health<= view.initLevel){
						SetActiveView(view);
						haveTheView = true;
					}
				}
			}
			if(!haveTheView){
				SetActiveView(defaultView);
			}
		}
	}
	
	protected override void SetActiveView (TowerView view)
	{
		base.SetActiveView (view);
	}
	protected override void OnDestroy ()
	{
		
	}
}
