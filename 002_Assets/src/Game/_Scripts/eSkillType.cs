// Indices into Player.skills by what the skill gives.
public static class eSkillType {
	public const int wealth = (int)eSkills.raiseStructureCosts;
}
