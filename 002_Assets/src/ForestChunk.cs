/*
 * Holds queued tree positions for one region of the forest and turns them into a tree mesh.
 * Positions come in through AddTreePos or AddTreeTown, and each one also registers a shadow and a
 * collision. Generate drops each position onto the ground by raycast and builds four meshes, each
 * sorted along a different axis. Every frame, Update shows the mesh that matches the camera's
 * heading and raises the material's render queue while the plane is near and low.
 */
using UnityEngine;

public class ForestChunk : MonoBehaviour
{

	public Vector3[] palmPos;
	public bool[] palmShow;
	public Vector2[] palmSI;
	public int spriteNum = 3;
	
	private float scaleMin = 16;
	private float scaleMax = 19;

	public int treesCount;
	
	public int sortDirection;
	
	private Vector3[] posArr;
	private int posNum;
	
	private Vector3 lastSortPos;

	private int generatedTreeIndex;

	private Vector3 center = Vector3.zero;

	private Renderer r;

	public void Awake()
	{
		r = GetComponent<Renderer>();
	}

	public void Init(int sn)
	{
		spriteNum = sn;
		gameObject.name = "Forest Chunk";
	}

	int maxTrees = 1600;

	public void AddTreePos(Vector3 pos)
	{
		// The 1600-slot buffer is allocated only once, because its length then equals maxTrees.
		// Later calls keep the positions already queued.
		if (posArr == null || posArr.Length < maxTrees)
		{//allocate additional memory
			posArr = new Vector3[maxTrees];
			posNum = 0;
		}
		
		// Spaced placement stops 100 slots early, which leaves the last 100 slots for AddTreeTown.
		if (posNum >= maxTrees - 100)
			return;
		
		int i;
		for (i = 0; i < posNum; i++)
		{
			// A position within 17 units of any queued tree is rejected. The scan is linear, so
			// late calls make up to 1500 comparisons.
			if ((posArr[i] - pos).sqrMagnitude < 17 * 17)
			{//too close
				return;
			}
		}

		posArr[posNum] = pos;
		
		Lightmap.AddShadow(pos);
		TreeCollision.Add(pos);

		posNum++;
	}

	public void AddTreeTown(Vector3 pos)
	{
		if (posArr == null || posArr.Length < maxTrees)
		{//allocate additional memory
			posArr = new Vector3[maxTrees];
			posNum = 0;
		}
		
		if (posNum >= maxTrees)
			return;
		
		posArr[posNum] = pos;

		Lightmap.AddShadow(pos);
		TreeCollision.Add(pos);
		
		posNum++;
	}

	void CreateTree(Vector3 pos)
	{
		// The ray starts at height 1010 and runs down 1000 units, so only ground between y 10 and
		// y 1010 is found. A miss or a hit on a Road-tagged collider drops the tree.
		pos.y = 1010;
		RaycastHit h = new RaycastHit();
		if (!Physics.Raycast(pos, -Vector3.up, out h, 1000, AIPilot.groundLayerMask) || h.collider.tag == "Road")
			return;

		if (h.normal.y <= 0.82f)//to steap
			return;
		
		tmpPos[generatedTreeIndex] = h.point - transform.position;
		
		float sc = Random.Range(scaleMin, scaleMax);
		// The sprite index is in the range 0 to spriteNum*2-1. With spriteNum 3 that gives six
		// cells, arranged in two rows of three.
		tmpSI[generatedTreeIndex] = new Vector2(sc, Random.Range(0, spriteNum * 2));

		generatedTreeIndex++;
	}


    public static int newSortDirection = -1;


	public void Update()
	{
		if (PlaneCamera.t == null || meshes == null)
			return;
		
		PlaneBody plane = PlaneSteering.GetPlane();

		if (plane != null)
		{
			float sqrD = (center - PlaneCamera.t.position).sqrMagnitude;
			// Within 1500 units of the camera and with the plane below height 200, the chunk draws
			// at queue 3002; otherwise it draws at 3000.
			if (sqrD < 1500 * 1500 && plane.GetH() < 200)
			{
				if (r.material.renderQueue < 3002)
					r.material.renderQueue = 3002;
			}
			else
			{
				if (r.material.renderQueue > 3000)
					r.material.renderQueue = 3000;
			}
		}

		// newSortDirection is static. The first chunk to update each frame maps the camera yaw to
		// a direction, and the other chunks reuse it until LateUpdate resets it to -1.
		if (newSortDirection < 0)
		{
			newSortDirection = 0;
			float a = PlaneCamera.t.eulerAngles.y;
			// Subtracting 45 degrees centres each direction on an axis. Yaw 100 becomes 55, giving
			// direction 1; yaw 10 becomes 325, leaving direction 0.
			a -= 45;
			if (a < 0)
				a += 360;
			
			
			if (a < 90)
				newSortDirection = 1;
			else
			if (a < 180)
				newSortDirection = 2;
			else
			if (a < 270)
				newSortDirection = 3;

		}

		if (newSortDirection != sortDirection)
		{
			sortDirection = newSortDirection;
			UpdateMesh();
		}
	}


	public void LateUpdate()
	{
        newSortDirection = -1;
    }

    public int Generate()
	{
		//find center of the chunk's trees
		if (posNum > 0)
		{
			// The middle queued position is used as the chunk centre for the distance check in
			// Update.
			center = posArr[posNum / 2];
		}

		generatedTreeIndex = 0;

		tmpPos = new Vector3[maxTrees];
		tmpSI = new Vector2[maxTrees];

		Vector3 chunkPos = transform.position;
		chunkPos.y = 0;
		generatedTreeIndex = 0;
		
		for (int i = 0; i < posNum; i++)
		{
			CreateTree(posArr[i]);
		}

		treesCount = generatedTreeIndex;

		palmPos = new Vector3[treesCount];
		palmShow = new bool[treesCount];
		palmSI = new Vector2[treesCount];
		
		System.Array.Copy(tmpPos, palmPos, treesCount);
		System.Array.Copy(tmpSI, palmSI, treesCount);
		
		GenerateMesh();

		return treesCount;
	}


	private static Color colRight = new Color(1,1,1,1);
	private static Color colLeft = new Color(1,1,1,0);

    
	public void Sort()
	{
		int num = palmPos.Length;
		
		float[] sortOrder = new float[num];
		this.palmSortedIdx = new int[num];
		
		int i = 0;
		for (i = 0; i < num; i++)
			palmSortedIdx[i] = i;
		
		//north
		switch (sortDirection)
		{
		case 0:
			for (i = 0; i < num; i++)
				sortOrder [i] = -palmPos[i].z;
			break;
		case 1:
			for (i = 0; i < num; i++)
				sortOrder [i] = -palmPos[i].x;
			break;
		case 2:
			for (i = 0; i < num; i++)
				sortOrder [i] = palmPos[i].z;
			break;
		case 3:
			for (i = 0; i < num; i++)
				sortOrder [i] = palmPos[i].x;
			break;
		}
		
		
		// palmSortedIdx is ordered by ascending key. In direction 0 the key is -z, so trees with
		// the largest z come first.
		System.Array.Sort(sortOrder, palmSortedIdx);
	}
	



	public Mesh [] meshes;

	private Vector3[] tmpPos;
	private Vector2[] tmpSI;

	private int[] palmSortedIdx;

	public void GenerateMesh()
	{
		meshes = new Mesh[4];
		
		// sortDirection doubles as the loop counter because Sort and GenerateOneMesh both read it.
		// It is reset to 0 afterwards so that UpdateMesh shows mesh 0.
		for (sortDirection = 0; sortDirection < 4; sortDirection++)
		{
			Sort();
			GenerateOneMesh();
		}

		sortDirection = 0;
		UpdateMesh();
	}


	private void GenerateOneMesh()
	{
		Vector3[] fullMeshVertex = new Vector3[treesCount * 4];
		int[] fullMeshTri = new int[treesCount * 6];
		Vector2[] fullMeshUV = new Vector2[treesCount * 4];
		Color[] fullMeshColor = new Color[treesCount * 4];


		Vector3 position, sy;
		
		int idx = 0;
		
		float sc;
		
		int pSI;
		
		for (int j = 0; j < palmPos.Length; j++)
		{
			int j2 = palmSortedIdx[j];

			position = palmPos[j2];
			sc = palmSI[j2].x;

			// The red channel carries the tree scale divided by spriteNum*5; for example, scale 18
			// with spriteNum 3 gives 1.2. Alpha is 1 on one vertex pair and 0 on the other, which
			// tells the two sides apart.
			colRight.r = sc / (spriteNum * 5.0f);
			colLeft.r = colRight.r;

			Vector3 sx = new Vector3(0, 0, 0);
			sy = new Vector3(0, sc, 0);
			sc *= 0.97f;
			
			pSI = (int)palmSI[j2].y;
			
			int vi = idx * 4;
			
			fullMeshVertex[vi] = position + sx;
			fullMeshVertex[vi+1] = position - sx;
			fullMeshVertex[vi+2] = position + sx + sy;
			fullMeshVertex[vi+3] = position - sx + sy;
			
			position += Vector3.up * 0.7f;

			// The column is pSI modulo spriteNum and the row is pSI divided by spriteNum, each row
			// half the texture high. With spriteNum 3, index 4 gives tx 0.333 and ty 0.5.
			float tx = (pSI % spriteNum) * 1.0f / spriteNum;
			float ty = (pSI / spriteNum) * 0.5f;

			fullMeshUV[vi] = new Vector2(tx, ty);
			fullMeshUV[vi+1] = new Vector2(tx + 1.0f / spriteNum, ty);
			fullMeshUV[vi+2] = new Vector2(tx, ty + 0.5f);
			fullMeshUV[vi+3] = new Vector2(tx + 1.0f / spriteNum, ty + 0.5f);
			
			fullMeshColor[vi] = colRight;
			fullMeshColor[vi+1] = colLeft;
			fullMeshColor[vi+2] = colRight;
			fullMeshColor[vi+3] = colLeft;
			
			int tri = idx * 6;
			fullMeshTri[tri] = vi; fullMeshTri[tri+1] = vi+3; fullMeshTri[tri+2] = vi+1;
			fullMeshTri[tri+3] = vi; fullMeshTri[tri+4] = vi+2; fullMeshTri[tri+5] = vi+3;
			
			idx++;
		}

		Mesh m = new Mesh();
		m.Clear();
		m.vertices = fullMeshVertex;
		m.triangles = fullMeshTri;
		m.uv = fullMeshUV;
		m.colors = fullMeshColor;
		m.RecalculateNormals();
		m.RecalculateBounds();

		meshes[sortDirection] = m;
	}

	void UpdateMesh()
	{
		GetComponent<MeshFilter>().mesh = meshes[sortDirection];
		
		r.enabled = true;
	}
}
