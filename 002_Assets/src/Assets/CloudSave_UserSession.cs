public static class CloudSave_UserSession
{
	public static string logged_email = string.Empty;
	public static string logged_password = string.Empty;
	public static string logged_player_name = string.Empty;
	// given by the server when it opens the session
	public static string session_id = string.Empty;
	public static bool newsletter_agree;

	public static bool IsLoggedIn()
	{
		return !string.IsNullOrEmpty(session_id);
	}
}
