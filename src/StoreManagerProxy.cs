/*
 * Lets scene UI buttons reach the StoreManager kept in AppState.storeManager. Start caches that
 * reference once, and each public method passes straight through to the matching StoreManager
 * method. If no StoreManager was published before this scene started, an error is logged and sm is
 * left unset.
 */
using UnityEngine;
using Assets.Source.Scripts.StoreTools;

public class StoreManagerProxy : MonoBehaviour
{
    /// <summary>
    /// Set once in Start and used by every method below.
    /// </summary>
    private StoreManager sm;

    void Start()
    {
        if (AppState.storeManager != null)
        {
            sm = AppState.storeManager;
        }
        else
        {
            Debug.LogError("Can't give nanometals. Please start from first scene.");
        }
    }

    public void Buy5nm()
    {
        sm.buy_5nm();
    }
    public void Buy15nm()
    {
        sm.buy_15nm();
    }
    public void Buy60nm()
    {
        sm.buy_60nm();
    }
    public void Buy150nm()
    {
        sm.buy_150nm();
    }
    public void Buy100nm()
    {
        sm.buy_100nm();
    }
    public void Buy200nm()
    {
        sm.buy_200nm();
    }
    public void Buy300nm()
    {
        sm.buy_300nm();
    }
    public void BuyNoAds()
    {
        sm.noAds();
    }
    public int GetNanometalBalance()
    {
        return sm.getNanometalBalance();
    }

    public void GiveNanometals(int value)
    {
        sm.giveNanometals(value);
    }

    public void TakeNanometals(int value)
    {
        sm.takeNanometals(value);
    }
}
