/*
 * Reads key = value game settings from a Resources text file and from a copy saved in
 * ObscuredPrefs, keeping the set with the higher ConfigVersion. On Awake it downloads a
 * platform-specific copy that replaces the active set when it is newer. Static getters run
 * Initialize lazily, while the download coroutines need the single instance that Awake keeps
 * across scenes. Localization files are listed by "loc" entries; their text comes from PlayerPrefs
 * once downloaded, otherwise from Resources, and each download stores a "_ver" entry for later
 * version checks.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System.Globalization;
using CodeStage.AntiCheat.ObscuredTypes;

public class GameConfig : MonoBehaviour
{
	// Localizations
	public static string		languageLocalizationDir = "Localization";
	/// <summary>
	/// Prefix shared by the localization config key, PlayerPrefs keys and file names: language code
	/// "pl" gives the key "locpl" and the server file "locpl.txt".
	/// </summary>
	public static string		languageFilePrefix = "loc";
	public static string		languagePlayerProfileKey = "Language";
	
	// Public function
	public static int GetVersionNumber(string ver)
	{
		// Packs a dotted version into one int, weighting the first part by 1000000 and each later
		// part by a hundredth of the previous weight: "1.2.3" gives 1000000 + 20000 + 300 =
		// 1020300. Parts after the first stay separate only while 0 to 99. An empty string or more
		// than four parts gives 0, and a part that is not an integer makes int.Parse throw.
		if (ver.Length == 0)
			return 0;
		var parts = ver.Trim().Split( '.' );
		if (parts.Length > 4)
		{
		    Debug.LogError( "GetVersionNumber - too many parts in version (max 4): " + ver );
			return 0;
		}
		int num = 0;
		int mul = 1000000;
		for( int i=0; i<parts.Length; i++ )
		{
			num += int.Parse( parts[i].Trim() ) * mul;
			mul /= 100;
		}
		return num;		
	}

	/// <summary>
	/// Uses the same packing with one decimal digit per part (weights 1000, 100, 10, 1), so "1.2.3"
	/// gives 1230 and parts stay separate only while 0 to 9; a result above 32767 is logged and
	/// clamped.
	/// </summary>
	public static short GetVersionNumberShort(string ver)
	{
		if (ver.Length == 0)
			return 0;
		var parts = ver.Trim().Split( '.' );
		if (parts.Length > 4)
		{
		    Debug.LogError( "GetVersionNumberShort - too many parts in version (max 4): " + ver );
			return 0;
		}
		int num = 0;
		int mul = 1000;
		for( int i=0; i<parts.Length; i++ )
		{
			num += int.Parse( parts[i].Trim() ) * mul;
			mul /= 10;
		}
		if (num > 32767)
		{
		    Debug.LogError( "GetVersionNumberShort - version number too big" );
		    num = 32767;
		}
		return (short)num;		
	}

	/// <summary>
	/// Becomes true once DownloadConfigFromServer has finished its request, whether it succeeded,
	/// found no file or failed, and is never reset.
	/// </summary>
	public static bool IsConfigDownloadAttemptFinished()
	{
		return isDownloadAttemptFinished;
	}

	/// <summary>
	/// True when the server answered, including with a 404 or missing-file error; false until the
	/// first attempt ends or after any other error.
	/// </summary>
	public static bool IsCurrentConfigDownloadConnectionSucceeded()
	{
		return isDownloadConnectionSucceeded;
	}

	public static string GetApplicationVersion()
	{
		Initialize();
		return applicationVersion;
	}
	
	/// <summary>
	/// Stays empty unless the downloaded config carried a higher ApplicationVersion than the
	/// built-in one.
	/// </summary>
	public static string GetNewerApplicationVersionAvailable()
	{
		return newerApplicationVersionAvailable;
	}

	// callbacks
	public static void RegisterConfigValuesDownloadedCallback(Action callback)
	{
        // Adding the same delegate twice makes it run twice; the callbacks run only after a
        // download that applies a newer config.
        configUpdatedEvents.Add( callback );
	}
	public static void UnregisterConfigValuesDownloadedCallback(Action callback)
	{
		// The index advances only when nothing was removed, so every equal delegate is taken out,
		// including adjacent duplicates.
		int i = 0;
		while (i < configUpdatedEvents.Count)
		{
			if (configUpdatedEvents[i] == callback)
				configUpdatedEvents.RemoveAt(i);
			else
				i++;
		}
	}

	// methods
	public static bool HaveConfigValue(string key)
	{
		Initialize();

		for( int i=0; i<configValues.Count; i++ )
			if (string.Equals(key, configValues[i].Key, StringComparison.OrdinalIgnoreCase))
				return true;
		return false;
	}

    /// <summary>
    /// Returns the value of the first matching entry in the active set, or an empty string when the
    /// key is absent.
    /// </summary>
    public static string GetConfigValue( string key )
	{
		Initialize();
		return GetConfigValue( configValues, key );
    }

	/// <summary>
	/// A missing or empty value gives 0 without a log; a value that int.TryParse rejects, such as
	/// "1.5", is logged and also gives 0.
	/// </summary>
	public static int GetConfigValueAsInt( string key )
	{
		string v = GetConfigValue(key);
		if (v.Length == 0)
			return 0;
		int n;
		if (int.TryParse(v, out n))
			return n;
		Debug.LogError( "GetConfigValueAsInt(" + key + ") - value is not int: " + v );
		return 0;
	}

	/// <summary>
	/// A missing or non-integer value reads as 0, and so as false.
	/// </summary>
	public static bool GetConfigValueAsBool( string key )
	{
		// "0" = false, otherwise true
		return (GetConfigValueAsInt(key) != 0);
	}

	public static float GetConfigValueAsFloat( string key )
	{
		string v = GetConfigValue(key);
		if (v.Length == 0)
			return 0.0f;
		float n;
		// Parsing with the invariant culture makes "1.5" read the same under any device locale.
		if (float.TryParse(v, NumberStyles.Any, CultureInfo.InvariantCulture, out n))
			return n;
		Debug.LogError( "GetConfigValueAsFloat(" + key + ") - value is not float: " + v );
		return 0.0f;
	}

    /// <summary>
    /// Collects the value of every entry with exactly this key, in file order, for keys that
    /// repeat, such as the "loc" lines.
    /// </summary>
    public static string[] GetConfigValues( string key )
	{
		Initialize();
		return GetConfigValues( configValues, key );
    }

	/// <summary>
	/// Matches keys by case-insensitive prefix and returns keys and values as parallel arrays in
	/// file order.
	/// </summary>
	public static TwoStringArrays GetConfigKeysAndValuesStartingWith(string key)
	{
		Initialize();
		return GetConfigKeysAndValuesStartingWith( configValues, key );
    }

	public static string StripExtFromLanguageFileName(string fileName)
	{
		// file name has to be a 9 length string like: "locpl.txt"
		if (fileName.Length != 9)
		{
		    // Any other length is logged and answered with Trl.defaultLang instead of a key.
		    Debug.LogError( "StripExtFromLanguageFileName - invalid file name length: " + fileName );
		    return Trl.defaultLang;
		}
		return fileName.Substring( 0, 5 );	// 5 length: "locpl"
	}

    public static LocalizationInfo[] GetLocalizationsInfo()
    {
        Initialize();
        return GetLocalizationsInfo( configValues );
    }

    /// <summary>
    /// Checks for a nonzero version first, so stored data without a "_ver" entry, or a language
    /// that was never downloaded and is absent from the built-in config, counts as missing even if
    /// a file exists.
    /// </summary>
    public static bool HaveLanguageData(string lanCode)
    {
		// 0 means that there is no language file version in local config file (0 is not correct file version)
		if (GetLanguageDataVersion(lanCode) == "0")
			return false;
		
		// check if PlayerPrefs has downloaded language data
        string key = languageFilePrefix + lanCode;	// e.g. "locpl"
		if (PlayerPrefs.HasKey(key))
			return true;
			
		// check in file system
		TextAsset txt = (TextAsset)Resources.Load(languageLocalizationDir + "/" + key, typeof(TextAsset));
		if (txt == null)
		    return false;
		return true;
    }

    /// <summary>
    /// Downloaded text in PlayerPrefs takes priority over the built-in Resources file; with
    /// neither, an empty string is returned.
    /// </summary>
    public static string GetLanguageData(string lanCode)
    {
		Initialize();

		string data = null;
        string key = languageFilePrefix + lanCode;	// e.g. "locpl"
		if (PlayerPrefs.HasKey(key))
		{
			data = PlayerPrefs.GetString(key);
		}
		else
		{
			// read from file system
			TextAsset txt = (TextAsset)Resources.Load(languageLocalizationDir + "/" + key, typeof(TextAsset));
			if (txt == null)
			    return string.Empty;
			data = txt.text;
		}
			
		// Optional extra parts with suffix "2" and "3" (e.g. "locpl2", "locpl3") are appended from
		// Resources on new lines, even when the main text came from PlayerPrefs.
		string key2 = languageFilePrefix + lanCode + "2";
		TextAsset txt2 = (TextAsset)Resources.Load(languageLocalizationDir + "/" + key2, typeof(TextAsset));
		if (txt2 != null)
		   data += "\n" + txt2.text;
		
		string key3 = languageFilePrefix + lanCode + "3";
		TextAsset txt3 = (TextAsset)Resources.Load(languageLocalizationDir + "/" + key3, typeof(TextAsset));
		if (txt3 != null)
		   data += "\n" + txt3.text;
		
 		return data;
    }

	/// <summary>
	/// A downloaded language reports its stored "_ver" text, or "0" without that entry; any other
	/// language reports the version in the built-in config, not the downloaded one.
	/// </summary>
	public static string GetLanguageDataVersion(string lanCode)
	{
		Initialize();

        // check local language data
        string key = languageFilePrefix + lanCode;	// e.g. "locpl"
		if (PlayerPrefs.HasKey(key))
		{
			if (PlayerPrefs.HasKey(key + "_ver"))
				return PlayerPrefs.GetString(key + "_ver");
			return "0";
		}
		
		// check local data from config file. GameConfig already read in Initialize() function
		return GetLanguageVersionFromConfig(resourcesConfigValues, lanCode);
	}

	public static bool HaveNewLanguageInfo()
	{
		// there is new info message to show? this can be only after DownloadConfigFromServer() coroutine
		return (newLanguageInfoCode.Length > 0);
	}

	/// <summary>
	/// The first call after a prompt was set marks "loc&lt;code&gt;_available" so the prompt is not
	/// offered again. It also moves the code to applyNewLanguageInfoCode for
	/// OnApplyNewLanguageChange and clears it, which turns HaveNewLanguageInfo false. The message
	/// is kept and returned on every call.
	/// </summary>
	public static string GetNewLanguageInfoMessage()
	{
		if (newLanguageInfoCode.Length > 0)
		{
			// remember that the info was shown
	        string key = languageFilePrefix + newLanguageInfoCode + "_available";
			PlayerPrefs.SetInt(key, 1);

			// remember changed language to download
			applyNewLanguageInfoCode = newLanguageInfoCode;
			newLanguageInfoCode = string.Empty;
		}
		return newLanguageInfoMessage;
	}

	/// <summary>
	/// Switches to the pending language using the version stored with the prompt: data already
	/// present is applied directly, otherwise it is downloaded first. Clearing the code afterwards
	/// makes a repeated press do nothing.
	/// </summary>
	public void OnApplyNewLanguageChange()
	{
		// for button callback
		if (applyNewLanguageInfoCode.Length == 0)
		    return;
		if (HaveLanguageData(applyNewLanguageInfoCode))
		{
		    Trl.SetDownloadedLanguage(applyNewLanguageInfoCode, true);
		}
		else
		    StartCoroutine(DownloadLanguageFromServer(applyNewLanguageInfoCode, newLanguageInfoVersion, true, true));
		applyNewLanguageInfoCode = string.Empty;
	}

    /// <summary>
    /// Downloads only when the active config lists a higher version than the stored one, then
    /// applies it and saves it to prefs.
    /// </summary>
    public void CheckUpdateChangedLanguage(string lan)
    {
        CheckDownloadNewerLanguage(lan, true, true);
    }

    // MonoBehaviour functions
    public void Awake()
    {
		AntiCheat.Initialize();

		// Only the first instance survives; a duplicate destroys its object and returns before it
		// can start another download.
		if (instance == null)
		{
			instance = this;
			// Kept across scene loads so that the coroutines running on this object are not
			// stopped.
			DontDestroyOnLoad(gameObject);
		}
		else
		{
		    Debug.LogError( "GameConfig - duplicated object" );
			Destroy(gameObject);
			return;
		}

		// Runs before the download so that configValues holds the set the downloaded version is
		// compared with.
		Initialize();

		StartCoroutine(DownloadConfigFromServer());
    }

	public void Update()
	{
	}
	
	// protected/private data/functions

	protected static List<KeyValuePair<string, string>>			resourcesConfigValues;
	/// <summary>
	/// Active set read by every public getter: the built-in set, the saved downloaded set, or a
	/// newer set just downloaded. resourcesConfigValues keeps the built-in set for language
	/// versions.
	/// </summary>
	protected static List<KeyValuePair<string, string>>			configValues;

	protected static string										applicationVersion = string.Empty;
	protected static string										newerApplicationVersionAvailable = string.Empty;

	protected static List<Action>								configUpdatedEvents = new List<Action>();
	/// <summary>
	/// Set when a download applied a newer config and never reset; it decides whether the callbacks
	/// run.
	/// </summary>
	protected static bool		 								newConfigValuesDownloaded = false;

	public static GameConfig									instance = null;
	/// <summary>
	/// GetServerUrl picks one of these base addresses, and "/GameConfig.txt" or
	/// "/loc&lt;code&gt;.txt" is appended to it.
	/// </summary>
	public string												serverUrl = "http://games.gamestudio.example/Warplanes/Android";
    public string												serverUrl_iOS = "http://games.gamestudio.example/Warplanes/iOS";
    public string												serverUrl_OSX = "http://games.gamestudio.example/Warplanes/OSX";
    public string												serverUrl_WindowsStore = "http://games.gamestudio.example/Warplanes/WindowsStore";
    public string												serverUrl_Steam = "http://games.gamestudio.example/Warplanes/Steam";
    public string												serverUrl_Facebook = "http://games.gamestudio.example/Warplanes/Facebook";
	public static string										configFile = "GameConfig";
    public static string										keyGameID = "GameID";
    public static string										keyConfigVersion = "ConfigVersion";
    public static string										keyApplicationVersion = "ApplicationVersion";
	
	protected static bool 										isInitialized = false;
	protected static bool 										isDownloadAttemptFinished = false;
	protected static bool 										isDownloadConnectionSucceeded = false;
	
	/// <summary>
	/// Pending system-language prompt (code, config version and question text), set by
	/// DownloadConfigFromServer and consumed by GetNewLanguageInfoMessage.
	/// </summary>
	protected static string										newLanguageInfoCode = string.Empty;
	protected static string										newLanguageInfoVersion = string.Empty;
	protected static string										newLanguageInfoMessage = string.Empty;
	protected static string										applyNewLanguageInfoCode = string.Empty;

	// static functions
	protected static void Initialize()
	{
		if (isInitialized)
			return;
		// Setting the flag before any work is needed because GetConfigValues, reached through
		// GetLocalizationsInfo below, calls Initialize again; the early return stops that
		// recursion.
		isInitialized = true;
		
		Trl.UpdateChangedSystemLanguageID();

		// read config file from resources folder
		TextAsset txt = (TextAsset)Resources.Load(languageLocalizationDir + "/" + configFile, typeof(TextAsset));
		List<KeyValuePair<string, string>> localValues;
		if (txt != null)
		{
			localValues = ReadConfigValues( txt.text );
			applicationVersion = GetConfigValue( localValues, keyApplicationVersion );
		}
		else
		{
			localValues = new List<KeyValuePair<string, string>>();			// just in case: no GameConfig file in Resources folder - program should not work then
		}
		resourcesConfigValues = localValues;

		List<KeyValuePair<string, string>> downloadedValues;
		// A previously downloaded config is kept as raw text in ObscuredPrefs and parsed again on
		// each start.
		if (ObscuredPrefs.HasKey(configFile))
			downloadedValues = ReadConfigValues( ObscuredPrefs.GetString(configFile) );
		else
			downloadedValues = new List<KeyValuePair<string, string>>();		// 0 ver (default val if there is no values)
		
		// choose between localValues and downloadedValues
		if (GetVersionNumber(GetConfigValue(localValues, keyConfigVersion)) >= GetVersionNumber(GetConfigValue(downloadedValues, keyConfigVersion)))
		{
			// Ties go to the built-in set. For example, built-in "1.3" (1030000) beats saved "1.2"
			// (1020000), so the saved copy is deleted; with no saved copy, its version reads 0.
			configValues = localValues;
			if (ObscuredPrefs.HasKey(configFile))
			{
				ObscuredPrefs.DeleteKey(configFile);
				ObscuredPrefs.Save();
				Debug.Log( "GameConfig: GameConfig: Deleted old downloaded GameConfig" );
			}

            // if locally has newer GameConfig.txt, then delete all downloaded localizations
            LocalizationInfo[] localizations = GetLocalizationsInfo(localValues);
            // Stored localizations are cleared only when a saved config existed, so a first start
            // deletes nothing; the keys come from the built-in "loc" list, e.g. "locpl" and
            // "locpl_ver".
            if (downloadedValues.Count > 0)
            foreach (LocalizationInfo loc in localizations)
            {
                string key = StripExtFromLanguageFileName(loc.fileName);
                if (PlayerPrefs.HasKey(key) || PlayerPrefs.HasKey(key+"_ver"))
                {
                    PlayerPrefs.DeleteKey(key);
                    PlayerPrefs.DeleteKey(key+"_ver");
                    Debug.Log("GameConfig: Deleted old downloaded localization " + key);
                }
            }
		}
		else
			configValues = downloadedValues;
	}

    protected static int IndexOf( string _str, char c )
    {
		for( int i=0; i<_str.Length; i++ )
		    if (_str[i] == c)
		        return i;
		return -1;
    }

    /// <summary>
    /// Parses one key/value pair per line into a list that keeps file order and duplicates; later
    /// lookups take the first match.
    /// </summary>
    protected static List<KeyValuePair<string, string>> ReadConfigValues(string _data)
    {
        List<KeyValuePair<string, string>> res = new List<KeyValuePair<string, string>>();

        string txt = _data;
		if (txt.Length > 0 && txt[0] == (char)65279)
		    txt = txt.Substring(1);  // if there are BOM at first position then drop it
        // CRLF is folded to LF before splitting, and the Trim below removes a lone CR, so both
        // line endings parse alike.
        var lines = txt.Replace("\r\n", "\n").Split('\n');
		foreach( string line2 in lines )
		{
		    string line = line2.Trim();

		    // an empty string is skipped
		    if (line.Length == 0)
		        continue;
		    // a comment line or a line with only a newline character is skipped
		    if (line.Length >= 2 && line[0] == '/' && line[1] == '/' ||
		        line.Length == 1 && (line[0] == '\r' || line[0] == '\n') ||
		        line.Length == 2 && line[0] == '\r' && line[1] == '\n')
		        continue;

		    int i = line.IndexOf( "//" );
		    // do not cut the line at the slash that belongs to a protocol prefix of a web address
		    while (i >= 0 && ((i >= 5 && String.Equals(line.Substring(i-5, 5), "http:",StringComparison.OrdinalIgnoreCase)) || 
						    (i >= 6 && String.Equals(line.Substring(i-6, 6), "https:",StringComparison.OrdinalIgnoreCase)) ||
						    (i >= 4 && String.Equals(line.Substring(i-4, 4), "ftp:",StringComparison.OrdinalIgnoreCase))))
		        i = line.IndexOf( "//", i + 2 );
		    if (i >= 0)
		        line = line.Substring( 0, i ).Trim();

		    // Splits at the first '=' only, so "Key = a=b" gives key "Key" and value "a=b".
		    i = IndexOf( line, '=' );
		    if (i < 0)
		    {
		        Debug.LogError( "GameConfig - incorrect line without = : " + line );
		        continue;
		    }
		    string key = line.Substring( 0, i ).Trim();
		    string value = line.Substring(i + 1).Trim();

			res.Add( new KeyValuePair<string, string>(key, value) );
		}
		return res;		
	}
	
	/// <summary>
	/// The first true platform flag wins, so Steam is chosen before macOS; serverUrl is the
	/// fallback.
	/// </summary>
	protected string GetServerUrl()
	{
		if (Platform.iOS)
			return serverUrl_iOS;
		if (Platform.steam)
			return serverUrl_Steam;
		if (Platform.macOsStandalone)
			return serverUrl_OSX;
		if (Platform.winStore)
			return serverUrl_WindowsStore;
		if (Platform.facebook)
			return serverUrl_Facebook;
		return serverUrl;
	}
	
	protected IEnumerator DownloadConfigFromServer()
    {
		string configUrlPath = GetServerUrl() + "/" + GameConfig.configFile + ".txt";
        Debug.Log( "GameConfig: Downloading GameConfig from: " + CloudSave_Utils.GetUrlWithSecureProtocol(configUrlPath) );
		WWW www = new WWW( CloudSave_Utils.GetWebGLUrlProxy(CloudSave_Utils.GetUrlWithSecureProtocol(configUrlPath)) );
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
	        // An error text containing "404" or a Java FileNotFoundException means the server was
	        // reached but has no file, so the connection still counts as succeeded.
	        if (www.error.Contains("404") || www.error.Contains("java.io.FileNotFoundException"))
			{
	            Debug.Log("GameConfig: Download GameConfig connection succeeded but there is no file on server.");
	            isDownloadConnectionSucceeded = true;
			}
			else
			{
	            Debug.Log("GameConfig: Download GameConfig failed with error: " + www.error);
	            isDownloadConnectionSucceeded = false;
			}
		}
		else
		{
			Debug.Log("GameConfig: Download GameConfig succeeded.");
			string downloadedConfigText = www.text;
			var newConfig = GameConfig.ReadConfigValues(downloadedConfigText);

			string gameID = GameConfig.GetConfigValue(newConfig, GameConfig.keyGameID);
			// A file whose GameID differs from CloudSave_Game.gameID is ignored, and an empty
			// GameID is ignored without a log; the connection still counts as succeeded.
			if (gameID != CloudSave_Game.gameID)
			{
				if (gameID.Length > 0)
					Debug.LogError("GameConfig: !!! invalid gameID=" + gameID + " on server !!!!");
			}
			else
			{
				string newVer = GameConfig.GetConfigValue(newConfig, GameConfig.keyConfigVersion);
				// The comparison is against the active set, which may already be a saved download;
				// only a strictly higher version is saved for the next start and applied at once.
				if (GetVersionNumber(newVer) > GetVersionNumber(GameConfig.GetConfigValue(GameConfig.keyConfigVersion)))
				{
					Debug.Log("GameConfig: Downloaded newer GameConfig with version=" + newVer);
				    ObscuredPrefs.SetString(GameConfig.configFile, downloadedConfigText);
				    ObscuredPrefs.Save();
				    GameConfig.configValues = newConfig;
					newConfigValuesDownloaded = true;
				}
				// show warning if new configFile is in use
				string appVer = GameConfig.GetConfigValue(newConfig, GameConfig.keyApplicationVersion);
                // A missing ApplicationVersion on the server reads as 0 and never marks an update.
                if (GetVersionNumber(appVer) > GetVersionNumber(GameConfig.applicationVersion))
				{
                    newerApplicationVersionAvailable = appVer;
				}
			}
            isDownloadConnectionSucceeded = true;
		}
		isDownloadAttemptFinished = true;

		if (newConfigValuesDownloaded)
		{
	    	for (int i=0; i<configUpdatedEvents.Count; i++)
	    	{
	    		if (configUpdatedEvents[i] != null)
	    			configUpdatedEvents[i]();
	    	}
		}

        string localeCode = Trl.GetSystemLanguageID();	// e.g. "pl"
        // Per-language PlayerPrefs markers: "locpl_available" once the language was downloaded,
        // offered or found current, and "locpl_syschecked" once this check has run.
        string languageListAvailableLabel = GameConfig.languageFilePrefix + localeCode + "_available";
        string languageListCheckedLabel = GameConfig.languageFilePrefix + localeCode + "_syschecked";
		var localizations = GameConfig.GetLocalizationsInfo( configValues );
		int systemLocInd = GameConfig.FindLanguageInConfig( localizations, localeCode );
		// Read before the marker is set below, so it is false only on the first run with this
		// system language.
		bool systemLanguageBefore = PlayerPrefs.HasKey(languageListCheckedLabel);
		// checked system lan memory
		PlayerPrefs.SetInt( languageListCheckedLabel, 1 );
		// there is changed system language to choose
		if (systemLocInd >= 0)
		if (!PlayerPrefs.HasKey(languageListAvailableLabel))
		{
			// Reached only when the system language is listed in the active config and not yet
			// marked available. On the first run it is downloaded and applied, and yield break
			// skips the current-language update below. On later runs it is stored as a prompt.
			if (Trl.GetCurrentLanguageCode() != localeCode)
			{
				if (!systemLanguageBefore)
				{
					// changed system language (first time) - download and set current
					PlayerPrefs.SetInt( languageListAvailableLabel, 1 );	// save memory of loading new lan
					StartCoroutine(DownloadLanguageFromServer(localeCode, localizations[systemLocInd].version, true, false));
					yield break;
				}
				else
				{
					// already ready to load in GameConfig - ask player if want to change to system language
					GameConfig.newLanguageInfoCode = localeCode;
					GameConfig.newLanguageInfoVersion = localizations[systemLocInd].version;
					GameConfig.newLanguageInfoMessage = localizations[systemLocInd].changeLanguageQuestion;
				}
			}
			else
			{
				// current language is already the system language - skip asking to change language
				PlayerPrefs.SetInt( languageListAvailableLabel, 1 );	// save memory of loading new lan
			}
		}
		
		// default lan update if needed
        CheckDownloadNewerLanguage( Trl.GetCurrentLanguageCode(), true, false);	// no questions with new languages
	}

    /// <summary>
    /// Compares the stored version (saved "_ver" or built-in config) with the active config's
    /// version; e.g. "1.0" (1000000) against "1.1" (1010000) starts a download. A language missing
    /// from the active config reads "0", so nothing is downloaded.
    /// </summary>
    protected void CheckDownloadNewerLanguage(string lan, bool setLanguageAfterDownload, bool setLanguageInPrefs)
    {
		var curVer = GameConfig.GetLanguageDataVersion(lan);
		int curVerNum = GameConfig.GetVersionNumber(curVer);
		var newVer = GameConfig.GetLanguageVersionFromConfig(configValues, lan);
		int newVerNum = GameConfig.GetVersionNumber(newVer);
		Debug.Log( "GameConfig: CheckDownloadNewerLanguage curr="+lan + " verCurr=" + curVer + " verCurrNum=" + curVerNum + " verNew=" + newVer + " verNewNum=" + newVerNum );
	    if (newVerNum > curVerNum)
	    {
	    	// download newer language
	    	StartCoroutine( DownloadLanguageFromServer( lan, newVer, setLanguageAfterDownload, setLanguageInPrefs ) );
	    }
    }

	/// <summary>
	/// On a failed request nothing is stored and the current language stays.
	/// </summary>
	protected IEnumerator DownloadLanguageFromServer(string locCode, string locVer, bool setLanguageAfterDownload, bool setLanguageInPrefs)
    {
		string key = GameConfig.languageFilePrefix + locCode;	// e.g. "locpl"
		string langUrlPath = GetServerUrl() + "/" + key + ".txt";
        Debug.Log( "GameConfig: Downloading localization file from: " + CloudSave_Utils.GetUrlWithSecureProtocol(langUrlPath) );
		WWW www = new WWW( CloudSave_Utils.GetWebGLUrlProxy(CloudSave_Utils.GetUrlWithSecureProtocol(langUrlPath)) );
		yield return www;
		if (!string.IsNullOrEmpty(www.error))
		{
            Debug.Log("GameConfig: Download localization file failed with error: " + www.error);
		}
		else
		{
            Debug.Log("GameConfig: Download localization file " + key + " with version " + locVer + " succeeded.");
            string langData = www.text;

			PlayerPrefs.SetString( key, langData );
			// The version stored is the one passed in from the config, not one read from the file;
			// these two entries then take priority in GetLanguageData and GetLanguageDataVersion.
			PlayerPrefs.SetString( key+"_ver", locVer );
			if (setLanguageAfterDownload)
			    Trl.SetDownloadedLanguage( locCode, setLanguageInPrefs );
		}
    }

    /// <summary>
    /// Returns an empty string when the key is absent, and null only for a null list.
    /// </summary>
    protected static string GetConfigValue(List<KeyValuePair<string, string>> values, string key)
    {
        if (values == null)
            return null;
		for( int i=0; i<values.Count; i++ )
			if (string.Equals(key, values[i].Key, StringComparison.OrdinalIgnoreCase))	// never LanguageOrdinal StringComparison
				return values[i].Value;
		return string.Empty;
    }
	
    protected static string[] GetConfigValues( List<KeyValuePair<string, string>> values, string key )
	{
		Initialize();
		var res = new List<string>();
		for( int i=0; i<values.Count; i++ )
			if (string.Equals(key, values[i].Key, StringComparison.OrdinalIgnoreCase))	// never LanguageOrdinal StringComparison
				res.Add( values[i].Value );
		return res.ToArray();
    }

	protected static TwoStringArrays GetConfigKeysAndValuesStartingWith( List<KeyValuePair<string, string>> values, string key )
	{
		Initialize();
		var resKeys = new List<string>();
		var resValues = new List<string>();
		for( int i=0; i<values.Count; i++ )
		{
			var kv = values[i];
			if (kv.Key.StartsWith(key, StringComparison.OrdinalIgnoreCase))
			{	// not LanguageOrdinal StringComparison
				resKeys.Add( values[i].Key );
				resValues.Add( values[i].Value );
			}
		}
		return new TwoStringArrays(resKeys.ToArray(), resValues.ToArray());
    }

    /// <summary>
    /// Turns every "loc" entry into a LocalizationInfo. For example, "loc = locde.txt 1.4
    /// Deutsch_DE Switch to German?" gives the file "locde.txt", code "de", version "1.4", name
    /// "Deutsch DE" and the question "Switch to German?".
    /// </summary>
    protected static LocalizationInfo[] GetLocalizationsInfo(List<KeyValuePair<string, string>> values)
    {
        string[] locs = GetConfigValues( values, GameConfig.languageFilePrefix );

        var res = new List<LocalizationInfo>();
        for( int i=0; i<locs.Length; i++ )
		{
            // parse data
			string[] infs = locs[i].Split(' ');
			
			// delete empty strings
			var infsList = new List<string>();
			for( int j=0; j<infs.Length; j++ )
			{
			    // Repeated spaces give empty tokens, which are dropped, so the words of the
			    // question end up joined by single spaces.
			    if (infs[j].Length == 0)
			        continue;
			    // do not delete spaces in fourth parameter (changeLanguageQuestion),
			    // so append all strings starting from fourth parameter to last column
			    if (infsList.Count == 4)
			        infsList[3] += " " + infs[j];
			    else
			        infsList.Add( infs[j] );
			}
			
			// at least four parameters are required
			if (infsList.Count < 4)
			{
				// Entries with fewer than four fields, or whose file name is not nine characters
				// long, are logged and skipped.
				Debug.LogError( "GetLocalizationsInfo - not enough params in GameConfig loc=" + locs[i] );
				continue;
			}

            LocalizationInfo local = new LocalizationInfo();
			local.fileName = infsList[0];
			if (local.fileName.Length == 9)
            	local.languageCode = local.fileName.Substring(3, 2);
			else
            {
				Debug.LogError( "GetLocalizationsInfo - invalid file name length in GameConfig loc=" + locs[i] );
				continue;
			}
			local.version = infsList[1];
			// allow spaces in name and change question
            local.name = infsList[2].Replace("_", " ");
            local.changeLanguageQuestion = infsList[3];
			
			res.Add( local );
		}
        return res.ToArray();
    }

    protected static int FindLanguageInConfig(LocalizationInfo[] localizations, string languageCode)
    {
        for (int i=0; i<localizations.Length; i++)
            if (string.Equals(languageCode, localizations[i].languageCode, StringComparison.OrdinalIgnoreCase))
                return i;
        return -1;
    }

    protected static string GetLanguageVersionFromConfig(List<KeyValuePair<string, string>> values, string languageCode)
    {
        // root language
        var localizations = GetLocalizationsInfo(values);
        int ind = FindLanguageInConfig(localizations, languageCode);
        if (ind >= 0)
            return localizations[ind].version;
	    return "0";	// no language in file or root lan is not exist in config
    }
}
