/*
 * Bridges Unity to the native Android ad and pay classes through a lazily created singleton. On
 * first access, Init loads both Java classes, fetches the current activity and initialises them.
 * It then creates the AdVedioCallBack and PayCallback GameObjects and registers their names with
 * the native side, so their handleResult methods receive results. The rest forwards icon, video,
 * toast, share and charge calls through CallStatic. It also tracks the shown video icon in
 * isShowVideoIcon, curIconName and curAdPosition, which the touch checks and AdVedioCallBack read.
 */
using UnityEngine;
using System;

public class Adunion4Unity
{
	private readonly string AndroidAdClassName = "com.sdkUnity.UnityApiAbsorb";
	private readonly string UnityPlayerName = "com.unity3d.player.UnityPlayer";
	private readonly string AndroidPayClassName = "pay.unity.UnityPayAbsorb";
    private static Adunion4Unity mInstance;

    public static Adunion4Unity Instance
    {
        get
        {
            // Init runs once, on first access to Instance, and may be triggered by any caller.
            if (mInstance == null)
            {
                mInstance = new Adunion4Unity();
                mInstance.Init();
            }
            return mInstance;
        }
    }

    private AndroidJavaClass mAndroidAdClass = null;
	private AndroidJavaClass mAndroidPayClass = null;
	private AndroidJavaObject mActivity = null;
    
    private bool isShowVideoIcon = false;

    //---------------------------------------------------------------------
    private void Init()
	{
		if(mAndroidAdClass == null)
			mAndroidAdClass = new AndroidJavaClass(AndroidAdClassName);

		if(mAndroidPayClass == null)
			mAndroidPayClass = new AndroidJavaClass(AndroidPayClassName);

		if (mActivity == null) 
		{
			// The Unity activity is read from UnityPlayer.currentActivity. The using block
			// disposes the temporary class reference, while the fetched activity object stays
			// held.
			using (AndroidJavaClass jc = new AndroidJavaClass(UnityPlayerName)) 
			{
				mActivity = jc.GetStatic<AndroidJavaObject> ("currentActivity");
			}
		}
		if (mAndroidAdClass != null&& mActivity != null)
			mAndroidAdClass.CallStatic("init", mActivity);
		
		if (mAndroidPayClass != null&& mActivity != null)
			mAndroidPayClass.CallStatic("onCreate", mActivity);

		// create a new gameObject for Adunion preparing
		GameObject go;

		go = new GameObject ();
		go.name = "AdVedioCallBack";
		// The ad class needs the GameObject name before the component exists. AddComponent then
		// runs Awake, which sets AdVedioCallBack.Instance, and HiddenVideoIcon relies on that.
		SetHandleName (go.name);  //AdVedioCallBack gameobject name
		go.AddComponent<AdVedioCallBack> ();

        GameObject goPay;
        
        goPay = new GameObject();
		goPay.name = "PayCallback";
		if (mAndroidPayClass != null)
			mAndroidPayClass.CallStatic ("setHandleName", goPay.name); //PayCallback gameobject name
        
		goPay.AddComponent<AdPayCallback>();
    }

	private void SetHandleName(string name)
    {
		mAndroidAdClass.CallStatic ("setHandleName", mActivity, name);
	}
	//---------------------------------------------------------------------
	public void ShowBanner(string position)
    {
    }

    public void CloseBanner()
    {
        Debug.Log("+++ CloseBanner: ");
    }

    public void ShowFullScreenAd(string type)
    {
    }

    public void ShowVideoAd(string type)
    {
        Debug.Log("+++ ShowVideoAd: " + type);
        GameAnalitycs.OnStartedRewardedVideo(eRewardType.selectDefault);
        // Analytics records the start before the native call, whether or not a video is available.
        mAndroidAdClass.CallStatic("showVideo", mActivity, type);
    }

    public void MoreGame()
    {
        Debug.Log ("+++ MoreGame: ");
    }

    public void ExitGame()
    {
		if (mAndroidAdClass != null) {
			Debug.Log ("+++ ExitGame: ");
			mAndroidAdClass.CallStatic ("showExitDialog", mActivity, "Are you sure exit game?");
		}
	}

	public void Toast(string msg)
	{
		Debug.Log("+++ Show Toast:"+msg );
		mAndroidAdClass.CallStatic("showAlertDialog", msg );
	}

    //---------------------------------------------------------------------
    public void ShowVideoIcon(string imgName, string position, int x, int y, int w, int h, bool animation)
    {
		Debug.Log ("+++ ShowVideoIcon: " + imgName + " position: " + position);
		// This state must be set before touches are checked; CheckInVideoIconArea returns false
		// until isShowVideoIcon is true.
		curIconName = imgName;
		curAdPosition = position;
		isShowVideoIcon = true;
		mAndroidAdClass.CallStatic ("showVideoIcon", imgName, position, x, y, w, h, animation);
		GameAnalitycs.OnDisplayedRewardedVideoButton (eRewardType.selectDefault);
	}
	
	public void HiddenVideoIcon()
    {
		curAdPosition = null;
		Debug.Log ("+++ HiddenVideoIcon()");
		// Hiding also stops any pending delayed icon, so a queued repair icon cannot reappear
		// afterwards.
		AdVedioCallBack.Instance.CancelShowDelayIcon ();
		isShowVideoIcon = false;
		mAndroidAdClass.CallStatic ("hiddenVideoIcon");
	}

	public void HiddenLargeIcon()
	{
		Debug.Log ("+++ HiddenLargeIcon");
		mAndroidAdClass.CallStatic ("hiddenLargeIcon");
	}

	private const int BONUS_DAY_IN_SECONDS = 60*60*24;
	public bool IsBoundNewDay()
	{
		long bonusTimeTicks = Adunion4Unity.Instance.GetFakeServerTime ();
		int lastBonusTime = PlayerPrefs.GetInt ("LastBonusTimeTicks", 0);
		// The stored value defaults to 0, so the first check returns true. For example, last =
		// 1000 and now = 87401 gives 86401 > 86400, which returns true.
		long timeinterval = bonusTimeTicks - lastBonusTime;
		bool forceBonus = timeinterval > BONUS_DAY_IN_SECONDS;
		return forceBonus;
	}

	public long GetFakeServerTime()
	{
		// Whole seconds since 1970-01-01, computed from the device's local clock.
		return (DateTime.Now - new DateTime(1970, 1, 1)).Ticks / TimeSpan.TicksPerSecond;
	}

	public void SetBonusDay()
	{
		// Narrowed to int because PlayerPrefs stores int; IsBoundNewDay reads it back the same
		// way.
		int bonusTimeTicks = (int)Instance.GetFakeServerTime ();
		PlayerPrefs.SetInt ("LastBonusTimeTicks", bonusTimeTicks);
	}

	public bool CheckInVideoIconArea()
	{
        if (!isShowVideoIcon)
            return false;

        // Only the first touch, and only in the frame its phase is Began, is tested, so one tap is
        // checked once.
        if (Input.touchCount > 0&& Input.GetTouch(0).phase == TouchPhase.Began)
		{
			float x = Input.GetTouch (0).position.x;
			float y = Input.GetTouch (0).position.y;
			
			bool res = mAndroidAdClass.CallStatic<bool>("checkVideoIconClick", x, y);
            Debug.Log("+++ CheckInVideoIconArea : x: " + x + " y: " + y + "flag: " + res);

            return res;
		}

		return false;
	}

	public bool CheckNoInVideoIconArea()
	{
        if (!isShowVideoIcon)
            return false;

        if (Input.touchCount > 0&&Input.GetTouch(0).phase == TouchPhase.Began)
		{
			float x = Input.GetTouch (0).position.x;
			float y = Input.GetTouch (0).position.y;
			
			bool res = mAndroidAdClass.CallStatic<bool>("checkVideoIconClick", x, y);
            Debug.Log("+++ CheckInVideoIconArea : x: " + x + " y: " + y + "flag: " + res);
            // This is the inverse of the native hit test, so it returns true only for a fresh tap
            // outside the icon while an icon is showing.
            return !res;
		}
		
		return false;
	}
	
	public void ShareFB()
    {
		Debug.Log("+++ ShareFB");
		mAndroidAdClass.CallStatic("shareFb", mActivity);
	}

    //--------------------------
    public static void Log (object msg)
    {
        Debug.Log(msg);
    }

    public static string[] skuArr = {
		"sku_warplanes_bombers_5","sku_warplanes_bombers_12","sku_warplanes_bombers_20",
		"sku_warplanes_fighters_5","sku_warplanes_fighters_12","sku_warplanes_fighters_20",
		"sku_warplanes_gold_200","sku_warplanes_gold_500","sku_warplanes_gold_1200","sku_warplanes_gold_2800",
		"sku_warplanes_pack_1","sku_warplanes_pack_2","sku_warplanes_pack_3","sku_warplanes_pack_4",
		"sku_warplanes_plane_ger_03","sku_warplanes_plane_ger_04","sku_warplanes_premium_3d","sku_warplanes_premium_14d",
		"sku_warplanes_premium_1y","sku_warplanes_remove_ads"
	};
    public void LogComponentsName (GameObject go)
    {
        Component[] cmpts = go.GetComponents<Component>();
        string cmpStr = "+++ GameObject " + go.name + " has components as follow: ";
        foreach (var item in cmpts)
        {
            cmpStr += "\n" + item.GetType();
        }
        Debug.Log(cmpStr);
    }
    public void LogGOsChildsName(GameObject go)
    {
        Transform[] cmpts = go.GetComponentsInChildren<Transform>();
        string cmpStr = "+++ GameObject " + go.name + " has childs as follow: ";
        foreach (var item in cmpts)
        {
            cmpStr += "\n" + item.name;
        }
        Debug.Log(cmpStr);
    }

    public void Pay(string payStr)
    {
        // The pay id sent is the SKU's index in skuArr; for example, "sku_warplanes_remove_ads"
        // maps to 19, which AdPayCallback.CheckADFree checks.
        for (int i = 0; i < skuArr.Length; i++)
        {
            if(payStr.Equals(skuArr[i]))
            {
                Pay(i, payStr);
                return;
            }
        }
        // An unknown SKU is sent with pay id 0.
        Pay(0, payStr);
    }
    public void Pay(int payid, string payStr)
	{
		// Charges are skipped without notice when the pay class was not loaded.
		if(mAndroidPayClass != null)
		{
			Debug.Log ("+++ pay id: " + payid);
			Debug.Log ("+++ pay Str: " + payStr);
			mAndroidPayClass.CallStatic ("doCharge", payid, payStr);
		}
	}

    public string curIconName = string.Empty;
    /// <summary>
    /// Default position used before any icon is shown.
    /// </summary>
    public string curAdPosition = "31";

    // Start Show Video Icon
    public void ShowVideoIcon()
    {
	}

	public void ShowFakeLoading()
	{
		// This calls the native method directly and leaves isShowVideoIcon unchanged, so
		// LateUpdate's touch checks ignore this loading image.
		mAndroidAdClass.CallStatic("showVideoIcon", "LOADING", "14", 50, 50,1280,720, false);
	}
}
