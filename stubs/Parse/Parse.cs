// Stand-in for the Parse SDK: a local store per class (in memory, or a JSON file at ParseClient.StorePath) with completed tasks; values come back as the server's (List<object>, long, double); saved files keep their bytes in the store under a parse-file:// URL.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace Parse
{
    public static class ParseClient
    {
        /// <summary>File the store persists to; null keeps it in memory only.</summary>
        public static string StorePath;

        static readonly object sync = new object();
        static Dictionary<string, List<Dictionary<string, object>>> store;
        static string loadedPath;
        /// <summary>The store's class holding the saved files' bytes (url, data in base64).</summary>
        internal const string FileClass = "_File";

        internal static void Reset()
        {
            lock (sync) store = null;
        }

        internal static T Use<T>(Func<Dictionary<string, List<Dictionary<string, object>>>, T> f)
        {
            lock (sync)
            {
                if (store == null || loadedPath != StorePath)
                {
                    loadedPath = StorePath;
                    store = new Dictionary<string, List<Dictionary<string, object>>>();
                    if (StorePath != null && File.Exists(StorePath))
                        foreach (var c in JsonDocument.Parse(File.ReadAllText(StorePath)).RootElement.EnumerateObject())
                            store[c.Name] = c.Value.EnumerateArray().Select(r => (Dictionary<string, object>)Read(r)).ToList();
                }
                return f(store);
            }
        }

        internal static void Save()
        {
            lock (sync)
            {
                if (StorePath == null) return;
                using (var s = File.Create(StorePath))
                using (var w = new Utf8JsonWriter(s, new JsonWriterOptions { Indented = true }))
                {
                    w.WriteStartObject();
                    foreach (var c in store)
                    {
                        w.WritePropertyName(c.Key);
                        Write(w, c.Value);
                    }
                    w.WriteEndObject();
                }
            }
        }

        static void Write(Utf8JsonWriter w, object v)
        {
            switch (v)
            {
                case null: w.WriteNullValue(); break;
                case string s: w.WriteStringValue(s); break;
                case bool b: w.WriteBooleanValue(b); break;
                case long l: w.WriteNumberValue(l); break;
                case double d: w.WriteNumberValue(d); break;
                case DateTime t:
                    w.WriteStartObject(); w.WriteString("__type", "Date"); w.WriteString("iso", t.ToUniversalTime().ToString("o")); w.WriteEndObject(); break;
                case ParseFile f:
                    w.WriteStartObject(); w.WriteString("__type", "File"); w.WriteString("name", f.Name);
                    w.WriteString("url", f.Url.AbsoluteUri); w.WriteEndObject(); break;
                case IDictionary<string, object> o:
                    w.WriteStartObject();
                    foreach (var kv in o) { w.WritePropertyName(kv.Key); Write(w, kv.Value); }
                    w.WriteEndObject(); break;
                case IEnumerable e:
                    w.WriteStartArray();
                    foreach (var x in e) Write(w, x);
                    w.WriteEndArray(); break;
                // A ParseObject value reaches this case and is written as its ToString() text; the
                // Parse SDK stores it as a pointer to that object.
                default: w.WriteStringValue(v.ToString()); break;
            }
        }

        static object Read(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                case JsonValueKind.Number: return e.TryGetInt64(out var l) ? (object)l : e.GetDouble();
                case JsonValueKind.Array: return e.EnumerateArray().Select(Read).ToList();
                case JsonValueKind.Object:
                    JsonElement type;
                    if (e.TryGetProperty("__type", out type) && type.GetString() == "Date")
                        return DateTime.Parse(e.GetProperty("iso").GetString(), null, System.Globalization.DateTimeStyles.RoundtripKind);
                    if (e.TryGetProperty("__type", out type) && type.GetString() == "File")
                        return new ParseFile(e.GetProperty("name").GetString(), new Uri(e.GetProperty("url").GetString()));
                    return e.EnumerateObject().ToDictionary(p => p.Name, p => Read(p.Value));
                default: return null;
            }
        }

        /// <summary>The bytes of the file saved in the store at url; null when it holds none.</summary>
        internal static byte[] FileData(string url)
        {
            return Use(s =>
            {
                List<Dictionary<string, object>> files;
                var file = s.TryGetValue(FileClass, out files) ? files.Find(r => (string)r["url"] == url) : null;
                return file == null ? null : Convert.FromBase64String((string)file["data"]);
            });
        }

        /// <summary>A copy of a value as the server sends it back: arrays as List&lt;object&gt;, integers as long, other numbers as double.</summary>
        internal static object Normalize(object v)
        {
            switch (v)
            {
                case null: case string _: case bool _: case DateTime _: case ParseFile _: case ParseObject _: return v;
                case double _: case float _: case decimal _: return Convert.ToDouble(v);
                case IConvertible c when v.GetType().IsPrimitive || v.GetType().IsEnum: return Convert.ToInt64(c);
                case IDictionary<string, object> o: return o.ToDictionary(kv => kv.Key, kv => Normalize(kv.Value));
                case IEnumerable e: return e.Cast<object>().Select(Normalize).ToList();
                default: return v;
            }
        }
    }

    public class ParseObject
    {
        readonly Dictionary<string, object> data = new Dictionary<string, object>();

        public ParseObject(string className) { ClassName = className; }

        public string ClassName { get; private set; }
        public string ObjectId { get; set; }
        public DateTime? CreatedAt { get; private set; }
        public DateTime? UpdatedAt { get; private set; }

        public object this[string key]
        {
            get { return data[key]; }
            set { data[key] = value; }
        }

        public ICollection<string> Keys { get { return data.Keys; } }
        public bool ContainsKey(string key) { return data.ContainsKey(key); }

        public T Get<T>(string key)
        {
            T value;
            if (!data.ContainsKey(key)) throw new KeyNotFoundException("Key " + key + " not found in " + ClassName);
            if (!TryGetValue(key, out value)) throw new InvalidCastException("Key " + key + " is not a " + typeof(T).Name);
            return value;
        }

        public bool TryGetValue<T>(string key, out T result)
        {
            result = default(T);
            object v;
            if (!data.TryGetValue(key, out v)) return false;
            if (v is T t) { result = t; return true; }
            try
            {
                var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
                if (v is IConvertible && (type.IsPrimitive || type == typeof(decimal) || type == typeof(string)))
                {
                    result = (T)Convert.ChangeType(v, type);
                    return true;
                }
                if (v is IList list && type.IsGenericType && typeof(IList).IsAssignableFrom(type))
                {
                    var typed = (IList)Activator.CreateInstance(type);
                    foreach (var x in list) typed.Add(x);
                    result = (T)typed;
                    return true;
                }
            }
            catch (Exception) { }
            return false;
        }

        public Task SaveAsync()
        {
            var now = DateTime.UtcNow;
            if (ObjectId == null)
            {
                ObjectId = Guid.NewGuid().ToString("N").Substring(0, 10);
                CreatedAt = now;
            }
            UpdatedAt = now;
            var row = (Dictionary<string, object>)ParseClient.Normalize(data);
            row["objectId"] = ObjectId;
            row["createdAt"] = CreatedAt.Value;
            row["updatedAt"] = now;
            ParseClient.Use(s =>
            {
                List<Dictionary<string, object>> rows;
                if (!s.TryGetValue(ClassName, out rows)) s[ClassName] = rows = new List<Dictionary<string, object>>();
                int i = rows.FindIndex(r => (string)r["objectId"] == ObjectId);
                if (i < 0) rows.Add(row); else rows[i] = row;
                return 0;
            });
            ParseClient.Save();
            return Task.CompletedTask;
        }

        internal static ParseObject FromRow(string className, Dictionary<string, object> row)
        {
            var o = new ParseObject(className);
            foreach (var kv in (Dictionary<string, object>)ParseClient.Normalize(row))
            {
                if (kv.Key == "objectId") o.ObjectId = (string)kv.Value;
                else if (kv.Key == "createdAt") o.CreatedAt = (DateTime)kv.Value;
                else if (kv.Key == "updatedAt") o.UpdatedAt = (DateTime)kv.Value;
                else o.data[kv.Key] = kv.Value;
            }
            return o;
        }

        public static ParseQuery<ParseObject> GetQuery(string className) { return new ParseQuery<ParseObject>(className); }
    }

    public class ParseQuery<T> where T : ParseObject
    {
        readonly string className;
        readonly List<KeyValuePair<string, object>> equalTo = new List<KeyValuePair<string, object>>();

        public ParseQuery(string className) { this.className = className; }

        public ParseQuery<T> WhereEqualTo(string key, object value)
        {
            var q = new ParseQuery<T>(className);
            q.equalTo.AddRange(equalTo);
            q.equalTo.Add(new KeyValuePair<string, object>(key, ParseClient.Normalize(value)));
            return q;
        }

        static bool Same(object a, object b)
        {
            if (a is long || a is double) return (b is long || b is double) && Convert.ToDouble(a) == Convert.ToDouble(b);
            if (a is List<object> l && !(b is List<object>)) return l.Any(x => Same(x, b));
            if (a is List<object> la && b is List<object> lb) return la.Count == lb.Count && la.Zip(lb, Same).All(x => x);
            return Equals(a, b);
        }

        public Task<IEnumerable<T>> FindAsync()
        {
            var found = ParseClient.Use(s =>
            {
                List<Dictionary<string, object>> rows;
                if (!s.TryGetValue(className, out rows)) return new List<T>();
                // Every matching row is returned; a Parse query with no limit set brings back at
                // most 100.
                return rows.Where(r => equalTo.All(c => { object v; return r.TryGetValue(c.Key, out v) && Same(v, c.Value); }))
                           .Select(r => (T)ParseObject.FromRow(className, r)).ToList();
            });
            return Task.FromResult<IEnumerable<T>>(found);
        }
    }

    public class ParseFile
    {
        public ParseFile(string name, byte[] data)
        {
            Name = name;
            Data = data;
        }

        /// <summary>A saved file as a query brings it back: its name and URL.</summary>
        internal ParseFile(string name, Uri url)
        {
            Name = name;
            Url = url;
        }

        public string Name { get; private set; }
        public byte[] Data { get; private set; }
        public Uri Url { get; private set; }

        /// <summary>Keeps the bytes in the store under a unique name, as the server does, at the file's new URL.</summary>
        public Task SaveAsync()
        {
            if (Url != null) return Task.CompletedTask;
            Name = Guid.NewGuid().ToString("N") + "-" + Name;
            Url = new Uri("parse-file:///" + Uri.EscapeDataString(Name));
            ParseClient.Use(s =>
            {
                List<Dictionary<string, object>> files;
                if (!s.TryGetValue(ParseClient.FileClass, out files)) s[ParseClient.FileClass] = files = new List<Dictionary<string, object>>();
                files.Add(new Dictionary<string, object> { { "url", Url.AbsoluteUri }, { "data", Convert.ToBase64String(Data) } });
                return 0;
            });
            ParseClient.Save();
            return Task.CompletedTask;
        }
    }
}
