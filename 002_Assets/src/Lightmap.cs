/*
 * Paints shadows into one global texture that covers world x and z from -3000 to 3000. AddShadow
 * and AddShadowHouse write pixels, and either one creates the texture through Init on first use.
 * Clear fills the texture with white. Pixel writes stay on the CPU until Apply uploads them to the
 * GPU.
 */
using UnityEngine;

public class Lightmap : MonoBehaviour
{

  public static int res = 1024;
  /// <summary>
  /// Gives about 0.1707 pixels per world unit, so x = 0 maps to (0 + 3000) * 0.1707 = pixel 512.
  /// </summary>
  static float mul = res / 6000f;
  static Color white = new Color(1f, 1f, 1f, 1f);
  static Color houseShadow = new Color(0.6f, 0.7f, 0.8f, 1f) * 0.5f;
  public static Texture2D rt;

  public static void AddShadow(Vector3 v)
  {
    if (Mathf.Abs(v.x) > 2950f || Mathf.Abs(v.z) > 2950f) return;
    if (rt == null) Init();
    int ix = (int)((v.x + 3000f) * mul);
    int iy = (int)((v.z + 3000f) * mul);
    float sunX = Weather.lightmapSunDir.x;
    float sunY = Weather.lightmapSunDir.y;
    rt.SetPixel(ix, iy, white * 0.4f);
    // Three fainter pixels step along the sun direction, one, two and three sun offsets from the
    // object's pixel.
    rt.SetPixel((int)(ix + sunX), (int)(iy + sunY), white * 0.3f);
    rt.SetPixel((int)(ix + sunX * 2f), (int)(iy + sunY * 2f), white * 0.5f);
    rt.SetPixel((int)(ix + sunX * 3f), (int)(iy + sunY * 3f), white * 0.7f);
  }
  public static void AddShadowHouse(Vector3 v)
  {
    if (Mathf.Abs(v.x) > 2950f || Mathf.Abs(v.z) > 2950f) return;
    if (rt == null) Init();
    int ix = (int)((v.x + 3000f) * mul);
    int iy = (int)((v.z + 3000f) * mul);
    rt.SetPixel(ix, iy, houseShadow);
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
