/*
 * Keeps a single cloud-save interface object alive across scenes and gives the game ID and version
 * from GameConfig. A later copy logs an error and destroys itself.
 */
using UnityEngine;

public class CloudSave_GameInterface : MonoBehaviour
{
	public static CloudSave_GameInterface instance = null;

	void Awake()
	{
		if (instance == null)
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Debug.LogError("CloudSave_GameInterface - duplicated object");
			Destroy(gameObject);
		}
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	public string GetGameID()
	{
		return GameConfig.GetConfigValue(GameConfig.keyGameID);
	}

	public string GetGameVersion()
	{
		return GameConfig.GetApplicationVersion();
	}
}
