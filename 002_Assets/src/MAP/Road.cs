using UnityEngine;

// A road mesh: vehicles follow its vertices (in world space); registers itself with RoadManager
public class Road : MonoBehaviour
{
	public void Awake()
	{
		RoadManager.Add(this);
	}

	public void OnDestroy()
	{
		RoadManager.Remove(this);
	}

	public Vector3[] GetVertices()
	{
		MeshFilter mf = GetComponent<MeshFilter>();
		if (mf == null || mf.sharedMesh == null)
			return new Vector3[0];
		Vector3[] v = mf.sharedMesh.vertices;
		for (int i = 0; i < v.Length; i++)
			v[i] = transform.TransformPoint(v[i]);
		return v;
	}
}
