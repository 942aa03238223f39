/*
 * Lazily creates one manager object that pools effect instances and hands out the first free one
 * for a requested type. Each type owns a block of 128 slots in data. An empty slot is filled by
 * instantiating the prefab loaded from Resources as FX/FX_ followed by the type number. Type
 * values below 1 return null before any pool is touched.
 */
using UnityEngine;

public class FX_Manager : MonoBehaviour
{
	static FX_Manager instance;

	public FX_Effect[] data;
	public GameObject[] prefab;

	int arraySize = 128;

	void InitPrefabs()
	{
		if (prefab == null)
		{
			prefab = new GameObject[(int)eFX.num];
			for (int i = 1; i < (int)eFX.num; i++)
				prefab[i] = (GameObject)Resources.Load("FX/FX_" + i);
		}
	}

	FX_Effect GetPrivate(int type, Vector3 pos, Vector3 speed)
	{
		int i;

		if (data == null)
		{
			int types = 42;
			data = new FX_Effect[arraySize * (types)];
			for (i = 0; i < data.Length; i++)
				data[i] = null;
		}

		InitPrefabs();

		// Type numbering starts at 1, so type 3 uses slots 256 to 383.
		int ind = (type - 1) * arraySize;
		
		for (i = 0; i < arraySize; i++)
		{
			FX_Effect f = data[(ind) + i];
			
			if (f == null)
			{
				if (prefab[type] == null)
				{
					Debug.LogError("FX prefab not found FX/FX_" + type);
				}

				GameObject go = GameObject.Instantiate(prefab[type]);
				
				f = go.GetComponent<FX_Effect>();
				data[(ind) + i] = f;
				
				f.Show(pos, speed);
				return f;
			}
			else
				if (f.Hidden())
			{
				f.Show(pos, speed);
				return f;
			}
		}
		// All 128 instances of this type are still active, so nothing is shown and the caller gets
		// null.
		return null;
	}

	public static FX_Effect Get(eFX type, Vector3 pos)
	{
		if ((int)type < 1)
			return null;

		if (instance == null)
			Init();

		return instance.GetPrivate((int)type, pos, Vector3.zero);
	}
	public static FX_Effect Get(eFX type, Vector3 pos, Vector3 speed)
	{
		if ((int)type < 1)
			return null;
		
		if (instance == null)
			Init();
		
		return instance.GetPrivate((int)type, pos, speed);
	}

	public static void Init()
	{
		if (instance != null)
			return;

		GameObject go = new GameObject();
		go.name = "FX Manager";
		go.AddComponent<FX_Manager>();
		instance = go.GetComponent<FX_Manager>();
		instance.InitPrefabs();
	}
}
