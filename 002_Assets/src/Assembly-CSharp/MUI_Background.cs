using UnityEngine;

// Background panel of the MUI windows: a unit quad cut in nine, scaled to fit its content. Its corners keep their
// size in the world (border) however the panel is scaled. "Calculate" (sent after every change of the scale)
// builds the mesh for the current scale.
public class MUI_Background : MonoBehaviour
{
	public float border = 0.2f;		// corner size in world units
	public float uvBorder = 0.25f;	// corner size in the texture

	void Start()
	{
		Calculate();
	}

	public void Calculate()
	{
		MeshFilter mf = GetComponent<MeshFilter>();
		if (mf == null)
			mf = gameObject.AddComponent<MeshFilter>();
		Vector3 scale = transform.lossyScale;
		float bx = scale.x != 0f ? Mathf.Min(border / Mathf.Abs(scale.x), 0.5f) : 0.5f;
		float by = scale.y != 0f ? Mathf.Min(border / Mathf.Abs(scale.y), 0.5f) : 0.5f;
		float[] x = new float[] { -0.5f, -0.5f + bx, 0.5f - bx, 0.5f };
		float[] y = new float[] { -0.5f, -0.5f + by, 0.5f - by, 0.5f };
		float[] uv = new float[] { 0f, uvBorder, 1f - uvBorder, 1f };

		Vector3[] vertices = new Vector3[16];
		Vector2[] uvs = new Vector2[16];
		for (int j = 0; j < 4; j++)
		{
			for (int i = 0; i < 4; i++)
			{
				vertices[j * 4 + i] = new Vector3(x[i], y[j], 0f);
				uvs[j * 4 + i] = new Vector2(uv[i], uv[j]);
			}
		}
		int[] triangles = new int[54];
		int t = 0;
		for (int j = 0; j < 3; j++)
		{
			for (int i = 0; i < 3; i++)
			{
				int v = j * 4 + i;
				triangles[t++] = v;
				triangles[t++] = v + 4;
				triangles[t++] = v + 1;
				triangles[t++] = v + 1;
				triangles[t++] = v + 4;
				triangles[t++] = v + 5;
			}
		}
		Mesh mesh = mf.mesh;
		mesh.Clear();
		mesh.vertices = vertices;
		mesh.uv = uvs;
		mesh.triangles = triangles;
		mesh.RecalculateBounds();
	}
}
