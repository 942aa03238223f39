/*
 * Builds an adaptive triangle mesh over a 16000 by 16000 area centered on the origin from a height
 * map, refining where terrain is rough, near water or close to the origin. GenNewMesh starts from
 * a 5 by 5 vertex grid and repeatedly splits each triangle's first edge at its midpoint. Each
 * split is paired with the neighbour across that edge, so both share the new vertex. Triangles
 * move between the working list tr and the next-pass list tr2. SetupVertex samples heights during
 * refinement and fills final colors, positions and UVs afterwards. UpdateMesh sorts triangles into
 * ground, shore and water submeshes, and GenerateRockOnSlopes then paints colors and places trees.
 */
using UnityEngine;

public class TerrainGen2 : MonoBehaviour
{
  public float sizeMax = 500f;
  public float sizeMin = 100f;
  public int trianglesCount;
  public Vector3 scale;
  public float scaleHM = 1f;
  public Vector2 offsetHM;
  public bool createTangent;
  public Texture2D hmap;
  public Texture2D forestMap;
  public Vector3 forest = new Vector3(1f, 0.0f, -1f);
  public float rockOnSlope = 0.96f;
  /// <summary>
  /// Scales how much the height error at a new midpoint lowers the edge-length limit in
  /// CanBreakEdge.
  /// </summary>
  public float errorMul = 50f;
  private Vector3[] vertices;
  private float[] verticesY;
  private Vector2[] uv;
  private Color[] colors;
  private int[] triangles;
  private int vert;
  public Mesh mesh;
  private int[] trianglesS;
  private int[] trianglesG;
  /// <summary>
  /// Working vertex positions during refinement, capacity 64000; y holds the sampled height, which
  /// may be below zero.
  /// </summary>
  private Vector3[] vr;
  /// <summary>
  /// Triangle vertex indices, three per triangle. A -1 in a triangle's first slot marks it as
  /// already split in this pass. The first edge, slot 0 to slot 1, is the one each split bisects.
  /// </summary>
  private int[] tr;
  /// <summary>
  /// Next-pass triangle list: split triangles are replaced in place and their second halves
  /// appended. It is copied into tr when a pass ends.
  /// </summary>
  private int[] tr2;
  /// <summary>
  /// Extra triangles made by FillTheHole; they are never refined and are appended after tr in the
  /// final index list.
  /// </summary>
  private int[] trh;
  private float offHM;
  /// <summary>
  /// vIndex counts vertices. tIndex and tIndex2 count indices in tr and tr2, and tIndex2 is reused
  /// as a flip counter after refinement. tIndexH counts indices in trh.
  /// </summary>
  public int vIndex;
  public int tIndex;
  public int tIndex2;
  public int tIndexH;
  public bool flip;
  /// <summary>
  /// Set by each SetupVertex call: sampled height minus the y the vertex had before sampling, which
  /// for a midpoint is the average of its edge ends.
  /// </summary>
  private float error;
  public int foundBad;
  public void Start() => Init();

  public void PlantTrees()
  {
  }

  public void GenerateRockOnSlopes()
  {
    rockOnSlope = 0.82f;
    Vector3[] normals = mesh.normals;
    // Only vertices above 10 are painted here; lower ones keep what UpdateMesh set. Steep ones
    // become rock, blue above 0.3 becomes full forest, and the rest lose red and blue.
    for (int i = 0; i < vIndex; ++i)
    {
      if (vertices[i].y <= 10f)
        continue;
      colors[i].g = Random.Range(0.0f, 1f);
      if (normals[i].y < rockOnSlope)
      {
        colors[i].g = 1f;
        colors[i].r = 1f;
        colors[i].b = 0.0f;
      }
      else if (colors[i].b > 0.3f)
      {
        colors[i].g = 1f;
        colors[i].b = 1f;
        colors[i].r = 0.0f;
      }
      else
      {
        colors[i].b = 0.0f;
        colors[i].r = 0.0f;
      }
    }
    // Shore vertices lose rock red and get green 0.3, even where the first loop marked them as
    // rock.
    for (int t = 0; t < trianglesS.Length; t += 3)
    {
      int v1 = trianglesS[t];
      int v2 = trianglesS[t + 1];
      int v3 = trianglesS[t + 2];
      colors[v1].r = 0.0f;
      colors[v2].r = 0.0f;
      colors[v3].r = 0.0f;
      colors[v1].g = 0.3f;
      colors[v2].g = 0.3f;
      colors[v3].g = 0.3f;
    }
    // Trees only go on ground-submesh triangles: around the centroid when all three corners exceed
    // blue 0.2, and along each edge whose two ends exceed it. An edge shared by two such triangles
    // is passed once from each.
    for (int t = 0; t < trianglesG.Length; t += 3)
    {
      int v1 = trianglesG[t];
      int v2 = trianglesG[t + 1];
      int v3 = trianglesG[t + 2];
      float minForest = 0.2f;
      if (colors[v1].b > minForest && colors[v2].b > minForest && colors[v3].b > minForest)
      {
        Vector3 center = (vertices[v1] + vertices[v2] + vertices[v3]) / 3f;
        ForestGenerator.AddTreesAroundPos(center, true);
      }
      if (colors[v1].b > minForest && colors[v2].b > minForest)
        ForestGenerator.AddTreesOnLine(vertices[v1], vertices[v2]);
      if (colors[v1].b > minForest && colors[v3].b > minForest)
        ForestGenerator.AddTreesOnLine(vertices[v1], vertices[v3]);
      if (colors[v3].b > minForest && colors[v2].b > minForest)
        ForestGenerator.AddTreesOnLine(vertices[v3], vertices[v2]);
    }
    // mesh.vertices was set before UpdateMesh flattened low vertices, so this write is what puts
    // the flattened heights on the mesh.
    this.mesh.colors = this.colors;
    this.mesh.vertices = this.vertices;
    this.mesh.normals = normals;
  }

  public void Init()
  {
    // GenNewMesh needs these height weights before its first SetupVertex call.
    this.scale = TerrainHeight.InitHValues();
    this.GenNewMesh();
    this.UpdateMeshCollider();
  }

  private void UpdateMesh()
  {
    MeshFilter meshFilter = this.GetComponent<MeshFilter>();
    if (meshFilter == null)
    {
      Debug.LogError("MeshFilter not found!");
    }
    else
    {
      meshFilter.mesh = new Mesh();
      this.mesh = meshFilter.sharedMesh;
      this.mesh.Clear();
      this.mesh.vertices = this.vertices;
      this.mesh.uv = this.uv;
      this.mesh.triangles = this.triangles;
      // Normals come from the unflattened heights; GenerateRockOnSlopes reads them for its slope
      // test.
      this.mesh.RecalculateNormals();
      int[] groundBuffer = new int[this.triangles.Length];
      int[] waterBuffer = new int[this.triangles.Length];
      int[] shoreBuffer = new int[this.triangles.Length];
      int groundCount = 0;
      int waterCount = 0;
      int shoreCount = 0;
      // Classifies each triangle by the unclamped heights in vr. Any corner below 0.1 flattens all
      // three corners to 0 and sets their green. All corners below 0.1 is water, all above 10 is
      // ground, and the rest is shore, recolored green with alpha kept.
      for (int t = 0; t < this.triangles.Length; t += 3)
      {
        int v1 = this.triangles[t];
        int v2 = this.triangles[t + 1];
        int v3 = this.triangles[t + 2];
        if (this.vr[v1].y < 0.1f || this.vr[v2].y < 0.1f || this.vr[v3].y < 0.1f)
        {
          this.vertices[v1].y = 0.0f;
          this.vertices[v2].y = 0.0f;
          this.vertices[v3].y = 0.0f;
          this.colors[v1].g = 1f;
          this.colors[v2].g = 1f;
          this.colors[v3].g = 1f;
        }
        if (this.vr[this.triangles[t]].y < 0.1f && this.vr[this.triangles[t + 1]].y < 0.1f && this.vr[this.triangles[t + 2]].y < 0.1f)
        {
          waterBuffer[waterCount] = this.triangles[t];
          waterBuffer[waterCount + 1] = this.triangles[t + 1];
          waterBuffer[waterCount + 2] = this.triangles[t + 2];
          waterCount += 3;
        }
        else if (this.vr[this.triangles[t]].y > 10f && this.vr[this.triangles[t + 1]].y > 10f && this.vr[this.triangles[t + 2]].y > 10f)
        {
          groundBuffer[groundCount] = this.triangles[t];
          groundBuffer[groundCount + 1] = this.triangles[t + 1];
          groundBuffer[groundCount + 2] = this.triangles[t + 2];
          groundCount += 3;
        }
        else
        {
          shoreBuffer[shoreCount] = this.triangles[t];
          shoreBuffer[shoreCount + 1] = this.triangles[t + 1];
          shoreBuffer[shoreCount + 2] = this.triangles[t + 2];
          shoreCount += 3;
          this.colors[v1] = new Color(0.0f, 1f, 0.0f, this.colors[v1].a);
          this.colors[v2] = new Color(0.0f, 1f, 0.0f, this.colors[v2].a);
          this.colors[v3] = new Color(0.0f, 1f, 0.0f, this.colors[v3].a);
        }
      }
      // Trims each buffer to its used length. They become submeshes 0 (ground), 1 (shore) and 2
      // (water), and trianglesG and trianglesS are kept for GenerateRockOnSlopes.
      this.trianglesG = new int[groundCount];
      for (int i = 0; i < groundCount; ++i)
        this.trianglesG[i] = groundBuffer[i];
      int[] trianglesW = new int[waterCount];
      for (int i = 0; i < waterCount; ++i)
        trianglesW[i] = waterBuffer[i];
      this.trianglesS = new int[shoreCount];
      for (int i = 0; i < shoreCount; ++i)
        this.trianglesS[i] = shoreBuffer[i];
      this.mesh.colors = this.colors;
      this.mesh.subMeshCount = 3;
      this.mesh.SetTriangles(this.trianglesG, 0);
      this.mesh.SetTriangles(this.trianglesS, 1);
      this.mesh.SetTriangles(trianglesW, 2);
      this.GenerateRockOnSlopes();
      this.PlantTrees();
      if (!this.createTangent)
        return;
      this.gameObject.SendMessage("CreateTangent", this.mesh);
    }
  }

  private void UpdateMeshCollider()
  {
    MeshCollider meshCollider = this.GetComponent<MeshCollider>();
    if (meshCollider == null)
      Debug.LogError("MeshCollider not found!");
    else
      meshCollider.sharedMesh = this.mesh;
  }

  public void GenNewMesh()
  {
    this.offHM = (1f - this.scaleHM) / 2f;
    // Fixed capacity of 64000 for vertices and indices; refinement stops once a new pass would
    // start with more than 20000 indices.
    this.vr = new Vector3[64000];
    this.tr = new int[64000];
    this.tr2 = new int[64000];
    this.trh = new int[64000];
    // Marks every triangle slot's first entry as empty, so unused slots read as already split.
    for (int index = 0; index < 64000; index += 3)
      this.tr[index] = -1;
    int cellSize = 4000;
    // 5 by 5 grid spaced 4000 apart, with x and z running from -8000 to 8000.
    for (int index = 0; index < 25; ++index)
    {
      this.vr[index] = new Vector3(-8000 + index % 5 * cellSize, 0.0f, -8000 + index / 5 * cellSize);
      this.SetupVertex(index, false);
    }
    int pos = 0;
    // Indices 4, 9 and 14 are in the last column, which starts no cell; 16 cells give 32 triangles
    // and 96 indices. Each cell's triangles (i, i+6, i+1) and (i+6, i, i+5) put the diagonal first
    // in opposite directions, so FindConnectedTriangle pairs them.
    for (int index = 0; index < 19; ++index)
    {
      switch (index)
      {
        case 4:
        case 9:
        case 14:
          continue;
        default:
          this.tr[pos] = index;
          this.tr[pos + 1] = 6 + index;
          this.tr[pos + 2] = 1 + index;
          this.tr[pos + 3] = 6 + index;
          this.tr[pos + 4] = index;
          this.tr[pos + 5] = 5 + index;
          pos += 6;
          continue;
      }
    }
    this.vIndex = 25;
    this.tIndex = 96;
    this.tIndex2 = this.tIndex;
    this.tIndexH = 0;
    this.foundBad = 0;
    for (int index = 0; index < this.tIndex2; ++index)
      this.tr2[index] = this.tr[index];
    int tri = -3;
    int connected = 0;
    int broken = 0;
    // Each pass walks tr. When a pass ends with at least one split, tr2 becomes the new tr and
    // another pass starts. Refinement ends when a pass splits nothing or the list exceeds 20000
    // indices.
    while (true)
    {
      tri += 3;
      if (tri >= this.tIndex)
      {
        if (broken < 1)
          break;
        broken = 0;
        tri = 0;
        for (int index = 0; index < this.tIndex2; ++index)
          this.tr[index] = this.tr2[index];
        this.tIndex = this.tIndex2;
        if (this.tIndex > 20000)
          break;
      }
      if (this.tr[tri] >= 0)
      {
        // The candidate vertex goes into slot vIndex. SetupVertex sets its height and error, which
        // CanBreakEdge reads, so the order matters. When no split happens, vIndex is not advanced
        // and the slot is reused.
        this.vr[this.vIndex] = this.FindNewVertex(tri);
        this.SetupVertex(this.vIndex, false);
        if (this.CanBreakEdge(tri, this.Distance(this.vr[this.vIndex])))
        {
          // Splitting the neighbour with the same vertex makes both sides of the edge share it.
          // Without a neighbour, FillTheHole must succeed, or the triangle stays whole this pass.
          connected = this.FindConnectedTriangle(tri);
          if (connected >= 0)
          {
            this.BreakTriangle(connected, this.vIndex);
          }
          else
          {
            if (!this.FillTheHole(tri, this.vIndex))
              continue;
          }
          this.BreakTriangle(tri, this.vIndex);
          ++broken;
          ++this.vIndex;
        }
      }
    }
    this.vertices = new Vector3[this.vIndex];
    this.uv = new Vector2[this.vIndex];
    this.colors = new Color[this.vIndex];
    this.triangles = new int[this.tIndex + this.tIndexH];
    for (int index = 0; index < this.vIndex; ++index)
      this.SetupVertex(index, true);
    this.tIndex2 = 0;
    // Optional pass that may swap the shared diagonal of each first-edge pair. FlipIfNeeded reads
    // the final clamped heights, so it must follow the loop above.
    if (this.flip)
    {
      for (int t = 0; t < this.tIndex; t += 3)
      {
        int t2 = this.FindConnectedTriangle(t);
        if (t2 >= 0)
          this.FlipIfNeeded(t, t2);
      }
    }
    int i;
    for (i = 0; i < this.tIndex; ++i)
      this.triangles[i] = this.tr[i];
    for (int h = 0; h < this.tIndexH; ++h)
      this.triangles[i + h] = this.trh[h];
    // Counts only refined triangles, not the ones from trh.
    this.trianglesCount = this.tIndex / 3;
    this.UpdateMesh();
  }

  public void SetupVertex(int i, bool full)
  {
    // Maps x and z from -8000..8000 to 0..1, so the origin samples 0.5.
    float u = 0.5f + this.vr[i].x / 16000f;
    float v = 0.5f + this.vr[i].z / 16000f;
    Color heightPixel = this.hmap.GetPixelBilinear(u * this.scaleHM + this.offsetHM.x + this.offHM, v * this.scaleHM + this.offsetHM.y + this.offHM);
    // Red 0.2 is sea level. Below it, depth is scaled by 150; above it, land is weighted by
    // scale.x alongside green and blue, 20 is added, and the result is floored at -4. Example: red
    // 0.1 with no green or blue gives -0.1 * 150 + 20 = 5.
    float depth = Mathf.Min(heightPixel.r - 0.2f, 0.0f);
    float land = Mathf.Max(heightPixel.r - 0.2f, 0.0f);
    float height = Mathf.Max(-4f, depth * 150f + land * this.scale.x + heightPixel.g * this.scale.y + heightPixel.b * this.scale.z + 20f);
    this.error = height - this.vr[i].y;
    if (!full)
      this.vr[i].y = height;
    if (!full)
      return;
    Color forestPixel = this.forestMap.GetPixelBilinear(u * this.scaleHM + this.offsetHM.x + this.offHM, v * this.scaleHM + this.offsetHM.y + this.offHM);
    float forestValue = Mathf.Clamp(forestPixel.r * this.forest.x + forestPixel.g * this.forest.y + forestPixel.b * this.forest.z, 0.0f, 1f);
    if (height < 5f)
      forestValue = 0.0f;
    // Since height is at least -4, alpha runs from 0 at height -4 to 1 at 16 and above.
    this.colors[i] = new Color(0.0f, 0.0f, forestValue, Mathf.Min((height + 4f) / 20f, 1f));
    this.vertices[i] = this.vr[i];
    this.vertices[i].y = Mathf.Max(height, 0.0f);
    // UVs span -7.7..7.7 across the area, since 8000 * 15.4 / 16000 = 7.7.
    this.uv[i] = new Vector2(this.vr[i].x, this.vr[i].z) * 15.4f / 16000f;
  }

  /// <summary>
  /// Triangle t is (v1, v2, v3), and t2 holds the same edge reversed with v4 opposite. The edge is
  /// kept when v1 to v2 differs less in height than v3 to v4. Otherwise both triangles are rebuilt
  /// around v3 to v4, whose first edges stay reversed copies of each other.
  /// </summary>
  public void FlipIfNeeded(int t, int t2)
  {
    int v1 = this.tr[t];
    int v2 = this.tr[t + 1];
    int v3 = this.tr[t + 2];
    int v4 = this.tr[t2 + 2];
    if (Mathf.Abs(this.vertices[v1].y - this.vertices[v2].y) < Mathf.Abs(this.vertices[v3].y - this.vertices[v4].y))
      return;
    ++this.tIndex2;
    this.tr[t] = v3;
    this.tr[t + 1] = v4;
    this.tr[t + 2] = v2;
    this.tr[t2] = v4;
    this.tr[t2 + 1] = v3;
    this.tr[t2 + 2] = v1;
  }

  /// <summary>
  /// Edge-length limit: sizeMax within radius 2200 of the origin, then growing by a quarter of the
  /// extra distance. At radius 6200 with the default 500 it is 500 + 4000 / 4 = 1500. The magnitude
  /// includes y.
  /// </summary>
  public float Distance(Vector3 v) => this.sizeMax + Mathf.Max(0.0f, v.magnitude - 2200f) / 4f;

  /// <summary>
  /// When any corner is below 15, a height jump over 10 on any edge forces a split; otherwise only
  /// a jump over 40 on the first edge does. Failing those, the first edge must be at least sizeMin
  /// and longer than limit minus |error| * errorMul. With error 2 and the default 50, a limit of
  /// 1500 drops to 1400.
  /// </summary>
  public bool CanBreakEdge(int t, float limit)
  {
    if (this.vr[this.tr[t]].y < 15f || this.vr[this.tr[t + 1]].y < 15f || this.vr[this.tr[t + 2]].y < 15f)
    {
      if (Mathf.Abs(this.vr[this.tr[t]].y - this.vr[this.tr[t + 1]].y) > 10f)
        return true;
      if (Mathf.Abs(this.vr[this.tr[t + 2]].y - this.vr[this.tr[t + 1]].y) > 10f)
        return true;
      if (Mathf.Abs(this.vr[this.tr[t + 2]].y - this.vr[this.tr[t]].y) > 10f)
        return true;
    }
    else if (Mathf.Abs(this.vr[this.tr[t]].y - this.vr[this.tr[t + 1]].y) > 40f)
      return true;
    float length = (this.vr[this.tr[t]] - this.vr[this.tr[t + 1]]).magnitude;
    return length >= this.sizeMin && length > limit - Mathf.Abs(this.error) * this.errorMul;
  }

  /// <summary>
  /// Finds the triangle whose first edge is the reverse of t's. Split triangles have -1 in slot 0,
  /// which never equals a vertex index, so they are not matched.
  /// </summary>
  public int FindConnectedTriangle(int t)
  {
    for (int index = 0; index < this.tIndex; index += 3)
    {
      if (t != index && this.tr[t] == this.tr[index + 1] && this.tr[t + 1] == this.tr[index])
        return index;
    }
    return -1;
  }

  public Vector3 FindNewVertex(int t) => (this.vr[this.tr[t]] + this.vr[this.tr[t + 1]]) / 2f;

  /// <summary>
  /// Splits (a, b, c) at n, the midpoint of a to b, into (c, a, n), appended to tr2, and (b, c, n),
  /// which takes t's slot in tr2. Each child's first edge is the side opposite n, so the next pass
  /// bisects it. tr[t] = -1 keeps this pass from touching t again.
  /// </summary>
  public void BreakTriangle(int t, int n)
  {
    this.tr2[this.tIndex2] = this.tr[t + 2];
    this.tr2[this.tIndex2 + 1] = this.tr[t];
    this.tr2[this.tIndex2 + 2] = n;
    this.tIndex2 += 3;
    this.tr2[t] = this.tr[t + 1];
    this.tr2[t + 1] = this.tr[t + 2];
    this.tr2[t + 2] = n;
    this.tr[t] = -1;
  }

  /// <summary>
  /// Used when no triangle has the reversed first edge. It searches other live triangles for an
  /// edge (slot 1 to 2, or slot 0 to 2) whose endpoint positions sum to the same vector, meaning
  /// the same midpoint. On a match, the new vertex moves toward t1's opposite corner and a triangle
  /// joining it to the matched edge goes into trh. It returns false when nothing matches.
  /// </summary>
  public bool FillTheHole(int t1, int n)
  {
    Vector3 edgeSum = this.vr[this.tr[t1]] + this.vr[this.tr[t1 + 1]];
    int side = -1;
    int t2;
    for (t2 = 0; t2 < this.tIndex; t2 += 3)
    {
      if (t2 != t1 && this.tr[t2] >= 0)
      {
        if (this.vr[this.tr[t2 + 1]] + this.vr[this.tr[t2 + 2]] == edgeSum)
        {
          side = 1;
          break;
        }
        if (this.vr[this.tr[t2]] + this.vr[this.tr[t2 + 2]] == edgeSum)
        {
          side = 2;
          break;
        }
      }
    }
    if (side < 0)
      return false;
    this.vr[n] += (this.vr[this.tr[t1 + 2]] - this.vr[n]) / 2.3f;
    // Example: edge ends at heights 10 and 30 and an opposite corner at 40 give (20 + 40) / 2 =
    // 30.
    this.vr[n].y = (edgeSum.y / 2f + this.vr[this.tr[t1 + 2]].y) / 2f;
    ++this.foundBad;
    if (side == 2)
    {
      this.trh[this.tIndexH] = n;
      this.trh[this.tIndexH + 1] = this.tr[t2];
      this.trh[this.tIndexH + 2] = this.tr[t2 + 2];
      this.tIndexH += 3;
    }
    else if (side == 1)
    {
      this.trh[this.tIndexH] = n;
      this.trh[this.tIndexH + 1] = this.tr[t2 + 2];
      this.trh[this.tIndexH + 2] = this.tr[t2 + 1];
      this.tIndexH += 3;
    }
    else if (side == 0)
    {
      this.trh[this.tIndexH] = n;
      this.trh[this.tIndexH + 1] = this.tr[t2 + 1];
      this.trh[this.tIndexH + 2] = this.tr[t2];
      this.tIndexH += 3;
    }
    return true;
  }
}
