using System;
using System.Collections.Generic;
using UnityEngine;

public class Trl : MonoBehaviour
{
	public static bool changed;

	public static string defaultLang = "EN";

	private static Dictionary<string, string> data;

	private static Dictionary<string, bool> translatedTexts;

	private static bool initialized;

	private static string current = string.Empty;

	public static bool updatedCHangedSystemLanguageID;

	public static string GetSystemLanguageID()
	{
		SystemLanguage systemLanguage = Application.systemLanguage;
		string result = defaultLang;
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
		if (!updatedCHangedSystemLanguageID)
		{
			updatedCHangedSystemLanguageID = true;
			string systemLanguageID = GetSystemLanguageID();
			if (PlayerPrefs.HasKey("LastSystemLanguageID"))
			{
				string @string = PlayerPrefs.GetString("LastSystemLanguageID");
				if (@string != systemLanguageID)
				{
					PlayerPrefs.DeleteKey(GameConfig.languagePlayerProfileKey);
					PlayerPrefs.DeleteKey(GameConfig.languageFilePrefix + @string + "_syschecked");
					PlayerPrefs.DeleteKey(GameConfig.languageFilePrefix + systemLanguageID + "_syschecked");
				}
			}
			PlayerPrefs.SetString("LastSystemLanguageID", systemLanguageID);
		}
	}

	public static void Test(string lan)
	{
		SetLanguage(defaultLang, true);
		Dictionary<string, string> dictionary = data;
		data = null;
		initialized = false;
		current = string.Empty;
		SetLanguage(lan, true);
		int num = 0;
		string text = string.Empty;
		foreach (KeyValuePair<string, string> datum in data)
		{
			if (!dictionary.ContainsKey(datum.Key))
			{
				text = text + datum.Key + "\n";
				num++;
			}
		}
		if (num > 0)
		{
			Debug.Log((object)("----------- loc" + lan + " - " + num + " extra keys:\n" + text));
		}
		text = string.Empty;
		num = 0;
		string text2 = string.Empty;
		foreach (KeyValuePair<string, string> item in dictionary)
		{
			if (!data.ContainsKey(item.Key))
			{
				text = text + item.Key + "\n";
				text2 = text2 + item.Key + "=" + item.Value.Replace("\n", "\n ") + "\n";
				num++;
			}
		}
		if (num > 0)
		{
			Debug.Log((object)("----------- loc " + lan + " - " + num + " missing keys:\n" + text + "\n\n----------- Full\n" + text2));
		}
		data = null;
		initialized = false;
		current = string.Empty;
	}

	public static bool LoadTestedLocalization()
	{
		return false;
	}

	public static void Init()
	{
		if (!LoadTestedLocalization())
		{
			UpdateChangedSystemLanguageID();
			string currentLanguageCode = GetCurrentLanguageCode();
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
		string text = null;
		if (PlayerPrefs.HasKey(GameConfig.languagePlayerProfileKey))
		{
			text = PlayerPrefs.GetString(GameConfig.languagePlayerProfileKey);
		}
		else
		{
			text = GetSystemLanguageID();
		}
		if (!GameConfig.HaveLanguageData(text))
		{
			text = defaultLang;
		}
		return text;
	}

	public static void Reload()
	{
		Debug.Log((object)"Trl.Reload()");
		initialized = false;
		data = null;
		translatedTexts = null;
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
		PlayerPrefs.SetString(GameConfig.languagePlayerProfileKey, lan);
		PlayerPrefs.Save();
		SetLanguage(lan, reportDuplicates: false);
	}

	public static void SetDownloadedLanguage(string lan, bool setInPrefs)
	{
		if (!initialized)
		{
			SetLanguage(defaultLang, reportDuplicates: true);
		}
		if (setInPrefs)
		{
			PlayerPrefs.SetString(GameConfig.languagePlayerProfileKey, lan);
			PlayerPrefs.Save();
		}
		SetLanguage(lan, reportDuplicates: false, setIfIsCurrent: true);
		UnityEngine.Object[] array = Resources.FindObjectsOfTypeAll(typeof(Translate));
		foreach (UnityEngine.Object obj in array)
		{
			((Translate)obj).TranslateText();
		}
	}

	private static void SetLanguage(string lan, bool reportDuplicates, bool setIfIsCurrent = false)
	{
		if (!initialized || !(lan == current) || setIfIsCurrent)
		{
			changed = true;
			initialized = true;
			string languageData = GameConfig.GetLanguageData(lan);
			if (languageData.Length == 0)
			{
				Debug.Log((object)("Trl.SetLanguage " + lan + " no langauge data -> not changing"));
				return;
			}
			if (current.Length > 0 && !string.Equals(current, defaultLang, StringComparison.OrdinalIgnoreCase) && !string.Equals(lan, defaultLang, StringComparison.OrdinalIgnoreCase))
			{
				SetLanguageFromText(defaultLang, GameConfig.GetLanguageData(defaultLang), false);
			}
			current = lan;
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
		if (text.Length > 0 && text[0] == '\ufeff')
		{
			text = text.Substring(1);
		}
		if (text.IndexOf(Platform.str0xA0) >= 0)
		{
			text = text.Replace(Platform.str0xA0, " ");
		}
		string[] array = text.Split('\n');
		if (data == null)
		{
			data = new Dictionary<string, string>();
		}
		translatedTexts = null;
		if (!string.Equals(lan, defaultLang, StringComparison.OrdinalIgnoreCase))
		{
			translatedTexts = new Dictionary<string, bool>();
		}
		char[] trimChars = new char[2]
		{
			' ',
			'\r'
		};
		string text2 = string.Empty;
		string text3 = string.Empty;
		for (int i = 0; i < array.Length; i++)
		{
			if (array[i].Length == 0 || (array[i].Length >= 2 && array[i][0] == '/' && array[i][1] == '/') || (array[i].Length == 1 && (array[i][0] == '\r' || array[i][0] == '\n')) || (array[i].Length == 2 && array[i][0] == '\r' && array[i][1] == '\n'))
			{
				continue;
			}
			if (array[i][0] == 't')
			{
				int num = array[i].IndexOf('=');
				if (num >= 0)
				{
					text2 = array[i].Substring(0, num);
					text3 = array[i].Substring(num + 1);
					if (text2.StartsWith("\n"))
					{
						text2 = text2.Substring(1);
					}
					while (text2[text2.Length - 1] == ' ')
					{
						text2 = text2.TrimEnd(trimChars);
					}
					if (text3.StartsWith(" "))
					{
						text3 = text3.Substring(1);
					}
					if (text3.Length > 0 && text3[text3.Length - 1] == '\r')
					{
						text3 = text3.TrimEnd(trimChars);
					}
					text3 = text3.Replace('^', '\n');
					if (text3.Length < 1 || text3[0] == '\n')
					{
						Debug.LogError((object)("######################## Error in  entry: " + text2 + " empty string"));
					}
					if (data.ContainsKey(text2))
					{
						data.Remove(text2);
						if (reportDuplicates)
						{
							Debug.LogError((object)("Trl ERROR: Duplicate Entry: " + text2));
						}
					}
					data.Add(text2, text3);
					if (translatedTexts != null)
					{
						translatedTexts[text2] = true;
					}
				}
			}
			else
			{
				text3 += "\n";
				if (array[i].Length > 1)
				{
					if (array[i][0] != ' ')
					{
						Debug.LogError((object)("######################## Error in  entry: " + text2 + " line: " + i));
					}
					text3 += array[i].Substring(1);
				}
				data[text2] = text3;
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
			string result = data[key];
			return result;
		}
		return key;
	}

	public static bool HasTranslated(string key)
	{
		if (!initialized)
		{
			Init();
		}
		if (translatedTexts == null)
		{
			return true;
		}
		return translatedTexts.ContainsKey(key);
	}

	public static string GetNoBreaks(string key)
	{
		string text = Get(key);
		return text.Replace("\n", " ");
	}

	public static string GetFormat(string key, string param1)
	{
		string text = Get(key);
		if (param1.Length > 0 && param1[0] == 't')
		{
			param1 = Get(param1);
		}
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
		text = string.Format(text, param1, param2, param3, param4, param5, param6, param7, param8, param9);
		return text;
	}
}
