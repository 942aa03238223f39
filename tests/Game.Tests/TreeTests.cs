/*
 * Checks that TreeGenerator builds its leaf quads within the tree's height and radius, and that
 * TreeCollision counts a hit only close to a tree and low enough.
 */
using UnityEngine;
using Xunit;

public class TreeTests : GameTest
{
	[Fact]
	public void TreeGeneratorBuildsOneBillboardQuadPerLeaf()
	{
		TreeGenerator tree = Add<TreeGenerator>("tree");
		tree.gameObject.AddComponent<MeshFilter>();
		// Flat curves (shape 1, full light 1, no shadow), so only the leaf positions vary.
		tree.shape = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 1f));
		tree.fullLight = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 1f));
		tree.fullShadow = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 0f));
		tree.maxLeaves = 50;
		tree.Init();
		Mesh mesh = tree.GetComponent<MeshFilter>().sharedMesh;
		// Each leaf takes four vertices and six indices, which are two triangles.
		int quads = mesh.vertexCount / 4;
		Assert.InRange(quads, 1, 50);
		Assert.Equal(quads * 6, mesh.triangles.Length);
		Vector3[] v = mesh.vertices;
		for (int i = 0; i < quads; i++)
		{
			// The first and fourth vertex of each quad are the same point, and that point must lie
			// within the height and the radius.
			Assert.Equal(v[i * 4], v[i * 4 + 3]);
			Assert.InRange(v[i * 4].y, 0f, tree.height);
			Assert.InRange(new Vector2(v[i * 4].x, v[i * 4].z).magnitude, 0f, tree.radius + 0.01f);
		}
		Assert.InRange(mesh.bounds.max.y, 0f, tree.height);
	}

	[Fact]
	public void TreeCollisionHitsOnlyNearAndBelowATree()
	{
		// After one tree at (100, 5, 100), a point 2 aside and 7 above hits, while 20 aside, 35
		// above or far away miss.
		TreeCollision.Reset();
		Assert.False(TreeCollision.Check(new Vector3(100, 5, 100)));
		TreeCollision.Add(new Vector3(100, 5, 100));
		Assert.True(TreeCollision.Check(new Vector3(102, 12, 100)));
		Assert.False(TreeCollision.Check(new Vector3(120, 5, 100)));
		Assert.False(TreeCollision.Check(new Vector3(100, 40, 100)));
		Assert.False(TreeCollision.Check(new Vector3(5000, 5, 100)));
	}
}
