/*
 * Stores a location's terrain type and feature flags. Start sets the global shader beach size to 1
 * for seashore and later enum values, otherwise 0.1.
 */
using UnityEngine;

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
    return Trl.Get("tTerrainTypeLocation_" + (int)terrainType);
  }
  public void Start()
  {
    if (terrainType >= eTerrainType.seashore) { Shader.SetGlobalFloat("_beachSize", 1f); }else
    { Shader.SetGlobalFloat("_beachSize", 0.1f); }

  }
}
