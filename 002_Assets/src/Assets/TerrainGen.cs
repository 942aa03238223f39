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
    rockOnSlope = 0.82f;
    Vector3[] normals = (Vector3[])null;
    normals = mesh.normals;
    for (int index1 = 0; index1 < vert; ++index1)
    {
      for (int index2 = 0; index2 < vert; ++index2)
      {
        int index3 = index1 + index2 * vert;
        colors[index3].g = Random.Range(0.0f, 0.1f);
        if ((double) normals[index3].y < (double) rockOnSlope && (double) vertices[index3].y > 0.0)
        {
          colors[index3].g = 0.0f;
          colors[index3].r = 1f;
        }
        else if ((double) colors[index3].b > 0.300000011920929)
        {
          ForestGenerator.AddTreesAroundPos(vertices[index3], (double) colors[index3].b > 0.800000011920929);
          colors[index3].g = 0.0f;
          colors[index3].b = 1f;
        }
        else if ((double) colors[index3].b > 0.0)
          colors[index3].b = 0.0f;
      }
    }
    for (int index1 = 1; index1 < vert - 1; ++index1)
    {
      for (int index2 = 1; index2 < vert - 1; ++index2)
      {
        int index3 = index1 + index2 * vert;
        if ((double) vertices[index3].y <= 0.0)
        {
          vertices[index3].y = 0.0f;
          normals[index3] = new Vector3(0.0f, 1f, 0.0f);
          if ((double) vertices[index1 + 1 + index2 * vert].y > 0.0 || (double) vertices[index1 + (index2 + 1) * vert].y > 0.0 || (double) vertices[index1 - 1 + index2 * vert].y > 0.0 || (double) vertices[index1 + (index2 - 1) * vert].y > 0.0)
          {
            colors[index1 + index2 * vert].a = 0.1f;
            colors[index1 + index2 * vert].g = 1f;
          }
          else
            colors[index1 + index2 * vert].g = 0.1f;
        }
        if ((double) vertices[index3].y > 0.0 && ((double) vertices[index1 + 1 + index2 * vert].y <= 0.0 || (double) vertices[index1 + (index2 + 1) * vert].y <= 0.0 || (double) vertices[index1 - 1 + index2 * vert].y <= 0.0 || (double) vertices[index1 + (index2 - 1) * vert].y <= 0.0))
          colors[index1 + index2 * vert].g = 1f;
      }
    }
    this.mesh.colors = this.colors;
    this.mesh.vertices = this.vertices;
    this.mesh.normals = normals;
  }

  public void Init()
  {
    this.scale = TerrainHeight.InitHValues();
    this.vert = this.squares + 1;
    float num1 = 0.0f;
    if (this.isWater)
      num1 = -4f;
    this.vertices = new Vector3[this.vert * this.vert];
    this.verticesY = new float[this.vert * this.vert];
    this.uv = new Vector2[this.vert * this.vert];
    this.colors = new Color[this.vert * this.vert];
    this.triangles = new int[this.squares * this.squares * 6];
    this.trianglesCount = this.squares * this.squares * 2;
    this.realSize = this.size * (float) this.squares;
    float num2 = (1f - this.scaleHM) / 2f;
    for (int index1 = 0; index1 < this.vert; ++index1)
    {
      float num3 = this.spread.Evaluate((float) index1 * 1f / (float) this.squares);
      for (int index2 = 0; index2 < this.vert; ++index2)
      {
        float num5 = this.spread.Evaluate((float) index2 * 1f / (float) this.squares);
        Color pixelBilinear = this.hmap.GetPixelBilinear((float) ((double) num3 * (double) this.scaleHM + (double) this.offsetHM.x + (double) num2), (float) ((double) num5 * (double) this.scaleHM + (double) this.offsetHM.y + (double) num2));
        float num6 = (float) ((double) pixelBilinear.r * (double) this.scale.x + (double) pixelBilinear.g * (double) this.scale.y + (double) pixelBilinear.b * (double) this.scale.z) + num1;
        float num7 = num3 * this.realSize - this.realSize / 2f;
        float num8 = num5 * this.realSize - this.realSize / 2f;
        Color pixelBilinear1 = this.forestMap.GetPixelBilinear((float) ((double) num3 * (double) this.scaleHM + (double) this.offsetHM.x + (double) num2), (float) ((double) num5 * (double) this.scaleHM + (double) this.offsetHM.y + (double) num2));
        float num9 = Mathf.Clamp(pixelBilinear1.r * this.forestR + pixelBilinear1.g * this.forestG + pixelBilinear1.b * this.forestB, 0.0f, 1f);
        if ((double) num6 < 5.0)
          num9 = 0.0f;
        this.colors[index1 + index2 * this.vert] = new Color(0.0f, 1f, num9, Mathf.Min((float) (((double) num6 + 4.0) / 20.0), 1f));
        this.vertices[index1 + index2 * this.vert] = new Vector3(num7, num6, num8);
        this.verticesY[index1 + index2 * this.vert] = Mathf.Max(num6, 0.0f);
        this.uv[index1 + index2 * this.vert] = new Vector2(num3 - 0.5f, num5 - 0.5f) * 77f * 0.2f;
      }
    }
    for (int index3 = 0; index3 < this.squares; ++index3)
    {
      for (int index4 = 0; index4 < this.squares; ++index4)
      {
        int index5 = 6 * (index3 + index4 * this.squares);
        int index6 = index3 + index4 * this.vert;
        int index7 = index6;
        int index8 = index6 + 1;
        int index9 = index6 + this.vert;
        int index10 = index6 + this.vert + 1;
        bool flag = false;
        if ((double) Mathf.Abs(this.verticesY[index7] - this.verticesY[index10]) > (double) Mathf.Abs(this.verticesY[index8] - this.verticesY[index9]))
          flag = true;
        if (flag)
        {
          this.triangles[index5] = index7;
          this.triangles[index5 + 1] = index9;
          this.triangles[index5 + 2] = index8;
          this.triangles[index5 + 3] = index9;
          this.triangles[index5 + 4] = index10;
          this.triangles[index5 + 5] = index8;
        }
        else
        {
          this.triangles[index5] = index7;
          this.triangles[index5 + 1] = index9;
          this.triangles[index5 + 2] = index10;
          this.triangles[index5 + 3] = index7;
          this.triangles[index5 + 4] = index10;
          this.triangles[index5 + 5] = index8;
        }
      }
    }
    this.UpdateMesh();
    this.UpdateMeshCollider();
  }

  private void UpdateMesh()
  {
    MeshFilter component = this.GetComponent<MeshFilter>();
    if ((Object) component == (Object) null)
    {
      Debug.LogError((object) "MeshFilter not found!");
    }
    else
    {
      component.mesh = new Mesh();
      this.mesh = component.sharedMesh;
      this.mesh.Clear();
      this.mesh.vertices = this.vertices;
      this.mesh.uv = this.uv;
      this.mesh.colors = this.colors;
      this.mesh.triangles = this.triangles;
      this.mesh.RecalculateNormals();
      this.mesh.RecalculateBounds();
      this.GenerateRockOnSlopes();
      if (!this.createTangent)
        return;
      this.gameObject.SendMessage("CreateTangent", (object) this.mesh);
    }
  }

  private void UpdateMeshCollider()
  {
    MeshCollider component = this.GetComponent<MeshCollider>();
    if ((Object) component == (Object) null)
      Debug.LogError((object) "MeshCollider not found!");
    else
      component.sharedMesh = this.mesh;
  }

  public void GenCircle()
  {
    this.anchor = Object.Instantiate<GameObject>(this.prefab);
    this.anchor.transform.localScale = new Vector3(1f, 1f, 1f);
    Transform transform = this.prefab.transform;
    transform.position = new Vector3(0.0f, 100f, 0.0f);
    int num1 = 0;
    int num2 = 50;
    float x = 0.0f;
    for (int index = 0; index < 2000; ++index)
    {
      num2 += 5;
      x += 900f / (float) (index + 10);
      if ((double) x > 360.0)
        x -= 360f;
      this.prefab.transform.rotation = Quaternion.identity;
      this.prefab.transform.Rotate(0.0f, x, 0.0f);
      Vector3 position = transform.position + transform.forward * (float) num2;
      GameObject gameObject = Object.Instantiate<GameObject>(this.prefab, position, Quaternion.identity);
      gameObject.transform.parent = this.anchor.transform;
      ++num1;
    }
    Debug.Log((object) num1);
  }

  public void GenCircleOld()
  {
    this.anchor = Object.Instantiate<GameObject>(this.prefab);
    this.anchor.transform.localScale = new Vector3(1f, 1f, 1f);
    Transform transform = this.prefab.transform;
    transform.position = new Vector3(0.0f, 100f, 0.0f);
    int num1 = 0;
    for (int index1 = 0; index1 < 30; ++index1)
    {
      int num3 = index1 * 4;
      if (num3 < 1)
        num3 = 1;
      int num4 = (int) ((double) this.spreadCircle.Evaluate((float) index1 * 1f / 30f) * 8500.0);
      for (int index2 = 0; index2 < num3; ++index2)
      {
        this.prefab.transform.rotation = Quaternion.identity;
        this.prefab.transform.Rotate(0.0f, (float) index2 * 360f / (float) num3, 0.0f);
        Vector3 position = transform.position + transform.forward * (float) num4;
        GameObject gameObject = Object.Instantiate<GameObject>(this.prefab, position, Quaternion.identity);
        gameObject.transform.parent = this.anchor.transform;
        ++num1;
      }
    }
    Debug.Log((object) num1);
  }
}
