/*
 * Holds the player's persistent state: settings, hint count, the last page per pack, the last
 * level with its cell-index lists, and completed levels keyed as "pack-number" strings. Progress
 * figures are derived from this state, using the current pack and level total read from
 * Main.Instance. Commit writes the save to save.json through Main.SaveGame. The toggles commit
 * first and then ask SoundController to apply the new state.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Controllers;
using Gamelogic;
using UnityEngine;
using System.Linq;

namespace Assets.Scripts.Domain
{
    public class Save
    {

        public bool isMusicOff;
        public bool isSoundOff;
        public int hints = 10;
        public bool isRateRequestOff;
        public bool isAdsOff;
        public bool isRotate30;

        public Dictionary<string, int> lastPages = new Dictionary<string, int>();

        public string lastLevelPlayed;

        public List<int> lastLevelPlayedCellIndexes;
        public List<int> lastLevelFixedCellIndexes;

        public HashSet<string> events = new HashSet<string>();
        public int gamesPlayed;
        public DateTime lastTimeGotFreeDate;
        /// <summary>
        /// True once more than 24 hours have passed since lastTimeGotFreeDate; a never-set default
        /// date gives a huge span, so it is true.
        /// </summary>
        public bool HasFree
        {
            get
            {
                var totalHours = (DateTime.UtcNow - lastTimeGotFreeDate).TotalHours;
                Debug.Log(totalHours);
                return totalHours > 24;
            }
        }

        public string LastComplete
        {
            get { return completed.IsEmpty() ? "JustStarted" : completed.Last().Key; }
        }

        /// <summary>
        /// Highest level number completed in the current pack, e.g. keys "2-5" and "2-12" with pack
        /// 2 give 12; 0 when none.
        /// </summary>
        public int BiggestComplete
        {
            get
            {
                return
                    CompletedOfCurrentPack.IsEmpty() ? 0 :
                        CompletedOfCurrentPack.Max(pair => GetNumber(pair));
            }
        }

        public List<KeyValuePair<string, LevelState>> CompletedOfCurrentPack
        {

            get
            {
                return GetCompletedOfPack(Main.Instance.loadPack).ToList();
            }
        }

        /// <summary>
        /// Matches keys by their leading pack-number text.
        /// </summary>
        public IEnumerable<KeyValuePair<string, LevelState>> GetCompletedOfPack(int loadPack)
        {
            return completed.Where(pair => pair.Key.StartsWith(loadPack.ToString()));
        }

        /// <summary>
        /// Expects keys shaped "pack-number"; a key without a '-' makes the index throw.
        /// </summary>
        private int GetNumber(KeyValuePair<string, LevelState> pair)
        {
            return int.Parse(pair.Key.Split('-')[1]);
        }

        /// <summary>
        /// Completed count as a share of all levels, e.g. 30 of 120 gives 25, clamped to 0–100.
        /// </summary>
        public int CompletedPercent
        {
            get
            {
                return (int) Mathf.Clamp((float)completed.Count / Main.Instance.jsonMeta.LevelsTotal * 100, 0,100);
            }
        }

        public bool HasLastLevel
        {
            get { return !string.IsNullOrEmpty(lastLevelPlayed); }
        }

        public Dictionary<string,LevelState> completed = new Dictionary<string, LevelState>();
        /// <summary>
        /// Does nothing when Main.Instance is null, and writes Main.Instance.save rather than this
        /// instance directly.
        /// </summary>
        public void Commit()
        {
            if (Main.Instance == null) return;
            Main.SaveGame(Main.Instance.save, "save.json");
        }

        /// <summary>
        /// Keeps the saved cell indexes when the same level is reopened and clears them when
        /// switching levels; levelName must not be null, because Equals is called on it.
        /// </summary>
        public void SetLastLevel(string levelName)
        {
            var isSameLevelSaved = levelName.Equals(lastLevelPlayed);
            lastLevelPlayed = levelName;
            if (isSameLevelSaved)
            {
                return;
            }
            //reset the states
            lastLevelPlayedCellIndexes = null;
            lastLevelFixedCellIndexes = null;
        }

        /// <summary>
        /// Remove-then-add overwrites any earlier page for the pack, whose number is used as a
        /// string key.
        /// </summary>
        public void SetLastPage(int loadPack, int page)
        {
            if (lastPages.ContainsKey(loadPack.ToString()))
            {
                lastPages.Remove(loadPack.ToString());
            }
            lastPages.Add(loadPack.ToString(), page);
        }


        /// <summary>
        /// Packs with no stored page start at page 0.
        /// </summary>
        public int GetLastPage(int loadPack)
        {
            if (lastPages.ContainsKey(loadPack.ToString()))
            {
                return lastPages[loadPack.ToString()];
            }
            return 0;
        }

        /// <summary>
        /// The flag is saved before SoundController is told to apply the change.
        /// </summary>
        public void ToggleMusic()
        {
            isMusicOff = !isMusicOff;
            Commit();
            Singleton<SoundController>.Instance.UpdateMusicState();

        }
        public void ToggleSound()
        {
            isSoundOff = !isSoundOff;
            Commit();
            Singleton<SoundController>.Instance.UpdateSoundState();
        }
    }
}
