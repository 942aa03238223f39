/*
 * Draws a sun lens flare as one mesh of five tinted quads. Start builds the mesh and hands it to
 * the MeshFilter. Each frame, Update keeps the object on the sun's side of its parent and passes
 * the sun's screen offset and strength to shaders.
 */
using UnityEngine;

public class LensFlare2 : MonoBehaviour
{

	private Vector3[] vert = {
		new Vector3(-0.5f,-0.5f,0),
		new Vector3(-0.5f,0.5f,0),
		new Vector3(0.5f,0.5f,0),
		new Vector3(0.5f,-0.5f,0)};



	private Vector2[] uvs = {
		new Vector2(0,0),
		new Vector2(0,1),
		new Vector2(1,1),
		new Vector2(1,0)
	};

	private int[] triangle = {0,1,2,0,2,3};
	private Color[] color = {new Color(0.3f,0.27f,0.0f,0.1f),
	new Color(0.2f,0f,1f,0.3f),
	new Color(0.3f,0f,0f,0.4f),
	new Color(0.3f,0.0f,0.5f,1.0f),
	new Color(0.0f,0f,1.0f,0.8f)
	};

	/// <summary>
	/// Picks one quarter of a 2x2 texture atlas for each quad. For value 3, the column is 3%2=1 and
	/// the row is 3/2=1, so after halving the UVs span 0.5 to 1 on both axes.
	/// </summary>
	private int[] uvIndex = {0,3,1,3,0};

	private float [] scale = { 0.6f, 0.4f, 2.5f, 1.0f, 0.4f };

	public void Start ()
	{
		// CreateMesh must run first, because UpdateMesh only assigns the mesh that CreateMesh
		// stored.
		CreateMesh();
		UpdateMesh();
	}
	
	// Update is called once per frame
	public void Update ()
	{
		if(PlaneCamera.t == null || Weather.sun == null)return;
		// dx and dy project the sun's forward axis onto the camera's right and up axes.
		float dx = Vector3.Dot(PlaneCamera.t.right, Weather.sun.forward);
		float dy = Vector3.Dot(PlaneCamera.t.up, Weather.sun.forward);
		float df = -Vector3.Dot(PlaneCamera.t.forward, Weather.sun.forward);
		Shader.SetGlobalVector("_FlareDir", new Vector3(dx, dy, 0));
		// Squaring drops the sign, so df values of 1 and -1 give the same strength.
		Shader.SetGlobalFloat("_FlareMul", df * df);
		transform.position = transform.parent.position - Weather.sun.forward * 4;
	}
	private Mesh mesh;
	public Vector3[] vertices;
	public Color[] colors;
	public Vector2[] uv;
	public int[] triangles;
	public void CreateMesh() 
	{
		vertices = new Vector3[20];
		colors = new Color[20];
		uv = new Vector2[20];
		triangles = new int[30];
		int i=0;
		for(i=0; i<20; i++)
		{
			vertices[i] = vert[i % 4] * scale[i / 4];
			uv[i] = new Vector2( uvIndex[i / 4] % 2 , uvIndex[i / 4] / 2  ) + uvs[i % 4];
			uv[i] *= 0.5f;
			colors[i] = color[i / 4];
		}
		for(i=0; i<30; i++)
		{
			triangles[i] = (i / 6) * 4 + triangle[i % 6];
		}
		mesh= new Mesh();
		mesh.vertices = vertices;
		mesh.uv = uv;
		mesh.colors = colors;
		mesh.triangles = triangles;
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
	}
	public void UpdateMesh()
	{
		MeshFilter mFilter = GetComponent<MeshFilter>();
		if (mFilter == null) {
			Debug.LogError ("MeshFilter not found!");
			return;
		}
		mFilter.mesh = mesh;
	}
}
