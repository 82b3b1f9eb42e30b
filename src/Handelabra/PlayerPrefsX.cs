/*
 * The plain getters and setters pass straight through to PlayerPrefs. The protected ones share one
 * stored format: hex checksum, ':', then base64 of the XOR'd UTF-8 text. SetProtectedString writes
 * that format and TryGetProtected checks it step by step, returning false at the first step that
 * fails. The public protected getters then fall back to their default.
 */
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

// Thin wrapper over PlayerPrefs. Bools are stored as ints (1/0).
// "Protected" values are not stored as plain text: the value is XOR'd with a fixed key,
// base64-encoded and prefixed with a checksum; a value whose checksum fails reads as the default.

namespace Handelabra {
	public static class PlayerPrefsX {

		/// <summary>
		/// Changing this key or the separator makes every protected value already stored fail its
		/// check and read as the default.
		/// </summary>
		private static readonly byte[] ProtectionKey = Encoding.UTF8.GetBytes("Handelabra.PlayerPrefsX.Protected");
		private const char ChecksumSeparator = ':';

		public static bool HasKey(string key) {
			return PlayerPrefs.HasKey(key);
		}

		public static void DeleteKey(string key) {
			PlayerPrefs.DeleteKey(key);
		}

		public static void DeleteAll() {
			PlayerPrefs.DeleteAll();
		}

		public static void Save() {
			PlayerPrefs.Save();
		}

		public static int GetInt(string key) {
			return PlayerPrefs.GetInt(key);
		}

		public static int GetInt(string key, int defaultValue) {
			return PlayerPrefs.GetInt(key, defaultValue);
		}

		public static void SetInt(string key, int value) {
			PlayerPrefs.SetInt(key, value);
		}

		public static float GetFloat(string key, float defaultValue) {
			return PlayerPrefs.GetFloat(key, defaultValue);
		}

		public static void SetFloat(string key, float value) {
			PlayerPrefs.SetFloat(key, value);
		}

		public static string GetString(string key) {
			return PlayerPrefs.GetString(key);
		}

		public static string GetString(string key, string defaultValue) {
			return PlayerPrefs.GetString(key, defaultValue);
		}

		public static void SetString(string key, string value) {
			PlayerPrefs.SetString(key, value);
		}

		public static bool GetBool(string key) {
			return GetBool(key, false);
		}

		/// <summary>
		/// The default goes in as 1 or 0, so a missing key returns it. Any nonzero int reads as
		/// true, so a key set with SetInt(key, 5) gives true.
		/// </summary>
		public static bool GetBool(string key, bool defaultValue) {
			return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
		}

		public static void SetBool(string key, bool value) {
			PlayerPrefs.SetInt(key, value ? 1 : 0);
		}

		public static int GetProtectedInt(string key, int defaultValue) {
			string s;
			int value;
			// Parsing uses the invariant culture, as SetProtectedInt does when writing, so the
			// round trip does not depend on the device's locale. A stored text that is not a whole
			// number in int range also gives the default.
			if (TryGetProtected(key, out s) && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out value)) {
				return value;
			}
			return defaultValue;
		}

		public static void SetProtectedInt(string key, int value) {
			SetProtectedString(key, value.ToString(CultureInfo.InvariantCulture));
		}

		public static string GetProtectedString(string key, string defaultValue) {
			string value;
			if (TryGetProtected(key, out value)) {
				return value;
			}
			return defaultValue;
		}

		public static void SetProtectedString(string key, string value) {
			// Null is stored as the empty string, so it reads back as "" and not as null.
			byte[] bytes = Xor(Encoding.UTF8.GetBytes(value ?? ""));
			// The checksum covers the plain text, not the encoded bytes, and is written as eight
			// lowercase hex digits; a hash of 255 becomes "000000ff".
			string checksum = Checksum(key, value ?? "").ToString("x8", CultureInfo.InvariantCulture);
			PlayerPrefs.SetString(key, checksum + ChecksumSeparator + Convert.ToBase64String(bytes));
		}

		private static bool TryGetProtected(string key, out string value) {
			value = null;
			if (!PlayerPrefs.HasKey(key)) {
				return false;
			}

			string stored = PlayerPrefs.GetString(key);
			// A value stored with plain SetString and containing no ':' fails here. Neither hex
			// nor base64 can contain ':', so the first one found is always the separator.
			int separator = stored == null ? -1 : stored.IndexOf(ChecksumSeparator);
			if (separator < 0) {
				return false;
			}

			uint checksum;
			// AllowHexSpecifier reads bare hex digits without a 0x prefix, which matches the x8
			// format used when writing.
			if (!uint.TryParse(stored.Substring(0, separator), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out checksum)) {
				return false;
			}

			string decoded;
			try {
				// FromBase64String throws FormatException on bad base64. XOR with the same key
				// undoes the XOR applied when the value was written.
				decoded = Encoding.UTF8.GetString(Xor(Convert.FromBase64String(stored.Substring(separator + 1))));
			} catch (FormatException) {
				return false;
			}

			// UTF-8 decoding does not throw on invalid bytes; it puts replacement characters in
			// their place. That makes this comparison the step that rejects garbled or edited
			// bytes.
			if (Checksum(key, decoded) != checksum) {
				return false;
			}

			value = decoded;
			return true;
		}

		private static byte[] Xor(byte[] bytes) {
			byte[] result = new byte[bytes.Length];
			for (int i = 0; i < bytes.Length; i++) {
				// The key repeats: byte i uses key byte i mod the key length, so data of any
				// length works. XOR-ing twice with the same byte gives back the original, which is
				// why this one method both encodes and decodes.
				result[i] = (byte)(bytes[i] ^ ProtectionKey[i % ProtectionKey.Length]);
			}
			return result;
		}

		// FNV-1a over key and value, so a value copied to another key does not validate either.
		private static uint Checksum(string key, string value) {
			// The 32-bit FNV offset basis and prime. The hash depends on the multiply wrapping
			// modulo 2^32 rather than overflowing.
			uint hash = 2166136261u;
			// The NUL between key and value keeps pairs such as ("ab", "c") and ("a", "bc") from
			// producing the same hash.
			foreach (byte b in Encoding.UTF8.GetBytes(key + "\0" + value)) {
				hash = (hash ^ b) * 16777619u;
			}
			return hash;
		}
	}
}
