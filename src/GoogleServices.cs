/*
 * Keeps one Google Play Games connection alive across scenes. On the first start_menu load that is
 * not yet signed in, it activates the platform and authenticates. On success it opens the "Stats"
 * cloud save. The open callback either commits a fresh CloudData or reads the cloud data back into
 * the wallet and shop, depending on loadStatusSave. Conflicting saves are settled by played time.
 * The class also posts leaderboard scores and shows leaderboards, logging in first when needed.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using GooglePlayGames;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;


public class GoogleServices : MonoBehaviour
{
	/// <summary>
	/// Stays empty until authentication succeeds, and then becomes "Stats".
	/// </summary>
	private string saveName = string.Empty;
	/// <summary>
	/// Holds the requested board id while the asynchronous login runs, because the login callback
	/// only receives a bool.
	/// </summary>
	private string leaderboardID;
	/// <summary>
	/// Stays null until AuthenticateCallBack succeeds. Synchronization does nothing while it is
	/// null.
	/// </summary>
	private ISavedGameClient client;
	/// <summary>
	/// Status text that most callbacks overwrite or append to.
	/// </summary>
	public string output="0";
	public string resolv="res";
	/// <summary>
	/// Chooses the action once a save opens successfully: true commits local data, false reads
	/// cloud data. CommitUpdateCallback resets it to false.
	/// </summary>
	public bool loadStatusSave=false;
	/// <summary>
	/// Set by every open callback, even a failed one. SaveData returns early while it is null, and
	/// ReadingCallback reads the played time from it.
	/// </summary>
	public ISavedGameMetadata metaData;
	/// <summary>
	/// Extra nanometals added on top of the cloud balance when loading. It is truncated to an int.
	/// </summary>
	public float DopNM;
	
	// Use this for initialization
	void Start ()
	{
		// Program start point
		DontDestroyOnLoad(this);
	}
	
	/// <summary>
	/// Writes only the status into output. The metadata argument is ignored.
	/// </summary>
	private void call(SelectUIStatus status, ISavedGameMetadata data)
	{
		output=status.ToString();
	}
	
	/// <summary>
	/// Runs on every scene load but only acts on start_menu before any login. Setting
	/// AppState.gPTry stops later loads from repeating the platform setup.
	/// </summary>
	void OnLevelWasLoaded(int level){
		if (Application.loadedLevelName=="start_menu" && !Social.localUser.authenticated && !AppState.gPTry)
		{
			// Doesn't authenticate yet
			PlayGamesPlatform.DebugLogEnabled = true;
			// Saved games must be enabled here, or the SavedGame client taken after login cannot
			// open or commit saves.
			PlayGamesClientConfiguration config =
				new PlayGamesClientConfiguration.Builder()
					.EnableSavedGames()
					.Build();
			PlayGamesPlatform.InitializeInstance(config);
			// Activate the Google Play Games platform
			PlayGamesPlatform.Activate();
			Social.localUser.Authenticate(AuthenticateCallBack);
			// Registers this instance in AppState.GSScr so other code can reach it.
			AppState.GSScr=this;
			AppState.gPTry=true;
		}
	}
	public void Synchronization(){
		if (client!=null && AppState.GoogleInitialized){
			// ReadNetworkOnly reads from the server. The true argument asks for both conflicting
			// data blobs to be passed to ConflictResolver.
			client.OpenWithManualConflictResolution(saveName, DataSource.ReadNetworkOnly, true,  ConflictResolver, OnSavedGameOpen);
		}
	}
	/// <summary>
	/// Deserializes both conflicting saves. If either save has NoAds, it grants NO_ADS. It then
	/// keeps the save with more played time, and a tie keeps original. For example, original 3h
	/// against other 5h keeps the other.
	/// </summary>
	void ConflictResolver (IConflictResolver resolver, ISavedGameMetadata original, byte[] originalData, ISavedGameMetadata unmarget, byte[] unmargetData)
	{
		// function for unexpected conflicts resolving
		BinaryFormatter bf = new BinaryFormatter();
		// The binder only accepts CloudData, so any other type in the bytes throws a
		// SerializationException.
		bf.Binder = new CloudDataBinder();
		MemoryStream msOrig = new MemoryStream(originalData);
		CloudData cdOrig = bf.Deserialize(msOrig) as CloudData;
		msOrig.Close();
		
		MemoryStream msUnm = new MemoryStream(unmargetData);
		CloudData cdUnm = bf.Deserialize(msUnm) as CloudData;
		msUnm.Close();
		
		resolv = "resolver playedTimes "+original.TotalTimePlayed+" "+unmarget.TotalTimePlayed+" data orig "+cdOrig.Nanometals+" unm "+cdUnm.Nanometals;
		
		if (cdOrig.NoAds==true || cdUnm.NoAds==true){
			Soomla.Store.StoreInventory.GiveItem("NO_ADS", 1);
			output+="NOADS";
		}
		
		resolver.ChooseMetadata((original.TotalTimePlayed >= unmarget.TotalTimePlayed) ? original : unmarget);
	}
	/// <summary>
	/// Needs metaData from an earlier open. It rebuilds CloudData from the current local wallet and
	/// shop file, serializes it, and commits it with the local played time.
	/// </summary>
	public void SaveData ()
	{
		//  function to save data in Cloud
		if (metaData == null){
			return;
		}
		AppState.cloudData = new CloudData();
		
		MemoryStream ms = new MemoryStream();
		BinaryFormatter bf = new BinaryFormatter();
		bf.Serialize(ms, AppState.cloudData);
		byte[] b = ms.ToArray();
		SavedGameMetadataUpdate updatedMetadata =
			new SavedGameMetadataUpdate.Builder()
				.WithUpdatedPlayedTime(new TimeSpan(AppState.XmlSerializer.playedTime))
				.Build();
		
		output="SAVE "+AppState.XmlSerializer.playedTime;
		output+="P: "+AppState.cloudData.PortalTower+" R: "+AppState.cloudData.RocketTower+" S: "+AppState.cloudData.SeismicTower+" nano = "+AppState.cloudData.Nanometals;
		client.CommitUpdate(metaData, updatedMetadata, b, CommitUpdateCallback);
		ms.Close();
	}
	void OnSavedGameOpen (SavedGameRequestStatus status, ISavedGameMetadata data)
    {	//For some reason GooglePlayGames.BasicApi.SavedGame.SavedGameRequestStatus.ConflictRequiresManualResolution calling  and it's automatic resolver doesn't work.
		// If Status == Succsess - saving/getting file.
		output=status.ToString()+" "+loadStatusSave;
		metaData = data;
		// On any status other than Success, nothing is read or written. Only metaData and output
		// change.
		if (status == SavedGameRequestStatus.Success) {
			if (loadStatusSave==true)
			{	
				// if the program calls script to save player data.
				AppState.cloudData = new CloudData();
				
				MemoryStream ms = new MemoryStream();
				BinaryFormatter bf = new BinaryFormatter();
				bf.Serialize(ms, AppState.cloudData);
				byte[] b = ms.ToArray();
				SavedGameMetadataUpdate updatedMetadata =
					new SavedGameMetadataUpdate.Builder()
				.WithUpdatedPlayedTime(new TimeSpan(AppState.XmlSerializer.playedTime)).Build();
				output=status.ToString()+" "+AppState.XmlSerializer.playedTime;
				// Commits against the metadata that was just opened, which is what the library
				// requires for an open save.
				client.CommitUpdate(data, updatedMetadata, b, CommitUpdateCallback);
				ms.Close();
			}
			else
			{	
				// if the program calls script to load player data.
				client.ReadBinaryData(data, ReadingCallback);
			}
		}
    }
	/// <summary>
	/// On success, it replaces local state with the cloud copy. The whole nanometal balance is
	/// taken, then the cloud value plus DopNM is given, each truncated. For example, 120.7 and 5.9
	/// give 125. Finally, the shop towers are locked or unlocked by name.
	/// </summary>
	void ReadingCallback(SavedGameRequestStatus status, byte[] bytes)
    {
		output=status.ToString()+" bytes = "+bytes;
        if (status == SavedGameRequestStatus.Success)
        {
			MemoryStream ms = new MemoryStream();
			BinaryFormatter bf = new BinaryFormatter();
			bf.Binder = new CloudDataBinder();
			ms = new MemoryStream(bytes);
			AppState.cloudData = bf.Deserialize(ms) as CloudData;
			ms.Close();
			
			output="P: "+AppState.cloudData.PortalTower+" R: "+AppState.cloudData.RocketTower+" S: "+AppState.cloudData.SeismicTower+" nano = "+AppState.cloudData.Nanometals+"     "+metaData.TotalTimePlayed.ToString()+"  "+metaData.TotalTimePlayed.Ticks.ToString()+" nads "+AppState.noAds.ToString()+AppState.cloudData.NoAds.ToString();
			//  записываю данные облака (там обязательно только нанометаллы
			
			AppState.storeManager.takeNanometals(AppState.storeManager.getNanometalBalance());
			AppState.storeManager.giveNanometals((int)AppState.cloudData.Nanometals + (int)DopNM);
			
			// Grants NO_ADS only when the cloud has it and the local copy does not, so the item is
			// not given twice.
			if (AppState.cloudData.NoAds==true && AppState.noAds==false){
				Soomla.Store.StoreInventory.GiveItem("NO_ADS", 1);
				output+="NOADS!!!!!";
			}
			if (AppState.XmlSerializer!=null && AppState.cloudData!=null){
				foreach (GameObject t in AppState.XmlSerializer.shopStore.towers)
				{
					// Only these three tower names are changed. Other shop towers keep their lock
					// state.
					switch (t.name)
					{
					case "SeismicTower":
						{
							t.GetComponent<ShopItem>().locked = !AppState.cloudData.SeismicTower;
							break;
						}
					case "RocketTower":
						{
							t.GetComponent<ShopItem>().locked = !AppState.cloudData.RocketTower;
							break;
						}
					case "PortalTower":
						{
							t.GetComponent<ShopItem>().locked = !AppState.cloudData.PortalTower;
							break;
						}
					}
				}
			}
        }
    }
	void CommitUpdateCallback (SavedGameRequestStatus status, ISavedGameMetadata data)
	{
		// Runs whatever the commit status, so the next open reads again unless a save is
		// requested.
		loadStatusSave=false;
		//no code in this case
	}
	/// <summary>
	/// On success, it picks the save name and client, then opens the save right away. With
	/// loadStatusSave false, that first open loads the cloud data.
	/// </summary>
	void AuthenticateCallBack(bool success)
	{
		AppState.GoogleInitialized = success;
		if (success==true)
		{
			saveName = "Stats";
			output="synchro "+saveName;
			client = PlayGamesPlatform.Instance.SavedGame;
			Synchronization();
		}
	}
	/// <summary>
	/// Logs in first when needed, then posts through PostAfterLogin.
	/// </summary>
	public void PostLeaderbord()
	{
		//posting leaderboards
		if ((AppState.GoogleInitialized == false) || (Social.localUser.authenticated == false))
		{
			Social.localUser.Authenticate(PostAfterLogin);
		}
		else
		{
			PostAfterLogin(true);
		}
	}
	private void PostAfterLogin(bool logined)
	{
		// after login-wave numbers and other posting
		AppState.GoogleInitialized=logined;
		if (logined==false){
			return;
		}
		// Posts only when the LeaderBoardActive preference is 1. Zero values are skipped.
		if (UnCrack.GetInt(PlayerPrefKeys.LeaderBoardActive.ToString(), 0) == 1)
		{
			int wn= UnCrack.GetInt("WaveNumberSave", 0);
			if (wn!=0)
			{
				Social.ReportScore(wn, "LEADERBOARD_ID_SURVIVORS_WAVE", leaderbordCallback);
			}
			if (AppState.killedMonsters!=0){
				Social.ReportScore(AppState.killedMonsters, "LEADERBOARD_ID_MONSTERSLAYERS_KILLED", leaderbordCallback);
			}
			if (wn!=0 && AppState.NumOfDefeats!=0){
				// The score is sqrt(wave^3 / sqrt(defeats)), rounded. For example, wave 16 and 4
				// defeats give sqrt(4096/2) = 45.25, which is posted as 45.
				int ersatz_lunacy= Convert.ToInt32(Mathf.Sqrt((Mathf.Pow(wn,3)/Mathf.Sqrt(AppState.NumOfDefeats))));
				Social.ReportScore(ersatz_lunacy, "LEADERBOARD_ID_LUNATICS_LUNACY", leaderbordCallback);
			}
		}
	}
	public void leaderbordCallback(bool success)
	{
		//no code in this case
	}
	/// <summary>
	/// Handles four cases: logged in or not, and a specific board or all boards. When not logged
	/// in, the matching callback shows the UI after login.
	/// </summary>
	public void ShowLeaderBord(string lbId="")	
	{
		// manual leaderbords showing
		leaderboardID=lbId;
		if ((AppState.GoogleInitialized == false) || (Social.localUser.authenticated == false))
		{
			if (lbId != string.Empty)  // if wasn't logged and concrete table needed
			{
				Social.localUser.Authenticate(ShowSomeLeaderbordAfterLogin);
			}
			else     // if wasn't logged and some table needed (clicked from start menu)
			{
				Social.localUser.Authenticate(ShowLeaderBordAfterLogining);
			}
		}
		else
		{
			if (lbId != string.Empty) // if was logged and concrete table needed
			{
				ShowSomeLeaderbord(lbId);
			}
			else // if was logged and some table needed
			{
				Social.ShowLeaderboardUI();
			}
		}
	}
	public void ShowSomeLeaderbord(string lbString)
	{
		PlayGamesPlatform.Instance.ShowLeaderboardUI(lbString);
	}
	public void ShowSomeLeaderbordAfterLogin(bool logined)
	{
		AppState.GoogleInitialized = logined;
		if (logined)
		{
			PlayGamesPlatform.Instance.ShowLeaderboardUI(leaderboardID);
		}
	}
	private void ShowLeaderBordAfterLogining(bool logined)
	{
		AppState.GoogleInitialized = logined;
		if (logined)
		{
			Social.ShowLeaderboardUI();
		}
	}

	// only the cloud data type may be read back from a save
	private sealed class CloudDataBinder : SerializationBinder
	{
		/// <summary>
		/// Only the type's full name is compared. The assembly name is not checked.
		/// </summary>
		public override Type BindToType(string assemblyName, string typeName)
		{
			if (typeName == typeof(CloudData).FullName)
			{
				return typeof(CloudData);
			}
			throw new SerializationException("Unexpected type in cloud data: " + typeName);
		}
	}
}
