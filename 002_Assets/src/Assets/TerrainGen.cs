/*
 * Builds a square grid terrain mesh from a height-map texture and a forest-map texture, then
 * paints vertex colors for rock, forest and shoreline. Init fills the vertex, UV and color arrays
 * and picks a diagonal for each grid cell. It then hands off to UpdateMesh, which builds the Mesh
 * and recalculates normals before calling GenerateRockOnSlopes; that method reads those normals
 * and writes colors, flattened water vertices and normals back. UpdateMeshCollider runs last, so
 * the collider gets the finished mesh. GenCircle and GenCircleOld scatter prefab copies under a
 * shared anchor object.
 */
using UnityEngine;

public class TerrainGen : MonoBehaviour
{
  public int squares = 10;
  public float size = 10f;
  public float realSize = 10f;
  public int trianglesCount;
  public bool isWater;
  public Vector3 scale;
  public float scaleHM = 1f;
  public Vector2 offsetHM;
  public bool createTangent;
  public Texture2D hmap;
  public Texture2D forestMap;
  public float forestR = 1f;
  public float forestG;
  public float forestB = -1f;
  public float rockOnSlope = 0.96f;
  /// <summary>
  /// Init evaluates this at x / squares and z / squares, which run from 0 to 1. Its output sets
  /// both the sampled map coordinate and the vertex position, so the curve controls grid spacing.
  /// </summary>
  public AnimationCurve spread;
  private Vector3[] vertices;
  private float[] verticesY;
  private Vector2[] uv;
  private Color[] colors;
  private int[] triangles;
  private int vert;
  public Mesh mesh;
  public GameObject prefab;
  private GameObject anchor;
  public AnimationCurve spreadCircle;
  public void Start() => Init();

    public void GenerateRockOnSlopes()
  {
    // Overrides whatever value the field holds, so the threshold is 0.82 on every call. A normal
    // with y below 0.82 is tilted more than about 35 degrees from straight up.
    rockOnSlope = 0.82f;
    // Reads the normals made by RecalculateNormals in UpdateMesh, so this must run after that
    // call.
    Vector3[] normals = mesh.normals;
    for (int x = 0; x < vert; ++x)
    {
      for (int z = 0; z < vert; ++z)
      {
        int i = x + z * vert;
        // First pass: each vertex gets a small random green. It becomes rock if it is steep and
        // above zero. Otherwise, blue above 0.3 spawns trees (dense above 0.8) and sets blue to 1,
        // and weaker blue is cleared to 0.
        colors[i].g = Random.Range(0.0f, 0.1f);
        if (normals[i].y < rockOnSlope && vertices[i].y > 0f)
        {
          colors[i].g = 0.0f;
          colors[i].r = 1f;
        }
        else if (colors[i].b > 0.3f)
        {
          ForestGenerator.AddTreesAroundPos(vertices[i], colors[i].b > 0.8f);
          colors[i].g = 0.0f;
          colors[i].b = 1f;
        }
        else if (colors[i].b > 0f)
          colors[i].b = 0.0f;
      }
    }
    // Second pass skips the outer ring of vertices because it reads four neighbours. Vertices at
    // or below zero are flattened to sea level with an upward normal. Alpha 0.1 with green 1 marks
    // water touching land, green 0.1 marks open water, and land touching water gets green 1.
    for (int x = 1; x < vert - 1; ++x)
    {
      for (int z = 1; z < vert - 1; ++z)
      {
        int i = x + z * vert;
        if (vertices[i].y <= 0f)
        {
          vertices[i].y = 0.0f;
          normals[i] = new Vector3(0.0f, 1f, 0.0f);
          if (vertices[x + 1 + z * vert].y > 0f || vertices[x + (z + 1) * vert].y > 0f || vertices[x - 1 + z * vert].y > 0f || vertices[x + (z - 1) * vert].y > 0f)
          {
            colors[x + z * vert].a = 0.1f;
            colors[x + z * vert].g = 1f;
          }
          else
            colors[x + z * vert].g = 0.1f;
        }
        if (vertices[i].y > 0f && (vertices[x + 1 + z * vert].y <= 0f || vertices[x + (z + 1) * vert].y <= 0f || vertices[x - 1 + z * vert].y <= 0f || vertices[x + (z - 1) * vert].y <= 0f))
          colors[x + z * vert].g = 1f;
      }
    }
    this.mesh.colors = this.colors;
    this.mesh.vertices = this.vertices;
    this.mesh.normals = normals;
  }

  public void Init()
  {
    this.scale = TerrainHeight.InitHValues();
    // A grid of squares cells per side has squares + 1 vertices per side; vertex (x, z) sits at
    // index x + z * vert.
    this.vert = this.squares + 1;
    float heightOffset = 0.0f;
    if (this.isWater)
      heightOffset = -4f;
    this.vertices = new Vector3[this.vert * this.vert];
    this.verticesY = new float[this.vert * this.vert];
    this.uv = new Vector2[this.vert * this.vert];
    this.colors = new Color[this.vert * this.vert];
    this.triangles = new int[this.squares * this.squares * 6];
    this.trianglesCount = this.squares * this.squares * 2;
    this.realSize = this.size * this.squares;
    // Centers the sampled map region: with scaleHM 0.5, offHM is 0.25, so coordinates 0..1 sample
    // 0.25..0.75 before offsetHM shifts them.
    float offHM = (1f - this.scaleHM) / 2f;
    for (int x = 0; x < this.vert; ++x)
    {
      float u = this.spread.Evaluate(x * 1f / this.squares);
      for (int z = 0; z < this.vert; ++z)
      {
        float v = this.spread.Evaluate(z * 1f / this.squares);
        Color heightPixel = this.hmap.GetPixelBilinear(u * this.scaleHM + this.offsetHM.x + offHM, v * this.scaleHM + this.offsetHM.y + offHM);
        // Height is a weighted sum of the height-map channels, using the weights from
        // TerrainHeight.InitHValues, lowered by 4 for water.
        float height = heightPixel.r * this.scale.x + heightPixel.g * this.scale.y + heightPixel.b * this.scale.z + heightOffset;
        // Centers the mesh on the object origin: u of 0 gives -realSize / 2 and u of 1 gives
        // +realSize / 2.
        float posX = u * this.realSize - this.realSize / 2f;
        float posZ = v * this.realSize - this.realSize / 2f;
        Color forestPixel = this.forestMap.GetPixelBilinear(u * this.scaleHM + this.offsetHM.x + offHM, v * this.scaleHM + this.offsetHM.y + offHM);
        // Forest density is a clamped weighted sum of the forest-map channels and is cleared below
        // height 5. Alpha rises with height: height 6 gives (6 + 4) / 20 = 0.5, and 16 or more
        // gives 1.
        float forest = Mathf.Clamp(forestPixel.r * this.forestR + forestPixel.g * this.forestG + forestPixel.b * this.forestB, 0.0f, 1f);
        if (height < 5f)
          forest = 0.0f;
        this.colors[x + z * this.vert] = new Color(0.0f, 1f, forest, Mathf.Min((height + 4f) / 20f, 1f));
        this.vertices[x + z * this.vert] = new Vector3(posX, height, posZ);
        // Heights clamped at zero are used only to choose each cell's diagonal, so underwater
        // depth does not affect it.
        this.verticesY[x + z * this.vert] = Mathf.Max(height, 0.0f);
        // UV scale is 77 * 0.2 = 15.4, so u from 0 to 1 maps to -7.7..7.7.
        this.uv[x + z * this.vert] = new Vector2(u - 0.5f, v - 0.5f) * 77f * 0.2f;
      }
    }
    for (int x = 0; x < this.squares; ++x)
    {
      for (int z = 0; z < this.squares; ++z)
      {
        int t = 6 * (x + z * this.squares);
        int v00 = x + z * this.vert;
        int v10 = v00 + 1;
        int v01 = v00 + this.vert;
        int v11 = v00 + this.vert + 1;
        bool flip = false;
        // Splits each cell along the diagonal whose ends differ less in height. Example: v00 at 0,
        // v11 at 8, v10 at 2 and v01 at 3 give 8 > 1, so flip uses the v10 to v01 diagonal.
        if (Mathf.Abs(this.verticesY[v00] - this.verticesY[v11]) > Mathf.Abs(this.verticesY[v10] - this.verticesY[v01]))
          flip = true;
        if (flip)
        {
          this.triangles[t] = v00;
          this.triangles[t + 1] = v01;
          this.triangles[t + 2] = v10;
          this.triangles[t + 3] = v01;
          this.triangles[t + 4] = v11;
          this.triangles[t + 5] = v10;
        }
        else
        {
          this.triangles[t] = v00;
          this.triangles[t + 1] = v01;
          this.triangles[t + 2] = v11;
          this.triangles[t + 3] = v00;
          this.triangles[t + 4] = v11;
          this.triangles[t + 5] = v10;
        }
      }
    }
    this.UpdateMesh();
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
      // Assigning a new Mesh and then reading sharedMesh gives this component the same fresh
      // instance the filter renders.
      meshFilter.mesh = new Mesh();
      this.mesh = meshFilter.sharedMesh;
      this.mesh.Clear();
      this.mesh.vertices = this.vertices;
      this.mesh.uv = this.uv;
      this.mesh.colors = this.colors;
      this.mesh.triangles = this.triangles;
      this.mesh.RecalculateNormals();
      this.mesh.RecalculateBounds();
      this.GenerateRockOnSlopes();
      // CreateTangent is sent to components on this GameObject only when createTangent is set,
      // after colors and vertices are final.
      if (!this.createTangent)
        return;
      this.gameObject.SendMessage("CreateTangent", this.mesh);
    }
  }

  private void UpdateMeshCollider()
  {
    // Init calls this after UpdateMesh, so the collider gets the mesh with flattened water
    // vertices.
    MeshCollider meshCollider = this.GetComponent<MeshCollider>();
    if (meshCollider == null)
      Debug.LogError("MeshCollider not found!");
    else
      meshCollider.sharedMesh = this.mesh;
  }

  public void GenCircle()
  {
    // The prefab's own transform serves as a cursor: it is moved and rotated before each copy, and
    // each copy sits at the prefab position plus the rotated forward vector times distance.
    this.anchor = Object.Instantiate<GameObject>(this.prefab);
    this.anchor.transform.localScale = new Vector3(1f, 1f, 1f);
    Transform prefabTransform = this.prefab.transform;
    prefabTransform.position = new Vector3(0.0f, 100f, 0.0f);
    int count = 0;
    int distance = 50;
    float angle = 0.0f;
    for (int i = 0; i < 2000; ++i)
    {
      // Radius grows by 5 per copy, from 55 to 10050. The angle step shrinks from 900 / 10 = 90
      // degrees at the first copy to 900 / 100 = 9 degrees at i = 90.
      distance += 5;
      angle += 900f / (i + 10);
      if (angle > 360f)
        angle -= 360f;
      this.prefab.transform.rotation = Quaternion.identity;
      this.prefab.transform.Rotate(0.0f, angle, 0.0f);
      Vector3 position = prefabTransform.position + prefabTransform.forward * distance;
      GameObject go = Object.Instantiate<GameObject>(this.prefab, position, Quaternion.identity);
      go.transform.parent = this.anchor.transform;
      ++count;
    }
    Debug.Log(count);
  }

  public void GenCircleOld()
  {
    this.anchor = Object.Instantiate<GameObject>(this.prefab);
    this.anchor.transform.localScale = new Vector3(1f, 1f, 1f);
    Transform prefabTransform = this.prefab.transform;
    prefabTransform.position = new Vector3(0.0f, 100f, 0.0f);
    int count = 0;
    // 30 rings: ring r holds 4r evenly spaced copies and ring 0 holds one, for 1 + 4 * (1 + ... +
    // 29) = 1741 copies. Ring radius is spreadCircle at r / 30 times 8500, truncated to int.
    for (int ring = 0; ring < 30; ++ring)
    {
      int ringCount = ring * 4;
      if (ringCount < 1)
        ringCount = 1;
      int distance = (int) (this.spreadCircle.Evaluate(ring * 1f / 30f) * 8500f);
      for (int i = 0; i < ringCount; ++i)
      {
        this.prefab.transform.rotation = Quaternion.identity;
        this.prefab.transform.Rotate(0.0f, i * 360f / ringCount, 0.0f);
        Vector3 position = prefabTransform.position + prefabTransform.forward * distance;
        GameObject go = Object.Instantiate<GameObject>(this.prefab, position, Quaternion.identity);
        go.transform.parent = this.anchor.transform;
        ++count;
      }
    }
    Debug.Log(count);
  }
}
