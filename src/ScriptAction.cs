/*
 * Checks a base's health every frame and, once it is zero or below, ends the run in one of two
 * ways chosen by flags on the scene's Tutorial object. One way wipes progress and reloads scene 2.
 * The other posts to the leaderboard once and shows a score screen. LetDown and the static
 * LetDownAndActivateLeaderBoard do broader resets on demand: they clear wave, health and defeat
 * counters held in PlayerPrefs and UnCrack and delete the XML save files under persistentDataPath.
 * The Tutorial reference is looked up in Start, so Defeat needs Start to have run first.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class ScriptAction : MonoBehaviour
{
		/// <summary>
		/// Its health field is the only value Defeat checks to decide whether the run has ended.
		/// </summary>
		public Base _base;
		private Tutorial tutorial;
		private string text;

		/// <summary>
		/// Static, so it keeps the gPlayer component from the last Awake that found that object,
		/// and stays unassigned if no object named gPlayer existed at any Awake.
		/// </summary>
		private static gPlayer player;

		private void Awake()
		{
				GameObject gp = GameObject.Find("gPlayer");
				if(gp != null)
				{
					player = gp.GetComponent<gPlayer>();
				}

		}

		// Use this for initialization
		void Start()
		{
				// GameObject.Find returns null when nothing matches, so an active object named
				// Tutorial must exist at Start or this line throws; Defeat reads the result on
				// every frame.
				tutorial = GameObject.Find("Tutorial").GetComponent<Tutorial>();
		}

		// Update is called once per frame
		void Update()
		{
				// Runs every frame; Defeat returns without effect while health is above zero.
				Defeat();

		}

		/// <summary>
		/// Set on the first pass through the score screen path, so later frames where health is
		/// still at or below zero return early instead of posting again and restarting the
		/// coroutine.
		/// </summary>
		private bool activeCoroutineInUpdate;

		public void Defeat()
		{
				if (_base.health <= 0)
				{
						// endGame leads to a full wipe and reload; otherwise the score screen is
						// shown unless lostGame is already set.
						if (tutorial.endGame)
						{
								// Cleared first so the wipe runs only once, even though Update
								// keeps calling Defeat until the scene changes.
								tutorial.endGame = false;
								// Reads WaveNumber before the next line zeroes it; reaching wave 7
								// gives BonusEx 70.
								PlayerPrefs.SetInt("BonusEx", 10 * PlayerPrefs.GetInt("WaveNumber"));
								PlayerPrefs.SetInt("WaveNumber", 0);
								UnCrack.SetInt("MonstersKilled", 0);
								UnCrack.SetInt("WaveNumberSave", 0);
								UnCrack.SetFloat("PointPowerWave", 0);
								UnCrack.SetFloat("PointHelthDemon", 0);
								UnCrack.SetFloat("PointHelthEvil", 0);
								UnCrack.SetFloat("PointHelthGoon", 0);
								UnCrack.SetFloat("PointHelthHarpy", 0);
								UnCrack.SetFloat("PointHelthBoss", 0);
								UnCrack.SetFloat("PointHelthHunger", 0);
								UnCrack.SetFloat("PointHelthHell", 0);
								PlayerPrefs.SetInt("Tutorial", 1);
								// Flushes the key changes before the save files are removed and
								// the scene reloads.
								PlayerPrefs.Save();
								if (File.Exists(Application.persistentDataPath + "/SavedData.xml"))
								{
										File.Delete(Application.persistentDataPath + "/SavedData.xml");
								}
								if (File.Exists(Application.persistentDataPath + "/SavedDataObf.xml"))
								{
										File.Delete(Application.persistentDataPath + "/SavedDataObf.xml");
								}
								Assets.Source.Scripts.HelpTools.CreepsStore.Creeps.Clear();
								AppState.killedMonsters = 0;
								// Loads the scene at build index 2 only after all state has been
								// reset.
								Application.LoadLevel(2);
						}
						else
						{
								if (!tutorial.lostGame)
								{
										if (activeCoroutineInUpdate == true)
										{
												return;
										}
										activeCoroutineInUpdate = true;

										// leaderboard post
										if (AppState.GSScr != null)
										{
												// Without GSScr an error is logged and the score
												// screen still appears.
												AppState.GSScr.PostLeaderbord();
										}
										else
										{
												// strange logical problem: if user started not from the first scene
												Debug.LogError("To post leaderbord please start from first scene");
										}
					

										// The coroutine runs on this component, so it stops if
										// this GameObject is destroyed or deactivated.
										StartCoroutine(tutorial.Action_6());
										// Refreshes the label's localized text for the current
										// language before it is read below.
										tutorial.textScore.GetComponent<Vocabulary>().GetVocabulary(LanguageManager.currentLang);
										var scoreText = tutorial.textScore.GetComponent<Text>().text;
										// The template is cached in text only while it still holds
										// the {0} placeholder, so a label already filled with a
										// number still formats from the earlier template.
										if (scoreText.Contains("{0}"))
										{ text = scoreText; }
										// Fills the placeholder with 10 × WaveNumber, the same
										// value the endGame branch stores as BonusEx; wave 5 shows
										// 50.
										tutorial.textScore.GetComponent<Text>().text = string.Format(text, 10 * PlayerPrefs.GetInt("WaveNumber"));

								}
						}
				}
		}

		/// <summary>
		/// Posts to the leaderboard before any counter is cleared. It then zeroes wave, score and
		/// health counters, re-enables the leaderboard flag, resets the dialog flags and the
		/// player's experience, deletes both the save files and the flashback files, and reloads
		/// scene 2.
		/// </summary>
		public void LetDown()
		{
				// leaderboard post
				if (AppState.GSScr != null)
				{
						AppState.GSScr.PostLeaderbord();
				}
				else
				{
						// strange logical problem: if user started not from the first scene
						Debug.LogError("To post leaderbord please start from first scene");
				}

		
				// Unlike the endGame branch of Defeat, BonusEx is set to 0 here rather than to a
				// wave bonus.
				PlayerPrefs.SetInt("WaveNumber", 0);
				UnCrack.SetInt("WaveNumberSave", 0);
				PlayerPrefs.SetInt("BonusEx", 0);
				UnCrack.SetFloat("PointPowerWave", 0);
				UnCrack.SetInt("MonstersKilled", 0);
				UnCrack.SetFloat("PointHelthDemon", 0);
				UnCrack.SetFloat("PointHelthEvil", 0);
				UnCrack.SetFloat("PointHelthGoon", 0);
				UnCrack.SetFloat("PointHelthHarpy", 0);
				UnCrack.SetFloat("PointHelthBoss", 0);
				UnCrack.SetFloat("PointHelthHunger", 0);
				UnCrack.SetFloat("PointHelthHell", 0);
				PlayerPrefs.SetFloat("Tutorial", 0);
				AppState.NumOfDefeats = 0;
				UnCrack.SetInt(PlayerPrefKeys.LeaderBoardActive.ToString(), 1);
				AppState.showHealUpDialog = true;
				AppState.showBuyTowerDialog = true;
				// Goes through the static player field, so an object named gPlayer must have been
				// found in some Awake before this runs.
				player.ResetExperience();
				PlayerPrefs.Save();

				if (File.Exists(Application.persistentDataPath + "/SavedData.xml"))
				{
						File.Delete(Application.persistentDataPath + "/SavedData.xml");
				}
				if (File.Exists(Application.persistentDataPath + "/SavedDataObf.xml"))
				{
						File.Delete(Application.persistentDataPath + "/SavedDataObf.xml");
				}
				if (File.Exists(Application.persistentDataPath + "/FlashBackData.xml"))
				{
						File.Delete(Application.persistentDataPath + "/FlashBackData.xml");
				}
				if (File.Exists(Application.persistentDataPath + "/FlashBackDataObf.xml"))
				{
						File.Delete(Application.persistentDataPath + "/FlashBackDataObf.xml");
				}
				AppState.killedMonsters = 0;
				Assets.Source.Scripts.HelpTools.CreepsStore.Creeps.Clear();

				Application.LoadLevel(2);
		}

		/// <summary>
		/// Static, so it needs no instance. It applies LetDown's key resets plus DefeatsNum and
		/// deletes the Experiance key instead of going through gPlayer. It posts nothing, leaves
		/// creeps and killedMonsters untouched and loads no scene, so the caller decides what
		/// follows.
		/// </summary>
		public static void LetDownAndActivateLeaderBoard()
		{
				PlayerPrefs.SetInt("WaveNumber", 0);
				UnCrack.SetInt("WaveNumberSave", 0);
				PlayerPrefs.SetInt("BonusEx", 0);
				UnCrack.SetFloat("PointPowerWave", 0);
				UnCrack.SetInt("MonstersKilled", 0);
				UnCrack.SetFloat("PointHelthDemon", 0);
				UnCrack.SetFloat("PointHelthEvil", 0);
				UnCrack.SetFloat("PointHelthGoon", 0);
				UnCrack.SetFloat("PointHelthHarpy", 0);
				UnCrack.SetFloat("PointHelthBoss", 0);
				UnCrack.SetFloat("PointHelthHunger", 0);
				UnCrack.SetFloat("PointHelthHell", 0);
				AppState.NumOfDefeats = 0;
				PlayerPrefs.SetFloat("Tutorial", 0);
				UnCrack.SetInt("DefeatsNum", 0);
				UnCrack.SetInt(PlayerPrefKeys.LeaderBoardActive.ToString(), 1);
				AppState.showHealUpDialog = true;
				AppState.showBuyTowerDialog = true;
				UnCrack.DeleteKey(PlayerPrefKeys.Experiance.ToString());
				PlayerPrefs.Save();

				if (File.Exists(Application.persistentDataPath + "/SavedData.xml"))
				{
						File.Delete(Application.persistentDataPath + "/SavedData.xml");
				}
				if (File.Exists(Application.persistentDataPath + "/SavedDataObf.xml"))
				{
						File.Delete(Application.persistentDataPath + "/SavedDataObf.xml");
				}
				if (File.Exists(Application.persistentDataPath + "/FlashBackData.xml"))
				{
						File.Delete(Application.persistentDataPath + "/FlashBackData.xml");
				}
				if (File.Exists(Application.persistentDataPath + "/FlashBackDataObf.xml"))
				{
						File.Delete(Application.persistentDataPath + "/FlashBackDataObf.xml");
				}
		}
}
