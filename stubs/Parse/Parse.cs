// Stand-in for Parse (the news server's client): a plain replacement written from its callers in src/; no server is contacted.
// The server's tables are read from ParseNews.json in the data folder (Application.persistentDataPath): a JSON object whose
// keys are class names, each an array of records (objects of field -> value, with "objectId"). A missing file means empty tables.
// Dates may be ISO strings or {"__type":"Date","iso":...}; files may be URL strings or {"__type":"File","url":...}.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace Parse
{
    /// <summary>Where the stand-in reads its tables.</summary>
    public static class ParseClient
    {
        public const string FileName = "ParseNews.json";

        /// <summary>The news file's folder: the data folder.</summary>
        public static string DataFolder { get { return UnityEngine.Application.persistentDataPath; } }

        /// <summary>The file standing in for the server's tables.</summary>
        public static string FilePath { get { return Path.Combine(DataFolder, FileName); } }

        /// <summary>True once the news file's folder is known.</summary>
        public static bool IsInitialized { get { return !string.IsNullOrEmpty(DataFolder); } }

        /// <summary>The records of one class as field dictionaries (empty when the file or the class is missing).</summary>
        internal static List<Dictionary<string, object>> ReadTable(string className)
        {
            var result = new List<Dictionary<string, object>>();
            var path = FilePath;
            if (!File.Exists(path)) return result;
            using (var doc = JsonDocument.Parse(File.ReadAllText(path)))
            {
                if (doc.RootElement.ValueKind != JsonValueKind.Object) return result;
                if (!doc.RootElement.TryGetProperty(className, out var table) || table.ValueKind != JsonValueKind.Array) return result;
                foreach (var record in table.EnumerateArray())
                {
                    if (record.ValueKind != JsonValueKind.Object) continue;
                    var fields = new Dictionary<string, object>();
                    foreach (var p in record.EnumerateObject()) fields[p.Name] = FromJson(p.Value);
                    result.Add(fields);
                }
            }
            return result;
        }

        private static object FromJson(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number:
                    if (e.TryGetInt64(out var l)) return l;
                    return e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                case JsonValueKind.Array: return e.EnumerateArray().Select(FromJson).ToList();
                case JsonValueKind.Object:
                    var d = new Dictionary<string, object>();
                    foreach (var p in e.EnumerateObject()) d[p.Name] = FromJson(p.Value);
                    if (d.TryGetValue("__type", out var type))
                    {
                        if ("Date".Equals(type) && d.TryGetValue("iso", out var iso) && iso is string s && ParseObject.TryParseDate(s, out var date)) return date;
                        if ("File".Equals(type) && d.TryGetValue("url", out var url) && url is string u) return ParseFile.FromUrl(u);
                    }
                    return d;
                default: return null;
            }
        }
    }

    public class ParseClassNameAttribute : Attribute
    {
        public ParseClassNameAttribute(string className) { ClassName = className; }
        public string ClassName { get; private set; }
    }

    public class ParseFile
    {
        public Uri Url { get; set; }

        internal static ParseFile FromUrl(string url)
        {
            Uri uri;
            return new ParseFile { Url = Uri.TryCreate(url, UriKind.Absolute, out uri) ? uri : null };
        }
    }

    public class ParseObject
    {
        private readonly Dictionary<string, object> fields = new Dictionary<string, object>();

        public string ObjectId { get; set; }

        internal void SetFields(Dictionary<string, object> values)
        {
            fields.Clear();
            foreach (var kv in values) fields[kv.Key] = kv.Value;
            ObjectId = values.TryGetValue("objectId", out var id) ? id as string : null;
        }

        internal bool TryGetRaw(string key, out object value) { return fields.TryGetValue(key, out value); }

        public virtual bool ContainsKey(string key) { return key != null && fields.ContainsKey(key); }

        /// <summary>The field converted to T (numbers, dates, files, lists); false with default(T) when missing or not convertible.</summary>
        public virtual bool TryGetValue<T>(string key, out T result)
        {
            result = default(T);
            if (key == null || !fields.TryGetValue(key, out var raw)) return false;
            if (Convert(raw, typeof(T), out var converted))
            {
                result = (T)converted;
                return true;
            }
            return false;
        }

        internal static bool TryParseDate(string s, out DateTime date)
        {
            return DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out date);
        }

        private static bool Convert(object raw, Type type, out object result)
        {
            result = null;
            var underlying = Nullable.GetUnderlyingType(type);
            if (raw == null)
                return !type.IsValueType || underlying != null;
            if (underlying != null) type = underlying;
            if (type.IsInstanceOfType(raw)) { result = raw; return true; }

            if (type == typeof(DateTime))
            {
                if (raw is string s && TryParseDate(s, out var d)) { result = d; return true; }
                return false;
            }
            if (type == typeof(ParseFile))
            {
                if (raw is string u) { result = ParseFile.FromUrl(u); return true; }
                if (raw is Dictionary<string, object> fd && fd.TryGetValue("url", out var url) && url is string us) { result = ParseFile.FromUrl(us); return true; }
                return false;
            }
            if (type == typeof(Uri))
            {
                if (raw is string us && Uri.TryCreate(us, UriKind.Absolute, out var uri)) { result = uri; return true; }
                return false;
            }
            if (type == typeof(string))
            {
                if (raw is IConvertible c) { result = c.ToString(CultureInfo.InvariantCulture); return true; }
                return false;
            }
            if (raw is List<object> list && type != typeof(string) && typeof(IEnumerable).IsAssignableFrom(type))
            {
                var elementType = type.IsArray ? type.GetElementType()
                    : type.IsGenericType ? type.GetGenericArguments()[0] : typeof(object);
                var converted = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elementType));
                foreach (var item in list)
                {
                    if (!Convert(item, elementType, out var ci)) return false;
                    converted.Add(ci);
                }
                if (type.IsArray)
                {
                    var array = Array.CreateInstance(elementType, converted.Count);
                    converted.CopyTo(array, 0);
                    result = array;
                    return true;
                }
                if (type.IsInstanceOfType(converted)) { result = converted; return true; }
                return false;
            }
            if (type.IsPrimitive || type == typeof(decimal))
            {
                if (raw is IConvertible && !(raw is string))
                {
                    try { result = System.Convert.ChangeType(raw, type, CultureInfo.InvariantCulture); return true; }
                    catch (Exception) { return false; }
                }
                return false;
            }
            return false;
        }
    }

    public class ParseQuery<T> where T : ParseObject
    {
        private readonly string className;
        private readonly List<Func<ParseObject, bool>> constraints = new List<Func<ParseObject, bool>>();

        public ParseQuery(string className) { this.className = className; }

        private ParseQuery(string className, IEnumerable<Func<ParseObject, bool>> constraints)
        {
            this.className = className;
            this.constraints.AddRange(constraints);
        }

        /// <summary>A new query that also keeps only records whose numeric field is greater than the value (records without it are left out).</summary>
        public virtual ParseQuery<T> WhereGreaterThan(string key, int value)
        {
            var q = new ParseQuery<T>(className, constraints);
            q.constraints.Add(o => o.TryGetValue<double>(key, out var v) && v > value);
            return q;
        }

        /// <summary>The matching records as instances of T, in the file's order, as a completed task (faulted if the file cannot be read).</summary>
        public virtual Task<IEnumerable<T>> FindAsync()
        {
            try
            {
                var found = new List<T>();
                foreach (var record in ParseClient.ReadTable(className))
                {
                    var obj = (T)Activator.CreateInstance(typeof(T), true);
                    obj.SetFields(record);
                    if (constraints.All(c => c(obj))) found.Add(obj);
                }
                return Task.FromResult<IEnumerable<T>>(found);
            }
            catch (Exception e)
            {
                return Task.FromException<IEnumerable<T>>(new AggregateException(e));
            }
        }
    }
}

public static class ParseTaskExtensions
{
    /// <summary>The task, its continuations to run on the main thread (the caller's: the host runs on one thread).</summary>
    public static MainThreadTask<T> OnMainThread<T>(this Task<T> task) { return new MainThreadTask<T>(task); }
}

/// <summary>A task whose continuation runs on the main thread: at once, as the stand-in's queries answer at once;
/// like a task's continuation, what it throws ends up in the returned task.</summary>
public class MainThreadTask<T>
{
    private readonly Task<T> task;

    public MainThreadTask(Task<T> task) { this.task = task; }

    public Task ContinueWith(Action<Task<T>> continuation)
    {
        try
        {
            continuation(task);
            return Task.CompletedTask;
        }
        catch (Exception e)
        {
            return Task.FromException(e);
        }
    }
}
