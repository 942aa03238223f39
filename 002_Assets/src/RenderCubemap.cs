/*
 * Bakes a small cubemap a few frames after start and publishes it globally as _SkyCube. A
 * temporary disabled camera at cameraPos, or at this object, renders the Sky, Ground and Hangar
 * layers into a static cubemap. If both are assigned, inside is shown and outside hidden for the
 * bake. In missions two patches are painted white, then two in-place blur passes run before Apply.
 * Finally the renderer is hidden and the camera destroyed.
 */
using UnityEngine;
using System.Collections;

public class RenderCubemap : MonoBehaviour
{
    public Transform cameraPos;
    public GameObject inside, outside;
    /// <summary>
    /// Static, so every instance renders into the same texture. Its size is fixed at the first
    /// bake.
    /// </summary>
    private static Cubemap cubemap;
    private int skipFrames = 5, cubemapSize = 128;
    private Camera cam;

    public IEnumerator Start()
    {
        // Yields one frame per count, so the bake runs after five frames.
        while (skipFrames > 0)
        {
            skipFrames--;
            yield return null;
        }
        RenderCM();
    }
    public void RenderCM()
    {
        if (cameraPos)
            cubemapSize = 16;
        else
            cubemapSize = 16;
        
        // 63 sets all six face bits, so every face is rendered.
        UpdateWholeCubemapNow(63);
        GetComponent<Renderer>().enabled = false;
    }

    public void UpdateWholeCubemapNow(int faceMask)
    {
        if (cam == null)
        {
            GameObject go = new GameObject("CubemapCamera", typeof(Camera));

            go.transform.position = transform.position;
            go.transform.rotation = Quaternion.identity;
            cam = go.GetComponent<Camera>();
            cam.farClipPlane = 6000; // don't render very far things
            cam.nearClipPlane = 1;
            cam.clearFlags = CameraClearFlags.SolidColor;
            cam.cullingMask = LayerMask.GetMask("Sky") | LayerMask.GetMask("Ground") | LayerMask.GetMask("Hangar");
            // Disabled so it renders only when RenderToCubemap is called.
            cam.enabled = false;
        }

        if (cameraPos == null)
            cameraPos = transform;

        cam.transform.position = cameraPos.position;
		
        if (inside != null && outside != null)
        {
            inside.SetActive(true);
            outside.SetActive(false);
        }
        if (cubemap == null)
            cubemap = new Cubemap(cubemapSize, TextureFormat.RGB24, false);

        cam.RenderToCubemap(cubemap, faceMask);

        //---------------------
        int x = 0, y = 0;
        
        if (Mission.on)
        {
            // The patches are x 2 to 4 by y 2 to 3 (six pixels) and x 10 to 12 by y 5 to 7 (nine
            // pixels). They are painted on every face except NegativeY, and the blur smears them.
            Color brighterBox = new Color(1f, 1f, 1f, 1f);
            for (x = 2; x < 5; x++)
                for (y = 2; y < 4; y++)
                {
                    cubemap.SetPixel(CubemapFace.PositiveZ, x, y, brighterBox);
                    cubemap.SetPixel(CubemapFace.NegativeZ, x, y, brighterBox);
                    cubemap.SetPixel(CubemapFace.PositiveX, x, y, brighterBox);
                    cubemap.SetPixel(CubemapFace.NegativeX, x, y, brighterBox);
                    cubemap.SetPixel(CubemapFace.PositiveY, x, y, brighterBox);
                }
            for (x = 10; x < 13; x++)
                for (y = 5; y < 8; y++)
                {
                    cubemap.SetPixel(CubemapFace.PositiveZ, x, y, brighterBox);
                    cubemap.SetPixel(CubemapFace.NegativeZ, x, y, brighterBox);
                    cubemap.SetPixel(CubemapFace.PositiveX, x, y, brighterBox);
                    cubemap.SetPixel(CubemapFace.NegativeX, x, y, brighterBox);
                    cubemap.SetPixel(CubemapFace.PositiveY, x, y, brighterBox);
                }
        }

        // x runs outer and y inner, and BlurPixel reads neighbours at x+1 and y+1 that this pass
        // has not rewritten. Stopping at 14 means row and column 15 are read but never changed.
        for (x = 0; x < 15; x++)
            for (y = 0; y < 15; y++)
            {
                BlurPixel(CubemapFace.PositiveZ, x, y);
                BlurPixel(CubemapFace.NegativeZ, x, y);
                BlurPixel(CubemapFace.PositiveX, x, y);
                BlurPixel(CubemapFace.NegativeX, x, y);
                BlurPixel(CubemapFace.PositiveY, x, y);
                BlurPixel(CubemapFace.NegativeY, x, y);
            }

        // The second pass averages the first pass's output again, widening the blur.
        for (x = 0; x < 15; x++)
            for (y = 0; y < 15; y++)
            {
                BlurPixel(CubemapFace.PositiveZ, x, y);
                BlurPixel(CubemapFace.NegativeZ, x, y);
                BlurPixel(CubemapFace.PositiveX, x, y);
                BlurPixel(CubemapFace.NegativeX, x, y);
                BlurPixel(CubemapFace.PositiveY, x, y);
                BlurPixel(CubemapFace.NegativeY, x, y);
            }
        //---------------------

        cubemap.Apply();
        Shader.SetGlobalTexture("_SkyCube", cubemap); //Set the texture for all terrain materials


        if (inside != null && outside != null)
        {
            inside.SetActive(false);
            outside.SetActive(true);
        }

        //Destroy Camera
        Destroy(cam.gameObject);
    }
    public void BlurPixel(CubemapFace face, int x, int y)
    {
        // The new value is the mean of the pixel and its neighbours at x+1, y+1 and both; for
        // example 1, 0, 0, 0 gives 0.25.
        cubemap.SetPixel(face, x, y, ((cubemap.GetPixel(face, x, y)) + cubemap.GetPixel(face, x + 1, y) + cubemap.GetPixel(face, x, y + 1) + cubemap.GetPixel(face, x + 1, y + 1)) / 4.0f);
    }
}
