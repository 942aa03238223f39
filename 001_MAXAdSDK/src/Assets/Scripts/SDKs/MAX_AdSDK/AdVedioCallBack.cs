/*
 * Drives the rewarded-video flow: it places video icons on the native layer, watches touches each
 * frame to start a video or dismiss a popup, and runs one registered Action when the native side
 * reports a finished video. Free-plane offers keep per-plane view counters in PlayerPrefs. Each
 * show method picks the first unfinished plane for the player's nation, draws its icon and
 * registers the matching VideoReward method. That method advances the same counter and grants the
 * plane when the counter reaches its threshold. Adunion4Unity creates this component on a
 * GameObject whose name it registers with the native ad class, and Awake publishes it as Instance.
 */
using UnityEngine;
using System.Collections;
using System;

public class AdVedioCallBack : MonoBehaviour 
{
	private Action callback;
	/// <summary>
	/// The aliases share values with earlier members, so bothAdds behaves exactly like levelUp and
	/// Plane like getPlaneIcon in the switch below. Members count from doubleReward = 0 to
	/// repairPlane = 10.
	/// </summary>
	public enum IconType{doubleReward, quintupleReward, premiumMode, getPlanePop,
		silverCoins, levelUp,allLevelUp, bombersAndfighters, goldCoins, getPlaneIcon, repairPlane,
		bothAdds = levelUp, SmallIcon = doubleReward, BigIcon = quintupleReward, Train = allLevelUp, Plane = getPlaneIcon}

	private static AdVedioCallBack mInstance;
	public static AdVedioCallBack Instance { get{ return mInstance;} }

	//---------------------------------------------------------------------
	private void Awake()
	{
		Debug.Log ("+++AdVedioCallBack Awake: ");
        mInstance = this;
        DontDestroyOnLoad (this.gameObject);
	}
	
	public void handleResult(string result) 
	{
        Debug.Log ("+++AdVedioCallBack handleResult: " + result);
        // Only the string "1" counts as completed. Anything else, including null or empty, is
        // logged as a skipped video.
        if (!string.IsNullOrEmpty (result) && int.Parse(result) == 1) 
		{
            Debug.Log("+++AdVedioCallBack");
            GameAnalitycs.OnCompletedRewardedVideo(eRewardType.selectDefault);
            // The callback is not cleared after it runs, so it fires again on every later
            // completion until SetCallback replaces it.
            if (callback!= null) 
		    {
				callback ();
		    }
	    }
	    else
	    {
            GameAnalitycs.OnSkippedRewardedVideo(eRewardType.selectDefault);
	    }
	}

    //**********************************************************
    //Set call back for the video
    //**********************************************************
    public void SetCallback(Action action)
	{
		callback = action;
	}

	//show the full screen ad
	IEnumerator IEShowDelay(string adNumber)
	{
		float delayS = 0;
        Adunion4Unity.Instance.ShowFullScreenAd(adNumber);
        Debug.Log ("+++ Show Delay Ad after "+delayS + " seconds");
		yield break;
	}

	public void ShowDelayFullScreen(string adNumber)
	{
	}

	//stop show the delay full screen ad after click cancel pause
	public void CancelPauseAd()
	{
		Debug.Log ("+++ void CancelPauseAd()");
		StopCoroutine ("IEShowDelay");
	}

	/// <summary>
	/// Runs every frame after Update. Both checks return false unless an icon is showing and a
	/// touch began this frame, and each asks the native side separately for the same touch.
	/// </summary>
	public void LateUpdate()
	{
		//check the video ad click
		if(Adunion4Unity.Instance.CheckInVideoIconArea())
		{
            GameAnalitycs.OnClickedRewardedVideoButton(eRewardType.selectDefault);
            // curAdPosition was set by the last ShowVideoIcon. HiddenVideoIcon nulls it but also
            // clears the showing flag, so this branch is not reached with a null position.
            Adunion4Unity.Instance.ShowVideoAd(Adunion4Unity.Instance.curAdPosition);
        }

        if (Adunion4Unity.Instance.CheckNoInVideoIconArea())
        {
            // A touch outside the icon dismisses it only when the icon name contains "pop". Names
            // ending in "_icon" stay on screen.
            if (Adunion4Unity.Instance.curIconName.Contains("pop"))
                Adunion4Unity.Instance.HiddenVideoIcon();
        }
	}

	public void ShowDelayIcon(IconType type)
	{
		// The coroutine is started by name so that CancelShowDelayIcon, which HiddenVideoIcon
		// calls, can stop it with StopCoroutine by the same name.
		StartCoroutine ("IEShowDelayIcon", type);
	}

	public void CancelShowDelayIcon()
	{
		StopCoroutine ("IEShowDelayIcon");
	}

	IEnumerator IEShowDelayIcon(IconType type)
	{
		// Every case except repairPlane runs to the end on the first step, so cancelling only has
		// an effect during repairPlane's two-second wait.
		switch (type)
		{
		case IconType.doubleReward:
			Adunion4Unity.Instance.ShowVideoIcon ("doublereward_icon", "20", 90, 90, 353, 158,false);
			break;
		case IconType.quintupleReward:
			Adunion4Unity.Instance.ShowVideoIcon ("quintupleReward_pop", "21", 50, 50, 958,525, false);
			break;
		case IconType.premiumMode:
			Adunion4Unity.Instance.ShowVideoIcon ("premiumMode_icon", "22", 50, 99, 285,67, false);
			break;
        case IconType.getPlanePop:
            // Only the three nation IDs below show an offer; any other ID shows nothing and
            // registers no callback.
            switch (Player.GetNationID())
            {
                case "EN":
                    ShowFreePlane0();
                    break;
                case "RUS":
                    ShowFreePlane1();
                    break;
                case "GER":
                    ShowFreePlane2();
                    break;
            }
            break;
		case IconType.silverCoins:
			Adunion4Unity.Instance.ShowVideoIcon ("silverCoins_icon", "25", 20, 15, 246,64, false);
			break;
		case IconType.levelUp:
			Adunion4Unity.Instance.ShowVideoIcon ("LV+1", "27", 30, 86, 285,67, false);
			break;
		case IconType.allLevelUp:
			Adunion4Unity.Instance.ShowVideoIcon ("ALL+1", "33", 70, 15, 285,67, false);
			break;
		case IconType.bombersAndfighters:
			Adunion4Unity.Instance.ShowVideoIcon ("bombersAndfighters_icon", "28", 83, 40, 285,67, false);
			break;
		case IconType.goldCoins:
			Adunion4Unity.Instance.ShowVideoIcon ("goldCoins_icon", "31", 99, 15, 246,64, false);
			break;
		case IconType.getPlaneIcon:
			ShowGetPlaneIcon();
			break;
		case IconType.repairPlane:
			
			// If CancelShowDelayIcon or HiddenVideoIcon runs within these two seconds, the repair
			// icon is never shown.
			yield return new WaitForSeconds(2f);
			Adunion4Unity.Instance.ShowVideoIcon ("repair_icon", "32", 89, 20, 285,67, false);
			break;
		default:
			break;
		}
	}
    //------------------------------------------------------------------------------------------
    public int plane00 { get { return (PlayerPrefs.GetInt("free_Ef__Spitfire_V", 0)); } set { PlayerPrefs.SetInt("free_Ef__Spitfire_V", value); } }
    public int plane01 { get { return (PlayerPrefs.GetInt("free_Ef__Meteor", 0)); } set { PlayerPrefs.SetInt("free_Ef__Meteor", value); } }
    public int plane02 { get { return (PlayerPrefs.GetInt("free_Eb__Beaufighter", 0)); } set { PlayerPrefs.SetInt("free_Eb__Beaufighter", value); } }

    public int plane10 { get { return (PlayerPrefs.GetInt("free_Rs__La_5FN", 0)); } set { PlayerPrefs.SetInt("free_Rs__La_5FN", value); } }
    public int plane11 { get { return (PlayerPrefs.GetInt("free_Rs__IL2M", 0)); } set { PlayerPrefs.SetInt("free_Rs__IL2M", value); } }
    public int plane12 { get { return (PlayerPrefs.GetInt("free_Rb__IL4", 0)); } set { PlayerPrefs.SetInt("free_Rb__IL4", value); } }

    public int plane20 { get { return (PlayerPrefs.GetInt("free_Gb__Stuka", 0)); } set { PlayerPrefs.SetInt("free_Gb__Stuka", value); } }
    public int plane21 { get { return (PlayerPrefs.GetInt("free_Gf__BF109_G6", 0)); } set { PlayerPrefs.SetInt("free_Gf__BF109_G6", value); } }
    public int plane22 { get { return (PlayerPrefs.GetInt("free_Gb__He111", 0)); } set { PlayerPrefs.SetInt("free_Gb__He111", value); } }

    /// <summary>
    /// Counters unlock planes in order with thresholds 1, 3 and 5 views. The icon name embeds the
    /// current count; for example, with plane00 = 1 and plane01 = 2, the name becomes
    /// "freePlane012_pop".
    /// </summary>
    public void ShowFreePlane0()
    {
        if (plane00 < 1)
            Adunion4Unity.Instance.ShowVideoIcon("freePlane00" + plane00 + "_pop", "23", 50, 50, 958, 525, false);
        else if (plane01 < 3)
            Adunion4Unity.Instance.ShowVideoIcon("freePlane01" + plane01 + "_pop", "23", 50, 50, 958, 525, false);
        else if (plane02 < 5)
            Adunion4Unity.Instance.ShowVideoIcon("freePlane02" + plane02 + "_pop", "23", 50, 50, 958, 525, false);
        // The reward callback is registered even when all three counters are complete and no icon
        // was shown; in that case the reward method changes nothing.
        SetCallback(VideoReward_plane0);
    }

    public void ShowFreePlane1()
    {
        if (plane10 < 1)
            Adunion4Unity.Instance.ShowVideoIcon("freePlane10" + plane10 + "_pop", "23", 50, 50, 958, 525, false);
        else if (plane11 < 3)
            Adunion4Unity.Instance.ShowVideoIcon("freePlane11" + plane11 + "_pop", "23", 50, 50, 958, 525, false);
        else if (plane12 < 5)
            Adunion4Unity.Instance.ShowVideoIcon("freePlane12" + plane12 + "_pop", "23", 50, 50, 958, 525, false);
        SetCallback(VideoReward_plane1);
    }

    public void ShowFreePlane2()
    {
        if (plane20 < 1)
            Adunion4Unity.Instance.ShowVideoIcon("freePlane20" + plane20 + "_pop", "23", 50, 50, 958, 525, false);
        else if (plane21 < 3)
            Adunion4Unity.Instance.ShowVideoIcon("freePlane21" + plane21 + "_pop", "23", 50, 50, 958, 525, false);
        else if (plane22 < 5)
            Adunion4Unity.Instance.ShowVideoIcon("freePlane22" + plane22 + "_pop", "23", 50, 50, 958, 525, false);
        SetCallback(VideoReward_plane2);
    }

    // spitfire V
    public void VideoReward_plane0()
    {
        Adunion4Unity.Instance.HiddenVideoIcon();
        // The branch order here must match ShowFreePlane0 so that the video rewards the plane
        // whose icon was shown.
        if (plane00 < 1)
        {
            // The pre-increment on a property reads the stored count, writes count + 1 back to
            // PlayerPrefs and yields the new value. From 0 this gives 1, which grants the first
            // plane at once.
            if (++plane00 == 1)
                AddPlane("Ef__Spitfire_V", 100);
        }
        else if (plane01 < 3)
        {
            // For example, with plane01 at 2, it becomes 3 and grants this plane; at 0 or 1, it
            // only stores the new count.
            if (++plane01 == 3)
                AddPlane("Ef__Meteor", 100);
        }
        else if (plane02 < 5)
        {
            if (++plane02 == 5)
                AddPlane("Eb__Beaufighter", 100);
        }
        // Saves even when every counter is already complete and nothing changed.
        Player.Save();
    }

    // LA-5FN
    public void VideoReward_plane1()
    {
        Adunion4Unity.Instance.HiddenVideoIcon();
        if (plane10 < 1)
        {
            if (++plane10 == 1)
                AddPlane("Rs__La_5FN", 230);
        }
        else if (plane11 < 3)
        {
            if (++plane11 == 3)
                AddPlane("Rs__IL2M", 230);
        }
        else if (plane12 < 5)
        {
            if (++plane12 == 5)
                AddPlane("Rb__IL4", 230);
        }
        Player.Save();
    }

    // Stuka
    public void VideoReward_plane2()
    {
        Adunion4Unity.Instance.HiddenVideoIcon();
        if (plane20 < 1)
        {
            if (++plane20 == 1)
                AddPlane("Gb__Stuka", 300);
        }
        else if (plane21 < 3)
        {
            if (++plane21 == 3)
                AddPlane("Gf__BF109_G6", 300);
        }
        else if (plane22 < 5)
        {
            if (++plane22 == 5)
                AddPlane("Gb__He111", 300);
        }
        Player.Save();
    }

    /// <summary>
    /// Same selection as the ShowFreePlane methods, but it uses "_icon" names at a fixed position.
    /// LateUpdate's touch-outside check therefore never dismisses this icon.
    /// </summary>
    public void ShowGetPlaneIcon()
    {
        int X = 360;
        int Y = 197;
        switch (Player.GetNationID())
        {
            case "EN":
                if (plane00 < 1)
                    Adunion4Unity.Instance.ShowVideoIcon("freePlane00" + plane00 + "_icon", "29", 50, 99, X, Y, false);
                else if (plane01 < 3)
                    Adunion4Unity.Instance.ShowVideoIcon("freePlane01" + plane01 + "_icon", "29", 50, 99, X, Y, false);
                else if (plane02 < 5)
                    Adunion4Unity.Instance.ShowVideoIcon("freePlane02" + plane02 + "_icon", "29", 50, 99, X, Y, false);
                SetCallback(VideoReward_plane0);
                break;
            case "RUS":
                if (plane10 < 1)
                    Adunion4Unity.Instance.ShowVideoIcon("freePlane10" + plane10 + "_icon", "29", 50, 99, X, Y, false);
                else if (plane11 < 3)
                    Adunion4Unity.Instance.ShowVideoIcon("freePlane11" + plane11 + "_icon", "29", 50, 99, X, Y, false);
                else if (plane12 < 5)
                    Adunion4Unity.Instance.ShowVideoIcon("freePlane12" + plane12 + "_icon", "29", 50, 99, X, Y, false);
                SetCallback(VideoReward_plane1);
                break;
            case "GER":
                if (plane20 < 1)
                    Adunion4Unity.Instance.ShowVideoIcon("freePlane20" + plane20 + "_icon", "29", 50, 99, X, Y, false);
                else if (plane21 < 3)
                    Adunion4Unity.Instance.ShowVideoIcon("freePlane21" + plane21 + "_icon", "29", 50, 99, X, Y, false);
                else if (plane22 < 5)
                    Adunion4Unity.Instance.ShowVideoIcon("freePlane22" + plane22 + "_icon", "29", 50, 99, X, Y, false);
                SetCallback(VideoReward_plane2);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Builds and registers a new owned plane. colorID is only stored on the plane.
    /// </summary>
    public void AddPlane(string name, int colorID)
    {
        // The hangar slot count grows first, so the player has room for the plane added below.
        Player.structures[(int)eBuilding.hangar]++;//add slot of plane num

        // The new plane is kept in the static PlayerPlanes.playerPlane, replacing whatever was
        // there, before it is initialised and handed to Player.
        PlayerPlanes.playerPlane = new PlayerPlane();

        PlayerPlanes.playerPlane.prefabID = name;
        PlayerPlanes.playerPlane.colorID = colorID;
        PlayerPlanes.playerPlane.InitPilots();
        PlayerPlanes.playerPlane.InitUpgrades();
        PlayerPlanes.playerPlane.InitHP();

        Player.AddPlayerPlane(PlayerPlanes.playerPlane);

        string txt = "Get "+name + " !";
        Adunion4Unity.Instance.Toast(txt);
    }
}
