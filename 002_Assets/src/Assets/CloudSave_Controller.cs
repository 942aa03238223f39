public class CloudSave_Controller
{
	private static CloudSave_Controller mInstance;

	public static CloudSave_Controller Instance
	{
		get
		{
			if (mInstance == null)
				mInstance = new CloudSave_Controller();
			return mInstance;
		}
	}

	// the player's account is known but the server has not opened its session yet
	public bool IsLoggingIn()
	{
		return !string.IsNullOrEmpty(CloudSave_UserSession.logged_email) && !CloudSave_UserSession.IsLoggedIn();
	}
}
