// Stand-in for Parse (System): a plain replacement written from its callers in src/.
using System.Collections;
using System.Collections.Generic;

namespace System
{
    public class ParseAggregateException : Exception
    {
        public IEnumerable<Exception> InnerExceptions { get; set; }
    }
}
