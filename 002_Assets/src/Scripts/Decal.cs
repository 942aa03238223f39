// One decal slot of a PlaneColorSetup: the id of its texture.
[System.Serializable]
public class Decal
{
	public int id;

	public void CopyFrom(Decal d)
	{
		if (d == null) return;
		id = d.id;
	}
}
