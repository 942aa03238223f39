/*
 * Runs one cloud-save server call per temporary GameObject. A static factory such as AddPlayerGift
 * builds the object through CreateRequest. Start then checks that cloud save is initialised and
 * the user is logged in, and tries a cached reply for the same account and action. If none
 * matches, it posts a form made of session fields plus the request's parameters. ReturnResult
 * routes the reply text to the caller by action name, and the object destroys itself on finish,
 * error or cancel. A failure while resendIfFailed is set raises replyRequest, which Update turns
 * into one delayed resend.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//-------------------------------------
public class ServerWWW : MonoBehaviour
{
	protected string action;
	protected Dictionary<string, string> parameters;
	protected System.Action<bool> returnCallback;
	protected System.Action<ServerWWWErrorCode> errorCallback;
	protected bool cancelRequest;
	/// <summary>
	/// Allows a single retry; it is cleared before the resend happens.
	/// </summary>
	protected bool resendIfFailed;
	
	/// <summary>
	/// Set by the request coroutine and consumed in Update, which starts ResendRequest.
	/// </summary>
	protected bool replyRequest;
	
	//-------------------------------------
	void Start ()
	{
		StartCoroutine(StartYielded());
	}
	
	//-------------------------------------
	IEnumerator StartYielded ()
	{
	    if (CloudSave_GameInterface.instance)
	    {
		    if (CloudSave_UserSession.IsLoggedIn())
		    {
			    // if already was done a request like this recently, use the cached reply instead
			    // (maybe is a request cancelled by the call of a second one before finish)
			    for (int i = 0; i < cachedReplies.Count; i++)
			    {
				    // remove replies older than 5 minutes
				    bool reuse = false;
				    // Entries are removed during a forward loop, so the index steps back to avoid
				    // skipping the next entry.
				    if (Time.time - cachedReplies[i].time > 5.0f * 60.0f)
				    {
					    cachedReplies.RemoveAt(i);
					    i--;
					    continue;
				    }

				    // Matches on account and action only; the stored parameters are not compared.
				    if (cachedReplies[i].logged_mail == CloudSave_UserSession.logged_email && cachedReplies[i].action == action)
					    reuse = true;

				    if (reuse)
				    {
					    ReturnResult(cachedReplies[i].reply, true);
					    Destroy(this.gameObject);
					    yield break;
				    }
			    }

			    StartCoroutine(SendRequest());
		    }
		    else
		    {
			    ErrorCallback(ServerWWWErrorCode.CloudSaveNotLoggedIn);
			    Destroy(this.gameObject);
		    }
	    }
	    else
	    {
		    ErrorCallback(ServerWWWErrorCode.CloudSaveNotInitialized);
		    Destroy(this.gameObject);
	    }
	}
	
	//-------------------------------------
	void Update ()
	{
		if (replyRequest)
		{
			replyRequest = false;
			resendIfFailed = false;
			// resendIfFailed is cleared first. A second failed connection therefore goes to the
			// error callback instead of another retry, and any reply ends in destroy.
			StartCoroutine(ResendRequest());
		}
	}
	
	//-------------------------------------
	IEnumerator ResendRequest ()
	{
		Debug.Log("MultiplayerWWW - resending failed request: " + action);
		yield return new WaitForSeconds(1.0f);
		StartCoroutine(SendRequest());
	}
	
	//-------------------------------------
	IEnumerator SendRequest ()
	{
	    WWWForm f = new WWWForm();
		f.AddField("Action", action);
        f.AddField("Hash", CloudSave_Config.gameHashCode);
        f.AddField("GameName", CloudSave_GameInterface.instance.GetGameID());
        f.AddField("GameVersion", CloudSave_GameInterface.instance.GetGameVersion());
        f.AddField("SID", CloudSave_UserSession.session_id);
        f.AddField("Mail", CloudSave_Utils.AES_encrypt(CloudSave_UserSession.logged_email));
        f.AddField("Password", CloudSave_Utils.AES_encrypt(CloudSave_UserSession.logged_password, true));
        // Per-request parameters are added after the fixed session fields.
        foreach (KeyValuePair<string, string> p in parameters)
            f.AddField(p.Key, p.Value);

		WWW www = new WWW(CloudSave_Utils.GetUrlWithSecureProtocol(CloudSave_Config.URLtoServer), f);
		yield return www;
		
		// A cancelled request drops the response without calling any callback.
		if (cancelRequest)
		{
			Destroy(this.gameObject);
			yield break;
		}
		
		if (www.error != null)
		{
			if (resendIfFailed)
			{
				resendIfFailed = false;
				replyRequest = true;
			}
			else
			{
				ErrorCallback(ServerWWWErrorCode.ErrorConnectingServer);
				Destroy(this.gameObject);
			}
		}
		else
		{
			// This is only logged; the text is still handed to ReturnResult.
			if (www.text.ToLower().Contains("error"))
			{
				Debug.LogError("MultiplayerWWW: error result: " + www.text);
			}
			
			// returns false in case of error in the response, and we need to try again
			if (!ReturnResult(www.text, false) && resendIfFailed)
			{
				resendIfFailed = false;
				replyRequest = true;
			}
			else
				Destroy(this.gameObject);
		}
	}

	//-------------------------------------
	protected void ErrorCallback (ServerWWWErrorCode e)
	{
		Debug.Log("MultiplayerWWW: ErrorCallback " + e);
		if (errorCallback != null)
			errorCallback(e);
	}
	
	//-------------------------------------
	protected static ServerWWW CreateRequest (string _action,
	                                         Dictionary<string, string> _params,
	                                         System.Action<bool> _returnCallback,
	                                         System.Action<ServerWWWErrorCode> _errorCallback)
	{
	    GameObject obj = new GameObject("MultiplayerWWW_" + _action);
		// Keeps the request alive across scene loads so the reply can still reach its callbacks.
		// Start runs on a later frame, so the returned object can be cancelled before anything is
		// sent.
		DontDestroyOnLoad(obj);
		ServerWWW serverWWW = obj.AddComponent<ServerWWW>();
		serverWWW.action = _action;
		serverWWW.parameters = new Dictionary<string, string>();
		if (_params != null)
		{
		    // Copied so that later changes to the caller's dictionary don't affect the request;
		    // null gives an empty set.
		    foreach (KeyValuePair<string, string> p in _params)
			    serverWWW.parameters[p.Key] = p.Value;
		}

		serverWWW.returnCallback = _returnCallback;
		serverWWW.errorCallback = _errorCallback;

		return serverWWW;
	}

    //-------------------------------------
    protected class CachedReply
    {
	    public string  logged_mail = string.Empty;
	    public string  action = string.Empty;
	    public Dictionary<string, string>  parameters = new Dictionary<string, string>();
	    public string 	reply = string.Empty;
	    /// <summary>
	    /// Time.time when the reply was stored; StartYielded drops entries older than 300 s.
	    /// </summary>
	    public float 	time;
	    public System.Object obj;
	    public CachedReply() {}
		
		public CachedReply(string mail, string _action, Dictionary<string, string> _params, string _reply, float _time)
	    {
		    logged_mail = mail;
		    action = _action;
		    foreach (KeyValuePair<string, string> p in _params)
			    parameters[p.Key] = p.Value;
		    reply = _reply;
		    time = _time;
	    }
    }

	//-------------------------------------
	protected bool ReturnResult (string reply, bool fromCache)
	{
		// Actions without a branch here, such as SetNewsletter, get no result callback.
		if (action == "Multi_ChangePlayerName")
		{
			ParseChangePlayerName(reply);
		}
		else if (action == "ResetAddSkuItems")
		{
		}
		else if (action == "AddPlayerGift")
		{
			if (returnCallback  != null)
			    returnCallback(reply.IndexOf("<OK>", StringComparison.OrdinalIgnoreCase)>=0);
		}
		else if (action == "DonePlayerGift")
		{
			if (returnCallback != null)
			    returnCallback(reply.IndexOf("<OK>", StringComparison.OrdinalIgnoreCase)>=0);
		}

		return true;
	}
	//-------------------------------------
	protected void ResetCachedReplies (string action)
	{
		// The index advances only when nothing was removed, because RemoveAt shifts the next entry
		// into slot i.
		for (int i = 0; i < cachedReplies.Count; )
		{
			if (cachedReplies[i].action == action)
				cachedReplies.RemoveAt(i);
			else
				i++;
		}
	}

	//-------------------------------------
	protected WWWReplyResult ParseWWWReplyResult (string reply)
	{
		string result;
		if (!CloudSave_Utils.GetValueInsideTag(reply, "RESULT", out result))
			return WWWReplyResult.Unknown;

		// For a string, Enum.IsDefined compares member names exactly, including case; a value that
		// doesn't match exactly yields Unknown.
		if (Enum.IsDefined(typeof(WWWReplyResult), result))
			return (WWWReplyResult)Enum.Parse(typeof(WWWReplyResult), result);
		else
			return WWWReplyResult.Unknown;
    }

	//-------------------------------------
	protected void ParseChangePlayerName (string reply)
	{
		bool ok = false;
		if (reply.Contains("<CHANGENAME_OK>"))
		{
			ok = true;
			// Stores the name that was sent, taken from this request's parameters.
			CloudSave_UserSession.logged_player_name = parameters["PlayerName"];
		}
		if (returnCallback != null)
		    returnCallback(ok);
	}

	//-------------------------------------
	public void CancelRequest ()
	{
		cancelRequest = true;
		// The callbacks are cleared so no result or error reaches the caller after cancelling.
		returnCallback = null;
		errorCallback = null;
		Destroy(this.gameObject);
	}
	
	//-------------------------------------
	protected static List<CachedReply>  cachedReplies = new List<CachedReply>();

	//-------------------------------------
	public static ServerWWW ChangePlayerName (string name,
	                                         System.Action<bool> callbackResult,
	                                         System.Action<ServerWWWErrorCode> callbackError)
	{
		// The reply cache is static and shared by every request; this clears entries for all
		// actions before the rename is queued.
		cachedReplies.Clear();
		
		Dictionary<string, string> _params = new Dictionary<string, string>();
		_params["PlayerName"] = name;
		return CreateRequest("Multi_ChangePlayerName", _params, callbackResult, callbackError);
	}
	
	//-------------------------------------
	public static ServerWWW ResetAddSkuItems ()
	{
		return CreateRequest("ResetAddSkuItems", null, null, null);
	}
	
	//-------------------------------------
	public static ServerWWW AddPlayerGift (string account, string item, string message,
	                                         System.Action<bool> callbackResult,
	                                         System.Action<ServerWWWErrorCode> callbackError)
	{
		Dictionary<string, string> _params = new Dictionary<string, string>();
		_params["ReceiverAccount"] = account;
		_params["Item"] = item;
		_params["Message"] = message;
		return CreateRequest("AddPlayerGift", _params, callbackResult, callbackError);
	}
	
	//-------------------------------------
	public static ServerWWW DonePlayerGift (string giftIds,
	                                         System.Action<bool> callbackResult,
	                                         System.Action<ServerWWWErrorCode> callbackError)
	{
		Dictionary<string, string> _params = new Dictionary<string, string>();
		_params["GiftId"] = giftIds;
		return CreateRequest("DonePlayerGift", _params, callbackResult, callbackError);
	}
	
	//-------------------------------------
	public static ServerWWW SetNewsletterSetting (bool agree)
	{
		Dictionary<string, string> _params = new Dictionary<string, string>();
		// Sent as "1" or "0"; no callbacks are attached.
		_params["Newsletter"] = (agree? 1: 0).ToString();
		return CreateRequest("SetNewsletter", _params, null, null);
	}

}
