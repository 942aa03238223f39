using UnityEngine;
using UnityEngine.UI;
using System.Security.Cryptography;

public class Lightmap : MonoBehaviour
{

  public static int res = 1024;
  static float mul = (float)res / 6000f;
  static Color c2 = new Color(1f, 1f, 1f, 1f);
  static Color c3 = new Color(0.6f, 0.7f, 0.8f, 1f) * 0.5f;
  public static Texture2D rt;

  public static void AddShadow(Vector3 v)
  {
    if (Mathf.Abs(v.x) > 2950f || Mathf.Abs(v.z) > 2950f) return;
    if (rt == null) Init();
    int ix = (int)((v.x + 3000f) * mul);
    int iy = (int)((v.z + 3000f) * mul);
    float xx = Weather.lightmapSunDir.x;
    float yy = Weather.lightmapSunDir.y;
    rt.SetPixel(ix, iy, c2 * 0.4f);
    rt.SetPixel((int)((float)ix + xx), (int)((float)iy + yy), c2 * 0.3f);
    rt.SetPixel((int)((float)ix + xx * 2f), (int)((float)iy + yy * 2f), c2 * 0.5f);
    rt.SetPixel((int)((float)ix + xx * 3f), (int)((float)iy + yy * 3f), c2 * 0.7f);
  }
  public static void AddShadowHouse(Vector3 v)
  {
    if (Mathf.Abs(v.x) > 2950f || Mathf.Abs(v.z) > 2950f) return;
    if (rt == null) Init();
    int ix = (int)((v.x + 3000f) * mul);
    int iy = (int)((v.z + 3000f) * mul);
    rt.SetPixel(ix, iy, c3);
  }
  public static void Apply()
  {
    if (rt != null) rt.Apply();
  }
  public static void Clear()
  {
    if (rt == null) Init();
    Color c = new Color(1f, 1f, 1f, 1f);
    for (int i = 0; i < Lightmap.res; i++)
    {
      for (int j = 0; j < Lightmap.res; j++)
      {
        rt.SetPixel(i, j, c);
      }
    }
  }
  public static void Init()
  {
    rt = new Texture2D(res, res, TextureFormat.RGB24, false);
    rt.wrapMode = TextureWrapMode.Clamp;
    Shader.SetGlobalTexture("_Shadows", rt);
  }
}
