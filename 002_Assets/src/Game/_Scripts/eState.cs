// States of a player plane as PlayerPlane.state (an int) holds them: 0 in base, 1 equipped (ready to fly), 2 damaged.
public static class eState {
	public const int equipped = 1;
}
