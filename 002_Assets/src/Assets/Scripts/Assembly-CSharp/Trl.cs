/*
 * Loads localized text into one static key-to-string table and serves lookups from it. The default
 * language file is parsed before the chosen language, whose entries overwrite it, so keys a
 * translation lacks keep default text. The chosen code comes from the saved preference, else the
 * device language, else defaultLang, and is written back to PlayerPrefs. Accessors call Init
 * lazily while nothing is loaded, and Reload or Test clear the shared state so the next access
 * loads again. GetFormat fills string.Format placeholders, translating any argument that starts
 * with 't'.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Trl : MonoBehaviour
{
	/// <summary>
	/// Set to true on every load attempt in SetLanguage; this class never clears it.
	/// </summary>
	public static bool changed;

	public static string defaultLang = "EN";

	/// <summary>
	/// Merged table: default entries overwritten by the current language's entries; null until the
	/// first parse.
	/// </summary>
	private static Dictionary<string, string> data;

	/// <summary>
	/// Keys defined by the last parsed non-default language file; null when the last parsed file
	/// was the default language.
	/// </summary>
	private static Dictionary<string, bool> translatedTexts;

	/// <summary>
	/// Gates the lazy Init call in the accessors; cleared by Reload and Test to force a fresh load.
	/// </summary>
	private static bool initialized;

	/// <summary>
	/// Code of the loaded language; empty until one loads, which makes GetCurrentLanguageCode read
	/// the preferences instead.
	/// </summary>
	private static string current = string.Empty;

	/// <summary>
	/// Makes UpdateChangedSystemLanguageID do its work once per run.
	/// </summary>
	public static bool updatedCHangedSystemLanguageID;

	public static string GetSystemLanguageID()
	{
		SystemLanguage systemLanguage = Application.systemLanguage;
		string result = defaultLang;
		// Chinese, ChineseSimplified and ChineseTraditional share one code, and any unlisted
		// language falls back to defaultLang.
		switch (systemLanguage)
		{
		case SystemLanguage.Afrikaans:
			result = "AF";
			break;
		case SystemLanguage.Arabic:
			result = "AR";
			break;
		case SystemLanguage.Basque:
			result = "BS";
			break;
		case SystemLanguage.Belarusian:
			result = "BL";
			break;
		case SystemLanguage.Bulgarian:
			result = "BG";
			break;
		case SystemLanguage.Catalan:
			result = "CL";
			break;
		case SystemLanguage.Chinese:
			result = "ZH";
			break;
		case SystemLanguage.ChineseSimplified:
			result = "ZH";
			break;
		case SystemLanguage.ChineseTraditional:
			result = "ZH";
			break;
		case SystemLanguage.Czech:
			result = "CZ";
			break;
		case SystemLanguage.Danish:
			result = "DN";
			break;
		case SystemLanguage.Dutch:
			result = "NL";
			break;
		case SystemLanguage.English:
			result = "EN";
			break;
		case SystemLanguage.Estonian:
			result = "ET";
			break;
		case SystemLanguage.Faroese:
			result = "FA";
			break;
		case SystemLanguage.Finnish:
			result = "FI";
			break;
		case SystemLanguage.French:
			result = "FR";
			break;
		case SystemLanguage.German:
			result = "DE";
			break;
		case SystemLanguage.Greek:
			result = "GR";
			break;
		case SystemLanguage.Hebrew:
			result = "IL";
			break;
		case SystemLanguage.Icelandic:
			result = "IC";
			break;
		case SystemLanguage.Indonesian:
			result = "ID";
			break;
		case SystemLanguage.Italian:
			result = "IT";
			break;
		case SystemLanguage.Japanese:
			result = "JP";
			break;
		case SystemLanguage.Korean:
			result = "KO";
			break;
		case SystemLanguage.Latvian:
			result = "LV";
			break;
		case SystemLanguage.Lithuanian:
			result = "LT";
			break;
		case SystemLanguage.Norwegian:
			result = "NO";
			break;
		case SystemLanguage.Polish:
			result = "PL";
			break;
		case SystemLanguage.Portuguese:
			result = "PT";
			break;
		case SystemLanguage.Romanian:
			result = "RO";
			break;
		case SystemLanguage.Russian:
			result = "RU";
			break;
		case SystemLanguage.SerboCroatian:
			result = "SC";
			break;
		case SystemLanguage.Slovak:
			result = "SK";
			break;
		case SystemLanguage.Slovenian:
			result = "SL";
			break;
		case SystemLanguage.Spanish:
			result = "ES";
			break;
		case SystemLanguage.Swedish:
			result = "SE";
			break;
		case SystemLanguage.Thai:
			result = "MS";
			break;
		case SystemLanguage.Turkish:
			result = "TR";
			break;
		case SystemLanguage.Ukrainian:
			result = "UK";
			break;
		case SystemLanguage.Vietnamese:
			result = "VT";
			break;
		case SystemLanguage.Hungarian:
			result = "HU";
			break;
		default:
			result = defaultLang;
			break;
		}
		return result;
	}

	public static void UpdateChangedSystemLanguageID()
	{
		// When the device language differs from the one stored on the last run, the saved language
		// choice and both languages' "_syschecked" keys are deleted. The next
		// GetCurrentLanguageCode then resolves from the new system language.
		if (!updatedCHangedSystemLanguageID)
		{
			updatedCHangedSystemLanguageID = true;
			string systemLanguageID = GetSystemLanguageID();
			if (PlayerPrefs.HasKey("LastSystemLanguageID"))
			{
				string lastLanguageID = PlayerPrefs.GetString("LastSystemLanguageID");
				if (lastLanguageID != systemLanguageID)
				{
					PlayerPrefs.DeleteKey(GameConfig.languagePlayerProfileKey);
					PlayerPrefs.DeleteKey(GameConfig.languageFilePrefix + lastLanguageID + "_syschecked");
					PlayerPrefs.DeleteKey(GameConfig.languageFilePrefix + systemLanguageID + "_syschecked");
				}
			}
			PlayerPrefs.SetString("LastSystemLanguageID", systemLanguageID);
		}
	}

	public static void Test(string lan)
	{
		// Loads the default table, keeps it aside, then clears state so the next load parses only
		// lan without default text merged in.
		SetLanguage(defaultLang, true);
		Dictionary<string, string> defaultData = data;
		data = null;
		initialized = false;
		current = string.Empty;
		SetLanguage(lan, true);
		int count = 0;
		string keys = string.Empty;
		// Keys present only in lan are collected as extras.
		foreach (KeyValuePair<string, string> entry in data)
		{
			if (!defaultData.ContainsKey(entry.Key))
			{
				keys = keys + entry.Key + "\n";
				count++;
			}
		}
		if (count > 0)
		{
			Debug.Log("----------- loc" + lan + " - " + count + " extra keys:\n" + keys);
		}
		keys = string.Empty;
		count = 0;
		string entries = string.Empty;
		// Keys missing from lan are listed with their default text; embedded newlines gain a
		// leading space, matching the parser's continuation-line format.
		foreach (KeyValuePair<string, string> item in defaultData)
		{
			if (!data.ContainsKey(item.Key))
			{
				keys = keys + item.Key + "\n";
				entries = entries + item.Key + "=" + item.Value.Replace("\n", "\n ") + "\n";
				count++;
			}
		}
		if (count > 0)
		{
			Debug.Log("----------- loc " + lan + " - " + count + " missing keys:\n" + keys + "\n\n----------- Full\n" + entries);
		}
		// Leaves nothing loaded, so the next accessor call runs Init again.
		data = null;
		initialized = false;
		current = string.Empty;
	}

	public static bool LoadTestedLocalization()
	{
		// Returns false, so Init takes the normal loading path.
		return false;
	}

	public static void Init()
	{
		if (!LoadTestedLocalization())
		{
			// Runs before the code is resolved so a changed device language can first clear the
			// saved choice.
			UpdateChangedSystemLanguageID();
			string currentLanguageCode = GetCurrentLanguageCode();
			// The default file is parsed first with duplicate reporting; the chosen language then
			// overwrites it.
			SetLanguage(defaultLang, reportDuplicates: true);
			if (currentLanguageCode != defaultLang)
			{
				SetLanguage(currentLanguageCode);
			}
			PlayerPrefs.SetString(GameConfig.languagePlayerProfileKey, currentLanguageCode);
			PlayerPrefs.Save();
		}
		else
		{
			initialized = true;
		}
	}

	public static string GetCurrentLanguageCode()
	{
		if (current.Length > 0)
		{
			return current;
		}
		string lan = null;
		if (PlayerPrefs.HasKey(GameConfig.languagePlayerProfileKey))
		{
			lan = PlayerPrefs.GetString(GameConfig.languagePlayerProfileKey);
		}
		else
		{
			lan = GetSystemLanguageID();
		}
		// A code with no language data, such as an unsupported system language, falls back to
		// defaultLang.
		if (!GameConfig.HaveLanguageData(lan))
		{
			lan = defaultLang;
		}
		return lan;
	}

	public static void Reload()
	{
		Debug.Log("Trl.Reload()");
		initialized = false;
		data = null;
		translatedTexts = null;
		// GetLanguage runs Init because initialized was cleared, which reloads default and saved
		// language; SetLanguage then finds that language already current and only saves it to the
		// preferences.
		SetLanguage(GetLanguage());
	}

	public static string GetLanguage()
	{
		if (!initialized)
		{
			Init();
		}
		return current;
	}

	public static void SetLanguage(string lan)
	{
		// The preference is written before loading, even when lan turns out to have no data.
		PlayerPrefs.SetString(GameConfig.languagePlayerProfileKey, lan);
		PlayerPrefs.Save();
		SetLanguage(lan, reportDuplicates: false);
	}

	public static void SetDownloadedLanguage(string lan, bool setInPrefs)
	{
		// Default text is loaded first so keys missing from the downloaded file still resolve.
		if (!initialized)
		{
			SetLanguage(defaultLang, reportDuplicates: true);
		}
		if (setInPrefs)
		{
			PlayerPrefs.SetString(GameConfig.languagePlayerProfileKey, lan);
			PlayerPrefs.Save();
		}
		// setIfIsCurrent forces a reparse even when lan is already current, so fresh data replaces
		// the old.
		SetLanguage(lan, reportDuplicates: false, setIfIsCurrent: true);
		UnityEngine.Object[] array = Resources.FindObjectsOfTypeAll(typeof(Translate));
		// Retranslates every Translate object found, including inactive ones, so all visible text
		// picks up the new table.
		foreach (UnityEngine.Object obj in array)
		{
			((Translate)obj).TranslateText();
		}
	}

	private static void SetLanguage(string lan, bool reportDuplicates, bool setIfIsCurrent = false)
	{
		// Skips the work when lan is already loaded, unless a reload is forced.
		if (!initialized || lan != current || setIfIsCurrent)
		{
			changed = true;
			initialized = true;
			string languageData = GameConfig.GetLanguageData(lan);
			// With no data for lan, current and the table stay as they were, though initialized is
			// already true.
			if (languageData.Length == 0)
			{
				Debug.Log("Trl.SetLanguage " + lan + " no langauge data -> not changing");
				return;
			}
			// Switching between two non-default languages reparses the default file first, so keys
			// the new language lacks revert to default text instead of keeping the previous
			// translation.
			if (current.Length > 0 && !string.Equals(current, defaultLang, StringComparison.OrdinalIgnoreCase) && !string.Equals(lan, defaultLang, StringComparison.OrdinalIgnoreCase))
			{
				SetLanguageFromText(defaultLang, GameConfig.GetLanguageData(defaultLang), false);
			}
			current = lan;
			// ZH and KO switch both line-break flags on; every other language switches them off.
			if (current == "ZH" || current == "KO")
			{
				MUI_data.lineBreakCH = true;
				MUI_setup_LineBreak.dontRemoveLineBreaks = true;
			}
			else
			{
				MUI_data.lineBreakCH = false;
				MUI_setup_LineBreak.dontRemoveLineBreaks = false;
			}
			SetLanguageFromText(lan, languageData, reportDuplicates);
		}
	}

	public static void SetLanguageFromText(string lan, string _text, bool reportDuplicates)
	{
		string text = _text;
		// Drops a leading byte order mark so the first key parses cleanly.
		if (text.Length > 0 && text[0] == '\ufeff')
		{
			text = text.Substring(1);
		}
		if (text.IndexOf(Platform.str0xA0) >= 0)
		{
			text = text.Replace(Platform.str0xA0, " ");
		}
		// Entries are merged into the existing table; it is created only on the first parse and
		// never cleared here.
		string[] lines = text.Split('\n');
		if (data == null)
		{
			data = new Dictionary<string, string>();
		}
		translatedTexts = null;
		// Only a non-default language records which keys it defines, for HasTranslated.
		if (!string.Equals(lan, defaultLang, StringComparison.OrdinalIgnoreCase))
		{
			translatedTexts = new Dictionary<string, bool>();
		}
		char[] trimChars = new char[2]
		{
			' ',
			'\r'
		};
		string key = string.Empty;
		string value = string.Empty;
		for (int i = 0; i < lines.Length; i++)
		{
			// Skips empty lines, lines starting with "//", and lines holding only a carriage
			// return.
			if (lines[i].Length == 0 || (lines[i].Length >= 2 && lines[i][0] == '/' && lines[i][1] == '/') || (lines[i].Length == 1 && (lines[i][0] == '\r' || lines[i][0] == '\n')) || (lines[i].Length == 2 && lines[i][0] == '\r' && lines[i][1] == '\n'))
			{
				continue;
			}
			// A line starting with 't' opens an entry "key=value"; any other line continues the
			// previous entry. A 't' line without '=' is ignored entirely.
			if (lines[i][0] == 't')
			{
				int separator = lines[i].IndexOf('=');
				if (separator >= 0)
				{
					key = lines[i].Substring(0, separator);
					value = lines[i].Substring(separator + 1);
					if (key.StartsWith("\n"))
					{
						key = key.Substring(1);
					}
					// Example: "tKEY = Hello \r" yields key "tKEY" and, after one leading space is
					// removed and the trailing "\r" and spaces are trimmed, value "Hello".
					while (key[key.Length - 1] == ' ')
					{
						key = key.TrimEnd(trimChars);
					}
					if (value.StartsWith(" "))
					{
						value = value.Substring(1);
					}
					if (value.Length > 0 && value[value.Length - 1] == '\r')
					{
						value = value.TrimEnd(trimChars);
					}
					// '^' encodes a line break inside a single-line value.
					value = value.Replace('^', '\n');
					if (value.Length < 1 || value[0] == '\n')
					{
						Debug.LogError("######################## Error in  entry: " + key + " empty string");
					}
					// A repeated key is replaced, so the later entry wins; it is logged only when
					// reportDuplicates is set.
					if (data.ContainsKey(key))
					{
						data.Remove(key);
						if (reportDuplicates)
						{
							Debug.LogError("Trl ERROR: Duplicate Entry: " + key);
						}
					}
					data.Add(key, value);
					if (translatedTexts != null)
					{
						translatedTexts[key] = true;
					}
				}
			}
			else
			{
				// A continuation line appends a newline and its text after the first character,
				// which is expected to be a space; for example "tA=one" followed by " two" gives
				// "one\ntwo". A one-character line adds only the newline.
				value += "\n";
				if (lines[i].Length > 1)
				{
					if (lines[i][0] != ' ')
					{
						Debug.LogError("######################## Error in  entry: " + key + " line: " + i);
					}
					value += lines[i].Substring(1);
				}
				data[key] = value;
			}
		}
	}

	public static bool Has(string key)
	{
		if (!initialized)
		{
			Init();
		}
		return data.ContainsKey(key);
	}

	public static string Get(string key)
	{
		if (!initialized)
		{
			Init();
		}
		if (data.ContainsKey(key))
		{
			return data[key];
		}
		// An unknown key is returned unchanged, so missing text shows as its key.
		return key;
	}

	public static bool HasTranslated(string key)
	{
		if (!initialized)
		{
			Init();
		}
		// A null set means the default language was parsed last, so every key counts as
		// translated.
		if (translatedTexts == null)
		{
			return true;
		}
		return translatedTexts.ContainsKey(key);
	}

	public static string GetNoBreaks(string key)
	{
		string text = Get(key);
		// Line breaks become single spaces for one-line display.
		return text.Replace("\n", " ");
	}

	public static string GetFormat(string key, string param1)
	{
		string text = Get(key);
		// An argument starting with 't' is treated as a key and translated; a missing one comes
		// back unchanged through Get. Arguments must be non-null, and string.Format throws if the
		// text uses a placeholder index beyond the arguments given.
		if (param1.Length > 0 && param1[0] == 't')
		{
			param1 = Get(param1);
		}
		// Example: text "Score {0}" with param1 "12" gives "Score 12".
		text = string.Format(text, param1);
		return text;
	}

	public static string GetFormat(string key, string param1, string param2)
	{
		string text = Get(key);
		if (param1.Length > 0 && param1[0] == 't')
		{
			param1 = Get(param1);
		}
		if (param2.Length > 0 && param2[0] == 't')
		{
			param2 = Get(param2);
		}
		// Each larger overload repeats the same per-argument translation before formatting.
		text = string.Format(text, param1, param2);
		return text;
	}

	public static string GetFormat(string key, string param1, string param2, string param3)
	{
		string text = Get(key);
		if (param1.Length > 0 && param1[0] == 't')
		{
			param1 = Get(param1);
		}
		if (param2.Length > 0 && param2[0] == 't')
		{
			param2 = Get(param2);
		}
		if (param3.Length > 0 && param3[0] == 't')
		{
			param3 = Get(param3);
		}
		text = string.Format(text, param1, param2, param3);
		return text;
	}

	public static string GetFormat(string key, string param1, string param2, string param3, string param4)
	{
		string text = Get(key);
		if (param1.Length > 0 && param1[0] == 't')
		{
			param1 = Get(param1);
		}
		if (param2.Length > 0 && param2[0] == 't')
		{
			param2 = Get(param2);
		}
		if (param3.Length > 0 && param3[0] == 't')
		{
			param3 = Get(param3);
		}
		if (param4.Length > 0 && param4[0] == 't')
		{
			param4 = Get(param4);
		}
		text = string.Format(text, param1, param2, param3, param4);
		return text;
	}

	public static string GetFormat(string key, string param1, string param2, string param3, string param4, string param5)
	{
		string text = Get(key);
		if (param1.Length > 0 && param1[0] == 't')
		{
			param1 = Get(param1);
		}
		if (param2.Length > 0 && param2[0] == 't')
		{
			param2 = Get(param2);
		}
		if (param3.Length > 0 && param3[0] == 't')
		{
			param3 = Get(param3);
		}
		if (param4.Length > 0 && param4[0] == 't')
		{
			param4 = Get(param4);
		}
		if (param5.Length > 0 && param5[0] == 't')
		{
			param5 = Get(param5);
		}
		text = string.Format(text, param1, param2, param3, param4, param5);
		return text;
	}

	public static string GetFormat(string key, string param1, string param2, string param3, string param4, string param5, string param6)
	{
		string text = Get(key);
		if (param1.Length > 0 && param1[0] == 't')
		{
			param1 = Get(param1);
		}
		if (param2.Length > 0 && param2[0] == 't')
		{
			param2 = Get(param2);
		}
		if (param3.Length > 0 && param3[0] == 't')
		{
			param3 = Get(param3);
		}
		if (param4.Length > 0 && param4[0] == 't')
		{
			param4 = Get(param4);
		}
		if (param5.Length > 0 && param5[0] == 't')
		{
			param5 = Get(param5);
		}
		if (param6.Length > 0 && param6[0] == 't')
		{
			param6 = Get(param6);
		}
		text = string.Format(text, param1, param2, param3, param4, param5, param6);
		return text;
	}

	public static string GetFormat(string key, string param1, string param2, string param3, string param4, string param5, string param6, string param7)
	{
		string text = Get(key);
		if (param1.Length > 0 && param1[0] == 't')
		{
			param1 = Get(param1);
		}
		if (param2.Length > 0 && param2[0] == 't')
		{
			param2 = Get(param2);
		}
		if (param3.Length > 0 && param3[0] == 't')
		{
			param3 = Get(param3);
		}
		if (param4.Length > 0 && param4[0] == 't')
		{
			param4 = Get(param4);
		}
		if (param5.Length > 0 && param5[0] == 't')
		{
			param5 = Get(param5);
		}
		if (param6.Length > 0 && param6[0] == 't')
		{
			param6 = Get(param6);
		}
		if (param7.Length > 0 && param7[0] == 't')
		{
			param7 = Get(param7);
		}
		text = string.Format(text, param1, param2, param3, param4, param5, param6, param7);
		return text;
	}

	public static string GetFormat(string key, string param1, string param2, string param3, string param4, string param5, string param6, string param7, string param8)
	{
		string text = Get(key);
		if (param1.Length > 0 && param1[0] == 't')
		{
			param1 = Get(param1);
		}
		if (param2.Length > 0 && param2[0] == 't')
		{
			param2 = Get(param2);
		}
		if (param3.Length > 0 && param3[0] == 't')
		{
			param3 = Get(param3);
		}
		if (param4.Length > 0 && param4[0] == 't')
		{
			param4 = Get(param4);
		}
		if (param5.Length > 0 && param5[0] == 't')
		{
			param5 = Get(param5);
		}
		if (param6.Length > 0 && param6[0] == 't')
		{
			param6 = Get(param6);
		}
		if (param7.Length > 0 && param7[0] == 't')
		{
			param7 = Get(param7);
		}
		if (param8.Length > 0 && param8[0] == 't')
		{
			param8 = Get(param8);
		}
		text = string.Format(text, param1, param2, param3, param4, param5, param6, param7, param8);
		return text;
	}

	public static string GetFormat(string key, string param1, string param2, string param3, string param4, string param5, string param6, string param7, string param8, string param9)
	{
		string text = Get(key);
		if (param1.Length > 0 && param1[0] == 't')
		{
			param1 = Get(param1);
		}
		if (param2.Length > 0 && param2[0] == 't')
		{
			param2 = Get(param2);
		}
		if (param3.Length > 0 && param3[0] == 't')
		{
			param3 = Get(param3);
		}
		if (param4.Length > 0 && param4[0] == 't')
		{
			param4 = Get(param4);
		}
		if (param5.Length > 0 && param5[0] == 't')
		{
			param5 = Get(param5);
		}
		if (param6.Length > 0 && param6[0] == 't')
		{
			param6 = Get(param6);
		}
		if (param7.Length > 0 && param7[0] == 't')
		{
			param7 = Get(param7);
		}
		if (param8.Length > 0 && param8[0] == 't')
		{
			param8 = Get(param8);
		}
		if (param9.Length > 0 && param9[0] == 't')
		{
			param9 = Get(param9);
		}
		// Nine arguments fill placeholders {0} through {8}.
		text = string.Format(text, param1, param2, param3, param4, param5, param6, param7, param8, param9);
		return text;
	}
}
