using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace DigIt {
    /// <summary>
    /// The stages and their levels, read from StreamingAssets/localdb.json; solved levels are kept in
    /// PlayerPrefs.
    /// </summary>
    [Serializable]
    public class LocalDB {
        /// <summary>
        /// The data version this build reads; a stage that needs a newer one asks for an update.
        /// </summary>
        public const int VERSION = 1;

        [Serializable]
        public class Stage {
            public int stage_id;
            public string title;
            public int state;
            public long release;
            public int version;
            public int theme;
            public List<int> levels;

            public int SecondsTilRelease () {
                return (int)Math.Max(0, release - DateTimeOffset.UtcNow.ToUnixTimeSeconds());
            }
        }

        public List<Stage> stages;

        public static LocalDB Load () {
            return JsonUtility.FromJson<LocalDB>(File.ReadAllText(Path.Combine(Application.streamingAssetsPath, "localdb.json")));
        }

        public int GetNumberOfStageLevels () {
            int count = 0;
            foreach (Stage stage in stages) {
                if (stage.SecondsTilRelease() == 0) count += stage.levels.Count;
            }
            return count;
        }

        public int GetNumberOfSolvedLevels () {
            int count = 0;
            foreach (Stage stage in stages) {
                if (stage.SecondsTilRelease() == 0) count += stage.levels.FindAll(IsLevelSolved).Count;
            }
            return count;
        }

        /// <summary>
        /// The id of the next stage once every level of the stage before it is solved, each stage
        /// reported once; 0 when none.
        /// </summary>
        public int NextStageWillBeUnlocked () {
            for (int i = 1; i < stages.Count; i++) {
                string key = "stage_unlocked_" + stages[i].stage_id;
                if (IsStageSolved(stages[i - 1]) && PlayerPrefs.GetInt(key, 0) == 0) {
                    PlayerPrefs.SetInt(key, 1);
                    return stages[i].stage_id;
                }
            }
            return 0;
        }

        public Stage GetStageForLevel (int level_id) {
            return stages.Find(s => s.levels.Contains(level_id));
        }

        public int GetStageIDforLevel (int level_id) {
            Stage stage = GetStageForLevel(level_id);
            return stage == null ? 0 : stage.stage_id;
        }

        public bool IsStageLocked (Stage stage) {
            int i = stages.IndexOf(stage);
            return i > 0 && !IsStageSolved(stages[i - 1]);
        }

        bool IsStageSolved (Stage stage) {
            return stage.levels.TrueForAll(IsLevelSolved);
        }

        public bool IsLevelSolved (int level_id) {
            return PlayerPrefs.GetInt("solved_" + level_id, 0) == 1;
        }

        public bool IsLevelUnlocked (int level_id) {
            Stage stage = GetStageForLevel(level_id);
            int i = stage.levels.IndexOf(level_id);
            return IsLevelSolved(level_id) || (i == 0 ? !IsStageLocked(stage) : IsLevelSolved(stage.levels[i - 1]));
        }

        /// <summary>
        /// True on the first solve of the level.
        /// </summary>
        public bool SetLevelSolved (int level_id) {
            if (IsLevelSolved(level_id)) {
                return false;
            }
            PlayerPrefs.SetInt("solved_" + level_id, 1);
            return true;
        }

        /// <summary>
        /// The next level in stage order; the same level after the last one.
        /// </summary>
        public int GetNextLevel (int level_id) {
            List<int> levels = new List<int>();
            foreach (Stage stage in stages) {
                levels.AddRange(stage.levels);
            }
            int i = levels.IndexOf(level_id);
            return i + 1 < levels.Count ? levels[i + 1] : level_id;
        }
    }

    /// <summary>
    /// The player's current level and solutions, kept in PlayerPrefs.
    /// </summary>
    public class PlayerData {
        readonly int firstLevel;

        public PlayerData (int firstLevel) {
            this.firstLevel = firstLevel;
        }

        public int level_id {
            get { return PlayerPrefs.GetInt("level_id", firstLevel); }
            set { PlayerPrefs.SetInt("level_id", value); }
        }

        public int solutions {
            get { return PlayerPrefs.GetInt("solutions", 0); }
            set { PlayerPrefs.SetInt("solutions", value); }
        }
    }
}
