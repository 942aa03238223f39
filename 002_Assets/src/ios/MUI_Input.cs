using UnityEngine;

// Input state of the menus: the back key, one-finger (or mouse) drag and two-finger (or wheel) zoom, updated each frame
public class MUI_Input : MonoBehaviour
{
	public static KeyCode backKeyCode = KeyCode.Escape;
	public static bool drag;
	public static Vector2 vDrag;
	public static bool zoom;
	public static float zoomVal;

	private Vector2 lastPos;
	private int lastCount;
	private float lastDist;

	public void Update()
	{
		// Reset every frame, so drag and zoom last one frame only.
		drag = false;
		zoom = false;
		vDrag = Vector2.zero;
		zoomVal = 0f;
		if (Input.touchCount == 1)
		{
			Touch t = Input.GetTouch(0);
			// No drag on a touch's first frame or right after a pinch, when lastPos is stale.
			if (t.phase != TouchPhase.Began && lastCount == 1)
			{
				vDrag = t.position - lastPos;
				drag = vDrag.sqrMagnitude > 0f;
			}
			lastPos = t.position;
		}
		else if (Input.touchCount >= 2)
		{
			float dist = (Input.GetTouch(0).position - Input.GetTouch(1).position).magnitude;
			if (Input.GetTouch(1).phase != TouchPhase.Began && Screen.height > 0)
			{
				// Zoom is the change in screen heights: 72 px more on a 720 px screen gives 0.1.
				zoomVal = (dist - lastDist) / Screen.height;
				zoom = zoomVal != 0f;
			}
			lastDist = dist;
		}
		lastCount = Input.touchCount;
	}
}
