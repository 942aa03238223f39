using UnityEngine;
using System.Collections.Generic;

// On the town prefab beside TownGenerator, which sends "MergeMeshNow" once the town is built: the meshes of the
// town's parts become one mesh on this object (a submesh for each material) and their own renderers are switched
// off. Parts under a Hull stay apart (they can be destroyed). Then the town is ready: TownVehicles spawn their units.
public class MergeMesh : MonoBehaviour
{
	public void MergeMeshNow()
	{
		List<Material> materials = new List<Material>();
		List<List<CombineInstance>> parts = new List<List<CombineInstance>>();
		Matrix4x4 toLocal = transform.worldToLocalMatrix;
		foreach (MeshFilter mf in GetComponentsInChildren<MeshFilter>())
		{
			MeshRenderer r = mf.GetComponent<MeshRenderer>();
			if (mf.gameObject == gameObject || mf.sharedMesh == null || r == null || !r.enabled || Hull.Get(mf.transform) != null)
				continue;
			int m = materials.IndexOf(r.sharedMaterial);
			if (m < 0)
			{
				m = materials.Count;
				materials.Add(r.sharedMaterial);
				parts.Add(new List<CombineInstance>());
			}
			CombineInstance ci = new CombineInstance();
			ci.mesh = mf.sharedMesh;
			ci.transform = toLocal * mf.transform.localToWorldMatrix;
			parts[m].Add(ci);
			r.enabled = false;
		}
		if (materials.Count > 0)
		{
			CombineInstance[] subMeshes = new CombineInstance[materials.Count];
			for (int i = 0; i < materials.Count; i++)
			{
				subMeshes[i].mesh = new Mesh();
				subMeshes[i].mesh.CombineMeshes(parts[i].ToArray());
				subMeshes[i].transform = Matrix4x4.identity;
			}
			Mesh mesh = new Mesh();
			mesh.CombineMeshes(subMeshes, false);
			MeshFilter own = GetComponent<MeshFilter>();
			if (own == null)
				own = gameObject.AddComponent<MeshFilter>();
			own.sharedMesh = mesh;
			MeshRenderer ownRenderer = GetComponent<MeshRenderer>();
			if (ownRenderer == null)
				ownRenderer = gameObject.AddComponent<MeshRenderer>();
			ownRenderer.sharedMaterials = materials.ToArray();
		}
		MissionGenerator.townBridge = true;
	}

	// the mission's scene is gone: the next mission's town is not built yet
	public void OnDestroy()
	{
		MissionGenerator.townBridge = false;
	}
}
