// Stand-in for Parse (Parse): a plain replacement written from its callers in src/.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Parse
{
    public class ParseClassNameAttribute : Attribute
    {
        public ParseClassNameAttribute(string p0) { }
    }

    public class ParseFile
    {
        public Uri Url { get; set; }
    }

    public class ParseObject
    {
        public string ObjectId { get; set; }
        public virtual bool TryGetValue<T>(string key, out T objList) { throw new NotImplementedException(); }
        public virtual bool ContainsKey(string p0) { throw new NotImplementedException(); }
    }

    public class ParseQuery<T>
    {
        public ParseQuery(string p0) { }
        public virtual ParseQuery<T> WhereGreaterThan(string p0, int p1) { throw new NotImplementedException(); }
        public virtual Task<IEnumerable<T>> FindAsync() { throw new NotImplementedException(); }
    }
}

public static class ParseTaskExtensions
{
    public static Task<T> OnMainThread<T>(this Task<T> task) { throw new NotImplementedException(); }
}
