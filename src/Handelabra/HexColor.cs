using System;
using UnityEngine;

namespace Handelabra {
	public static class HexColor {

		// "RRGGBB", without '#' (callers such as TextHelper add it). Alpha is ignored.
		public static string RGBToHex(Color color) {
			return ToByte(color.r).ToString("X2") + ToByte(color.g).ToString("X2") + ToByte(color.b).ToString("X2");
		}

		/// <summary>
		/// Clamps to 0..1 before scaling, so out-of-range components give 00 or FF; 0.5 gives 128
		/// (80).
		/// </summary>
		private static byte ToByte(float component) {
			return (byte)Math.Round(Math.Max(0f, Math.Min(1f, component)) * 255f);
		}
	}
}
