/*
 * Holds one leaderboard entry: score, display name, avatar URL and a timestamp, with the player id
 * kept apart from the serialized fields.
 */
using UnityEngine;
using System;
using H.Common.Utils;

namespace H.Framework.Leaderboards {

    [System.Serializable]
    public class ScoreNode {

        public string UID {
            get {
                return uid;
            }
        }
        public DateTime StampDate {
            get {
                return TimeConverter.GetDate(timestamp);
            }
        }
        public long score;
        public long timestamp;
        public string displayName;
        public string avatarUrl;

        /// <summary>
        /// NonSerialized keeps the id out of serialized copies; in the database it is the node key
        /// instead.
        /// </summary>
        [NonSerialized]
        private string uid;

        public ScoreNode() {
        }

        public ScoreNode(long score) {
            this.score = score;
            this.displayName = string.Empty;
            this.uid = string.Empty;
            this.avatarUrl = string.Empty;
            timestamp = Timestamp();
        }

        public ScoreNode(long score, string displayName, string avatarUrl, string uid) {
            this.score = score;
            this.displayName = displayName;
            this.uid = uid;
            this.avatarUrl = avatarUrl;
            timestamp = Timestamp();
        }

        public ScoreNode(long score, string displayName, string avatarUrl, long timestamp, string uid) {
            this.score = score;
            this.displayName = displayName;
            this.uid = uid;
            this.avatarUrl = avatarUrl;
            this.timestamp = timestamp;
        }

        private long Timestamp() {
            // Gives whole seconds of local time since the start of year 1 in DateTime ticks;
            // integer division drops any fraction.
            return DateTime.Now.Ticks / TimeSpan.TicksPerSecond;
        }
    }
}
