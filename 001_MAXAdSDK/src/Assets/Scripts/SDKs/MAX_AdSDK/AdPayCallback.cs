/*
 * Receives purchase results from the native pay side as comma-separated "status,payId,payStr"
 * strings. On success it marks ads removed for pay id 19 and passes payStr once to the callback
 * registered through SetCallback.
 */
using UnityEngine;
using System;

public class AdPayCallback : MonoBehaviour 
{
	private Action<string> callback_Str;

	private static AdPayCallback mInstance;
	public static AdPayCallback Instance { get { return mInstance; } }
	
	//---------------------------------------------------------------------
	private void Awake()
	{
		Debug.Log ("+++AdPayCallback Awake: ");
		mInstance = this;
		DontDestroyOnLoad (this.gameObject);
	}
	
	public void handleResult(string result) 
	{
		Debug.Log ("+++AdPayCallback handleResult: " + result);
		if (!string.IsNullOrEmpty (result)) 
		{
			// Only status "1" is acted on, and that case reads fields 1 and 2, so a success
			// message must carry all three fields.
			string[] strs = result.Split (',');
			if(strs[0].Equals("1"))
			{
				//success:1 / fail:0
				Debug.Log("+++AdPayCallback payid : " + strs[1]);
				Debug.Log("+++AdPayCallback payStr : " + strs[2]);
				CheckADFree(int.Parse(strs[1]));
				if(callback_Str != null)
				{
					callback_Str (strs[2]);
					//回调结束后移除注册的回调函数
					callback_Str = null;
				}
			}
		}
	}

	//---------------------------------------------------------------------

	public void SetCallback(Action<string> action)
	{
		callback_Str = action;
	}

	//---------------------------------------------------------------------
	//check if free ads
	public void CheckADFree(int payID)
	{
		// 19 is the index of "sku_warplanes_remove_ads" in Adunion4Unity.skuArr, and Pay(string)
		// sends that index as the pay id.
		if(payID == 19)//sku_warplanes_remove_ads
		{
			PlayerPrefs.SetInt("NoAds", 1);
		}
	}
}
