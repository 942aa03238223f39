/*
 * Splits the map into a 4×4 grid of forest chunks 2000 units wide and routes tree positions from
 * static helpers to the chunk that covers them. Positions inside a town are skipped unless they
 * come through AddTreeTown. Eight frames after start, every chunk builds its mesh and then the
 * lightmap is applied.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ForestGenerator : MonoBehaviour
{
	private int posNum;

	public ForestChunk[] chunk;
	
	static public ForestGenerator instance;
	
	public bool denseForest = true;
	
	public int treesCount;
	
	public Vector3 lastSortPos;
	
	public int spriteNum = 3;

	public void Awake()
	{
		// This replaces the 8000 field initializer before any tree can be added.
		maxTrees = 16000;

		instance = this;

		TreeCollision.Reset();
		Lightmap.Clear();

		chunk = new ForestChunk[4 * 4];
		int ch = 0;
		for (int i = 0; i < 4; i++)
			for (int j = 0; j < 4; j++)
			{
				GameObject go = new GameObject();
				// Chunk origins run from -3000 to 3000 in steps of 2000, along x for j and along z
				// for i.
				go.transform.position = new Vector3(-3000 + j % 4 * 2000, 0, -3000 + i % 4 * 2000);
				go.AddComponent<MeshRenderer>();
				go.AddComponent<MeshFilter>();
				go.GetComponent<Renderer>().material = GetComponent<Renderer>().material;

				chunk[ch] = go.AddComponent<ForestChunk>();
				chunk[ch].Init(spriteNum);
				chunk[ch].transform.parent = transform;
				ch++;
			}
	}

    public bool generateOnStart = true;

	public IEnumerator Start()
	{
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		yield return null;

        if (generateOnStart)
            Generate();

        Lightmap.Apply();
        GraphicQuality.forest = gameObject;
    }

	int maxTrees = 8000;

	public static void AddTreesAroundPos(Vector3 pos, bool dense)
	{
		if (instance == null)
			return;
		
		if (Mathf.Abs(pos.x) > 4000 || Mathf.Abs(pos.z) > 4000)
			return;
		
		if (instance.posNum >= instance.maxTrees - 1000)
			return;
		
		int r = 1;
		float sp = 33;

		// Dense areas use a 5×5 grid at 22-unit spacing, and other areas a 3×3 grid at 33. Each
		// point is jittered by up to 0.6 of the spacing.
		if (dense && instance.denseForest)
		{
			r = 2;
			sp = 22;
		}
		
		float d = 0.6f;
		for (int i = -r; i <= r; i++)
		{
			for (int j = -r; j <= r; j++)
			{
				instance.AddTreePos(pos + sp * new Vector3(i + Random.Range(-d, d), 0, j + Random.Range(-d, d)));
			}
		}
	}


	public static void AddTreesOnLine(Vector3 pos1, Vector3 pos2)
	{
		if (instance == null)
			return;

		if (Mathf.Abs(pos1.x) > 4000 || Mathf.Abs(pos1.z) > 4000)
			return;
		
		if (instance.posNum >= instance.maxTrees - 1000)
			return;
		
		float sp = 30;
		
		Vector3 dir = (pos2 - pos1);
		float dist = dir.magnitude;
		
		if (dist < 30)
			return;
		
		dir = dir / dist;
		
		// One tree is placed every 30 units, each offset by up to 20 units in x and z. For
		// example, a 100-unit line gives i from 0 to 3, which is four trees.
		float d = dist / sp;

		int r = 20;
		for (int i = 0; i < d; i++)
		{
			instance.AddTreePos(pos1 + i * sp * dir + new Vector3(Random.Range(-r, r), 0, Random.Range(-r, r)));
		}
	}


	public static void AddTreeTown(Vector3 pos)
	{
		if (instance != null)
			instance.chunk[instance.FindChunk(pos)].AddTreeTown(pos);
	}
	
	
	public static void AddTree(Vector3 pos)
	{
		if (instance != null)
			instance.AddTreePos(pos);
	}
	void AddTreePos(Vector3 pos)
	{
		if (TownGenerator.InsideTown(pos))
			return;

		chunk[FindChunk(pos)].AddTreePos(pos);
	}

	int FindChunk(Vector3 pos)
	{
		// Maps world x and z to grid cells. For example, x = 2500 gives 1.25 + 2 = 3.25, which is
		// column 3. Positions beyond the grid clamp to the edge cells.
		pos = pos / 2000;
		int x = (int)Mathf.Clamp(pos.x + 2, 0, 3);
		int z = (int)Mathf.Clamp(pos.z + 2, 0, 3);

		return x + z * 4;
	}

	int[] chunkSortedIdx;

	public Vector3 lastCamPos = Vector3.zero;

	public void Generate()
	{
		Transform parent = transform.parent;
		// Chunks store tree points relative to their own positions, so the generator is detached
		// and given identity rotation and unit scale while they generate, then reattached to its
		// parent.
		transform.parent = null;
		transform.rotation = Quaternion.identity;
		transform.localScale = new Vector3(1, 1, 1);

		treesCount = 0;

		for (int i = 0; i < 16; i++)
			treesCount += chunk[i].Generate();

		transform.parent = parent;
	}
}
