/*
 * Holds tuning values for rotation, zoom and view angle, but its only method is empty.
 */
using UnityEngine;

public class BaseCameraTestAnimation : MonoBehaviour
{
    public int num;
    public float rotateSpeed;
    public float zoomSpeed;
    public float zoomMin;
    public float zoomMax;
    public float viewAngleSpeed;
    public float viewAngleMin;
    public float viewAngleMax;

    void Start()
    {
    }
}
