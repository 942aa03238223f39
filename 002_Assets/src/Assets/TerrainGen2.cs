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
  private Vector3[] vr;
  private int[] tr;
  private int[] tr2;
  private int[] trh;
  private float offHM;
  public int vIndex;
  public int tIndex;
  public int tIndex2;
  public int tIndexH;
  public bool flip;
  private float error;
  public int foundBad;
  public void Start() => Init();

  public void PlantTrees()
  {
  }

  public void GenerateRockOnSlopes()
  {
    rockOnSlope = 0.82f;
    Vector3[] normals = (Vector3[])null;
    normals = mesh.normals;
    int index1;
    for (index1 = 0; index1 < vIndex; ++index1)
    {
      if ((double) vertices[index1].y <= 10.0)
        continue;
      colors[index1].g = Random.Range(0.0f, 1f);
      if ((double) normals[index1].y < (double) rockOnSlope)
      {
        colors[index1].g = 1f;
        colors[index1].r = 1f;
        colors[index1].b = 0.0f;
      }
      else if ((double) colors[index1].b > 0.300000011920929)
      {
        colors[index1].g = 1f;
        colors[index1].b = 1f;
        colors[index1].r = 0.0f;
      }
      else
      {
        colors[index1].b = 0.0f;
        colors[index1].r = 0.0f;
      }
    }
    for (int index6 = 0; index6 < trianglesS.Length; index6 += 3)
    {
      int index7 = trianglesS[index6];
      int index8 = trianglesS[index6 + 1];
      int index9 = trianglesS[index6 + 2];
      colors[index7].r = 0.0f;
      colors[index8].r = 0.0f;
      colors[index9].r = 0.0f;
      colors[index7].g = 0.3f;
      colors[index8].g = 0.3f;
      colors[index9].g = 0.3f;
    }
    for (int index6 = 0; index6 < trianglesG.Length; index6 += 3)
    {
      int index7 = trianglesG[index6];
      int index8 = trianglesG[index6 + 1];
      int index9 = trianglesG[index6 + 2];
      float num = 0.2f;
      if ((double) colors[index7].b > (double) num && (double) colors[index8].b > (double) num && (double) colors[index9].b > (double) num)
      {
        Vector3 vector3 = (vertices[index7] + vertices[index8] + vertices[index9]) / 3f;
        ForestGenerator.AddTreesAroundPos(vector3, true);
      }
      if ((double) colors[index7].b > (double) num && (double) colors[index8].b > (double) num)
        ForestGenerator.AddTreesOnLine(vertices[index7], vertices[index8]);
      if ((double) colors[index7].b > (double) num && (double) colors[index9].b > (double) num)
        ForestGenerator.AddTreesOnLine(vertices[index7], vertices[index9]);
      if ((double) colors[index9].b > (double) num && (double) colors[index8].b > (double) num)
        ForestGenerator.AddTreesOnLine(vertices[index9], vertices[index8]);
    }
    this.mesh.colors = this.colors;
    this.mesh.vertices = this.vertices;
    this.mesh.normals = normals;
  }

  public void Init()
  {
    this.scale = TerrainHeight.InitHValues();
    this.GenNewMesh();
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
      this.mesh.triangles = this.triangles;
      this.mesh.RecalculateNormals();
      int[] numArray1 = new int[this.triangles.Length];
      int[] numArray2 = new int[this.triangles.Length];
      int[] numArray3 = new int[this.triangles.Length];
      int index1 = 0;
      int index2 = 0;
      int index3 = 0;
      for (int index4 = 0; index4 < this.triangles.Length; index4 += 3)
      {
        int triangle1 = this.triangles[index4];
        int triangle2 = this.triangles[index4 + 1];
        int triangle3 = this.triangles[index4 + 2];
        if ((double) this.vr[triangle1].y < 0.100000001490116 || (double) this.vr[triangle2].y < 0.100000001490116 || (double) this.vr[triangle3].y < 0.100000001490116)
        {
          this.vertices[triangle1].y = 0.0f;
          this.vertices[triangle2].y = 0.0f;
          this.vertices[triangle3].y = 0.0f;
          this.colors[triangle1].g = 1f;
          this.colors[triangle2].g = 1f;
          this.colors[triangle3].g = 1f;
        }
        if ((double) this.vr[this.triangles[index4]].y < 0.100000001490116 && (double) this.vr[this.triangles[index4 + 1]].y < 0.100000001490116 && (double) this.vr[this.triangles[index4 + 2]].y < 0.100000001490116)
        {
          numArray2[index2] = this.triangles[index4];
          numArray2[index2 + 1] = this.triangles[index4 + 1];
          numArray2[index2 + 2] = this.triangles[index4 + 2];
          index2 += 3;
        }
        else if ((double) this.vr[this.triangles[index4]].y > 10.0 && (double) this.vr[this.triangles[index4 + 1]].y > 10.0 && (double) this.vr[this.triangles[index4 + 2]].y > 10.0)
        {
          numArray1[index1] = this.triangles[index4];
          numArray1[index1 + 1] = this.triangles[index4 + 1];
          numArray1[index1 + 2] = this.triangles[index4 + 2];
          index1 += 3;
        }
        else
        {
          numArray3[index3] = this.triangles[index4];
          numArray3[index3 + 1] = this.triangles[index4 + 1];
          numArray3[index3 + 2] = this.triangles[index4 + 2];
          index3 += 3;
          this.colors[triangle1] = new Color(0.0f, 1f, 0.0f, this.colors[triangle1].a);
          this.colors[triangle2] = new Color(0.0f, 1f, 0.0f, this.colors[triangle2].a);
          this.colors[triangle3] = new Color(0.0f, 1f, 0.0f, this.colors[triangle3].a);
        }
      }
      this.trianglesG = new int[index1];
      for (int index4 = 0; index4 < index1; ++index4)
        this.trianglesG[index4] = numArray1[index4];
      int[] numArray4 = new int[index2];
      for (int index4 = 0; index4 < index2; ++index4)
        numArray4[index4] = numArray2[index4];
      this.trianglesS = new int[index3];
      for (int index4 = 0; index4 < index3; ++index4)
        this.trianglesS[index4] = numArray3[index4];
      this.mesh.colors = this.colors;
      this.mesh.subMeshCount = 3;
      this.mesh.SetTriangles(this.trianglesG, 0);
      this.mesh.SetTriangles(this.trianglesS, 1);
      this.mesh.SetTriangles(numArray4, 2);
      this.GenerateRockOnSlopes();
      this.PlantTrees();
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

  public void GenNewMesh()
  {
    this.offHM = (1f - this.scaleHM) / 2f;
    this.vr = new Vector3[64000];
    this.tr = new int[64000];
    this.tr2 = new int[64000];
    this.trh = new int[64000];
    for (int index = 0; index < 64000; index += 3)
      this.tr[index] = -1;
    int num1 = 4000;
    for (int index = 0; index < 25; ++index)
    {
      this.vr[index] = new Vector3((float) (-8000 + index % 5 * num1), 0.0f, (float) (-8000 + index / 5 * num1));
      this.SetupVertex(index, false);
    }
    int num2 = 0;
    for (int index = 0; index < 19; ++index)
    {
      switch (index)
      {
        case 4:
        case 9:
        case 14:
          continue;
        default:
          this.tr[num2] = index;
          this.tr[num2 + 1] = 6 + index;
          this.tr[num2 + 2] = 1 + index;
          this.tr[num2 + 3] = 6 + index;
          this.tr[num2 + 4] = index;
          this.tr[num2 + 5] = 5 + index;
          num2 += 6;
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
    int num3 = -3;
    int num4 = 0;
    int num5 = 0;
    while (true)
    {
      num3 += 3;
      if (num3 >= this.tIndex)
      {
        if (num5 < 1)
          break;
        num5 = 0;
        num3 = 0;
        for (int index = 0; index < this.tIndex2; ++index)
          this.tr[index] = this.tr2[index];
        this.tIndex = this.tIndex2;
        if (this.tIndex > 20000)
          break;
      }
      if (this.tr[num3] >= 0)
      {
        this.vr[this.vIndex] = this.FindNewVertex(num3);
        this.SetupVertex(this.vIndex, false);
        if (this.CanBreakEdge(num3, this.Distance(this.vr[this.vIndex])))
        {
          num4 = this.FindConnectedTriangle(num3);
          if (num4 >= 0)
          {
            this.BreakTriangle(num4, this.vIndex);
          }
          else
          {
            if (!this.FillTheHole(num3, this.vIndex))
              continue;
          }
          this.BreakTriangle(num3, this.vIndex);
          ++num5;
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
    if (this.flip)
    {
      for (int t = 0; t < this.tIndex; t += 3)
      {
        int t2 = this.FindConnectedTriangle(t);
        if (t2 >= 0)
          this.FlipIfNeeded(t, t2);
      }
    }
    int index1;
    for (index1 = 0; index1 < this.tIndex; ++index1)
      this.triangles[index1] = this.tr[index1];
    for (int index2 = 0; index2 < this.tIndexH; ++index2)
      this.triangles[index1 + index2] = this.trh[index2];
    this.trianglesCount = this.tIndex / 3;
    this.UpdateMesh();
  }

  public void SetupVertex(int i, bool full)
  {
    float num1 = 0.5f + this.vr[i].x / 16000f;
    float num2 = 0.5f + this.vr[i].z / 16000f;
    Color pixelBilinear = this.hmap.GetPixelBilinear(num1 * this.scaleHM + this.offsetHM.x + this.offHM, num2 * this.scaleHM + this.offsetHM.y + this.offHM);
    float num3 = Mathf.Min(pixelBilinear.r - 0.2f, 0.0f);
    float b = Mathf.Max(pixelBilinear.r - 0.2f, 0.0f);
    float a = Mathf.Max(-4f, (float) ((double) num3 * 150.0 + (double) b * (double) this.scale.x + (double) pixelBilinear.g * (double) this.scale.y + (double) pixelBilinear.b * (double) this.scale.z) + 20f);
    this.error = a - this.vr[i].y;
    if (!full)
      this.vr[i].y = a;
    if (!full)
      return;
    Color pixelBilinear1 = this.forestMap.GetPixelBilinear(num1 * this.scaleHM + this.offsetHM.x + this.offHM, num2 * this.scaleHM + this.offsetHM.y + this.offHM);
    float num4 = Mathf.Clamp(pixelBilinear1.r * this.forest.x + pixelBilinear1.g * this.forest.y + pixelBilinear1.b * this.forest.z, 0.0f, 1f);
    if ((double) a < 5.0)
      num4 = 0.0f;
    this.colors[i] = new Color(0.0f, 0.0f, num4, Mathf.Min((float) (((double) a + 4.0) / 20.0), 1f));
    this.vertices[i] = this.vr[i];
    this.vertices[i].y = Mathf.Max(a, 0.0f);
    this.uv[i] = new Vector2(this.vr[i].x, this.vr[i].z) * 15.4f / 16000f;
  }

  public void FlipIfNeeded(int t, int t2)
  {
    int index1 = this.tr[t];
    int index2 = this.tr[t + 1];
    int index3 = this.tr[t + 2];
    int index4 = this.tr[t2 + 2];
    if ((double) Mathf.Abs(this.vertices[index1].y - this.vertices[index2].y) < (double) Mathf.Abs(this.vertices[index3].y - this.vertices[index4].y))
      return;
    ++this.tIndex2;
    this.tr[t] = index3;
    this.tr[t + 1] = index4;
    this.tr[t + 2] = index2;
    this.tr[t2] = index4;
    this.tr[t2 + 1] = index3;
    this.tr[t2 + 2] = index1;
  }

  public float Distance(Vector3 v) => this.sizeMax + Mathf.Max(0.0f, v.magnitude - 2200f) / 4f;

  public bool CanBreakEdge(int t, float limit)
  {
    if ((double) this.vr[this.tr[t]].y < 15.0 || (double) this.vr[this.tr[t + 1]].y < 15.0 || (double) this.vr[this.tr[t + 2]].y < 15.0)
    {
      if ((double) Mathf.Abs(this.vr[this.tr[t]].y - this.vr[this.tr[t + 1]].y) > 10.0)
        return true;
      if ((double) Mathf.Abs(this.vr[this.tr[t + 2]].y - this.vr[this.tr[t + 1]].y) > 10.0)
        return true;
      if ((double) Mathf.Abs(this.vr[this.tr[t + 2]].y - this.vr[this.tr[t]].y) > 10.0)
        return true;
    }
    else if ((double) Mathf.Abs(this.vr[this.tr[t]].y - this.vr[this.tr[t + 1]].y) > 40.0)
      return true;
    float magnitude = (this.vr[this.tr[t]] - this.vr[this.tr[t + 1]]).magnitude;
    return (double) magnitude >= (double) this.sizeMin && (double) magnitude > (double) limit - (double) Mathf.Abs(this.error) * (double) this.errorMul;
  }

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

  public bool FillTheHole(int t1, int n)
  {
    Vector3 vector3 = this.vr[this.tr[t1]] + this.vr[this.tr[t1 + 1]];
    int[] numArray = this.tr;
    int num1 = -1;
    int index;
    for (index = 0; index < this.tIndex; index += 3)
    {
      if (index != t1 && this.tr[index] >= 0)
      {
        if (this.vr[numArray[index + 1]] + this.vr[numArray[index + 2]] == vector3)
        {
          num1 = 1;
          break;
        }
        if (this.vr[numArray[index]] + this.vr[numArray[index + 2]] == vector3)
        {
          num1 = 2;
          break;
        }
      }
    }
    if (num1 < 0)
      return false;
    this.vr[n] += (this.vr[this.tr[t1 + 2]] - this.vr[n]) / 2.3f;
    this.vr[n].y = (float) (((double) vector3.y / 2.0 + (double) this.vr[this.tr[t1 + 2]].y) / 2.0);
    ++this.foundBad;
    if (num1 == 2)
    {
      this.trh[this.tIndexH] = n;
      this.trh[this.tIndexH + 1] = numArray[index];
      this.trh[this.tIndexH + 2] = numArray[index + 2];
      this.tIndexH += 3;
    }
    else if (num1 == 1)
    {
      this.trh[this.tIndexH] = n;
      this.trh[this.tIndexH + 1] = numArray[index + 2];
      this.trh[this.tIndexH + 2] = numArray[index + 1];
      this.tIndexH += 3;
    }
    else if (num1 == 0)
    {
      this.trh[this.tIndexH] = n;
      this.trh[this.tIndexH + 1] = numArray[index + 1];
      this.trh[this.tIndexH + 2] = numArray[index];
      this.tIndexH += 3;
    }
    return true;
  }
}
