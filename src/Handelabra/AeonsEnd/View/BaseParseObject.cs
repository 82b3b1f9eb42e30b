/*
 * Typed read helpers for Parse objects. Each returns a fallback instead of failing when
 * TryGetValue can't supply the key: an empty list, or the caller's default value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Parse;
using UnityEngine;

namespace Handelabra.AeonsEnd.View
{
    public class BaseParseObject : ParseObject
    {
        protected IEnumerable<string> GetStringList(string key)
        {
            IEnumerable<string> list = null;
            List<System.Object> objList = null;
            if (TryGetValue<List<System.Object>>(key, out objList))
            {
                // Select is deferred, so each element is converted with ToString() when the result
                // is enumerated, not here.
                list = objList.Select((System.Object o) => o.ToString());
            }
            else
            {
                list = new List<string>();
            }
            return list;
        }

        protected T GetValue<T>(string key, T defaultValue = default(T))
        {
            T val = defaultValue;
            if (!TryGetValue<T>(key, out val))
            {
                // TryGetValue must assign its out parameter even when it fails, so the caller's
                // default is put back here.
                val = defaultValue;
            }
            return val;
        }

    }
}
