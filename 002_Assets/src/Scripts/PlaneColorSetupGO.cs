/*
 * Lets a scene object carry a PlaneColorSetup as an inspector field.
 */
using UnityEngine;
public class PlaneColorSetupGO : MonoBehaviour {
    public PlaneColorSetup cSetup;
}
