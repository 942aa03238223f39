/*
 * Keeps a static grid of tree positions within ±3000 on x and z, shifted into 0..6000 and bucketed
 * into 50-unit chunks. Check reports a hit when a point is within 10 units (squared distance below
 * 100) of a stored tree and not above that chunk's highest stored y. Stored trees carry a +10 y
 * offset that checked points do not get. Reset drops the grid, so Check returns false until Add
 * runs again.
 */
using UnityEngine;

[System.Serializable]
public class CollisionChunk
{
	public float maxH;

	public Vector3[] pos;

	public int num;

	public bool Check(Vector3 v)
	{
		if (v.y > maxH)
		{
			return false;
		}
		int i = num;
		while (i-- > 0)
		{
			if (Vector3.SqrMagnitude(v - pos[i]) < 100f)
			{
				return true;
			}
		}
		return false;
	}

	public void Add(Vector3 v)
	{
		// Each chunk holds at most 128 positions; further ones are logged and dropped.
		if (num > 127)
		{
			Debug.Log("tree in chunk>127");
			return;
		}
		if (pos == null)
		{
			pos = new Vector3[128];
		}
		pos[num] = v;
		maxH = Mathf.Max(v.y, maxH);
		num++;
	}
}

public class TreeCollision : MonoBehaviour
{
	public static int chunkSize = 50;

	public static int rowSize = 120;

	public static CollisionChunk[] chunk;

	public static void Reset()
	{
		chunk = null;
	}

	public static void Add(Vector3 pos)
	{
		if (!(Mathf.Abs(pos.x) >= 3000f) && !(Mathf.Abs(pos.z) >= 3000f))
		{
			pos += new Vector3(3000f, 10f, 3000f);
			if (chunk == null)
			{
				rowSize = 6000 / chunkSize;
				chunk = new CollisionChunk[rowSize * rowSize];
			}
			int index = Index(pos);
			if (chunk[index] == null)
			{
				chunk[index] = new CollisionChunk();
			}
			chunk[index].Add(pos);
		}
	}

	public static int Index(Vector3 pos)
	{
		// Example: shifted x=125, z=60 gives column 2, row 1, index 2 + 1*120 = 122.
		int x = (int)(pos.x / chunkSize);
		int z = (int)(pos.z / chunkSize);
		return Mathf.Clamp(x + z * rowSize, 0, chunk.Length - 1);
	}

	public static bool Check(Vector3 pos)
	{
		if (chunk == null)
		{
			return false;
		}
		if (Mathf.Abs(pos.x) > 3000f || Mathf.Abs(pos.z) > 3000f)
		{
			return false;
		}
		pos += new Vector3(3000f, 0f, 3000f);
		int index = Index(pos);
		if (chunk[index] == null)
		{
			return false;
		}
		return chunk[index].Check(pos);
	}
}
