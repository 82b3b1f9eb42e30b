// Stand-in for Parse (the news server's client): its aggregate exception, a plain replacement written from its callers in src/.
using System.Collections;
using System.Collections.Generic;

namespace System
{
    public class ParseAggregateException : Exception
    {
        public ParseAggregateException() : this(new Exception[0]) { }

        public ParseAggregateException(params Exception[] innerExceptions)
            : base("One or more errors occurred in Parse.", innerExceptions != null && innerExceptions.Length > 0 ? innerExceptions[0] : null)
        {
            InnerExceptions = new List<Exception>(innerExceptions ?? new Exception[0]);
        }

        public IEnumerable<Exception> InnerExceptions { get; set; }
    }
}
