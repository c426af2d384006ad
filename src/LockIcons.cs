/*
 * Locks and unlocks shop buttons by calling SwitchOff or SwitchOn on the assigned ShopButton
 * references, one public method per button. Every frame Update unlocks structure once the spawner
 * reaches wave 21, and unlocks rocket, portal and seismic while shopTower_1, _2 and _3 are not
 * locked. Update never locks, so it repeats SwitchOn each frame while a condition holds. A lock
 * set through the lock methods is undone on the next frame if its condition is still true.
 */
using UnityEngine;

public class LockIcons : MonoBehaviour
{
  
  public const string LOCK_NAME = "Button_lock";
  public const string UNLOCK_NAME = "Button";
	
	public ShopButton pvo;
	public ShopButton oil;
	public ShopButton grenade;
	public ShopButton structure;
	public ShopButton portal;
	public ShopButton rocket;
	public ShopButton seismic;
	public ShopButton toxic;
	public ShopButton nano;
	public ShopButton tank;
	
	public ShopItem shopTower_1;
	public ShopItem shopTower_2;
	public ShopItem shopTower_3;
	public SpawnUnits spawn;
  
	public void lockPvo()
	{
		pvo.SwitchOff ();
	}
	
	public void lockOil()
	{ 
    oil.SwitchOff ();
	}

	public void lockGrenade()
	{
		grenade.SwitchOff ();
	}
	
	public void lockStructure()
	{
    structure.SwitchOff ();
	}
	
	public void lockPortal()
	{
    portal.SwitchOff ();
	}
	
	public void lockRocket()
	{
    rocket.SwitchOff ();
	}
	
	public void lockSeismic()
	{
    seismic.SwitchOff ();
	}
	
	public void unLockPvo()
	{
    pvo.SwitchOn ();
	}
	
	public void unLockOil()
	{
    oil.SwitchOn ();
	}
	
	public void unLockGrenade()
	{
    grenade.SwitchOn ();
	}
	
	public void unLockStructure()
	{
    structure.SwitchOn ();
	}
	
	public void unLockPortal()
	{
    portal.SwitchOn ();
	}
	
	public void unLockRocket()
	{
    rocket.SwitchOn ();
	}
	
	public void unLockSeismic()
	{
    seismic.SwitchOn ();
	}
	
	public void lockToxic()
	{
    toxic.SwitchOff ();
	}
	
	public void lockNano()
	{
    nano.SwitchOff ();
	}
	
	public void lockTank()
	{
    tank.SwitchOff ();
	}
	
	public void unLockToxic()
	{
    toxic.SwitchOn ();
	}
	
	public void unLockNano()
	{
    nano.SwitchOn ();
	}
	
	public void unLockTank()
	{
    tank.SwitchOn ();
	}
	
	public void Update()
	{
		if (CheckToOpenStructure ()) {
      unLockStructure();
		}

    if (!shopTower_1.locked)
      unLockRocket();

    if (!shopTower_2.locked)
      unLockPortal();

    if (!shopTower_3.locked)
      unLockSeismic();
	}
  
  private bool CheckToOpenStructure()
  {
		// Wave 21 or later opens structure; at wave 20 nothing changes.
		if (spawn.currentWave >= 21) {
			return true;
		}
    return false;
  }
}
