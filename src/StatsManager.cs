/*
 * Tracks player progress on missions served in groups of three. Awake parses mission definitions
 * from an XML text asset into one flat list, restores finished flags and progress from
 * PlayerPrefs, and publishes the current group's names and metadata. Gameplay reports events
 * through RegisterAction and scores through UpdateScore. Both run UpdateMission on each mission of
 * the group, which persists progress and submits achievements, and then UpdateMissionsIndex, which
 * moves to the next group once all three missions are finished. ProcessRewind is called
 * repeatedly: it records snapshots while no rewind runs and pops them back during one. The group
 * index, the shared m_missionsChanged flag and the snapshot lists are the state these methods
 * share.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using UnityEngine;
using Telrolin.External;

public class StatsManager : MonoBehaviour
{
    /// <summary>
    /// Highest group index that is still played; an index above it, such as 39, means every group
    /// is done, and every public method then returns at once. Indices 0 to 38 read list entries up
    /// to 3*38+2 = 116, so the XML must yield at least 117 missions.
    /// </summary>
    private const int c_maxMissionCount = 38; 

    /// <summary>
    /// Player character consulted for rewind state, active powers, air mode and death.
    /// ProcessRewind does nothing while it is null, and the no-powers check in score missions is
    /// skipped.
    /// </summary>
    public CharacterScript m_charScript;

    /// <summary>
    /// Shared by all three missions: while it is true, UpdateMission skips score missions entirely.
    /// Only Start clears it, and a rewind can restore an earlier value; a broken mission condition
    /// or a group advance sets it.
    /// </summary>
    private bool m_missionsChanged;
    
    /// <summary>
    /// Rewind history. ProcessRewind pushes and pops these five lists together and trims them to
    /// the same cap, so their counts stay equal and entry n of each list describes the same
    /// snapshot.
    /// </summary>
    private List<int> m_currMissionsList;
    private List<bool> m_missionsChangeList;
    /// <summary>
    /// Progress of the first, second and third mission of the group at each snapshot.
    /// </summary>
    private List<float> m_m1Progr;
    private List<float> m_m2Progr;
    private List<float> m_m3Progr;

    /// <summary>
    /// Every parsed mission in XML order; group k is entries 3k, 3k+1 and 3k+2, so the order of the
    /// file decides which missions appear together.
    /// </summary>
    private List<Mission> m_missionsList;
    /// <summary>
    /// Current group number, saved under CurrentMissionsIndex.
    /// </summary>
    private int m_currMissionsIndex;
    /// <summary>
    /// Set from outside through MagnetActive and WindActive; coin missions flagged Magnet or Flying
    /// only count pickups while the matching flag is true.
    /// </summary>
    private bool m_magnetActive;
    private bool m_windActive;
      
    /// <summary>
    /// Events reported by gameplay. UpdateScore passes eNone, and no case in UpdateMission branches
    /// on eStartFly, eEndFly, eConnectWithFB, eRateOnAppstore, eInviteFriends or eSkipMission.
    /// </summary>
    public enum EStatsAction
    {
        eNone = 0,
        ePickCoin,
        ePickMagnet,
        ePickHelmet,
        ePick2X,
        ePickRewind,
        ePickWind,
        eUseRewind,
        eJump,
        eStartFly,
        eEndFly,
        eSlide,
        eTurn,
        eJumpSlide,
        eMissCoin,
        eJumpOverBoat,
        eSlideUnderBridge,
        eSlideUnderStone,
        eJumpBetweenPalms,
        eJumpOverBridge,
        eDestroyStone,
        eDestroyPalm,
        eConnectWithFB,
        eRateOnAppstore,
        eInviteFriends,
        eSkipMission
    }

	/// <summary>
	/// Runs before Start, so the mission list exists before any reporting call. A missing text
	/// asset leaves the list empty and the saved group index unread.
	/// </summary>
	void Awake () 
	{
        m_missionsList = new List<Mission>();
        TextAsset textAsset = Resources.Load("Assets/TextAssets/Missions") as TextAsset;
        if(!textAsset)
        {
            return;
        }
        XmlDocument xmldoc = new XmlDocument();
        xmldoc.LoadXml(textAsset.text);
        // LastChild is used, so the mission element must be the document's final top-level node;
        // each of its children is one mission.
        XmlNode root = xmldoc.LastChild;

        for (int i = 0; i < root.ChildNodes.Count; ++i)
        {
            Mission currMission = null;
            // Each child needs a type attribute. A value other than the five known ones leaves
            // currMission null and the entry is skipped, which shifts every later mission into a
            // different group.
            string missType = root.ChildNodes[i].Attributes["type"].Value;
            if(missType == "score")
            {
                currMission = new ScoreMission();
            }
            else if (missType == "collect")
            {
                currMission = new CollectMission();
            }
            else if (missType == "coins")
            {
                currMission = new CoinMission();
            }
            else if (missType == "special")
            {
                // Special missions use the base type and are completed by the name checks at the
                // end of UpdateMission.
                currMission = new Mission();
                currMission.IsSpecial = true;
            }
            else if (missType == "stats")
            {
                currMission = new StatsMission();
            }

            if(currMission == null)
            {
                continue;
            }

            currMission.InitWithNode(root.ChildNodes[i]);

            // GetInt returns 0 for a missing key, so a mission never seen before starts
            // unfinished.
            currMission.Finished = PlayerPrefs.GetInt(currMission.Name + "_Finished");
            if (currMission.Finished == 1)
            {
                // A finished mission shows full progress. Unfinished single-run missions are not
                // restored from prefs, because their progress is not carried across sessions.
                currMission.Progress = currMission.Value;
            }
            else
            {
                if (currMission.IsSingleRun == 0)
                {
                    currMission.Progress = PlayerPrefs.GetInt(currMission.Name + "_Progress");
                }
            }
            // Skip state is cleared here and read back from the _Skipped key by
            // UpdateMissionsIndex.
            currMission.IsSkipped = 0;
            
            m_missionsList.Add(currMission);
        }

        // A missing key gives group 0.
        m_currMissionsIndex = PlayerPrefs.GetInt("CurrentMissionsIndex");

        m_magnetActive = false;
        m_windActive = false;

        // Past the last group nothing is published.
        if (m_currMissionsIndex > c_maxMissionCount)
        {
            return;
        }

        // Publish the current group's three missions under the fixed keys CurrentMission1 to
        // CurrentMission3, together with their skip price, action and play id. For single-run
        // missions, the stale progress string from an earlier session is deleted.
        Mission mission = m_missionsList[3 * m_currMissionsIndex];
        PlayerPrefs.SetString("CurrentMission1", mission.Name);
        PlayerPrefs.SetInt(mission.Name + "_Skip", mission.SkipPrice);
        PlayerPrefs.SetString(mission.Name + "_Action", mission.Action);
        PlayerPrefs.SetString(mission.Name + "_PlayId", mission.GooglePlayId);
        if (mission.IsSingleRun == 1)
        {
            PlayerPrefs.DeleteKey(mission.Name + "_ProgressString");
        }

        Mission mission2 = m_missionsList[3 * m_currMissionsIndex + 1];   
        PlayerPrefs.SetString("CurrentMission2", mission2.Name);
        PlayerPrefs.SetInt(mission2.Name + "_Skip", mission2.SkipPrice);
        PlayerPrefs.SetString(mission2.Name + "_Action", mission2.Action);
        PlayerPrefs.SetString(mission2.Name + "_PlayId", mission2.GooglePlayId);
        if (mission2.IsSingleRun == 1)
        {
            PlayerPrefs.DeleteKey(mission2.Name + "_ProgressString");
        }

        Mission mission3 = m_missionsList[3 * m_currMissionsIndex + 2];
        PlayerPrefs.SetString("CurrentMission3", mission3.Name);
        PlayerPrefs.SetInt(mission3.Name + "_Skip", mission3.SkipPrice);
        PlayerPrefs.SetString(mission3.Name + "_Action", mission3.Action);
        PlayerPrefs.SetString(mission3.Name + "_PlayId", mission3.GooglePlayId);
        if (mission3.IsSingleRun == 1)
        {
            PlayerPrefs.DeleteKey(mission3.Name + "_ProgressString");
        }
    }

    /// <summary>
    /// Resets the rewind history and the shared m_missionsChanged flag each time the component
    /// starts.
    /// </summary>
    void Start()
    {
        m_currMissionsList = new List<int>();
        m_missionsChangeList = new List<bool>();
        m_m1Progr = new List<float>();
        m_m2Progr = new List<float>();
        m_m3Progr = new List<float>();
        m_missionsChanged = false;
    }

	void OnDestroy () 
	{
	
	}

    /// <summary>
    /// Skipped during a rewind and during the tutorial, so replayed or scripted events don't count.
    /// It passes a score of 0, which UpdateMission treats as no score, and then checks whether the
    /// whole group is now finished.
    /// </summary>
    public void RegisterAction(EStatsAction action)
    {
        if ((m_currMissionsIndex > c_maxMissionCount) || (m_charScript != null && m_charScript.m_rewindStarted) || GameManager.s_TutorialPlaying)
        {
            return;
        }
        Mission curr1Miss = m_missionsList[3 * m_currMissionsIndex];
        Mission curr2Miss = m_missionsList[3 * m_currMissionsIndex + 1];
        Mission curr3Miss = m_missionsList[3 * m_currMissionsIndex + 2];

        UpdateMission(curr1Miss, action, 0);
        UpdateMission(curr2Miss, action, 0);
        UpdateMission(curr3Miss, action, 0);

        UpdateMissionsIndex();
    }

    /// <summary>
    /// Meant to be called repeatedly. Each call while no rewind runs pushes one snapshot, and each
    /// call during a rewind pops the newest one, so a rewind walks back through up to
    /// Storage.RewindArrayCount recorded states. It does nothing without a character, during the
    /// tutorial or after game over.
    /// </summary>
    public void ProcessRewind()
    {
        if (m_currMissionsIndex > c_maxMissionCount || (m_charScript == null || GameManager.s_TutorialPlaying || GameManager.s_GameOver))
        {
            return;
        }

        if (m_charScript.m_rewindStarted)
        {
            // Nothing has been recorded yet. m_missionsChangeList is not tested because it is
            // always pushed and popped together with the other lists.
            if (m_currMissionsList.Count == 0 || m_m1Progr.Count == 0 || m_m2Progr.Count == 0 || m_m3Progr.Count == 0)
            {
                return;
            }

            // If the group advanced after the snapshot, restoring the index moves back to the
            // earlier group, and the published names below are rewritten to match.
            m_currMissionsIndex = m_currMissionsList[m_currMissionsList.Count - 1];
            m_missionsChanged = m_missionsChangeList[m_missionsChangeList.Count - 1];

            PlayerPrefs.SetInt("CurrentMissionsIndex", m_currMissionsIndex);
            // GlobalMultiplier is always one more than the group index; for example, group 2 gives
            // 3.
            PlayerPrefs.SetInt("GlobalMultiplier", m_currMissionsIndex + 1);

            Mission curr1Miss = m_missionsList[3 * m_currMissionsIndex];
            Mission curr2Miss = m_missionsList[3 * m_currMissionsIndex + 1];
            Mission curr3Miss = m_missionsList[3 * m_currMissionsIndex + 2];

            // Only counted mission kinds are rolled back, so special missions keep their state.
            // Skipped missions keep theirs too, as do collect missions with IsUse 1 whose slot 4
            // is positive.
            if (curr1Miss is ScoreMission || curr1Miss is CoinMission || curr1Miss is CollectMission || curr1Miss is StatsMission)
            {
                if (curr1Miss.IsSkipped == 0)
                {
                    CollectMission tempMiss = curr1Miss as CollectMission;
                    if (tempMiss == null || tempMiss.IsUse != 1 || tempMiss[4] <= 0)
                    {
                        // Progress comes from the newest snapshot, which was recorded for the
                        // group that was current then, the same group just restored. Finished is
                        // saved as the mission holds it after this assignment.
                        curr1Miss.Progress = m_m1Progr[m_m1Progr.Count - 1];
                        if (curr1Miss.IsSingleRun == 0)
                        {
                            PlayerPrefs.SetInt(curr1Miss.Name + "_Progress", (int)curr1Miss.Progress);
                        }

                        PlayerPrefs.SetInt(curr1Miss.Name + "_Finished", curr1Miss.Finished);
                    }
                }
            }

            if (curr2Miss is ScoreMission || curr2Miss is CoinMission || curr2Miss is CollectMission || curr2Miss is StatsMission)
            {
                if (curr2Miss.IsSkipped == 0)
                {
                    CollectMission tempMiss = curr2Miss as CollectMission;
                    if (tempMiss == null || tempMiss.IsUse != 1 || tempMiss[4] <= 0)
                    {
                        curr2Miss.Progress = m_m2Progr[m_m2Progr.Count - 1];
                        if (curr2Miss.IsSingleRun == 0)
                        {
                            PlayerPrefs.SetInt(curr2Miss.Name + "_Progress", (int)curr2Miss.Progress);
                        }
                        PlayerPrefs.SetInt(curr2Miss.Name + "_Finished", curr2Miss.Finished);
                    }
                }
            }

            if (curr3Miss is ScoreMission || curr3Miss is CoinMission || curr3Miss is CollectMission || curr3Miss is StatsMission)
            {
                if (curr3Miss.IsSkipped == 0)
                {
                    CollectMission tempMiss = curr3Miss as CollectMission;
                    if (tempMiss == null || tempMiss.IsUse != 1 || tempMiss[4] <= 0)
                    {
                        curr3Miss.Progress = m_m3Progr[m_m3Progr.Count - 1];
                        if (curr3Miss.IsSingleRun == 0)
                        {
                            PlayerPrefs.SetInt(curr3Miss.Name + "_Progress", (int)curr3Miss.Progress);
                        }
                        PlayerPrefs.SetInt(curr3Miss.Name + "_Finished", curr3Miss.Finished);
                    }
                }
            }

            // Publish the restored group's names, skip prices and actions; play ids are not
            // rewritten here.
            PlayerPrefs.SetString("CurrentMission1", curr1Miss.Name);
            PlayerPrefs.SetInt(curr1Miss.Name + "_Skip", curr1Miss.SkipPrice);
            PlayerPrefs.SetString(curr1Miss.Name + "_Action", curr1Miss.Action);

            PlayerPrefs.SetString("CurrentMission2", curr2Miss.Name);
            PlayerPrefs.SetInt(curr2Miss.Name + "_Skip", curr2Miss.SkipPrice);
            PlayerPrefs.SetString(curr2Miss.Name + "_Action", curr2Miss.Action);

            PlayerPrefs.SetString("CurrentMission3", curr3Miss.Name);
            PlayerPrefs.SetInt(curr3Miss.Name + "_Skip", curr3Miss.SkipPrice);
            PlayerPrefs.SetString(curr3Miss.Name + "_Action", curr3Miss.Action);

            // Pop the snapshot just applied so the next call steps one further back.
            m_currMissionsList.RemoveAt(m_currMissionsList.Count - 1);
            m_missionsChangeList.RemoveAt(m_missionsChangeList.Count - 1);
            m_m1Progr.RemoveAt(m_m1Progr.Count - 1);
            m_m2Progr.RemoveAt(m_m2Progr.Count - 1);
            m_m3Progr.RemoveAt(m_m3Progr.Count - 1);
        }
        else
        {
            // Record the current state: the index and flag first, then the three progress values
            // of the group at that index.
            m_currMissionsList.Add(m_currMissionsIndex);
            m_missionsChangeList.Add(m_missionsChanged);

            Mission curr1Miss = m_missionsList[3 * m_currMissionsIndex];
            Mission curr2Miss = m_missionsList[3 * m_currMissionsIndex + 1];
            Mission curr3Miss = m_missionsList[3 * m_currMissionsIndex + 2];
            m_m1Progr.Add(curr1Miss.Progress);
            m_m2Progr.Add(curr2Miss.Progress);
            m_m3Progr.Add(curr3Miss.Progress);

            // Drop the oldest entry once a list exceeds Storage.RewindArrayCount; with a cap of 3,
            // the fourth push drops the first snapshot. Each call pushes only one entry, so a
            // single removal keeps each list at the cap.
            if (m_currMissionsList.Count > Storage.RewindArrayCount)
            {
                m_currMissionsList.RemoveAt(0);
            }

            if (m_missionsChangeList.Count > Storage.RewindArrayCount)
            {
                m_missionsChangeList.RemoveAt(0);
            }

            if (m_m1Progr.Count > Storage.RewindArrayCount)
            {
                m_m1Progr.RemoveAt(0);
            }

            if (m_m2Progr.Count > Storage.RewindArrayCount)
            {
                m_m2Progr.RemoveAt(0);
            }

            if (m_m3Progr.Count > Storage.RewindArrayCount)
            {
                m_m3Progr.RemoveAt(0);
            }
        }
    }

    /// <summary>
    /// Dispatches on the mission's runtime type. Score, coin, collect and stats missions each have
    /// a block that returns at its end, so only a plain special mission reaches the final name
    /// checks. currentScore is nonzero only when the call comes from UpdateScore. Finished missions
    /// are left alone.
    /// </summary>
    private void UpdateMission(Mission miss, EStatsAction action, float currentScore)
    {
        if (miss.Finished == 1 || m_currMissionsIndex > c_maxMissionCount)
        {
            return;
        }

        ScoreMission score = miss as ScoreMission;
        // Score missions are frozen while m_missionsChanged is true. The progress string is
        // written before any check, so it shows the value from before this call.
        if (score != null && !m_missionsChanged)
        {
            PlayerPrefs.SetString(score.Name + "_ProgressString", 
                                  ((int)score.Progress).ToString() + " out of " + score.Value.ToString());

            // CameraMode -1 accepts any camera. Otherwise the saved camera mode (default 1) must
            // match, or progress resets to 0 and the shared flag is raised.
            if (score.CameraMode != -1 && score.CameraMode != PlayerPrefs.GetInt(Storage.CameraModePrefName, 1))
            {
                m_missionsChanged = true;
                score.Progress = 0;
                PlayerPrefs.SetString(score.Name + "_ProgressString",
                                      ((int)score.Progress).ToString() + " out of " + score.Value.ToString());
                return;
            }

            // Input modes 0 and 1 are compared with the saved input mode (default 1); modes 2 and
            // 3 are checked against the accelerometer below.
            if (score.InputMode >= 0 && score.InputMode <= 1 && score.InputMode != PlayerPrefs.GetInt(Storage.InputModePrefName, 1))
            {
                m_missionsChanged = true;
                score.Progress = 0;
                PlayerPrefs.SetString(score.Name + "_ProgressString",
                                      ((int)score.Progress).ToString() + " out of " + score.Value.ToString());
                return;
            }
            // Mode 2 needs the device tilted sideways: acceleration.x must lie in 0.7..1.3 or
            // -1.3..-0.7. So x = -0.9 passes, while x = 0.5 resets the mission.
            if (score.InputMode == 2 && !(Input.acceleration.x >= 0.7f && Input.acceleration.x <= 1.3f ||
                                          Input.acceleration.x <= -0.7f && Input.acceleration.x >= -1.3f))
            {
                m_missionsChanged = true;
                score.Progress = 0;
                PlayerPrefs.SetString(score.Name + "_ProgressString",
                                      ((int)score.Progress).ToString() + " out of " + score.Value.ToString());
                return;
            }
            // Mode 3 needs acceleration.y within 0.7..1.3.
            if (score.InputMode == 3 && !(Input.acceleration.y >= 0.7f && Input.acceleration.y <= 1.3f))
            {
                m_missionsChanged = true;
                score.Progress = 0;
                PlayerPrefs.SetString(score.Name + "_ProgressString",
                                      ((int)score.Progress).ToString() + " out of " + score.Value.ToString());
                return;
            }

            // Multi-run progress is reloaded from prefs so the saved total is the base for this
            // update.
            if (score.IsSingleRun == 0)
            {
                score.Progress = PlayerPrefs.GetInt(score.Name + "_Progress");
            }

            // A no-powers mission stops counting while 2X, magnet, helmet or air mode is active;
            // unlike the cases below, progress is not reset here.
            if (score.WithPowers == 0 && m_charScript != null)
            {
                if (CharacterScript.s_is2xApplied || CharacterScript.s_isMagnetActive || m_charScript.m_helmetActive || m_charScript.m_isAirMode)
                {
                    m_missionsChanged = true;
                    return;
                }
            }

            // Action rules: Coins 0 forbids picking coins and Coins 2 forbids missing one;
            // WithPowers 0 forbids picking any power-up; Sliding 0 forbids slide and jump-slide;
            // Jumping 0 forbids jumping. Breaking a rule resets progress to 0 and raises
            // m_missionsChanged.
            switch (action)
            {
                case EStatsAction.ePickCoin:
                    {
                        if (score.Coins == 0)
                        {
                            score.Progress = 0;
                            PlayerPrefs.SetString(score.Name + "_ProgressString",
                                                  ((int)score.Progress).ToString() + " out of " + score.Value.ToString());
                            m_missionsChanged = true;
                            return;
                        }
                    }
                    break;
                case EStatsAction.ePickMagnet:
                case EStatsAction.ePickHelmet:
                case EStatsAction.ePick2X:
                case EStatsAction.ePickRewind:
                case EStatsAction.ePickWind:
                    {
                        if (score.WithPowers == 0)
                        {
                            score.Progress = 0;
                            PlayerPrefs.SetString(score.Name + "_ProgressString",
                                                  ((int)score.Progress).ToString() + " out of " + score.Value.ToString());
                            m_missionsChanged = true;
                            return;
                        }
                    }
                    break;
                case EStatsAction.eSlide:
                case EStatsAction.eJumpSlide:
                    {
                        if (score.Sliding == 0)
                        {
                            score.Progress = 0;
                            PlayerPrefs.SetString(score.Name + "_ProgressString",
                                                  ((int)score.Progress).ToString() + " out of " + score.Value.ToString());
                            m_missionsChanged = true;
                            return;
                        }
                    }
                    break;
                case EStatsAction.eJump:
                    {
                        if (score.Jumping == 0)
                        {
                            score.Progress = 0;
                            PlayerPrefs.SetString(score.Name + "_ProgressString",
                                                  ((int)score.Progress).ToString() + " out of " + score.Value.ToString());
                            m_missionsChanged = true;
                            return;
                        }
                    }
                    break;
                case EStatsAction.eMissCoin:
                    {
                        if (score.Coins == 2)
                        {
                            score.Progress = 0;
                            PlayerPrefs.SetString(score.Name + "_ProgressString",
                                                  ((int)score.Progress).ToString() + " out of " + score.Value.ToString());
                            m_missionsChanged = true;
                            return;
                        }
                    }
                    break;
            }   

            // A score of exactly 0 leaves progress untouched. Otherwise progress becomes the run's
            // score rather than adding to it; for example, a score of 1500 sets progress to 1500.
            if (currentScore != 0)
            {
                score.Progress = currentScore;
                if (score.IsSingleRun == 0)
                {
                    PlayerPrefs.SetInt(score.Name + "_Progress", (int)score.Progress);
                }
            }

            // Finished is checked after the progress change. A finished mission is saved, and its
            // achievement is submitted through the SocialController object found by name.
            if (score.Finished == 1)
            {
                PlayerPrefs.SetInt(score.Name + "_Finished", score.Finished);
                GameObject.Find("SocialController").GetComponent<SocialController>().SubmitAchievement(score.GooglePlayId);
            }

            return;
        }

        // Coin missions count coin pickups; every other action, including eNone from UpdateScore,
        // changes nothing.
        CoinMission coinsMiss = miss as CoinMission;
        if (coinsMiss != null)
        {
            PlayerPrefs.SetString(coinsMiss.Name + "_ProgressString",
                                  ((int)coinsMiss.Progress).ToString() + " out of " + coinsMiss.Value.ToString());
            // InputMode -1 accepts any input mode; a mismatch skips counting without resetting
            // progress.
            if (coinsMiss.InputMode != -1 && coinsMiss.InputMode != PlayerPrefs.GetInt(Storage.InputModePrefName, 1))
            {
                return;
            }

            // The Flying and Magnet flags restrict counting to times when the wind or magnet flag,
            // set through the properties, is on.
            if ((coinsMiss.Flying == 1 && !m_windActive) || (coinsMiss.Magnet == 1 && !m_magnetActive))
            {
                return;
            }

            if (coinsMiss.IsSingleRun == 0)
            {
                coinsMiss.Progress = PlayerPrefs.GetInt(coinsMiss.Name + "_Progress");
            }

            switch (action)
            {
                case EStatsAction.ePickCoin:
                    {
                        // Each pickup adds 1, or 2 when the DoubleCoins pref is 1; for example, 10
                        // pickups with double coins add 20.
                        int numCoins = 1;
                        if (PlayerPrefs.GetInt("DoubleCoins") == 1)
                        {
                            numCoins = 2;
                        }
                        coinsMiss.Progress += numCoins;
                        if (coinsMiss.IsSingleRun == 0)
                        {
                            PlayerPrefs.SetInt(coinsMiss.Name + "_Progress", (int)coinsMiss.Progress);
                        }

                        if (coinsMiss.Finished == 1)
                        {
                            PlayerPrefs.SetInt(coinsMiss.Name + "_Finished", coinsMiss.Finished);
                            GameObject.Find("SocialController").GetComponent<SocialController>().SubmitAchievement(coinsMiss.GooglePlayId);
                        }
                    }
                    break;
            }

            return;
        }

        // Collect missions count power-ups. The cases below map indexer slots to power types: 0 is
        // 2X, 1 magnet, 2 helmet, 3 wind, 4 rewind.
        CollectMission collMiss = miss as CollectMission;
        if (collMiss != null)
        {
            int count = collMiss.Value;
            // The remaining count is Value minus progress; for example, Value 5 and progress 2
            // shows "3 left". It is written before the update, so it lags by one event.
            PlayerPrefs.SetString(collMiss.Name + "_ProgressString",
                                  (count - (int)collMiss.Progress).ToString() + " left");
            if (collMiss.IsSingleRun == 0)
            {
                collMiss.Progress = PlayerPrefs.GetInt(collMiss.Name + "_Progress");
            }

            // After-fall missions count only once the character has died.
            if (collMiss.IsAfterFall == 1 && !m_charScript.m_characterDied)
            {
                return;
            }

            switch (action)
            {
                // IsUse 1 counts using a rewind, while IsUse 0 counts picking power-ups up.
                case EStatsAction.eUseRewind:
                    {
                        if (collMiss[4] != 0 && collMiss.IsUse == 1)
                        {
                            collMiss.Progress += 1;
                        }
                    }
                    break;
                case EStatsAction.ePickWind:
                    {
                        // A slot at 0 blocks counting. A positive slot is a quota spent one per
                        // pickup, and a negative slot counts without limit because it is never
                        // decremented. For example, slot 3 = 2 counts two wind pickups and then
                        // stops.
                        if (collMiss[3] != 0 && collMiss.IsUse == 0)
                        {
                            collMiss.Progress += 1;
                            if (collMiss[3] > 0)
                            {
                                collMiss[3]--;
                            }
                        }
                    }
                    break;
                case EStatsAction.ePickRewind:
                    {
                        if (collMiss[4] != 0 && collMiss.IsUse == 0)
                        {
                            collMiss.Progress += 1;

                            if (collMiss[4] > 0)
                            {
                                collMiss[4]--;
                            }
                        }
                    }
                    break;
                case EStatsAction.ePick2X:
                    {
                        if (collMiss[0] != 0 && collMiss.IsUse == 0)
                        {
                            collMiss.Progress += 1;
                            if (collMiss[0] > 0)
                            {
                                collMiss[0]--;
                            }
                        }
                    }
                    break;
                case EStatsAction.ePickHelmet:
                    {
                        if (collMiss[2] != 0 && collMiss.IsUse == 0)
                        {
                            collMiss.Progress += 1;
                            if (collMiss[2] > 0)
                            {
                                collMiss[2]--;
                            }
                        }
                    }
                    break;
                case EStatsAction.ePickMagnet:
                    {
                        if (collMiss[1] != 0 && collMiss.IsUse == 0)
                        {
                            collMiss.Progress += 1;
                            if (collMiss[1] > 0)
                            {
                                collMiss[1]--;
                            }
                        }
                    }
                    break;
                // Unlisted actions return without saving progress or checking Finished.
                default:
                    return;
            }
            

            if (collMiss.IsSingleRun == 0)
            {
                PlayerPrefs.SetInt(collMiss.Name + "_Progress", (int)collMiss.Progress);
            }

            if (collMiss.Finished == 1)
            {
                PlayerPrefs.SetInt(collMiss.Name + "_Finished", collMiss.Finished);
                GameObject.Find("SocialController").GetComponent<SocialController>().SubmitAchievement(collMiss.GooglePlayId);
            }
            return;
        }

        // Stats missions count movement and obstacle events.
        StatsMission statsMiss = miss as StatsMission;
        if (statsMiss != null)
        {
            // The total target is the sum of TurnCount and all eight obstacle targets. For
            // example, TurnCount 5 and jumpboat 3 with the rest 0 gives 8, and progress 2 shows "6
            // left". Every event adds 1 to one shared progress, so extra turns also fill the
            // total.
            int checksSum = statsMiss.TurnCount;
            for (int i = 0; i < 4; ++i)
            {
                checksSum += statsMiss.get_jumpObjs(i);
            }
            for (int j = 0; j < 2; ++j)
            {
                checksSum += statsMiss.get_slideObjs(j);
                checksSum += statsMiss.get_destroyObjs(j);
            }

            PlayerPrefs.SetString(statsMiss.Name + "_ProgressString",
                                  (checksSum - (int)statsMiss.Progress).ToString() + " left");
            if (statsMiss.IsSingleRun == 0)
            {
                statsMiss.Progress = PlayerPrefs.GetInt(statsMiss.Name + "_Progress");
            }

            // An event counts only if its own target is nonzero. Slots: jump 0 boat, 1 palms, 2
            // bridge, 3 jump-slide; slide 0 stone, 1 bridge; destroy 0 stone, 1 palm.
            switch (action)
            {
                case EStatsAction.eTurn:
                    {
                        if (statsMiss.TurnCount != 0)
                        {
                            statsMiss.Progress += 1;
                        }
                    }
                    break;
                case EStatsAction.eJumpSlide:
                    {
                        if (statsMiss.get_jumpObjs(3) != 0)
                        {
                            statsMiss.Progress += 1;
                        }
                    }
                    break;
                case EStatsAction.eJumpOverBoat:
                    {
                        if (statsMiss.get_jumpObjs(0) != 0)
                        {
                            statsMiss.Progress += 1;
                        }
                    }
                    break;
                case EStatsAction.eSlideUnderBridge:
                    {
                        if (statsMiss.get_slideObjs(1) != 0)
                        {
                            statsMiss.Progress += 1;
                        }
                    }
                    break;
                case EStatsAction.eSlideUnderStone:
                    {
                        if (statsMiss.get_slideObjs(0) != 0)
                        {
                            statsMiss.Progress += 1;
                        }
                    }
                    break;
                case EStatsAction.eJumpBetweenPalms:
                    {
                        if (statsMiss.get_jumpObjs(1) != 0) 
                        {
                            statsMiss.Progress += 1;
                        }
                    }
                    break;
                case EStatsAction.eDestroyStone:
                    {
                        if (statsMiss.get_destroyObjs(0) != 0)
                        {
                            statsMiss.Progress += 1;
                        }
                    }
                    break;
                case EStatsAction.eDestroyPalm:
                    {
                        if (statsMiss.get_destroyObjs(1) != 0)
                        {
                            statsMiss.Progress += 1;
                        }
                    }
                    break;
                case EStatsAction.eJumpOverBridge:
                    {
                        if (statsMiss.get_jumpObjs(2) != 0)
                        {
                            statsMiss.Progress += 1;
                        }
                    }
                    break;
                // Other actions return before saving.
                default:
                    return;
            }

            if (statsMiss.IsSingleRun == 0)
            {
                PlayerPrefs.SetInt(statsMiss.Name + "_Progress", (int)statsMiss.Progress);
            }

            if (statsMiss.Finished == 1)
            {
                PlayerPrefs.SetInt(statsMiss.Name + "_Finished", statsMiss.Finished);
                GameObject.Find("SocialController").GetComponent<SocialController>().SubmitAchievement(statsMiss.GooglePlayId);
            }
            
            return;
        }

        // Special missions are recognised by their exact name, so a different name in the XML
        // never completes here. Each completes once the saved camera or input mode is 0 (default
        // 1).
        if (miss.IsSpecial)
        {
            if (miss.Name == "Play in 'Close' camera mode")
            {
                if (PlayerPrefs.GetInt(Storage.CameraModePrefName, 1) == 0)
                {
                    miss.Finished = 1;

                    PlayerPrefs.SetInt(miss.Name + "_Finished", miss.Finished);
                    GameObject.Find("SocialController").GetComponent<SocialController>().SubmitAchievement(miss.GooglePlayId);
                }
                return;
            }

            if (miss.Name == "Play in 'Tilt' control mode")
            {
                if (PlayerPrefs.GetInt(Storage.InputModePrefName, 1) == 0)
                {
                    miss.Finished = 1;

                    PlayerPrefs.SetInt(miss.Name + "_Finished", miss.Finished);
                    GameObject.Find("SocialController").GetComponent<SocialController>().SubmitAchievement(miss.GooglePlayId);
                }
                return;
            }
        }
    }

    /// <summary>
    /// Set by other code; only coin missions flagged Magnet read it.
    /// </summary>
    public bool MagnetActive
    {
        get 
        {
            return m_magnetActive;
        }
        set
        {
            m_magnetActive = value;
        }
    }

    /// <summary>
    /// Set by other code; only coin missions flagged Flying read it.
    /// </summary>
    public bool WindActive
    {
        get
        {
            return m_windActive;
        }
        set
        {
            m_windActive = value;
        }
    }

    /// <summary>
    /// Same guards and flow as RegisterAction, but with eNone and the run's score, so only score
    /// missions use the value.
    /// </summary>
    public void UpdateScore(float currentScore)
    {
        if ((m_currMissionsIndex > c_maxMissionCount) || (m_charScript != null && m_charScript.m_rewindStarted) || GameManager.s_TutorialPlaying)
        {
            return;
        }
        Mission curr1Miss = m_missionsList[3 * m_currMissionsIndex];
        Mission curr2Miss = m_missionsList[3 * m_currMissionsIndex + 1];
        Mission curr3Miss = m_missionsList[3 * m_currMissionsIndex + 2];

        UpdateMission(curr1Miss, EStatsAction.eNone, currentScore);
        UpdateMission(curr2Miss, EStatsAction.eNone, currentScore);
        UpdateMission(curr3Miss, EStatsAction.eNone, currentScore);

        UpdateMissionsIndex();
    }

	/// <summary>
	/// Reloads Finished and IsSkipped from prefs, so a finish saved there by any path counts here.
	/// It then advances only when all three missions of the group are finished.
	/// </summary>
	private void UpdateMissionsIndex () 
	{
        if (m_currMissionsIndex > c_maxMissionCount)
        {
            return;
        }
        Mission mission = m_missionsList[3 * m_currMissionsIndex];
        Mission mission2 = m_missionsList[3 * m_currMissionsIndex + 1];
        Mission mission3 = m_missionsList[3 * m_currMissionsIndex + 2];

        // A null entry is logged and ends the check without advancing.
        if (mission == null)
        {
            Debug.Log("mission 1 is null");
            return;
        }

        if (mission2 == null)
        {
            Debug.Log("mission 2 is null");
            return;
        }

        if (mission3 == null)
        {
            Debug.Log("mission 3 is null");
            return;
        }

        mission.Finished = PlayerPrefs.GetInt(mission.Name + "_Finished");
        mission.IsSkipped = PlayerPrefs.GetInt(mission.Name + "_Skipped");

        mission2.Finished = PlayerPrefs.GetInt(mission2.Name + "_Finished");
        mission2.IsSkipped = PlayerPrefs.GetInt(mission2.Name + "_Skipped");

        mission3.Finished = PlayerPrefs.GetInt(mission3.Name + "_Finished");
        mission3.IsSkipped = PlayerPrefs.GetInt(mission3.Name + "_Skipped");

        if (mission.Finished == 1 && mission2.Finished == 1 && mission3.Finished == 1)
        {
            // For example, finishing group 0 sets index 1 and GlobalMultiplier 2. After group 38
            // the index becomes 39 and nothing more is published.
            ++m_currMissionsIndex;
            PlayerPrefs.SetInt("CurrentMissionsIndex", m_currMissionsIndex);
            PlayerPrefs.SetInt("GlobalMultiplier", m_currMissionsIndex + 1);

            if (m_currMissionsIndex > c_maxMissionCount)
            {
                return;
            }
            mission = m_missionsList[3 * m_currMissionsIndex];
            if (mission == null)
            {
                Debug.Log("new mission 1 is null");
                return;
            }
            PlayerPrefs.SetString("CurrentMission1", mission.Name);
            PlayerPrefs.SetInt(mission.Name + "_Skip", mission.SkipPrice);
            PlayerPrefs.SetString(mission.Name + "_Action", mission.Action);
            PlayerPrefs.SetString(mission.Name + "_PlayId", mission.GooglePlayId);

            mission2 = m_missionsList[3 * m_currMissionsIndex + 1];
            if (mission2 == null)
            {
                Debug.Log("new mission 2 is null");
                return;
            }
            PlayerPrefs.SetString("CurrentMission2", mission2.Name);
            PlayerPrefs.SetInt(mission2.Name + "_Skip", mission2.SkipPrice);
            PlayerPrefs.SetString(mission2.Name + "_Action", mission2.Action);
            PlayerPrefs.SetString(mission2.Name + "_PlayId", mission2.GooglePlayId);

            mission3 = m_missionsList[3 * m_currMissionsIndex + 2];
            if (mission3 == null)
            {
                Debug.Log("new mission 3 is null");
                return;
            }
            PlayerPrefs.SetString("CurrentMission3", mission3.Name);
            PlayerPrefs.SetInt(mission3.Name + "_Skip", mission3.SkipPrice);
            PlayerPrefs.SetString(mission3.Name + "_Action", mission3.Action);
            PlayerPrefs.SetString(mission3.Name + "_PlayId", mission3.GooglePlayId);

            // Raising the flag after an advance freezes all score missions until Start or a rewind
            // clears it.
            m_missionsChanged = true;
        }
    }
}
