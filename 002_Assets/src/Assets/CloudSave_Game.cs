// This game's identity at the cloud-save server; a downloaded GameConfig must carry the same GameID
public static class CloudSave_Game
{
	public static string gameID = "Warplanes";
}
