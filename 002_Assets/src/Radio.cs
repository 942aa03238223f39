/*
 * Queues voice lines and plays them one at a time through one AudioSource, with subtitles. The
 * static Message helpers set the shared dir prefix and call PlayFile. PlayFile can drop repeats
 * inside a cooldown and appends dir plus name to the static RadioList. Whenever nothing plays and
 * entries wait, Update starts LoadNewClip. That coroutine picks a random numbered take, loads it
 * from the language folder or from EN, plays it and fills both subtitle meshes. Take counts are
 * probed once and cached in data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Radio : MonoBehaviour
{
    /// <summary>
    /// Maps nations to voice folder codes. The values also act as the set of supported language
    /// codes in GetRadioDir.
    /// </summary>
    public static Dictionary<eNation, string> localizedVO = new Dictionary<eNation, string>()
    {
        {eNation.us, "EN"},
        {eNation.en, "EN"},
        {eNation.rus, "RU"},
        {eNation.ger, "DE"},
        {eNation.num, "UK"}
    };

    public static string defaultVO = "EN";

    /// <summary>
    /// Cooldown in seconds per message type. Types without an entry use the 3 seconds stored under
    /// none.
    /// </summary>
    private static Dictionary<eRadio, float> playDelays = new Dictionary<eRadio, float>() { { eRadio.none, 3f } };
    public static AudioSource audios;
    public TextMesh[] subtitles;
    public static Radio instance;
    public static RadioList radioList;
    private bool showSubtitles = true;
    /// <summary>
    /// Folder prefix for the next PlayFile call. It must be set first, because PlayFile reads it
    /// while building the queued path.
    /// </summary>
    public static string dir = string.Empty;
    private static Dictionary<eRadio, float> lastPlayTimes = new Dictionary<eRadio, float>(); 
    /// <summary>
    /// Set while LoadNewClip waits on a load, so Update does not start a second coroutine.
    /// </summary>
    protected bool loadingClip = false;
    
    /// <summary>
    /// Take count per line name, filled by GetMaxVersion.
    /// </summary>
    public static Hashtable data;

    public void Awake()
    {
        // The newest Radio wins: an earlier instance's GameObject is destroyed and the queue is
        // cleared.
        if (instance != null)
            Destroy(instance.gameObject);
        instance = this;
        audios = GetComponent<AudioSource>();
        gameObject.name = "____RADIO____";
        StopNow();
    }
    public static void Stop()
    {
        if (instance != null)
            instance.StopNow();
    }

    public static string GetRadioDir()
    {
        // With forced nation voices, the player's nation picks the folder, and if no nation
        // matches, the language check runs. The current language code is returned in its own
        // casing when it matches a value ignoring case, so 'ru' yields 'ru'. Otherwise defaultVO
        // is returned.
        if (MUI_data.Get(eCheck.forceNationVoiceActingMode))
            foreach (var pair in localizedVO)
            {
                if ((int)pair.Key == Player.GetNation())
                    return pair.Value;
            }

        var currentLang = Trl.GetCurrentLanguageCode();
        foreach (var pair in localizedVO)
        {
            if (string.Equals(pair.Value, currentLang, System.StringComparison.OrdinalIgnoreCase))
                return currentLang;
        }
        
        return defaultVO;
    }

    public static void Message(eRadio t)
    {
        dir = "Misc/";
        // The type is its own cooldown key, so repeats of one message are throttled but different
        // messages are not.
        PlayFile(string.Empty + t, t);
    }
    public static void MessageIfFree(eRadio t)
    {
        // Checks only the queue, not whether a clip is playing.
        if (radioList == null || radioList.Empty())	Message(t);
    }

    public static void MessageO(eRadio t)
    {
        dir = "OrdersIntro/";
        // No cooldown type is passed, so order intros are never throttled.
        PlayFile(string.Empty + t);
    }
    //--------------------------------------------------------------------------------------------

    public static void MessageD(eRadio t)
    {
        dir = "Destroyed/";
        // All destroyed lines share the targetDestroyed cooldown.
        PlayFile(string.Empty + t, eRadio.targetDestroyed);
    }
    //--------------------------------------------------------------------------------------------

    public static void MessageT(string t)
    {
        dir = "Tutorial/";
        PlayFile(t);
    }
	//--------------------------------------------------------------------------------------------

	public static void MessageB(string t)
	{
	}
	//--------------------------------------------------------------------------------------------

	public static void MessageI(string t)
    {
        dir = "Intro/";
        PlayFile(t);
    }
	//--------------------------------------------------------------------------------------------	

	public static void MessageBase(string t)
	{
	}
	//--------------------------------------------------------------------------------------------

	public static void PlayFile(string t)
    {
        PlayFile(t, eRadio.none); //calls overload with type none to get rid of the need to check "if t==none" in each eRadio argument method
    }
    public static void PlayFile(string t, eRadio delayType)
    {
        if (instance == null)
            Init();

        // With the 3 s fallback, a call at 10 s plays and stores 10. A call at 12 s returns
        // without updating the time, and one at 13 s plays. Only accepted calls move the
        // timestamp.
        if (delayType != eRadio.none)
        {
            float delay;
            if (playDelays.ContainsKey(delayType))
                delay = playDelays[delayType];
            else
                delay = playDelays[eRadio.none];

            if (lastPlayTimes.ContainsKey(delayType))
            {
                if (Time.time < lastPlayTimes[delayType] + delay)
                    return;
                lastPlayTimes[delayType] = Time.time;
            }
            else
                lastPlayTimes.Add(delayType, Time.time);
        }

        if (radioList == null) radioList = new RadioList();
        radioList.AddDifferent(string.Empty + dir + t);
    }

    public static void Init()
    {
        // Instantiates one of two prefabs from Resources, depending on Mission.on.
        if (Mission.on)
            Instantiate(Resources.Load("_PARAMETERS/RadioMission"));
        else
            Instantiate(Resources.Load("_PARAMETERS/RadioBase"));
    }

    public static void ResetDelay(eRadio t)
    {
        // Forgetting the timestamp lets the next message of this type play at once.
        if (lastPlayTimes.ContainsKey(t))
            lastPlayTimes.Remove(t);
    }


    void StopNow()
    {
        if (audios.isPlaying)
        {
            audios.Stop();
        }
        if (radioList != null)
        {
            radioList.Clear();
        }
    }
    public void Update()
    {
        // While a clip plays nothing changes. Once it ends, both subtitle meshes are blanked
        // before the queue is checked.
        if (audios.isPlaying)
        {
            return;
        }
        if (subtitles != null && subtitles.Length > 0)
        {
            subtitles[0].text = string.Empty;
            subtitles[1].text = string.Empty;
        }
        if (radioList == null)
        {
            return;
        }
        if (audios != null)
            if (audios.isPlaying || radioList.Empty()) 
                return;

        if (loadingClip) return;

        StartCoroutine(LoadNewClip(radioList.Get()));
    }
    IEnumerator LoadNewClip(string r)
    {
        loadingClip = true;
        showSubtitles = true;

        // Takes use two digits, so take 3 becomes '03' and take 12 stays '12'.
        int version = GetRandomVersion(r);
        string versionText;
        if (version < 10)
            versionText = "0" + version;
        else
            versionText = "" + version;

        string path = "RADIO/" + GetRadioDir() + "/" + r + "_" + versionText;

        // Clearing the clip lets the null check below detect a failed localized load and retry in
        // EN with the same take.
        audios.clip = null;
        var request = Resources.LoadAsync(path);
        if (request != null && request.asset != null)
		{
			request.priority += 10;
            while (!request.isDone)
                yield return null;

            audios.clip = request.asset as AudioClip;
		}

        if (audios.clip == null)
        {
            path = "RADIO/EN/" + r + "_" + versionText;
            request = Resources.LoadAsync(path);
            if (request != null && request.asset != null)
			{
				request.priority += 10;
                while (!request.isDone)
                    yield return null;

                audios.clip = request.asset as AudioClip;
			}
		}

        audios.volume = MUI_data.GetFloat(eSlider.voiceVolume);
        if (audios.clip != null)
            audios.Play();
        else
            Debug.LogError("ClipNotFound  " + path);
        

        if (showSubtitles)
        {
            // Subtitles appear when the option is on, or whenever the clip failed to load.
            if (MUI_data.Get(eCheck.showRadioSubtitles) || audios.clip == null)
            {
                if (subtitles != null)
                {
                    if (subtitles.Length > 1)
                    {
                        // 'Tutorial/X' with take 2 splits into 'Tutorial' and 'X_02', giving the
                        // key 't_X_02'. Destroyed entries and missing keys blank the text, and the
                        // second mesh mirrors the first.
                        string[] rSubtitlesNames = (r + "_" + versionText).Split('/');

                        if (rSubtitlesNames[0] == "Destroyed")
                        {
                            showSubtitles = false;
                            subtitles[0].text = string.Empty;
                            subtitles[1].text = string.Empty;
                        }
                        else
                        {
                            string rSubtitlesName = "t_" + rSubtitlesNames[rSubtitlesNames.Length - 1];

                            if (Trl.Has(rSubtitlesName))
                            {
                                subtitles[0].text = Trl.Get(rSubtitlesName);
                                subtitles[0].gameObject.SendMessage("TextChanged", SendMessageOptions.DontRequireReceiver);
                            }
                            else
                                subtitles[0].text = string.Empty;

                            subtitles[1].text = subtitles[0].text;
                        }
                    }
                }
            }
        }
        loadingClip = false;
    }
    //--------------------------------------------------------------------------------------------
    //--------------------------------------------------------------------------------------------
    //--------------------------------------------------------------------------------------------
    public int GetRandomVersion(string r)
    {
        // The int Random.Range excludes its upper bound, hence the +1. A cached count of 0 makes
        // both bounds 1, so take 1 is returned.
        return Random.Range(1, GetMaxVersion(r) + 1);
    }

    public int GetMaxVersion(string r)
    {
        if (data == null) data = new Hashtable();

        if (data.ContainsKey(r))
        {
            return (int)data[r];
        }

        // Probes _01, _02 and so on until a load fails. With _01 and _02 present, the failed _03
        // probe leaves i at 4, and subtracting 2 gives 2.
        int i = 1;
        string path;
        ResourceRequest load;

        path = "RADIO/" + GetRadioDir() + "/" + r + "_" + ((i <= 9) ? "0" : "") + i;
        load = Resources.LoadAsync(path);
        i++;
        while (load != null && load.asset != null)
        {
            path = "RADIO/" + GetRadioDir() + "/" + r + "_" + ((i <= 9) ? "0" : "") + i;
            load = Resources.LoadAsync(path);
            i++;
        }
        i -= 2;//- 2 beacuse file in a folder and file "path" doesnt exists here

        //file doesnt exists? try load from en folder
        if (i < 1)
        {
            // Reached when the localized folder held no take, so the same probe runs on EN.
            i = 1;
            path = "RADIO/EN/" + r + "_" + ((i <= 9) ? "0" : "") + i;
            load = Resources.LoadAsync(path);
            i++;
            while (load != null && load.asset != null)
            {
                path = "RADIO/EN/" + r + "_" + ((i <= 9) ? "0" : "") + i;
                load = Resources.LoadAsync(path);
                i++;
            }
            i -= 2;//- 2 beacuse file in a folder and file "path" doesnt exists here

        }
        // The count, possibly 0, is cached, so each line is probed only once while data lives.
        data.Add(r, i);
        return i;
    }
}
