// A small working replacement of the Firebase Realtime Database (Firebase.Database): a real tree kept in
// firebase.json in the working directory, read and saved on every call, so later runs and other players
// started from the same folder see it. The tasks are complete when returned; numbers come back as long.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace Firebase.Database
{
    public class FirebaseDatabase
    {
        public static FirebaseDatabase DefaultInstance { get; } = new FirebaseDatabase();
        public DatabaseReference RootReference => new DatabaseReference(new string[0]);

        internal static JsonObject Load() => File.Exists("firebase.json") ? (JsonObject)JsonNode.Parse(File.ReadAllText("firebase.json")) : new JsonObject();
        internal static void Save(JsonObject root) => File.WriteAllText("firebase.json", root.ToJsonString());
    }

    public class Query
    {
        protected readonly string[] path;
        readonly bool byValue;
        readonly int last;

        internal Query(string[] path, bool byValue = false, int last = 0)
        {
            this.path = path;
            this.byValue = byValue;
            this.last = last;
        }

        public Query OrderByValue() => new Query(path, true, last);
        public Query LimitToLast(int limit) => new Query(path, byValue, limit);

        public Task<DataSnapshot> GetValueAsync()
        {
            JsonNode node = FirebaseDatabase.Load();
            foreach (var key in path)
                node = (node as JsonObject)?[key];
            var snapshot = new DataSnapshot(path.LastOrDefault(), node);
            // Booleans sort here as the numbers 0 and 1 among the numbers. Firebase puts false,
            // then true, ahead of every number.
            if (byValue)
                snapshot.children = snapshot.children.OrderBy(c => c.Value is string ? 1 : 0).ThenBy(c => c.Value is string ? 0 : System.Convert.ToDouble(c.Value))
                    .ThenBy(c => c.Value as string, System.StringComparer.Ordinal).ThenBy(c => c.Key, System.StringComparer.Ordinal).ToList();
            if (last > 0)
                snapshot.children = snapshot.children.Skip(snapshot.children.Count - last).ToList();
            return Task.FromResult(snapshot);
        }
    }

    public class DatabaseReference : Query
    {
        internal DatabaseReference(string[] path) : base(path) { }

        public DatabaseReference Child(string pathString) => new DatabaseReference(path.Append(pathString).ToArray());

        // A null value deletes the node and what is under it.
        public Task SetValueAsync(object value)
        {
            var root = FirebaseDatabase.Load();
            var parent = root;
            foreach (var key in path.SkipLast(1))
                parent = parent[key] as JsonObject ?? (JsonObject)(parent[key] = new JsonObject());
            if (value == null)
                parent.Remove(path.Last());
            else
                parent[path.Last()] = JsonSerializer.SerializeToNode(value, value.GetType());
            FirebaseDatabase.Save(root);
            return Task.CompletedTask;
        }
    }

    public class DataSnapshot
    {
        internal List<DataSnapshot> children;

        internal DataSnapshot(string key, JsonNode node)
        {
            Key = key;
            Exists = node != null;
            // Children keep the order they have in the file, and LimitToLast takes the last of
            // that order. Firebase sorts them by key unless another order is asked for.
            children = (node as JsonObject)?.Select(p => new DataSnapshot(p.Key, p.Value)).ToList() ?? new List<DataSnapshot>();
            if (node is JsonValue v)
                Value = v.GetValueKind() == JsonValueKind.Number ? (v.TryGetValue(out long l) ? l : v.GetValue<double>())
                    : v.GetValueKind() == JsonValueKind.String ? v.GetValue<string>() : (object)v.GetValue<bool>();
            else if (node != null)
                Value = children.ToDictionary(c => c.Key, c => c.Value);
        }

        public string Key { get; }
        public object Value { get; }
        public bool Exists { get; }
        public IEnumerable<DataSnapshot> Children => children;
    }
}
