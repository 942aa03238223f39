using UnityEngine;

// The base's main menu: its windows (one open at a time) and the hangar view (planes window open).
public class BaseMenu : MonoBehaviour
{
	public static BaseMenu instance;
	public static bool hangarView;

	public GameObject menuButtonPlanes;
	public GameObject hangarWindow;
	public GameObject[] baseWindows = new GameObject[0];

	void Awake()
	{
		instance = this;
		UpdateHangarView();
	}

	void OnDestroy()
	{
		if (instance != this)
			return;
		instance = null;
		hangarView = false;
	}

	void Update()
	{
		UpdateHangarView();
	}

	void UpdateHangarView()
	{
		hangarView = hangarWindow != null && hangarWindow.activeInHierarchy;
	}

	// The premium store opens over the base: the other base windows close.
	public void OnOpenedPremiumStore()
	{
		for (int i = 0; i < baseWindows.Length; i++)
		{
			GameObject w = baseWindows[i];
			if (w == null || !w.activeSelf)
				continue;
			if (w.GetComponentInChildren<IAPShopWindow>(true) != null)
				continue;
			w.SetActive(false);
		}
		UpdateHangarView();
	}

	public static bool IsOpenedAnyBaseWindow()
	{
		if (instance == null)
			return false;
		for (int i = 0; i < instance.baseWindows.Length; i++)
		{
			if (instance.baseWindows[i] != null && instance.baseWindows[i].activeInHierarchy)
				return true;
		}
		return false;
	}
}
