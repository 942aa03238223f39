/*
 * Oscillates localPosition on each axis by a sine wave and spins the object at constant per-axis
 * rates every frame.
 */
using UnityEngine;

public class TransformAnimation : MonoBehaviour
{
    public float positionSpeedX;
    public float positionSpeedY;
    public float positionSpeedZ;

    public float positionDeltaX;
    public float positionDeltaY;
    public float positionDeltaZ;

    public float rotationSpeedX;
    public float rotationSpeedY;
    public float rotationSpeedZ;

    private float deltaTimeSum;
    private Vector3 prevOffset;

    public void Update()
    {
        deltaTimeSum += Time.deltaTime;

        // Only the change since last frame's offset is added, so other movement of localPosition
        // is kept; e.g. speed 2 and delta 0.5 give an offset of 0.5 when the summed time is π/4.
        if (positionSpeedX != 0 || positionSpeedY != 0 || positionSpeedZ != 0)
        {
            // Calculate offset by sin wave
            Vector3 offset = Vector3.zero;
            offset.x = Mathf.Sin(deltaTimeSum * positionSpeedX) * positionDeltaX;
            offset.y = Mathf.Sin(deltaTimeSum * positionSpeedY) * positionDeltaY;
            offset.z = Mathf.Sin(deltaTimeSum * positionSpeedZ) * positionDeltaZ;

            // Add offset delta
            transform.localPosition += offset - prevOffset;

            prevOffset = offset;
        }

        if (rotationSpeedX != 0 || rotationSpeedY != 0 || rotationSpeedZ != 0)
        {
            // Rates are degrees per second, scaled by frame time.
            transform.Rotate(
                rotationSpeedX * Time.deltaTime,
                rotationSpeedY * Time.deltaTime,
                rotationSpeedZ * Time.deltaTime);
        }
    }
}
