// Stand-in for Firebase Realtime Database (Firebase.Database): an in-memory tree (Dictionary<string, object>, long, double, string, bool) kept in one JSON file under persistentDataPath; tasks are completed System.Threading.Tasks.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.Database
{
    public class DatabaseException : Exception
    {
        public DatabaseException(string message) : base(message) { }
    }

    public sealed class FirebaseDatabase
    {
        static FirebaseDatabase instance;
        internal static readonly object gate = new object();
        public static FirebaseDatabase DefaultInstance
        {
            // The tree is loaded from a local file, and the database URL set on FirebaseApp is
            // never read here, unlike the SDK, which connects to the app's configured database.
            get { lock (gate) return instance ?? (instance = new FirebaseDatabase()); }
        }

        readonly string file;
        internal Dictionary<string, object> root;

        FirebaseDatabase()
        {
            file = Path.Combine(Application.persistentDataPath, "firebase_database.json");
            root = File.Exists(file) ? FromJson(JsonDocument.Parse(File.ReadAllText(file)).RootElement) as Dictionary<string, object> : null;
            if (root == null) root = new Dictionary<string, object>();
        }

        public DatabaseReference RootReference { get { return new DatabaseReference(this, new string[0]); } }
        /// <summary>
        /// Path keys are not checked here, unlike the SDK, which throws on keys holding '.', '#',
        /// '$', '[' or ']'.
        /// </summary>
        public DatabaseReference GetReference(string path) { return new DatabaseReference(this, DatabaseReference.Split(path)); }

        internal object Read(string[] path)
        {
            object node = root;
            foreach (string key in path)
            {
                var d = node as Dictionary<string, object>;
                if (d == null || !d.TryGetValue(key, out node)) return null;
            }
            return node;
        }

        // Writes a value (null removes it); empty objects vanish, as on the server.
        internal void Write(string[] path, object value)
        {
            value = Normalize(value);
            if (path.Length == 0) { root = value as Dictionary<string, object> ?? new Dictionary<string, object>(); Save(); return; }
            var parents = new List<Dictionary<string, object>> { root };
            for (int i = 0; i < path.Length - 1; i++)
            {
                Dictionary<string, object> d = parents[i];
                if (!(d.TryGetValue(path[i], out object next) && next is Dictionary<string, object>))
                {
                    if (value == null) { Save(); return; }
                    d[path[i]] = next = new Dictionary<string, object>();
                }
                parents.Add((Dictionary<string, object>)next);
            }
            if (value == null) parents[path.Length - 1].Remove(path[path.Length - 1]);
            else parents[path.Length - 1][path[path.Length - 1]] = value;
            for (int i = path.Length - 1; i > 0; i--)
                if (parents[i].Count == 0) parents[i - 1].Remove(path[i - 1]);
            Save();
        }

        /// <summary>
        /// Every write rewrites the whole file at once, whereas the SDK sends writes to the server.
        /// </summary>
        void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, JsonSerializer.Serialize(root));
        }

        // A deep copy in the SDK's types: objects as Dictionary<string, object>, whole numbers long, other numbers double.
        internal static object Normalize(object v)
        {
            switch (v)
            {
                case null: return null;
                case string s: return s;
                case bool b: return b;
                case long or int or short or byte or uint or sbyte or ushort: return Convert.ToInt64(v);
                case ulong u: return (long)u;
                case float or double or decimal:
                    double dbl = Convert.ToDouble(v);
                    return dbl == Math.Floor(dbl) && Math.Abs(dbl) < 9e15 ? (object)(long)dbl : dbl;
                case System.Collections.IDictionary map:
                    var d = new Dictionary<string, object>();
                    foreach (System.Collections.DictionaryEntry e in map)
                    {
                        object c = Normalize(e.Value);
                        if (c != null) d[e.Key.ToString()] = c;
                    }
                    return d.Count == 0 ? null : d;
                case System.Collections.IEnumerable list:
                    var l = new Dictionary<string, object>();
                    int i = 0;
                    foreach (object item in list) { object c = Normalize(item); if (c != null) l[(i).ToString()] = c; i++; }
                    return l.Count == 0 ? null : l;
                default: return v.ToString();
            }
        }

        static object FromJson(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => FromJson(p.Value));
                case JsonValueKind.Array: return e.EnumerateArray().Select(FromJson).ToList();
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.TryGetInt64(out long l) ? (object)l : e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }
    }

    public class Query
    {
        internal readonly FirebaseDatabase db;
        internal readonly string[] path;
        internal string orderBy;
        internal double? startAt;
        internal int? limitToLast;

        internal Query(FirebaseDatabase db, string[] path) { this.db = db; this.path = path; }

        Query With(Action<Query> change)
        {
            var q = new Query(db, path) { orderBy = orderBy, startAt = startAt, limitToLast = limitToLast };
            change(q);
            return q;
        }

        public Query OrderByChild(string path) { return With(q => q.orderBy = path); }
        public Query StartAt(double value) { return With(q => q.startAt = value); }
        public Query LimitToLast(int limit) { return With(q => q.limitToLast = limit); }

        public Task<DataSnapshot> GetValueAsync()
        {
            // The task is already complete when returned, unlike the SDK, whose task completes
            // only after the data has been loaded.
            lock (FirebaseDatabase.gate) return Task.FromResult(Snapshot());
        }

        internal DataSnapshot Snapshot()
        {
            string key = path.Length == 0 ? null : path[path.Length - 1];
            object value = FirebaseDatabase.Normalize(db.Read(path));
            var map = value as Dictionary<string, object>;
            if (map == null) return new DataSnapshot(key, value, null);
            IEnumerable<KeyValuePair<string, object>> kids = map.OrderBy(kv => kv.Key, StringComparer.Ordinal);
            if (orderBy != null)
            {
                kids = kids.OrderBy(kv => Rank(Child(kv.Value))).ThenBy(kv => Child(kv.Value), Comparer<object>.Create(Compare));
                if (startAt.HasValue) kids = kids.Where(kv => Rank(Child(kv.Value)) > 2 || (Rank(Child(kv.Value)) == 2 && Convert.ToDouble(Child(kv.Value)) >= startAt.Value));
            }
            var list = kids.ToList();
            if (limitToLast.HasValue && list.Count > limitToLast.Value) list = list.Skip(list.Count - limitToLast.Value).ToList();
            var result = list.ToDictionary(kv => kv.Key, kv => kv.Value);
            return new DataSnapshot(key, result.Count == 0 ? null : result, list.Select(kv => new DataSnapshot(kv.Key, kv.Value, null)).ToList());
        }

        object Child(object node)
        {
            foreach (string k in DatabaseReference.Split(orderBy))
            {
                var d = node as Dictionary<string, object>;
                if (d == null || !d.TryGetValue(k, out node)) return null;
            }
            return node;
        }

        // The server's order: missing, false, true, numbers, strings, objects.
        static int Rank(object v) { return v == null ? 0 : v is bool ? 1 : v is long || v is double ? 2 : v is string ? 3 : 4; }

        static int Compare(object a, object b)
        {
            if (a is bool x && b is bool y) return x.CompareTo(y);
            if (Rank(a) == 2 && Rank(b) == 2) return Convert.ToDouble(a).CompareTo(Convert.ToDouble(b));
            if (a is string s && b is string t) return string.CompareOrdinal(s, t);
            return 0;
        }
    }

    public sealed class DatabaseReference : Query
    {
        internal DatabaseReference(FirebaseDatabase db, string[] path) : base(db, path) { }

        internal static string[] Split(string path) { return (path ?? "").Split('/', StringSplitOptions.RemoveEmptyEntries); }

        public DatabaseReference Child(string pathString) { return new DatabaseReference(db, path.Concat(Split(pathString)).ToArray()); }

        public Task RemoveValueAsync()
        {
            lock (FirebaseDatabase.gate) db.Write(path, null);
            // Already complete, whereas the SDK's task completes only once the removal has been
            // committed on the server.
            return Task.CompletedTask;
        }

        // Runs the handler once on the stored value; an abort fails the task, as the SDK does.
        public Task<DataSnapshot> RunTransaction(Func<MutableData, TransactionResult> transaction)
        {
            lock (FirebaseDatabase.gate)
            {
                var data = new MutableData(FirebaseDatabase.Normalize(db.Read(path)));
                TransactionResult result;
                try { result = transaction(data); }
                catch (Exception e) { return Task.FromException<DataSnapshot>(e); }
                if (result == null || !result.success)
                    return Task.FromException<DataSnapshot>(new DatabaseException("The transaction was aborted, because the transaction function returned an abort."));
                db.Write(path, data.Value);
                return Task.FromResult(new DatabaseReference(db, path).Snapshot());
            }
        }
    }

    public class DataSnapshot
    {
        readonly List<DataSnapshot> children;
        internal DataSnapshot(string key, object value, List<DataSnapshot> children) { Key = key; Value = value; this.children = children; }

        public string Key { get; }
        public object Value { get; }

        public IEnumerable<DataSnapshot> Children
        {
            get
            {
                if (children != null) return children;
                var d = Value as Dictionary<string, object>;
                if (d == null) return new DataSnapshot[0];
                return d.OrderBy(kv => kv.Key, StringComparer.Ordinal).Select(kv => new DataSnapshot(kv.Key, kv.Value, null)).ToList();
            }
        }
    }

    public class MutableData
    {
        internal MutableData(object value) { Value = value; }
        public object Value { get; set; }
    }

    public class TransactionResult
    {
        internal bool success;
        /// <summary>
        /// resultData is ignored in this stub: the value written is whatever the handler left in
        /// the MutableData it was given, whereas the SDK commits the data passed here.
        /// </summary>
        public static TransactionResult Success(MutableData resultData) { return new TransactionResult { success = true }; }
        public static TransactionResult Abort() { return new TransactionResult(); }
    }
}
