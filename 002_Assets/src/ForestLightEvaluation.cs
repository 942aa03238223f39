/*
 * Each frame, publishes the camera axes and two light colours as global shader values for the
 * trees. The colours are built from the sun's horizontal direction, the ambient light and three
 * curves. The sun direction is read once, three frames after start.
 */
using System.Collections;
using UnityEngine;


public class ForestLightEvaluation : MonoBehaviour
{
	public AnimationCurve direct, directS, ambient;

	public IEnumerator Start()
	{
		yield return null; yield return null; yield return null;
		sunDir = Weather.sun.forward;
		sunDir.y = 0;
		sunDir = sunDir.normalized;
	}

	public Vector3 sunDir = Vector3.zero;

	public float dotF;
	public float dotR, dotL;
	
	public void Update()
	{
		Shader.SetGlobalVector("_CameraRight", PlaneCamera.t.right);
		Shader.SetGlobalVector("_CameraUp", PlaneCamera.t.up);

		Vector3 forward = PlaneCamera.t.right;
		forward.y = 0;
		forward = forward.normalized;
		// Here forward is the camera's flattened right vector, and left is that vector turned a
		// quarter turn about y; for example, (1,0,0) gives (0,0,1).
		Vector3 left = new Vector3(-forward.z, 0, forward.x);
		dotF = Vector3.Dot(sunDir, left);
		
		Color col;
		col = RenderSettings.ambientLight * ambient.Evaluate(dotF);
		dotF = direct.Evaluate(dotF);
		
		dotR = directS.Evaluate(Vector3.Dot(sunDir, forward));
		Color colR = col + Mathf.Clamp(dotR + dotF, 0, 1.2f) * Weather.sunColor;
		Shader.SetGlobalColor("_PalmLightL", colR);
		
		dotL = directS.Evaluate(Vector3.Dot(-sunDir, forward));
		Color colL = col + Mathf.Clamp(dotL + dotF, 0, 1.2f) * Weather.sunColor;
		Shader.SetGlobalColor("_PalmLightR", colL);
	}
}
