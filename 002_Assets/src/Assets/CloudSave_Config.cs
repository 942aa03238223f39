/// <summary>
/// Shared settings read by the cloud-save screens and their server requests.
/// </summary>
public static class CloudSave_Config
{
	// scene with the cloud-save account and save/load screens
	public static string cloudSaveSceneName = "CloudSave";

	// identifies this game to the cloud-save server (sent as the Hash field of every request)
	public static string gameHashCode = "3f9a6c1d2b7e4805";

	// address of the cloud-save server: set at start to the server in use (empty = none, requests fail)
	public static string URLtoServer = string.Empty;
}
