/*
 * Each time the object is enabled, gives every child flame its own roll angle from a shared table
 * and resets it to a common start scale, then grows it every frame.
 */
using UnityEngine;

public class BarrelFireRotator : MonoBehaviour
{
    Transform[] fires;
    Vector3 scale;

    public static int[] angle = new int[] { 0, 127, 66, 85, 44, 72, 83, 185, 243, 135, 83, 12, 77, 139, 170, 320, 47, 310 };
    public static int index = 0;

    public void Awake()
    {
        int count = 0;
        foreach (Transform t in transform)
        {
            count++;
        }
        if (count < 1) return;
        fires = new Transform[count];

        count = 0;
        foreach (Transform t in transform)
        {
            fires[count++] = t;
        }

        // Start scale is 60% of the first child's scale with z doubled, so (1,1,1) becomes
        // (0.6,0.6,1.2).
        scale = fires[0].localScale * 0.6f;
        scale.z *= 2;
    }

    public void OnEnable()
    {
        if (fires == null) return;
        // Each enable uses fires.Length entries and wraps early to stay in range. With 3 fires
        // starting at index 0, it resets at 15, so entries 15 to 17 go unused.
        if (index >= angle.Length - fires.Length) index = 0;
        for(int i=0;i<fires.Length;i++)
        {
            Vector3 rot = fires[i].localEulerAngles;
            rot.z = angle[index++];
            fires[i].localEulerAngles = rot;
            fires[i].localScale = scale;
        }
    }

    // Update is called once per frame
    public void Update()
    {
        if (fires == null) return;
        foreach(Transform t in fires)
        {
            // Growth is linear, adding eight times the start scale each second.
            t.localScale += scale * Time.deltaTime*8;
        }
    }
}
