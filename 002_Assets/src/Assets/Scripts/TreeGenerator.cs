/*
 * Builds a tree crown as a single mesh of camera-facing leaf quads. Init first scatters random
 * leaves inside a shape given by curves, keeping a minimum spacing between them. It then sorts
 * them from far to near relative to a fixed camera offset and packs them into one mesh. Each
 * leaf's four vertices share its position, and the corner, scale and light values travel in the
 * UVs and vertex colors.
 */
using UnityEngine;

[System.Serializable]
public class TreeLeaf
{
	public Vector3		pos;	
	/// <summary>
	/// x is the sprite column, y is the leaf scale and z is the light level used as vertex alpha.
	/// </summary>
	public Vector3		ISL;
	public float		dist;
}
public class TreeGenerator : MonoBehaviour 
{
	public Vector3 			cameraPosRelatedToTree = new Vector3(100,100,100); 
	public int 				height = 15;
	public int 				radius = 6;
	public int 				maxLeaves = 300;
	public int 				sprites   = 3;
	public float 			spriteAspectRatio = 2;
	public float 			minLeavesDistance = 1;
	public Vector2 			leafScale = new Vector2(2,3);
	public float 			shadowValue = 0.5f;
	public AnimationCurve 	shape;	
	public AnimationCurve 	fullLight;
	public AnimationCurve 	fullShadow;

	public string			saveName = "TREE_GENERATOR/Tree_1";
	
	private TreeLeaf[] 		leaves;
	private int				leavesCount;
	private Mesh			mesh;
	
	//---------------------------------------------------------------
	public void  Init()
	{
		// Tries up to maxLeaves*5 random samples, so fewer than maxLeaves leaves can result when
		// spacing rejects many samples.
		leaves = new TreeLeaf[maxLeaves];
		leavesCount = 0;
		for(int i=0; i<maxLeaves*5 && leavesCount<maxLeaves; i++)
		{
			CreateLeaf();
		}
		Debug.Log("Leaves generated: " + leavesCount);
		Sort();
		GenerateMesh();
	}
	//----------------------------------------------------------------
	private void CreateLeaf()
	{
		// The horizontal distance from the axis is taken from a unit-sphere sample. The height
		// fraction is drawn on its own. The sample is kept only if the shape curve at that height
		// reaches the distance; for example, distance 0.4 at height 0.5 with shape(0.5)=0.6 is
		// accepted.
		Vector3 pos = UnityEngine.Random.insideUnitSphere;
		pos.y = 0;
		float maxRadius = pos.magnitude;
		pos.y = UnityEngine.Random.Range(0.0f,1.0f);
		float shapeRadius = shape.Evaluate(pos.y);
		if(shapeRadius < maxRadius)
			return; //out of shape
		//point is somewhere in tree shape
		//calublate illumination
		float k = pos.y;
		pos.x = pos.x * radius;
		pos.y = pos.y * height;
		pos.z = pos.z * radius;
		// Compares the new leaf against every accepted leaf, so generation is quadratic in leaf
		// count.
		for(int j=0; j<leavesCount; j++)
		{
			Vector3 sub = leaves[j].pos - pos;
			if(sub.sqrMagnitude < minLeavesDistance * minLeavesDistance)
				return; //too close to 
		}
		float full_light  = fullLight.Evaluate(k);
		float full_shadow = fullShadow.Evaluate(k);
		
		TreeLeaf newLeaf = new TreeLeaf();	
		newLeaf.pos = pos;
		newLeaf.ISL = new Vector3();
		// The int overload excludes the upper bound, so sprites=3 gives columns 0, 1 or 2.
		newLeaf.ISL.x = UnityEngine.Random.Range(0,sprites);
		newLeaf.ISL.y = UnityEngine.Random.Range(leafScale.x,leafScale.y)*0.1f;
		// Light runs from shadowValue to 1 as distance moves from the fullShadow curve to the
		// fullLight curve. For example, 0.5, 0.2 and 0.8 with distance 0.5 give 0.75, and Lerp
		// clamps outside that range.
		newLeaf.ISL.z = Mathf.Lerp(shadowValue, 1, (maxRadius - full_shadow)/(full_light - full_shadow));
		//evaluate level of leaf shadow
		leaves[leavesCount] = newLeaf;
		leavesCount ++;
	}
	//----------------------------------------------------------------
	private void Sort()
	{
		//need to sort by dist to camera to enable transparency
		Vector3 treeCameraPos = cameraPosRelatedToTree;
		// Distances are squared and scaled only for ordering; the null check skips unfilled slots
		// beyond leavesCount.
		foreach( TreeLeaf l in leaves)
		{
			if(l != null)
				l.dist = (l.pos - treeCameraPos).sqrMagnitude / 1000.0f; 
		}
		//simple selection sort
		for(int i=0; i<leavesCount-1; i++)
		{
			TreeLeaf maxL = leaves[i];
			for(int j=i+1; j<leavesCount; j++)
			{
				TreeLeaf checkLeaf = leaves[j];
				if(maxL.dist < checkLeaf.dist)
				{
					Swap(j,i);
					maxL = leaves[i];
				}
			}
		}
	}
	//----------------------------------------------------------------
	private void Swap( int a, int b)
	{
		TreeLeaf tmp = leaves[a];
		leaves[a]=leaves[b];
		leaves[b]=tmp;
	}
	//----------------------------------------------------------------
	private void GenerateMesh()
	{
		// Four vertices and two triangles per leaf, indices 0-1-2 and 0-2-3.
		Vector3 [] verts = new Vector3[leavesCount*4];
		int [] tria= new int[leavesCount*6];
		Vector2 [] uvs= new Vector2[leavesCount*4];
		Color [] colors = new Color[leavesCount*4];
		float spriteSize = 1.0f/sprites;
		for(int i=0; i < leavesCount; i++)
		{
			TreeLeaf leaf = leaves[i];
			Vector3 v = leaf.pos;
			int index = i*4;
			verts[index  ] = v;
			verts[index+1] = v;
			verts[index+2] = v;
			verts[index+3] = v;
			//uv
			float u0 = leaves[i].ISL.x * spriteSize;
			float u1 = u0 + spriteSize;
			// Odd leaves list the UV corners in reverse order, which mirrors the sprite
			// horizontally.
			if(i%2 == 1)
			{
				uvs[index  ] = new Vector2(u0,0);
				uvs[index+1] = new Vector2(u0,1);
				uvs[index+2] = new Vector2(u1,1);
				uvs[index+3] = new Vector2(u1,0);
			}
			else
			{
				uvs[index+3] = new Vector2(u0,0);
				uvs[index+2] = new Vector2(u0,1);
				uvs[index+1] = new Vector2(u1,1);
				uvs[index  ] = new Vector2(u1,0);
			}
			float shadow = leaves[i].ISL.y;
			float alpha = leaves[i].ISL.z;
			// Red and green hold the corner offset, with green scaled by 1/spriteAspectRatio (0.5
			// for aspect 2). Blue holds ISL.y and alpha holds the light level.
			colors   [index  ] = new Color(0,0,								shadow,alpha);
			colors   [index+1] = new Color(0,1.0f/spriteAspectRatio,		shadow,alpha);
			colors   [index+2] = new Color(1,1.0f/spriteAspectRatio,		shadow,alpha);
			colors   [index+3] = new Color(1,0,								shadow,alpha);
			//tria
			int t = i * 6;
			tria[t  ] = index+0;	
			tria[t+1] = index+1;
			tria[t+2] = index+2;
			tria[t+3] = index+0;	
			tria[t+4] = index+2;
			tria[t+5] = index+3;
		}	
		//save mesh
		mesh = GetComponent<MeshFilter>().mesh;
		if(mesh == null)
			mesh = new Mesh();
		GetComponent<MeshFilter>().mesh = null;
		mesh.Clear();
		mesh.vertices = verts;
		mesh.triangles = tria;
		mesh.uv = uvs;
		mesh.colors = colors;
		mesh.RecalculateBounds();
		GetComponent<MeshFilter>().mesh = mesh; 
	}
}
