using UnityEngine;

public class MissileManager : MonoBehaviour {

	/// <summary>
	/// Number of missiles created
	/// </summary>
	int missilesNum;

	/// <summary>
	/// Missiles array size
	/// </summary>
	int arraySize = 128;

	static MissileManager instance;

	/// <summary>
	/// The missiles data /// </summary>
	public Missile[] data;

	/// <summary>
	/// The missiles templates /// </summary>
	public GameObject[] prefab;

	/// <summary>
	/// Gets missile type of index t, search in data array, create an instance if necessary
	/// </summary>
	Missile GetMissile(int type)
	{
		int n = 0;

		// if array is null
		if ( data == null )
		{
			data = new Missile[arraySize];
			missilesNum = 0;
			for ( n = 0; n < data.Length; n++ )
				data[n] = null;
		}

		// load prefabs
		if ( prefab == null )
		{
			prefab = new GameObject[(int)eMissile.num];
			for ( n = 0; n < (int)eMissile.num; n++ )
			{
				// Prefab index n loads Missile_(n + 1). Example: type 0 loads Missile_1. The type
				// is stamped on the prefab so every instance carries it.
				prefab[n] = (GameObject)Resources.Load("MISSILES/Missile_" + (n + 1));
				prefab[n].GetComponent<Missile>().type = (eMissile)n;
			}
		}

		n = 0;

		// search
		while ( n < arraySize && n < missilesNum + 1)
		{
			// get missile data
			Missile m = data[n];

			// if missile is null
			if ( m == null )
			{
				// create it
				GameObject g = Instantiate(prefab[type]);

				// get class ref
				m = g.GetComponent<Missile>();

				// save ref
				data[n] = m;

				// count it
				missilesNum ++;

				// hide it
				g.SetActive(false);
				// New instances are returned inactive; a Setup call activates them and marks them
				// as in use.
				return m;
			}
			else
			{
				// if is the kind of missile and is hidden reuse it
				if ( (int)m.type == type && m.Hidden() )
					return m;
			}
			n++;
		}
		// With all slots taken and none of this type hidden, callers receive null.
		Debug.LogError("Missile not found: " + type );
		return null;
	}

	public static Missile Get(eMissile type)
	{
		if ( instance == null )
			Init();
		return instance.GetMissile((int)type);
	}

	/// <summary>
	/// Gets the dummy, 3d model /// </summary>
	/// <returns>The dummy.</returns>
	/// <param name="type">Type.</param>
	public static GameObject GetDummy(eMissile type)
	{
		if ( instance == null )
			Init();
		// This can create a pooled instance. It stays inactive, so it remains free for reuse.
		Missile m = instance.GetMissile((int)type);
		if ( m == null )
			return null;
		return m.dummy;
	}
	/// <summary>
	/// Create a Missile Manager container /// </summary>
	public static void Init()
	{
		GameObject g = new GameObject();
		g.name = "Missile Manager";
		g.AddComponent<MissileManager>();
		instance = g.GetComponent<MissileManager>();
	}

}
