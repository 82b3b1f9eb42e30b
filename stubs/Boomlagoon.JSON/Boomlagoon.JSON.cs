// Stand-in for Boomlagoon.JSON (Boomlagoon.JSON): a plain replacement written from its callers in src/.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Boomlagoon.JSON
{
    public class JSONArray : IEnumerable<JSONValue>
    {
        public virtual IEnumerator<JSONValue> GetEnumerator() { throw new NotImplementedException(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class JSONObject : IEnumerable<KeyValuePair<string, JSONValue>>
    {
        public static JSONObject Parse(string jsonString) { throw new NotImplementedException(); }
        public virtual bool ContainsKey(string key) { throw new NotImplementedException(); }
        public virtual string GetString(string key) { throw new NotImplementedException(); }
        public virtual double GetNumber(string key) { throw new NotImplementedException(); }
        public virtual JSONObject GetObject(string key) { throw new NotImplementedException(); }
        public virtual bool GetBoolean(string key) { throw new NotImplementedException(); }
        public virtual JSONArray GetArray(string key) { throw new NotImplementedException(); }
        public JSONValue this[string key] { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
        public virtual IEnumerator<KeyValuePair<string, JSONValue>> GetEnumerator() { throw new NotImplementedException(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class JSONValue
    {
        public string Str { get; set; }
        public JSONObject Obj { get; set; }
        public JSONArray Array { get; set; }
        public static implicit operator JSONValue(double number) { throw new NotImplementedException(); }
        public static implicit operator JSONValue(bool boolean) { throw new NotImplementedException(); }
    }
}
