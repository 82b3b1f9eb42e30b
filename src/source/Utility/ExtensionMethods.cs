using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Handelabra
{
    public static class ExtensionMethods
    {
        public static void MoveOnScreen(this RectTransform source, Camera camera) { throw new NotImplementedException(); }
        public static bool HasValueEqualTo(this int? source, int value) { throw new NotImplementedException(); }
        public static int AdjustNumber(this TextMeshProUGUI source, int adjustment) { throw new NotImplementedException(); }
        public static int? IndexOf<T>(this IEnumerable<T> source, T value) { throw new NotImplementedException(); }
        public static string ToRecursiveString<T>(this IEnumerable<T> source) { throw new NotImplementedException(); }
        public static string ToRecursiveString<T>(this IEnumerable<T> source, string separator) { throw new NotImplementedException(); }
        public static T TakeRandomFirstOrDefault<T>(this IEnumerable<T> source, System.Random rng) { throw new NotImplementedException(); }
        public static bool ContainsAll<T>(this IEnumerable<T> source, IEnumerable<T> values) { throw new NotImplementedException(); }
        public static IEnumerable<T> TakeRandom<T>(this IEnumerable<T> source, int count, System.Random rng) { throw new NotImplementedException(); }
    }
}
