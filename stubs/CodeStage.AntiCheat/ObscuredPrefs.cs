// Replacement for the Anti-Cheat Toolkit's ObscuredPrefs: strings kept in PlayerPrefs under an encrypted key,
// encrypted with the crypto key (XOR with the key, then Base64); plain PlayerPrefs values of the same key are
// read once and, unless preservePlayerPrefs, deleted.
using System;
using System.Text;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public static class ObscuredPrefs
	{
		/// <summary>
		/// This stub defines only None, whereas the Anti-Cheat Toolkit also offers the Soft and
		/// Strict lock levels.
		/// </summary>
		public enum DeviceLockLevel { None = 0 }

		static string cryptoKey = "e806f6";
		static string deviceId = "";
		public static bool preservePlayerPrefs;
		public static DeviceLockLevel lockToDevice = DeviceLockLevel.None;

		public static void SetNewCryptoKey(string newKey) { cryptoKey = newKey; }

		public static void ForceLockToDeviceInit()
		{
			deviceId = lockToDevice == DeviceLockLevel.None ? "" : SystemInfoDeviceId();
		}

		static string SystemInfoDeviceId() { return Environment.MachineName; }

		static string Crypt(string text, string key)
		{
			StringBuilder sb = new StringBuilder(text.Length);
			for (int i = 0; i < text.Length; i++) sb.Append((char)(text[i] ^ key[i % key.Length]));
			return sb.ToString();
		}

		static string Encrypt(string text, string key) { return Convert.ToBase64String(Encoding.UTF8.GetBytes(Crypt(text, key))); }

		static string Decrypt(string text, string key) { return Crypt(Encoding.UTF8.GetString(Convert.FromBase64String(text)), key); }

		static string PrefsKey(string key) { return Encrypt(key, cryptoKey); }

		public static bool HasKey(string key) { return PlayerPrefs.HasKey(PrefsKey(key)) || PlayerPrefs.HasKey(key); }

		public static void SetString(string key, string value)
		{
			PlayerPrefs.SetString(PrefsKey(key), Encrypt(deviceId + "|" + value, cryptoKey + key));
			if (!preservePlayerPrefs) PlayerPrefs.DeleteKey(key);
		}

		public static string GetString(string key) { return GetString(key, ""); }

		public static string GetString(string key, string defaultValue)
		{
			string stored = PlayerPrefs.GetString(PrefsKey(key), null);
			if (stored == null)
			{
				if (!PlayerPrefs.HasKey(key)) return defaultValue;
				string plain = PlayerPrefs.GetString(key);
				SetString(key, plain);
				return plain;
			}
			string text = Decrypt(stored, cryptoKey + key);
			int bar = text.IndexOf('|');
			if (bar < 0 || text.Substring(0, bar) != deviceId) return defaultValue;
			return text.Substring(bar + 1);
		}

		public static void DeleteKey(string key)
		{
			PlayerPrefs.DeleteKey(PrefsKey(key));
			if (!preservePlayerPrefs) PlayerPrefs.DeleteKey(key);
		}

		public static void Save() { PlayerPrefs.Save(); }
	}
}
