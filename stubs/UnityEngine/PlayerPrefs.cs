// Stand-in for Unity's PlayerPrefs: kept in memory, written to one file under Application.persistentDataPath on
// Save (and on Application.Quit), read back at the next start.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, object> Values
		{
			get
			{
				if (values == null) Reload();
				return values;
			}
		}

		internal static void Reload()
		{
			values = new Dictionary<string, object>();
			if (!File.Exists(FilePath)) return;
			foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3) continue;
				string key = Unescape(parts[1]), value = Unescape(parts[2]);
				if (parts[0] == "i") values[key] = int.Parse(value, CultureInfo.InvariantCulture);
				else if (parts[0] == "f") values[key] = float.Parse(value, CultureInfo.InvariantCulture);
				else values[key] = value;
			}
		}

		/// <summary>
		/// Each saved line joins kind, key and value with tabs, unlike Unity's platform stores such
		/// as the Windows registry; escaping backslash, tab and line breaks keeps every entry on
		/// one line with exactly three fields, which Reload requires.
		/// </summary>
		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}

		public static void Save()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> pair in Values)
			{
				string kind = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
				string value = pair.Value is float ? ((float)pair.Value).ToString("R", CultureInfo.InvariantCulture) : pair.Value.ToString();
				sb.Append(kind).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(value)).Append('\n');
			}
			File.WriteAllText(FilePath, sb.ToString(), Encoding.UTF8);
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static void DeleteKey(string key) { Values.Remove(key); }

		public static void SetInt(string key, int value) { Values[key] = value; }

		public static void SetFloat(string key, float value) { Values[key] = value; }

		public static void SetString(string key, string value) { Values[key] = value ?? ""; }

		public static int GetInt(string key) { return GetInt(key, 0); }

		public static int GetInt(string key, int defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
		}

		public static string GetString(string key) { return GetString(key, ""); }

		public static string GetString(string key, string defaultValue)
		{
			object v;
			return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}
	}
}
