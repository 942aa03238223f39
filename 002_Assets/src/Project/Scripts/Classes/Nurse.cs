// The base nurse: looks after the player's wounded pilots.
public static class Nurse {

	public static int GetWoundedPilotsCount() {
		int count = 0;
		foreach (Pilot p in Player.pilots) {
			if (p != null && p.IsWounded()) {
				count++;
			}
		}
		return count;
	}
}
