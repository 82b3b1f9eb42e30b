// Stand-in for Boomlagoon.JSON (JSONObject, JSONArray, JSONValue): parsing and writing are handed on to System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace Boomlagoon.JSON
{
    public enum JSONValueType
    {
        String,
        Number,
        Object,
        Array,
        Boolean,
        Null,
    }

    public class JSONValue
    {
        public JSONValueType Type { get; private set; }
        public string Str { get; set; }
        public double Number { get; set; }
        public JSONObject Obj { get; set; }
        public JSONArray Array { get; set; }
        public bool Boolean { get; set; }

        private JSONValue(JSONValueType type) { Type = type; }

        public static implicit operator JSONValue(double number) { return new JSONValue(JSONValueType.Number) { Number = number }; }
        public static implicit operator JSONValue(bool boolean) { return new JSONValue(JSONValueType.Boolean) { Boolean = boolean }; }

        internal static JSONValue FromElement(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.String: return new JSONValue(JSONValueType.String) { Str = e.GetString() };
                case JsonValueKind.Number: return new JSONValue(JSONValueType.Number) { Number = e.GetDouble() };
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                case JsonValueKind.Object: return new JSONValue(JSONValueType.Object) { Obj = JSONObject.FromElement(e) };
                case JsonValueKind.Array:
                    var array = new JSONArray();
                    foreach (JsonElement item in e.EnumerateArray())
                        array.Add(FromElement(item));
                    return new JSONValue(JSONValueType.Array) { Array = array };
                default: return new JSONValue(JSONValueType.Null);
            }
        }

        internal static void Write(Utf8JsonWriter w, JSONValue v)
        {
            if (v == null) { w.WriteNullValue(); return; }
            switch (v.Type)
            {
                case JSONValueType.String: w.WriteStringValue(v.Str); break;
                case JSONValueType.Number: w.WriteNumberValue(v.Number); break;
                case JSONValueType.Boolean: w.WriteBooleanValue(v.Boolean); break;
                case JSONValueType.Object: JSONObject.Write(w, v.Obj); break;
                case JSONValueType.Array:
                    w.WriteStartArray();
                    foreach (JSONValue item in v.Array) Write(w, item);
                    w.WriteEndArray();
                    break;
                default: w.WriteNullValue(); break;
            }
        }
    }

    public class JSONArray : IEnumerable<JSONValue>
    {
        private readonly List<JSONValue> _values = new List<JSONValue>();

        public void Add(JSONValue value) { _values.Add(value); }
        public virtual IEnumerator<JSONValue> GetEnumerator() { return _values.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    // Keys keep the order they were added (or read) in.
    public class JSONObject : IEnumerable<KeyValuePair<string, JSONValue>>
    {
        private readonly OrderedDictionary<string, JSONValue> _values = new OrderedDictionary<string, JSONValue>();

        // Returns null when the text is not valid JSON or its root is not an object.
        public static JSONObject Parse(string jsonString)
        {
            if (string.IsNullOrEmpty(jsonString)) return null;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(jsonString))
                    return doc.RootElement.ValueKind == JsonValueKind.Object ? FromElement(doc.RootElement) : null;
            }
            catch (JsonException)
            {
                return null;
            }
        }

        internal static JSONObject FromElement(JsonElement e)
        {
            var obj = new JSONObject();
            foreach (JsonProperty p in e.EnumerateObject())
                obj._values[p.Name] = JSONValue.FromElement(p.Value);
            return obj;
        }

        public JSONValue this[string key]
        {
            get { return _values.TryGetValue(key, out JSONValue v) ? v : null; }
            set { _values[key] = value; }
        }

        public virtual bool ContainsKey(string key) { return _values.ContainsKey(key); }

        // String/object/array getters return null when the key is missing or holds another type.
        public virtual string GetString(string key) { JSONValue v = this[key]; return v != null && v.Type == JSONValueType.String ? v.Str : null; }
        public virtual JSONObject GetObject(string key) { JSONValue v = this[key]; return v != null && v.Type == JSONValueType.Object ? v.Obj : null; }
        public virtual JSONArray GetArray(string key) { JSONValue v = this[key]; return v != null && v.Type == JSONValueType.Array ? v.Array : null; }

        // Number/boolean getters throw when there is no such value (callers check ContainsKey first).
        public virtual double GetNumber(string key) { return Get(key, JSONValueType.Number).Number; }
        public virtual bool GetBoolean(string key) { return Get(key, JSONValueType.Boolean).Boolean; }

        private JSONValue Get(string key, JSONValueType type)
        {
            JSONValue v = this[key];
            if (v == null) throw new KeyNotFoundException("JSONObject has no value for key '" + key + "'");
            if (v.Type != type) throw new InvalidOperationException("JSONObject value for key '" + key + "' is " + v.Type + ", not " + type);
            return v;
        }

        public virtual IEnumerator<KeyValuePair<string, JSONValue>> GetEnumerator() { return _values.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        public override string ToString()
        {
            using (var stream = new MemoryStream())
            {
                using (var writer = new Utf8JsonWriter(stream))
                    Write(writer, this);
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        internal static void Write(Utf8JsonWriter w, JSONObject obj)
        {
            if (obj == null) { w.WriteNullValue(); return; }
            w.WriteStartObject();
            foreach (KeyValuePair<string, JSONValue> kv in obj._values)
            {
                w.WritePropertyName(kv.Key);
                JSONValue.Write(w, kv.Value);
            }
            w.WriteEndObject();
        }
    }
}
