// Booster indices for Premium.HasBooster(int).
public static class PremiumType {
	public const int discountedBuildings = (int)eBooster.builder;
}
