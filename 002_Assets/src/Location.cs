using UnityEngine;
using UnityEngine.UI;
using System.Security.Cryptography;

public class Location : MonoBehaviour
{

  public eTerrainType terrainType;
  public bool road;
  public bool bridge;
  public bool boats;
  public bool ships;
  public bool tanks;
  public bool town;

  public string GetTerrainTypeName()
  {
    int t = (int)terrainType;
    return Trl.Get("tTerrainTypeLocation_" + t);
  }
  public void Start()
  {
    if ((int)terrainType >= 3) { Shader.SetGlobalFloat("_beachSize", 1f); }else
    { Shader.SetGlobalFloat("_beachSize", 0.1f); }

  }
}
