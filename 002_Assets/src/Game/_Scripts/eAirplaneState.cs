// States of a player plane as PlayerPlane.state (an int) holds them: 0 in base, 1 ready, 2 damaged.
public static class eAirplaneState {
	public const int damagedPlaneCenter = 2;
}
