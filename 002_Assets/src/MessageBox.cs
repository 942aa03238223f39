using UnityEngine;

// The modal message dialog of the base: plain message, mechanic's or nurse's message, "not enough gold" with
// an offer to buy gold, and the mechanic's yes/no question. The state is kept statically, so the callers
// work also when no dialog object is in the scene (then the text only goes to the log).
public class MessageBox : MonoBehaviour
{
	public enum eKind
	{
		message,
		mechanic,
		nurse,
		goldInApp,
		mechanicYesNo,
	}

	public static MessageBox instance;

	public static bool yes;
	public static string text = string.Empty;
	public static eKind kind;
	static bool open;

	public GameObject window;
	public TextMesh textMesh;
	public GameObject mechanicPortrait;
	public GameObject nursePortrait;
	public GameObject buttonClose;
	public GameObject buttonYes;
	public GameObject buttonNo;
	public GameObject buttonBuyGold;
	public GameObject shopWindow;

	void Awake()
	{
		instance = this;
		// Awake and Start both refresh, so a message opened before this dialog existed appears
		// once it loads.
		UpdateWindow();
	}

	void Start()
	{
		UpdateWindow();
	}

	void OnDestroy()
	{
		if (instance != this)
			return;
		instance = null;
		// An open dialog destroyed with its scene is closed as a "no", so a waiting question does
		// not stay open.
		if (open)
			Close(false);
	}

	public static void Show(string msg)
	{
		Open(msg, eKind.message);
	}

	public static void ShowMechanic(string msg)
	{
		Open(msg, eKind.mechanic);
	}

	public static void ShowNurse(string msg)
	{
		Open(msg, eKind.nurse);
	}

	public static void ShowGoldInApp(string msg)
	{
		Open(msg, eKind.goldInApp);
	}

	public static void ShowMechanicYesNo(string msg)
	{
		Open(msg, eKind.mechanicYesNo);
	}

	public static bool IsOpen()
	{
		return open;
	}

	public static void Close(bool answer)
	{
		// The answer stays in yes after closing, for the asker to read.
		yes = answer;
		open = false;
		Debug.Log("MessageBox closed (" + kind + (kind == eKind.mechanicYesNo ? (answer ? ", yes" : ", no") : "") + ")");
		if (instance != null)
			instance.UpdateWindow();
	}

	static void Open(string msg, eKind newKind)
	{
		text = msg;
		kind = newKind;
		// Cleared so that an earlier answer is never read as the answer to this message.
		yes = false;
		open = true;
		Debug.Log("MessageBox (" + kind + "): " + msg);
		if (instance != null)
			instance.UpdateWindow();
	}

	void UpdateWindow()
	{
		if (window != null)
			window.SetActive(open);
		if (!open)
			return;
		if (textMesh != null)
		{
			textMesh.text = text;
			textMesh.gameObject.SendMessage("TextChanged", SendMessageOptions.DontRequireReceiver);
		}
		bool question = kind == eKind.mechanicYesNo;
		// Without IAP or a shop window, "not enough gold" shows as a plain message with only the
		// close button.
		bool offer = kind == eKind.goldInApp && Platform.useIAP && shopWindow != null;
		if (mechanicPortrait != null)
			mechanicPortrait.SetActive(kind == eKind.mechanic || kind == eKind.mechanicYesNo);
		if (nursePortrait != null)
			nursePortrait.SetActive(kind == eKind.nurse);
		if (buttonClose != null)
			buttonClose.SetActive(!question);
		if (buttonYes != null)
			buttonYes.SetActive(question);
		if (buttonNo != null)
			buttonNo.SetActive(question);
		if (buttonBuyGold != null)
			buttonBuyGold.SetActive(offer);
	}

	public void OnClickYes()
	{
		Close(true);
	}

	public void OnClickNo()
	{
		Close(false);
	}
}
