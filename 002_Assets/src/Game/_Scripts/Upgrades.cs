// Upgrade slots of PlayerPlane.GetUpgrade(int), as PlaneBody.ApplyUpgrades reads them (cf. eUpgrade).
public static class Upgrades
{
	public const int Climb = 0;	// engine power: climb
	public const int Stall = 1;	// engine cooling: overdrive before the engine stalls
	public const int Armor = 3;
	public const int Ammo = 4;	// 20 mm cannon ammo
}
