using UnityEngine;

public class CloudSave_Checkbox : MonoBehaviour
{
	// shown while checked
	public GameObject checkMark;
	// method called upwards on click with the new state, e.g. "OnSwitchFullscreen"
	public string onSwitchMethod = "";

	bool isCheckedValue;

	public bool isChecked
	{
		get { return isCheckedValue; }
		set
		{
			isCheckedValue = value;
			UpdateCheckMark();
		}
	}

	void Start()
	{
		UpdateCheckMark();
	}

	public void Click()
	{
		isChecked = !isChecked;
		if (!string.IsNullOrEmpty(onSwitchMethod))
			SendMessageUpwards(onSwitchMethod, isChecked);
	}

	void UpdateCheckMark()
	{
		if (checkMark != null)
			checkMark.SetActive(isCheckedValue);
	}
}
