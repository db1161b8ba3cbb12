/*
 * Reads, writes and deletes player scores under per-board paths in the Firebase Realtime Database
 * and hands results to callbacks set through the handler properties. Fetches order a board's
 * children by "score" and take the top N, optionally from a starting score, then reverse them so
 * the highest score comes first. The result is kept in one cache entry whose key encodes the path
 * and the query, and a repeat of the same query is answered from it without a database call. Score
 * writes run as a transaction on the player's node; when it completes, the cache is cleared on
 * success and the board is fetched again. Every continuation is scheduled on the synchronization
 * context current at the call, in Unity the main thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Firebase.Database;
using H.Framework.Utils;
using UnityEngine;
using UnityEngine.Events;



namespace H.Framework.Leaderboards {

    /// <summary>
    /// Leaderboard service backed by the Firebase Realtime Database. Holds one cached ranked list,
    /// keyed by the query (board path, limit and starting score) that fetched it.
    /// </summary>
    internal class FirebaseLeaderboard : MonoBehaviour, ILeaderboardService {

        /// <summary>
        /// Receives each fetched list with the game name passed to the fetch; both the cache path
        /// and the database path call it.
        /// </summary>
        private UnityAction<List<ScoreNode>, string> onLeaderboardGetHandler;
        public UnityAction<long> GetBestScoreHandler {
            get {
                return onBestScoreGetHandler;
            }
            set {
                onBestScoreGetHandler = value;
            }
        }

        public UnityAction<List<ScoreNode>, string> GetLeaderboardHandler {
            get {
                return onLeaderboardGetHandler;
            }
            set {
                onLeaderboardGetHandler = value;
            }
        }

        /// <summary>
        /// Receives the best score from GetBestScore, or 0 when the player has no entry.
        /// </summary>
        private UnityAction<long> onBestScoreGetHandler;
        /// <summary>
        /// Error callback used by both the leaderboard and best-score continuations.
        /// </summary>
        private UnityAction<string> onLeaderboardGetErrorHandler;

        /// <summary>
        /// One DatabaseReference per built path, created on first use and reused afterwards.
        /// </summary>
        private Dictionary<string, DatabaseReference> leaderboardReferences = new Dictionary<string, DatabaseReference>();

        /// <summary>
        /// The key is the cache key of the query that filled it, or empty when nothing is cached;
        /// the same list instance is kept for the object's life and refilled in place.
        /// </summary>
        private KeyValuePair<string, List<ScoreNode>> cachedLeaderboard = new KeyValuePair<string, List<ScoreNode>>(string.Empty, new List<ScoreNode>());

        /// <summary>
        /// Guards InitLeaderboard so the database is initialized once per component.
        /// </summary>
        private bool leaderboardsInitialized;

        public void SetScore(string gameName, long score, string uid, string displayName, string avatarUrl, string gameMode, string leaderboard) {
            // Scores below 1 fail IsNewHighscore(1, score) and are not sent: 0 is dropped, while 1
            // goes on to the transaction.
            InitLeaderboard();
            ScoreNode scoreNode = new ScoreNode(score, displayName, avatarUrl, uid);
            if(IsNewHighscore(1, score)){
                SetScore(uid, scoreNode, LeaderboardsPathBuilder.BuildPath(gameName, gameMode, leaderboard), gameName);
            }
        }

        public void RemoveScore(string gameName, string UId, string mode, string leaderboard) {
            InitLeaderboard();
            DatabaseReference reference = PrepareLeaderboard(gameName, mode, leaderboard, null);
            // The delete is issued without awaiting, and its outcome is not observed.
            reference.Child(UId).RemoveValueAsync();
            // The entry is dropped from a cached list of this board, whatever its limit or
            // starting score.
            if (cachedLeaderboard.Key.StartsWith(LeaderboardsPathBuilder.BuildPath(gameName, mode, leaderboard) + "/")) {
                // Removing inside the foreach works only because the loop breaks right after,
                // before the enumerator moves on.
                foreach (ScoreNode n in cachedLeaderboard.Value) {
                    if (n.UID == UId) {
                        cachedLeaderboard.Value.Remove(n);
                        break;
                    }
                }
            }
        }

        public void GetBestScore(string gameName, string mode, string leaderboard, string uid) {
            DatabaseReference reference = PrepareLeaderboard(gameName, mode, leaderboard, null);
            // Reads only the player's own child node; the result goes to HandleGetBestScore on the
            // captured context.
            reference.Child(uid).GetValueAsync().ContinueWith(HandleGetBestScore, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void UpdateCacheNode(ScoreNode node) {
            int nodeIndex = cachedLeaderboard.Value.FindIndex(q => q.UID == node.UID);
            if(nodeIndex >= 0){
                cachedLeaderboard.Value[nodeIndex] = node;
            }
        }

        /// <summary>
        /// Serves the cached list when it came from this query and is non-empty. Otherwise it
        /// empties the cache so that the caller goes to the database.
        /// </summary>
        private bool TryGetOrClearCachedLeaderboard(string gameName, string cacheKey) {
            // An empty cached list counts as a miss, so an empty board is fetched again on each
            // call.
            if (cachedLeaderboard.Key.Equals(cacheKey) && cachedLeaderboard.Value.Count > 0) {
                // The handler gets the cached list instance itself, which later
                // ClearCachedLeaderboard or SaveCachedLeaderboard calls empty and refill in place.
                HUtils.DispatchHandler(onLeaderboardGetHandler, cachedLeaderboard.Value, gameName);
                return true;
            }
            ClearCachedLeaderboard();
            return false;
        }

        private void ClearCachedLeaderboard() {
            // KeyValuePair is immutable, so the key is reset by building a new pair around the
            // same list.
            cachedLeaderboard = new KeyValuePair<string, List<ScoreNode>>(string.Empty, cachedLeaderboard.Value);
            cachedLeaderboard.Value.Clear();
        }

        private void SaveCachedLeaderboard(string cacheKey, List<ScoreNode> nodes) {
            cachedLeaderboard = new KeyValuePair<string, List<ScoreNode>>(cacheKey, cachedLeaderboard.Value);
            cachedLeaderboard.Value.Clear();
            cachedLeaderboard.Value.AddRange(nodes);
        }

        public void GetLeaderboard(string gameName, string mode, string leaderboard, int entriesLimit, UnityAction<string> errorHandler) {
            string targetLeaderboard = LeaderboardsPathBuilder.BuildPath(gameName, mode, leaderboard);
            GetLeaderboard(gameName, targetLeaderboard, entriesLimit, errorHandler);
        }

        private void GetLeaderboard(string gameName, string targetLeaderboard, int entriesLimit, UnityAction<string> errorHandler) {
            // Example: path "leaderboards/g/m/b" with a limit of 10 gives the key
            // "leaderboards/g/m/b/10".
            string cacheKey = targetLeaderboard + "/" + entriesLimit;
            if (!TryGetOrClearCachedLeaderboard(gameName, cacheKey)) {
                DatabaseReference reference = PrepareLeaderboard(targetLeaderboard, errorHandler);
                // LimitToLast on a score ordering keeps the highest entriesLimit scores, returned
                // lowest first.
                Query dataQuery = reference.OrderByChild("score").LimitToLast(entriesLimit);
                dataQuery.GetValueAsync().ContinueWith(task => HandleGetLeaderboard(task, gameName, cacheKey), TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        public void GetLeaderboard(string gameName, string mode, string leaderboard, long fromScore, int entriesCount, UnityAction<string> errorHandler) {
            // The starting score sits between the path and the count, so fromScore 100 with count
            // 10 gives ".../100/10", which never equals a limit-only key.
            string cacheKey = LeaderboardsPathBuilder.BuildPath(gameName, mode, leaderboard) + "/" + fromScore + "/" + entriesCount;
            if (!TryGetOrClearCachedLeaderboard(gameName, cacheKey)) {
            DatabaseReference reference = PrepareLeaderboard(gameName, mode, leaderboard, errorHandler);
            // StartAt keeps scores at or above fromScore, and of those the top entriesCount are
            // returned.
            Query dataQuery = reference.OrderByChild("score").StartAt(fromScore).LimitToLast(entriesCount);
                dataQuery.GetValueAsync().ContinueWith(task => HandleGetLeaderboard(task, gameName, cacheKey), TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        private DatabaseReference PrepareLeaderboard(string gameName, string mode, string leaderboard, UnityAction<string> errorHandler) {
            string targetLeaderboard = LeaderboardsPathBuilder.BuildPath(gameName, mode, leaderboard);
            return PrepareLeaderboard(targetLeaderboard, errorHandler);
        }

        private DatabaseReference PrepareLeaderboard(string targetLeaderboard, UnityAction<string> errorHandler) {
            InitLeaderboard();
            // Stored before the request is issued so the continuations can report to it; a later
            // call replaces it for any request still in flight.
            onLeaderboardGetErrorHandler = errorHandler;
            Debug.LogFormat("Path: {0}", targetLeaderboard);
            if (!leaderboardReferences.ContainsKey(targetLeaderboard)) {
                leaderboardReferences.Add(targetLeaderboard, FirebaseDatabase.DefaultInstance.GetReference(targetLeaderboard));
            }
            return leaderboardReferences[targetLeaderboard];
        }

        private bool IsNewHighscore(long oldHighscore, long newScore) {
            // Equal scores count as new, so a repeat of the stored score rewrites the entry.
            return newScore >= oldHighscore;
        }

        private void SetScore(string uid, ScoreNode scoreNode, string targetLeaderboard, string gameName) {
            // There is no InitLeaderboard call here; the public SetScore runs it before calling
            // in.
            if (!leaderboardReferences.ContainsKey(targetLeaderboard)) {
                leaderboardReferences.Add(targetLeaderboard, FirebaseDatabase.DefaultInstance.GetReference(targetLeaderboard));
            }

            // The transaction reads and writes the player's node atomically. The callback may run
            // more than once if the node changes concurrently, so it must stay free of side
            // effects.
            leaderboardReferences[targetLeaderboard].Child(uid).RunTransaction(data => {
                var result = data.Value as Dictionary<string, object>;
                if (result == null) {
                    result = new Dictionary<string, object>();
                }
                if (result.ContainsKey("score")) {
                    // Example: with 500 stored, a new 500 is written with its own timestamp, while
                    // a new 400 aborts and leaves the node unchanged.
                    if (IsNewHighscore((long)result["score"], scoreNode.score)){
                        ApplyScore(scoreNode, data);
                    }else {
                        return TransactionResult.Abort();
                    }
                }else{
                    ApplyScore(scoreNode, data);
                }
            return TransactionResult.Success(data);
            }).ContinueWith(task => {
                // Once the transaction has ended, on the main thread: a written score empties the
                // cache, so the refetch returns the list with it.
                if (task.Status == TaskStatus.RanToCompletion) {
                    ClearCachedLeaderboard();
                }
                // The refetch runs whether or not the write happened. With the default limit and a
                // non-empty cache of that key still in place, it is answered from the cache, and
                // it sets the stored error handler to null.
                GetLeaderboard(gameName, targetLeaderboard, LeaderboardConsts.DEFAULT_ENTRIES_LIMIT, null);
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void ApplyScore(ScoreNode scoreNode, MutableData data) {
            Dictionary<string, object> val = new Dictionary<string, object>();
            // The uid is not stored in the value; it is the node's key, which CreateScoreNode
            // reads back from the snapshot key.
            val.Add("score", scoreNode.score);
            val.Add("timestamp", scoreNode.timestamp);
            val.Add("displayName", scoreNode.displayName);
            val.Add("avatarUrl", scoreNode.avatarUrl);
            data.Value = val;
        }

        private void HandleSetRawJsonValue(Task task) {
            HUtils.HandleTaskError(task, HandleOnPostNewHighscoreError, "Add new highscore faulted: {0}", "Add new highscore canceled: {0}");
        }

        private void HandleOnPostNewHighscoreError(string errorMessage) {
            Debug.LogErrorFormat("Posting new highscore failure {0}", errorMessage);
        }

        private void HandleGetLeaderboard(Task<DataSnapshot> task, string gameName, string cacheKey) {
            if (HUtils.HandleTaskError(task, onLeaderboardGetErrorHandler, "Firebase Leaderboard Faulted: {0}", "Firebase Leaderboard Canceled: {0}")) {
                return;
            }
            ProcessLeaderboardSnapshot(task.Result, gameName, cacheKey);
        }

        private void ProcessLeaderboardSnapshot(DataSnapshot snapshot, string gameName, string cacheKey) {
            List<ScoreNode> nodes = new List<ScoreNode>();
            foreach (DataSnapshot childSnapshot in snapshot.Children) {
                // Each child is cast to a dictionary, so every child of the board node must be an
                // object with fields.
                Dictionary<string, object> source = (Dictionary<string, object>)childSnapshot.Value;
                ScoreNode node = CreateScoreNode(source, childSnapshot.Key);

                nodes.Add(node);
            }

            // Reversing puts the highest score first: scores arriving as 10, 40, 70 are handed out
            // as 70, 40, 10.
            nodes.Reverse();
            // The cache copies the nodes into its own list, so the dispatched list is separate
            // from the cached one.
            SaveCachedLeaderboard(cacheKey, nodes);
            HUtils.DispatchHandler(onLeaderboardGetHandler, nodes, gameName);
        }

        private ScoreNode CreateScoreNode(Dictionary<string, object> source, string uid) {
            // Missing fields get defaults: score 0, name "no_name", avatar "-1" and timestamp -1.
            long score = GetLongFromDict(source, "score", 0);
            string displayName = GetStringFromDict(source, "displayName", "no_name");
            string avatarUrl = GetStringFromDict(source, "avatarUrl", "-1");
            long timestamp = GetLongFromDict(source, "timestamp");
            return new ScoreNode(score, displayName, avatarUrl, timestamp, uid);
        }

        private long GetLongFromDict(Dictionary<string, object> dict, string key, long defValue = -1) {
            if (dict.ContainsKey(key)) {
                // The value is unboxed as long, so a stored number boxed as another numeric type
                // throws InvalidCastException.
                return (long)dict[key];
            }

            return defValue;
        }

        private string GetStringFromDict(Dictionary<string, object> dict, string key, string defValue = "") {
            if (dict.ContainsKey(key)) {
                return (string)dict[key];
            }

            return defValue;
        }

        private void HandleGetBestScore(Task<DataSnapshot> task) {
            if (HUtils.HandleTaskError(task, onLeaderboardGetErrorHandler, "Firebase Leaderboard Faulted: {0}", "Firebase Leaderboard Canceled: {0}")) {
                return;
            }
            ProcessBestScoreSnapshot(task.Result);
        }

        private void ProcessBestScoreSnapshot(DataSnapshot snapshot) {
            // If the player has no entry, snapshot.Value is null and the best score is 0.
            Dictionary<string, object> source = (Dictionary<string, object>)snapshot.Value;
            // An existing entry must contain "score", or the indexer throws.
            long score = source == null ? 0 : (long)source["score"];

            if(onBestScoreGetHandler != null){
                onBestScoreGetHandler(score);
            }
        }

        private void InitLeaderboard() {
            if (!leaderboardsInitialized) {
                HFramework.Database.Initialize();
                leaderboardsInitialized = true;
            }
        }
    }
}
