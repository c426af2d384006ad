/*
 * Saves and restores a tower-defence session to XML files under Unity's persistent data folder, in
 * two layouts: WorldState files written by SaveGameTread/SaveImportant and read by LoadGame, and
 * WorldStateUnCrack files handled by the Obf methods. Each save is split into three files: a full
 * world file, a FlashBack file with shop towers and buttons, and an Important file with shop locks
 * and costs. The WorldStateUnCrack layout is used whenever one of its files exists or either
 * WorldState file is missing, so a first save always produces it. Loading applies FlashBack, then
 * world, then Important data, so later files override earlier ones for the same objects. Played
 * time is kept as base ticks plus elapsed scene time.
 */
using System;
using System.Collections.Generic;
using Assets.Source.Scripts.HelpTools;
using UnityEngine;
using System.IO;
using Object = UnityEngine.Object;
using Time = UnityEngine.Time;

public class SaveLoad : MonoBehaviour
{
    /// <summary>
    /// Scene object whose Unit health is written as BaseHP on save; on load its Base component
    /// receives that health and refreshes its look through SetViewByHealth.
    /// </summary>
    public GameObject Base;
    /// <summary>
    /// Most recent world, Important and FlashBack snapshots in the WorldState layout; each save or
    /// load replaces them.
    /// </summary>
    WorldState ws;
    WorldState iWs;
    WorldState fbWs;

    /// <summary>
    /// The same three snapshots in the WorldStateUnCrack layout, used by the Obf save and load
    /// methods.
    /// </summary>
    WorldStateUnCrack wsObf;
    WorldStateUnCrack iWsObf;
    WorldStateUnCrack fbWsObf;

    private GameObject _tempGO;

    public ShopStore shopStore;
    /// <summary>
    /// Time.time when the "game" scene was loaded; playedTime adds time elapsed since then to
    /// PlayedTime.
    /// </summary>
    private float startTime;
    /// <summary>
    /// Played time in ticks accumulated before startTime, seeded from metaData or from the stored
    /// "PlayedTime" seconds.
    /// </summary>
    private long PlayedTime;

    /// <summary>
    /// File names only; the *_Path properties below join them to Application.persistentDataPath.
    /// </summary>
    static string ws_FileName = "SavedData.xml";
    static string iWs_Filename = "ImportantData.xml";
    static string fbWs_FileName = "FlashBackData.xml";

    /// <summary>
    /// Names for the WorldStateUnCrack layout. Whether any of these exists decides which layout
    /// every save and load uses.
    /// </summary>
    static string ws_FileNameObf = "SavedDataObf.xml";
    static string iWs_FilenameObf = "ImportantDataObf.xml";
    static string fbWs_FileNameObf = "FlashBackDataObf.xml";

    static private Dictionary<string, int> iw;
    static Dictionary<string, int> ix;

    /// <summary>
    /// Every path is persistentDataPath, a slash, then the file name, rebuilt on each read.
    /// </summary>
    public static string ws_Path
    {
        get { return String.Format("{0}/{1}", Application.persistentDataPath, ws_FileName); }
    }

    public static string iWs_Path
    {
        get { return String.Format("{0}/{1}", Application.persistentDataPath, iWs_Filename); }
    }

    public static string fbWs_Path
    {
        get { return String.Format("{0}/{1}", Application.persistentDataPath, fbWs_FileName); }
    }

    public static string ws_PathObf
    {
        get { return String.Format("{0}/{1}", Application.persistentDataPath, ws_FileNameObf); }
    }

    public static string iWs_PathObf
    {
        get { return String.Format("{0}/{1}", Application.persistentDataPath, iWs_FilenameObf); }
    }

    public static string fbWs_PathObf
    {
        get { return String.Format("{0}/{1}", Application.persistentDataPath, fbWs_FileNameObf); }
    }


    /// <summary>
    /// Returns stored ticks plus scene time since startTime. Example: PlayedTime of 10 s
    /// (100,000,000 ticks), startTime 5 and Time.time 65 gives 60 s more, so 700,000,000 ticks (70
    /// s). The setter changes only the base and leaves startTime, so the elapsed part keeps being
    /// added.
    /// </summary>
    public long playedTime
    {
        get { return this.PlayedTime + TimeSpan.FromSeconds(Time.time - this.startTime).Ticks; }
        set { this.PlayedTime = value; }
    }

    /// <summary>
    /// Runs only for the scene named "game". It seeds PlayedTime from GSScr metadata, or else from
    /// stored whole seconds times TicksPerSecond, and restarts the elapsed clock. If GSScr is null,
    /// only an error is logged, yet startTime is still reset.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        // Level 1 Game
        if (Application.loadedLevelName == "game")
        {
            if (AppState.GSScr != null)
            {
                if (AppState.GSScr.metaData != null)
                {
                    this.PlayedTime = AppState.GSScr.metaData.TotalTimePlayed.Ticks;
                }
                else
                {
                    this.PlayedTime = UnCrack.GetInt("PlayedTime", 0) * TimeSpan.TicksPerSecond;
                }
            }
            else
            {
                Debug.LogError("AppState.GSScr is null. Please start from first scene");
            }

            this.startTime = Time.time;
        }

    }

    /// <summary>
    /// Public entry point for saving; it does its work synchronously through SaveGameTread.
    /// </summary>
    public void SaveGame()
    {
        SaveGameTread();
    }

    /// <summary>
    /// Writes the kill count and played seconds first, whatever the file layout. The cast
    /// truncates, so 70.9 s is stored as 70. The WorldState layout is kept only when both of its
    /// world and Important files exist and neither WorldStateUnCrack file does; every other case
    /// goes to SaveGameObf.
    /// </summary>
    void SaveGameTread()
    {
        UnCrack.SetInt("MonstersKilled", AppState.killedMonsters);
        UnCrack.SetInt("PlayedTime", (int)(this.playedTime / TimeSpan.TicksPerSecond));

        // A WorldStateUnCrack file already on disk takes priority, so a save never returns to the
        // WorldState layout once the other layout exists.
        if (File.Exists(ws_PathObf) || File.Exists(iWs_PathObf))
        {
            SaveGameObf();
            return;
        }

        // Missing WorldState files, as on a fresh install, also route to the WorldStateUnCrack
        // layout.
        if (!File.Exists(iWs_Path) || !File.Exists(ws_Path))
        {
            SaveGameObf();
            return;
        }

        ws = new WorldState();

        //save towers
        foreach (GameObject towerGo in TowersStore.Towers)
        {
            BaseTower tower = towerGo.GetComponent<BaseTower>();
            ShopItem sitem = towerGo.GetComponent<ShopItem>();
            ShopItemSaved sitemS = new ShopItemSaved(sitem.locked, sitem.cost);
            ws.AddTower(new Tower(tower.level, tower.name.Replace("(Clone)", String.Empty), towerGo.transform.position,
                tower.attackPower, tower.attackInterval, tower.viewRadius, sitemS,
                tower._powerSupportOn, tower._nanoPowerSupportOn, tower._speedSupportOn,
                tower._nanoSpeedSupportOn,
                tower._powerSupportEffect, tower._nanoPowerSupportEffect,
                tower._speedSupportEffect, tower._nanoSpeedSupportEffect,
                tower._baseAttackPower, tower.baseAttackInterval));
        }

        // Shop templates are saved too, so purchases, lock state, cost and levels changed on the
        // prefabs can be put back onto the same objects.
        foreach (GameObject t in shopStore.towers)
        {
            BaseTower tower = t.GetComponent<BaseTower>();
            ShopItem sitem = t.GetComponent<ShopItem>();
            ShopItemSaved sitemS = new ShopItemSaved(sitem.locked, sitem.cost);
            ws.AddShopTower(new Tower(tower.level, tower.name.Replace("(Clone)", String.Empty), t.transform.position,
                tower.attackPower, tower.attackInterval, tower.viewRadius, sitemS,
                tower._powerSupportOn, tower._nanoPowerSupportOn, tower._speedSupportOn,
                tower._nanoSpeedSupportOn,
                tower._powerSupportEffect, tower._nanoPowerSupportEffect,
                tower._speedSupportEffect, tower._nanoSpeedSupportEffect,
                tower._baseAttackPower, tower.baseAttackInterval));
        }

        //save boosts
        foreach (GameObject bgo in BoostsStore.boosts)
        {
            // Entries in BoostsStore.boosts can be null and are skipped.
            if (bgo != null)
            {
                Boost boost = bgo.GetComponent<Boost>();
                ShopItem sitem = bgo.GetComponent<ShopItem>();
                ShopItemSaved sitemS = new ShopItemSaved(sitem.locked, sitem.cost);
                // Lifetime is stored as time remaining (deathTime minus now), because Time.time
                // restarts in a new session. RestoreBoost adds it back to the load-time clock.
                BoostSaved bs = new BoostSaved(boost.deathTime - Time.time,
                    boost.name.Replace("(Clone)", String.Empty),
                    boost.transform.position,
                    boost.GetTrueAttackPower(), boost.GetTrueAttackInterval(), boost.viewRadius,
                    sitemS);
                ws.AddBoost(bs);
            }
        }

        //save boost btns
        foreach (GameObject bgo in shopStore.boostButtons)
        {
            BuyAndHoldButton bs = bgo.GetComponent<BuyAndHoldButton>();
            // _unlockTime is also stored relative to now. Example: _unlockTime 100 at Time.time 40
            // saves 60 seconds remaining.
            BoostButtonSaved bbs = new BoostButtonSaved(bgo.name.Replace("(Clone)", String.Empty), bs.locked,
                bs.lockTime, (bs._unlockTime - Time.time), bs._unlockPassed);
            ws.AddBoostButton(bbs);
        }

        //save skills btns
        foreach (GameObject bgo in shopStore.skillButtons)
        {
            BuySkillButton bs = bgo.GetComponent<BuySkillButton>();
            SkillButtonSaved bbs = new SkillButtonSaved(bgo.name.Replace("(Clone)", String.Empty), bs.buyCount);
            ws.AddSkillButton(bbs);
        }



        ws.BaseHP = Base.GetComponent<Unit>().health;

        Serializator.SaveXml(ws, ws_Path);

        // The FlashBack snapshot holds no placed towers, boosts or base health. Its boost buttons
        // keep only name and lockTime.
        fbWs = new WorldState();
        //save towers
        foreach (GameObject t in shopStore.towers)
        {
            BaseTower tower = t.GetComponent<BaseTower>();
            ShopItem sitem = t.GetComponent<ShopItem>();
            ShopItemSaved sitemS = new ShopItemSaved(sitem.locked, sitem.cost);
            fbWs.AddShopTower(new Tower(tower.level,
                tower.name.Replace("(Clone)", String.Empty),
                t.transform.position,
                tower.attackPower, tower.attackInterval, tower.viewRadius,
                sitemS, tower._powerSupportOn, tower._nanoPowerSupportOn, tower._speedSupportOn,
                tower._nanoSpeedSupportOn,
                tower._powerSupportEffect, tower._nanoPowerSupportEffect,
                tower._speedSupportEffect, tower._nanoSpeedSupportEffect,
                tower._baseAttackPower, tower.baseAttackInterval));
        }

        //save boost btns
        foreach (GameObject bgo in shopStore.boostButtons)
        {
            BuyAndHoldButton bs = bgo.GetComponent<BuyAndHoldButton>();
            BoostButtonSaved bbs = new BoostButtonSaved();
            bbs.name = bgo.name.Replace("(Clone)", String.Empty);
            bbs.lockTime = bs.lockTime;
            fbWs.AddBoostButton(bbs);
        }

        //save skills btns
        foreach (GameObject bgo in shopStore.skillButtons)
        {
            BuySkillButton bs = bgo.GetComponent<BuySkillButton>();
            SkillButtonSaved bbs = new SkillButtonSaved(bgo.name.Replace("(Clone)", String.Empty), bs.buyCount);
            fbWs.AddSkillButton(bbs);
        }

        // The world and FlashBack files are written before the Important file, and none of these
        // writes is guarded. Only the Important write in SaveImportant catches exceptions.
        Serializator.SaveXml(fbWs, fbWs_Path);

        this.SaveImportant();
    }

    /// <summary>
    /// Uses the same layout rule as SaveGameTread, limited to the Important file. It stores only
    /// shop tower name plus lock and cost, and boost button name, lockTime and locked. It can be
    /// called alone to save unlocks without the whole world.
    /// </summary>
    public void SaveImportant()
    {
        if (File.Exists(iWs_PathObf))
        {
            SaveImportantObf();
            return;
        }

        if (!File.Exists(iWs_Path))
        {
            SaveImportantObf();
            return;
        }

        iWs = new WorldState();
        //save towers
        foreach (GameObject t in shopStore.towers)
        {
            BaseTower tower = t.GetComponent<BaseTower>();
            ShopItem sitem = t.GetComponent<ShopItem>();
            ShopItemSaved sitemS = new ShopItemSaved(sitem.locked, sitem.cost);
            Tower savedTower = new Tower();
            savedTower.shopItem = sitemS;
            // Unlike the other saves, the name is taken as-is without removing "(Clone)".
            savedTower.name = tower.name;
            iWs.AddShopTower(savedTower);
        }

        //save boost btns
        foreach (GameObject bgo in shopStore.boostButtons)
        {
            BuyAndHoldButton bs = bgo.GetComponent<BuyAndHoldButton>();
            BoostButtonSaved bbs = new BoostButtonSaved();
            bbs.name = bgo.name.Replace("(Clone)", String.Empty);
            bbs.lockTime = bs.lockTime;
            bbs.locked = bs.locked;
            iWs.AddBoostButton(bbs);
        }

        // A failed Important write is logged and swallowed, so callers go on as if it succeeded.
        try
        {
            Serializator.SaveXml(iWs, iWs_Path);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    /// <summary>
    /// Restores the kill count first, then picks the file layout by the same rule as SaveGameTread.
    /// Loading in the WorldState layout applies FlashBack, world and Important files in that order,
    /// each only if present, then applies cloud unlock flags last so they override every file.
    /// </summary>
    public void LoadGame()
    {
        AppState.killedMonsters = UnCrack.GetInt("MonstersKilled", 0);
        // After a WorldStateUnCrack load, GSScr is asked to synchronize; without it only an error
        // is logged.
        if (File.Exists(ws_PathObf) || File.Exists(iWs_PathObf))
        {
            LoadGameObf();
            if (AppState.GSScr != null)
            {
                AppState.GSScr.Synchronization();
            }
            else
            {
                Debug.LogError("AppState.GSScr is null please load from first scene");
            }

            return;
        }

        if (!File.Exists(iWs_Path) || !File.Exists(ws_Path))
        {
            LoadGameObf();
            if (AppState.GSScr != null)
            {
                AppState.GSScr.Synchronization();
            }
            else
            {
                Debug.LogError("AppState.GSScr is null please load from first scene");
            }

            return;
        }

        // FlashBack data is applied first and is the only place where skill counts are also pushed
        // into the shop totals (updateShopTotal true).
        if (File.Exists(fbWs_Path))
        {
            fbWs = Serializator.DeXml(fbWs_Path);
            // Each saved entry is matched against every shop tower by exact name, so duplicate
            // names would all receive the same data.
            foreach (Tower tower in fbWs.shopTowers)
            {
                foreach (GameObject t in shopStore.towers)
                {
                    if (tower.name == t.name)
                    {
                        RestoreTower(tower, t);
                    }
                }
            }

            foreach (SkillButtonSaved sbtn in fbWs.skillButtons)
            {
                RestoreSkillButton(sbtn, GetBlankByName(shopStore.skillButtons, sbtn.name), true);
            }

            foreach (BoostButtonSaved bbtns in fbWs.boostButtons)
            {
                RestoreBoostButton(bbtns, GetBlankByName(shopStore.boostButtons, bbtns.name));
            }
        }

        // World data overrides the FlashBack values for the same shop objects, and instantiates
        // placed towers and boosts anew.
        if (File.Exists(ws_Path))
        {
            ws = Serializator.DeXml(ws_Path);
            foreach (Tower tower in ws.towers)
            {
                RestoreTower(tower);
            }

            foreach (Tower tower in ws.shopTowers)
            {
                foreach (GameObject t in shopStore.towers)
                {
                    if (tower.name == t.name)
                    {
                        RestoreTower(tower, t);
                    }
                }
            }

            foreach (BoostSaved boost in ws.boosts)
            {
                RestoreBoost(boost);
            }

            foreach (SkillButtonSaved sbtn in ws.skillButtons)
            {
                RestoreSkillButton(sbtn, GetBlankByName(shopStore.skillButtons, sbtn.name));
            }

            foreach (BoostButtonSaved bbtns in ws.boostButtons)
            {
                RestoreBoostButton(bbtns, GetBlankByName(shopStore.boostButtons, bbtns.name));
            }

            Base.GetComponent<global::Base>().health = ws.BaseHP;
            Base.GetComponent<global::Base>().SetViewByHealth(ws.BaseHP);
        }

        // Important data is applied last among the files, so its lock and cost values win for shop
        // towers and boost buttons.
        if (File.Exists(iWs_Path))
        {
            iWs = Serializator.DeXml(iWs_Path);
            //load stored towers
            foreach (Tower tower in iWs.shopTowers)
            {
                foreach (GameObject t in shopStore.towers)
                {
                    if (tower.name == t.name)
                    {
                        RestoreTower(tower, t);
                    }
                }
            }

            foreach (BoostButtonSaved bbtns in iWs.boostButtons)
            {
                RestoreBoostButton(bbtns, GetBlankByName(shopStore.boostButtons, bbtns.name));
            }

            foreach (Tower tower in iWs.towers)
            {
                RestoreTower(tower);
            }
        }

        // cloudData overrides the lock flag of three towers by exact name: a true flag unlocks.
        // Other towers keep what the files set.
        if (AppState.cloudData != null)
        {
            foreach (GameObject t in shopStore.towers)
            {
                switch (t.name)
                {
                    case "SeismicTower":
                        t.GetComponent<ShopItem>().locked = !AppState.cloudData.SeismicTower;
                        break;

                    case "RocketTower":
                        t.GetComponent<ShopItem>().locked = !AppState.cloudData.RocketTower;
                        break;

                    case "PortalTower":
                        t.GetComponent<ShopItem>().locked = !AppState.cloudData.PortalTower;
                        break;
                }
            }
        }
    }


    /// <summary>
    /// Copies saved values onto an existing object, or instantiates the named shop prefab at the
    /// saved position when none is given. Level, power, speed, radius and cost equal to 0 count as
    /// "not saved" and leave the prefab values, while support flags and effects are always copied.
    /// mute is not read.
    /// </summary>
    void RestoreTower(Tower tower, GameObject tempGO = null, bool mute = true)
    {
        bool needToPlace = false;

        if (tempGO == null)
        {
            // If no prefab has this name, GetBlankByName returns an empty new GameObject, which
            // has no BaseTower, so the GetComponent calls below would get null.
            tempGO = (GameObject)Instantiate(GetBlankByName(shopStore.towers, tower.name), tower.position, Quaternion.identity);
            needToPlace = true;
        }

        if (tower.level != 0)
            tempGO.GetComponent<BaseTower>().level = tower.level;
        if (tower.power != 0)
            tempGO.GetComponent<BaseTower>().attackPower = tower.power;
        if (tower.speed != 0)
            tempGO.GetComponent<BaseTower>().attackInterval = tower.speed;
        if (tower.radius != 0)
            tempGO.GetComponent<BaseTower>().viewRadius = tower.radius;
        tempGO.GetComponent<BaseTower>()._powerSupportOn = tower.powerSupportOn;
        tempGO.GetComponent<BaseTower>()._nanoPowerSupportOn = tower.nanoPowerSupportOn;
        tempGO.GetComponent<BaseTower>()._speedSupportOn = tower.speedSupportOn;
        tempGO.GetComponent<BaseTower>()._nanoSpeedSupportOn = tower.nanoSpeedSupportOn;
        tempGO.GetComponent<BaseTower>()._powerSupportEffect = tower.powerSupportEffect;
        tempGO.GetComponent<BaseTower>()._nanoPowerSupportEffect = tower.nanoPowerSupportEffect;
        tempGO.GetComponent<BaseTower>()._speedSupportEffect = tower.speedSupportEffect;
        tempGO.GetComponent<BaseTower>()._nanoSpeedSupportEffect = tower.nanoSpeedSupportEffect;
        tempGO.GetComponent<BaseTower>()._baseAttackPower = tower.baseAttackPower;
        tempGO.GetComponent<BaseTower>().baseAttackInterval = tower.baseAttackInterval;

        if (tower.shopItem != null)
        {
            tempGO.GetComponent<ShopItem>().locked = tower.shopItem.locked;
            if (tower.shopItem.cost != 0)
            {
                tempGO.GetComponent<ShopItem>().cost = tower.shopItem.cost;
            }
        }

        // Only freshly instantiated towers are placed; start visuals are turned off first.
        // SendMessage with DontRequireReceiver does nothing if no script handles "GetMyBody" or
        // "Place".
        if (needToPlace)
        {
            tempGO.GetComponent<BaseTower>().playStartVisualization = false;
            tempGO.SendMessage("GetMyBody", SendMessageOptions.DontRequireReceiver);
            tempGO.SendMessage("Place", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// BoostSaved is passed to RestoreTower as a Tower, so the shared stats come from there.
    /// Because tempGO is non-null by then, RestoreTower does not place it; placement happens here,
    /// without "GetMyBody".
    /// </summary>
    void RestoreBoost(BoostSaved bs, GameObject tempGO = null)
    {
        bool needToPlace = false;

        if (tempGO == null)
        {
            tempGO = (GameObject)Instantiate(GetBlankByName(shopStore.boosts, bs.name), bs.position, Quaternion.identity);
            needToPlace = true;
        }

        RestoreTower(bs, tempGO);

        // Turns remaining life back into an absolute time. Example: remainTime 12 loaded at
        // Time.time 3 gives deathTime 15. A remainTime of 0 keeps the prefab's deathTime.
        if (bs.remainTime != 0)
            tempGO.GetComponent<Boost>().deathTime = Time.time + bs.remainTime;

        if (needToPlace)
        {
            tempGO.GetComponent<BaseTower>().playStartVisualization = false;
            tempGO.SendMessage("Place", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// WorldState-layout overload. It sets locked and rebuilds _unlockTime from the remaining
    /// seconds. Example: 60 remaining at Time.time 2 gives 62. A negative remainder is non-zero and
    /// is also applied. lockTime is not read back.
    /// </summary>
    void RestoreBoostButton(BoostButtonSaved bbtns, GameObject go)
    {
        BuyAndHoldButton bh = go.GetComponent<BuyAndHoldButton>();
        bh.locked = bbtns.locked;

        if (bbtns.remainUnlockTime != 0)
            bh._unlockTime = Time.time + bbtns.remainUnlockTime;

        if (bbtns.unlockPassed != 0)
            bh._unlockPassed = bbtns.unlockPassed;
    }

    /// <summary>
    /// A buyCount of 0 keeps the button's current count. With updateShopTotal, the saved count,
    /// even 0, is stored under the button component's full runtime type name.
    /// </summary>
    void RestoreSkillButton(SkillButtonSaved sbtns, GameObject go, bool updateShopTotal = false)
    {
        BuySkillButton bh = go.GetComponent<BuySkillButton>();

        if (sbtns.buyCount != 0)
            bh.buyCount = sbtns.buyCount;

        if (updateShopTotal)
            Shop.SetTotalBuyCount(bh.GetType().ToString(), sbtns.buyCount);
    }

    /// <summary>
    /// Linear search by exact GameObject name; the first match wins. On a miss it returns a newly
    /// created empty GameObject rather than null, so callers' GetComponent calls then return null.
    /// </summary>
    GameObject GetBlankByName(GameObject[] blanks, string name)
    {
        foreach (GameObject go in blanks)
        {
            if (go.name == name)
            {
                return go;
            }
        }
        return new GameObject();
    }

    /// <summary>
    /// Loading runs in Start, after Awake has registered this instance in AppState.
    /// </summary>
    public void Start()
    {
        this.LoadGame();
    }

    /// <summary>
    /// Each frame, adopts metaData's total time as the base whenever it differs. startTime is not
    /// reset here, so playedTime still adds time since the scene loaded on top of it.
    /// </summary>
    private void Update()
    {
        if (AppState.GSScr != null)
        {
            if (AppState.GSScr.metaData != null)
            {
                if (this.PlayedTime != AppState.GSScr.metaData.TotalTimePlayed.Ticks)
                {
                    this.PlayedTime = AppState.GSScr.metaData.TotalTimePlayed.Ticks;
                }
            }
        }
    }

    private void Awake()
    {
        AppState.XmlSerializer = this;
    }

    /// <summary>
    /// Boost buttons whose lockTime has already been reduced by FixRestoreBoostLockTime, so
    /// repeated restores in one load do not subtract again.
    /// </summary>
    List<BuyAndHoldButton> alreadyFixedLockTime = new List<BuyAndHoldButton>();

    #region OBFUSCATE

    /// <summary>
    /// Mirrors SaveGameTread for the WorldStateUnCrack layout, with two differences: view radius
    /// and placed boosts are not saved. TowerObf takes its support arguments in a different order
    /// than Tower, so keep the order when editing.
    /// </summary>
    void SaveGameObf()
    {
        wsObf = new WorldStateUnCrack();

        foreach (GameObject towerGo in TowersStore.Towers)
        {
            BaseTower tower = towerGo.GetComponent<BaseTower>();
            ShopItem sitem = towerGo.GetComponent<ShopItem>();
            ShopItemSavedObf sitemS = new ShopItemSavedObf(sitem.locked, sitem.cost);
            wsObf.AddTower(new TowerObf(tower.level, tower.name.Replace("(Clone)", String.Empty), towerGo.transform.position,
                tower.attackPower, tower.attackInterval, sitemS,
                tower._powerSupportOn, tower._speedSupportOn,
                tower._powerSupportEffect, tower._speedSupportEffect, tower._baseAttackPower, tower.baseAttackInterval,
                tower._nanoPowerSupportEffect, tower._nanoSpeedSupportEffect,
                tower._nanoPowerSupportOn, tower._nanoSpeedSupportOn));
        }

        foreach (GameObject t in shopStore.towers)
        {
            BaseTower tower = t.GetComponent<BaseTower>();
            ShopItem sitem = t.GetComponent<ShopItem>();
            ShopItemSavedObf sitemS = new ShopItemSavedObf(sitem.locked, sitem.cost);
            wsObf.AddShopTower(new TowerObf(tower.level, tower.name.Replace("(Clone)", String.Empty), t.transform.position,
                tower.attackPower, tower.attackInterval, sitemS,
                tower._powerSupportOn, tower._speedSupportOn,
                tower._powerSupportEffect, tower._speedSupportEffect, tower._baseAttackPower, tower.baseAttackInterval,
                tower._nanoPowerSupportEffect, tower._nanoSpeedSupportEffect,
                tower._nanoPowerSupportOn, tower._nanoSpeedSupportOn));
        }

        //save boost btns
        foreach (GameObject bgo in shopStore.boostButtons)
        {
            BuyAndHoldButton bs = bgo.GetComponent<BuyAndHoldButton>();
            BoostButtonSavedObf bbs = new BoostButtonSavedObf(bgo.name.Replace("(Clone)", String.Empty), bs.locked,
                bs.lockTime, (bs._unlockTime - Time.time), bs._unlockPassed);
            wsObf.AddBoostButton(bbs);
        }

        //save skills btns
        foreach (GameObject bgo in shopStore.skillButtons)
        {
            BuySkillButton bs = bgo.GetComponent<BuySkillButton>();
            SkillButtonSavedObf bbs = new SkillButtonSavedObf(bgo.name.Replace("(Clone)", String.Empty), bs.buyCount);
            wsObf.AddSkillButton(bbs);
        }

        // Base health is read from the Unit component, as in the WorldState layout.
        wsObf.BaseHP = Base.GetComponent<Unit>().health;

        Serializator.SaveXmlObf(wsObf, ws_PathObf);

        // FlashBack snapshot in this layout: shop towers, boost button name and lockTime, and
        // skill counts.
        fbWsObf = new WorldStateUnCrack();
        //save towers
        foreach (GameObject t in shopStore.towers)
        {
            BaseTower tower = t.GetComponent<BaseTower>();
            ShopItem sitem = t.GetComponent<ShopItem>();
            ShopItemSavedObf sitemS = new ShopItemSavedObf(sitem.locked, sitem.cost);
            fbWsObf.AddShopTower(new TowerObf(tower.level,
                tower.name.Replace("(Clone)", String.Empty),
                t.transform.position,
                tower.attackPower, tower.attackInterval,
                sitemS, tower._powerSupportOn, tower._speedSupportOn,
                tower._powerSupportEffect, tower._speedSupportEffect, tower._baseAttackPower, tower.baseAttackInterval,
                tower._nanoPowerSupportEffect, tower._nanoSpeedSupportEffect,
                tower._nanoPowerSupportOn, tower._nanoSpeedSupportOn));
        }

        //save boost btns
        foreach (GameObject bgo in shopStore.boostButtons)
        {
            BuyAndHoldButton bs = bgo.GetComponent<BuyAndHoldButton>();
            BoostButtonSavedObf bbs = new BoostButtonSavedObf();
            bbs.name = bgo.name.Replace("(Clone)", String.Empty);
            bbs.lockTime = bs.lockTime;
            fbWsObf.AddBoostButton(bbs);
        }

        //save skills btns
        foreach (GameObject bgo in shopStore.skillButtons)
        {
            BuySkillButton bs = bgo.GetComponent<BuySkillButton>();
            SkillButtonSavedObf bbs = new SkillButtonSavedObf(bgo.name.Replace("(Clone)", String.Empty), bs.buyCount);
            fbWsObf.AddSkillButton(bbs);
        }

        Serializator.SaveXmlObf(fbWsObf, fbWs_PathObf);

        this.SaveImportantObf();
    }

    /// <summary>
    /// Always writes the Important file in this layout, with no existence check and no exception
    /// handling. Afterwards it sets GSScr.loadStatusSave and synchronizes, so AppState.GSScr must
    /// be set before this is called.
    /// </summary>
    public void SaveImportantObf()
    {
        iWsObf = new WorldStateUnCrack();
        //save towers
        foreach (GameObject t in shopStore.towers)
        {
            BaseTower tower = t.GetComponent<BaseTower>();
            ShopItem sitem = t.GetComponent<ShopItem>();
            ShopItemSavedObf sitemS = new ShopItemSavedObf(sitem.locked, sitem.cost);
            TowerObf savedTower = new TowerObf();
            savedTower.shopItem = sitemS;
            savedTower.name = tower.name;
            iWsObf.AddShopTower(savedTower);
        }

        //save boost btns
        foreach (GameObject bgo in shopStore.boostButtons)
        {
            BuyAndHoldButton bs = bgo.GetComponent<BuyAndHoldButton>();
            BoostButtonSavedObf bbs = new BoostButtonSavedObf();
            bbs.name = bgo.name.Replace("(Clone)", String.Empty);
            bbs.lockTime = bs.lockTime;
            bbs.locked = bs.locked;
            iWsObf.AddBoostButton(bbs);
        }

        Serializator.SaveXmlObf(iWsObf, iWs_PathObf);
        AppState.GSScr.loadStatusSave = true;
        AppState.GSScr.Synchronization();
    }

    /// <summary>
    /// Applies FlashBack, world and Important files in order, each only if present, then the cloud
    /// unlock flags. Boosts are not restored, and only shop towers are read from the Important
    /// file.
    /// </summary>
    public void LoadGameObf()
    {
        if (File.Exists(fbWs_PathObf))
        {
            fbWsObf = Serializator.DeXmlObf(fbWs_PathObf);
            foreach (TowerObf tower in fbWsObf.shopTowers)
            {
                foreach (GameObject t in shopStore.towers)
                {
                    if (tower.name == t.name)
                    {
                        RestoreTowerObf(tower, t);
                    }
                }
            }

            // Skill buttons are restored before boost buttons, so FixRestoreBoostLockTime, reached
            // through RestoreBoostButton, sees the loaded buy counts.
            foreach (SkillButtonSavedObf sbtn in fbWsObf.skillButtons)
            {
                RestoreSkillButtonObf(sbtn, GetBlankByName(shopStore.skillButtons, sbtn.name), true);
            }

            foreach (BoostButtonSavedObf bbtns in fbWsObf.boostButtons)
            {
                // This resolves to the BoostButtonSavedObf overload, which applies the lock-time
                // reduction. FlashBack entries carry no unlock timing of their own.
                RestoreBoostButton(bbtns, GetBlankByName(shopStore.boostButtons, bbtns.name));
            }
        }

        if (File.Exists(ws_PathObf))
        {
            wsObf = Serializator.DeXmlObf(ws_PathObf);
            foreach (TowerObf tower in wsObf.towers)
            {
                RestoreTowerObf(tower);
            }

            foreach (TowerObf tower in wsObf.shopTowers)
            {
                foreach (GameObject t in shopStore.towers)
                {
                    if (tower.name == t.name)
                    {
                        RestoreTowerObf(tower, t);
                    }
                }
            }

            // Skill buttons here do not update shop totals; only the FlashBack pass does.
            foreach (SkillButtonSavedObf sbtn in wsObf.skillButtons)
            {
                RestoreSkillButtonObf(sbtn, GetBlankByName(shopStore.skillButtons, sbtn.name));
            }

            foreach (BoostButtonSavedObf bbtns in wsObf.boostButtons)
            {
                // The lock-time reduction was already recorded during the FlashBack pass, so it is
                // skipped here when that file was loaded.
                RestoreBoostButtonObf(bbtns, GetBlankByName(shopStore.boostButtons, bbtns.name));
            }

            Base.GetComponent<global::Base>().health = wsObf.BaseHP;
            Base.GetComponent<global::Base>().SetViewByHealth(wsObf.BaseHP);
        }

        if (File.Exists(iWs_PathObf))
        {
            iWsObf = Serializator.DeXmlObf(iWs_PathObf);
            //load stored towers
            foreach (TowerObf tower in iWsObf.shopTowers)
            {
                foreach (GameObject t in shopStore.towers)
                {
                    if (tower.name == t.name)
                    {
                        RestoreTowerObf(tower, t);
                    }
                }
            }
        }

        if (AppState.cloudData != null)
        {
            foreach (GameObject t in shopStore.towers)
            {
                switch (t.name)
                {
                    case "SeismicTower":
                        t.GetComponent<ShopItem>().locked = !AppState.cloudData.SeismicTower;
                        break;

                    case "RocketTower":
                        t.GetComponent<ShopItem>().locked = !AppState.cloudData.RocketTower;
                        break;

                    case "PortalTower":
                        t.GetComponent<ShopItem>().locked = !AppState.cloudData.PortalTower;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Same contract as RestoreTower, except radius is not restored. Nano bonuses are removed from
    /// the saved stats: power minus the nano power effect, and speed divided by the nano speed
    /// effect (1 when that is 0). Examples: power 30 with effect 5 gives 25; speed 2.0 with effect
    /// 0.5 gives 4.0. Nano flags and effects are then cleared to off and 0.
    /// </summary>
    void RestoreTowerObf(TowerObf tower, GameObject tempGO = null, bool mute = true)
    {
        bool needToPlace = false;

        if (tempGO == null)
        {
            tempGO = (GameObject)Instantiate(GetBlankByName(shopStore.towers, tower.name), tower.position, Quaternion.identity);
            needToPlace = true;
        }

        //non serialize player boosters effect part 1
        BaseTower towerBase = tempGO.GetComponent<BaseTower>();
        if (tower.level != 0)
            towerBase.level = tower.level;
        if (tower.power != 0)
            towerBase.attackPower = tower.power - tower.nanoPowerSupportEffect;
        if (tower.speed != 0)
            towerBase.attackInterval = tower.speed / (tower.nanoSpeedSupportEffect == 0 ? 1 : tower.nanoSpeedSupportEffect);
        towerBase._powerSupportOn = tower.powerSupportOn;
        towerBase._nanoPowerSupportOn = false;
        towerBase._speedSupportOn = tower.speedSupportOn;
        towerBase._nanoSpeedSupportOn = false;
        towerBase._powerSupportEffect = tower.powerSupportEffect;
        towerBase._nanoPowerSupportEffect = 0;
        towerBase._speedSupportEffect = tower.speedSupportEffect;
        towerBase._nanoSpeedSupportEffect = 0;
        towerBase._baseAttackPower = tower.baseAttackPower;
        towerBase.baseAttackInterval = tower.baseAttackInterval;

        if (tower.shopItem != null)
        {

            tempGO.GetComponent<ShopItem>().locked = tower.shopItem.locked;

            if (tower.shopItem.cost != 0)
                tempGO.GetComponent<ShopItem>().cost = tower.shopItem.cost;
        }

        if (needToPlace)
        {
            towerBase.playStartVisualization = false;
            tempGO.SendMessage("GetMyBody", SendMessageOptions.DontRequireReceiver);
            tempGO.SendMessage("Place", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Overload for BoostButtonSavedObf, used for FlashBack entries. The body matches
    /// RestoreBoostButtonObf.
    /// </summary>
    void RestoreBoostButton(BoostButtonSavedObf bbtns, GameObject go)
    {
        BuyAndHoldButton bh = go.GetComponent<BuyAndHoldButton>();
        bh.locked = bbtns.locked;

        FixRestoreBoostLockTime(bh);

        if (bbtns.remainUnlockTime != 0)
            bh._unlockTime = Time.time + bbtns.remainUnlockTime;

        if (bbtns.unlockPassed != 0)
            bh._unlockPassed = bbtns.unlockPassed;
    }

    void RestoreSkillButtonObf(SkillButtonSavedObf sbtns, GameObject go, bool updateShopTotal = false)
    {
        BuySkillButton bh = go.GetComponent<BuySkillButton>();

        if (sbtns.buyCount != 0)
            bh.buyCount = sbtns.buyCount;

        if (updateShopTotal)
            Shop.SetTotalBuyCount(bh.GetType().ToString(), sbtns.buyCount);
    }

    /// <summary>
    /// Same steps as the overload above. The lock-time reduction runs before the unlock timing is
    /// restored, and both work on the same button.
    /// </summary>
    void RestoreBoostButtonObf(BoostButtonSavedObf bbtns, GameObject go)
    {
        BuyAndHoldButton bh = go.GetComponent<BuyAndHoldButton>();
        bh.locked = bbtns.locked;

        FixRestoreBoostLockTime(bh);

        if (bbtns.remainUnlockTime != 0)
            bh._unlockTime = Time.time + bbtns.remainUnlockTime;

        if (bbtns.unlockPassed != 0)
            bh._unlockPassed = bbtns.unlockPassed;
    }

    /// <summary>
    /// Shortens a boost button's lockTime by the first skill that has both BoostResetSkill and
    /// BuySkillButton: buyCount times brs.time. Example: lockTime 60, buyCount 2, time 5 gives 50.
    /// The button is recorded only when such a skill is found, so a later call tries again if none
    /// was found.
    /// </summary>
    void FixRestoreBoostLockTime(BuyAndHoldButton bhbtn)
    {
        if (alreadyFixedLockTime.Contains(bhbtn))
        {
            return;
        }
        foreach (GameObject bgo in shopStore.skillButtons)
        {
            BoostResetSkill brs = bgo.GetComponent<BoostResetSkill>();
            BuySkillButton bs = bgo.GetComponent<BuySkillButton>();

            if (brs != null && bs != null)
            {
                bhbtn.lockTime = bhbtn.lockTime - (bs.buyCount * brs.time);
                alreadyFixedLockTime.Add(bhbtn);
                break;
            }
        }
    }
    #endregion
}
