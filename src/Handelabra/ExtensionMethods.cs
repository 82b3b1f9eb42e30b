using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

namespace Handelabra {
	public static class ExtensionMethods {

		// Shifts the rect (in its own plane) so that all of it is on screen. If it is larger than
		// the screen, the left and top edges are kept visible.
		public static void MoveOnScreen(this RectTransform source, Camera camera) {
			Vector3[] corners = new Vector3[4];
			source.GetWorldCorners(corners);

			// corners[0] is bottom left, corners[2] is top right
			Vector2 min = RectTransformUtility.WorldToScreenPoint(camera, corners[0]);
			Vector2 max = RectTransformUtility.WorldToScreenPoint(camera, corners[2]);

			float dx = 0;
			// Right edge first, then the left edge wins: screen 1000 wide, min.x -50, max.x 1150
			// gives dx -150, then 50.
			if (max.x > Screen.width) {
				dx = Screen.width - max.x;
			}
			if (min.x + dx < 0) {
				dx = -min.x;
			}

			float dy = 0;
			// Bottom first, then the top edge wins when the rect is taller than the screen.
			if (min.y < 0) {
				dy = -min.y;
			}
			if (max.y + dy > Screen.height) {
				dy = Screen.height - max.y;
			}

			if (dx == 0 && dy == 0) {
				return;
			}

			Vector2 screenPosition = RectTransformUtility.WorldToScreenPoint(camera, source.position);
			Vector3 worldPosition;
			// The pivot's screen point is shifted and mapped back onto the rect's plane; if that
			// fails the rect stays put.
			if (RectTransformUtility.ScreenPointToWorldPointInRectangle(source, screenPosition + new Vector2(dx, dy), camera, out worldPosition)) {
				source.position = worldPosition;
			}
		}

		public static bool HasValueEqualTo(this int? source, int value) {
			// False for null.
			return source.HasValue && source.Value == value;
		}

		// Reads the label as an int (0 if it isn't one), adds the adjustment, writes it back and returns it.
		public static int AdjustNumber(this TextMeshProUGUI source, int adjustment) {
			int number;
			if (!int.TryParse(source.text, out number)) {
				number = 0;
			}
			number += adjustment;
			source.text = number.ToString();
			return number;
		}

		// Index of the first element equal to value, or null if there is none.
		public static int? IndexOf<T>(this IEnumerable<T> source, T value) {
			// Default equality, so a null value matches a null element.
			EqualityComparer<T> comparer = EqualityComparer<T>.Default;
			int index = 0;
			foreach (T item in source) {
				if (comparer.Equals(item, value)) {
					return index;
				}
				index++;
			}
			return null;
		}

		public static string ToRecursiveString<T>(this IEnumerable<T> source) {
			return source.ToRecursiveString(", ");
		}

		// Joins the elements with the separator; elements that are themselves collections are written as [a, b, ...].
		public static string ToRecursiveString<T>(this IEnumerable<T> source, string separator) {
			if (source == null) {
				// A null source gives null, not an empty string.
				return null;
			}
			return JoinRecursive(source, separator);
		}

		private static string JoinRecursive(IEnumerable source, string separator) {
			List<string> parts = new List<string>();
			foreach (object item in source) {
				IEnumerable nested = item as IEnumerable;
				// Strings are enumerable too, so they are excluded: {1, {2, 3}, "ab"} gives "1,
				// [2, 3], ab".
				if (nested != null && !(item is string)) {
					parts.Add("[" + JoinRecursive(nested, separator) + "]");
				} else {
					parts.Add(item == null ? "null" : item.ToString());
				}
			}
			return string.Join(separator, parts);
		}

		public static T TakeRandomFirstOrDefault<T>(this IEnumerable<T> source, System.Random rng) {
			// default(T) when the source is empty.
			return source.TakeRandom(1, rng).FirstOrDefault();
		}

		public static bool ContainsAll<T>(this IEnumerable<T> source, IEnumerable<T> values) {
			HashSet<T> set = new HashSet<T>(source);
			// Duplicates are ignored; empty values give true.
			return values.All(set.Contains);
		}

		// Up to count distinct elements (by position) in random order.
		public static IEnumerable<T> TakeRandom<T>(this IEnumerable<T> source, int count, System.Random rng) {
			List<T> items = source.ToList();
			// A negative count gives nothing; one beyond the size gives every element.
			int take = Math.Max(0, Math.Min(count, items.Count));
			for (int i = 0; i < take; i++) {
				// Partial Fisher-Yates on a copy: slot i gets a uniform pick from the rest. The
				// source is left untouched.
				int j = rng.Next(i, items.Count);
				T swap = items[i];
				items[i] = items[j];
				items[j] = swap;
			}
			return items.GetRange(0, take);
		}
	}
}
