/*
 * Draws an on-screen touch joystick and publishes its deflection in the static axis. A touch that
 * begins away from the edges anchors the pivot. That finger is then followed each frame, and its
 * scaled, clamped offset moves the stick until it lifts and the joystick hides.
 */
using UnityEngine;
using Rewired;

public class VirtualJoystick : MonoBehaviour
{
	public Transform pivot;
	public Transform bkg;
	public Transform stick;

    private static bool disableByController = false;
    private bool isDisabledByController = false;

	int fingerID = -1;
	float scale = 1f;
	Vector2 startPos = new Vector2(-1, 0);
    public static Vector3 axis = Vector3.zero;
	
	public void Start()
	{
		Hide();
	}

	/// <summary>
	/// Использование контроллера.
	/// </summary>
	public static void DisableByController()
	{
		VirtualJoystick.disableByController = true;
	}

	public void Update()
	{
        // The request is latched by the first instance to see it and then cleared, and it stays
        // off for good.
        if(disableByController)
        {
            disableByController = false;
            isDisabledByController = true;
        }

		if(isDisabledByController || !Platform.mobile || Platform.editor || !MUI_data.Get(eCheck.mui_joystick))
        {
			Hide();
			return;
		}
		axis = Vector2.zero;
		scale = 1f + MUI_data.GetFloat(eSlider.joystickScale);
		if (Input.touchCount < 1) {
			Hide();
			return;
		}
		if (fingerID >= 0) {
			foreach (Touch touch in Input.touches) {
                if (touch.fingerId == fingerID) {
					axis = Delta(touch.position);
					stick.localPosition = axis * scale;
					float k = 2 * scale;
					bkg.localScale = new Vector3(k, k, k);
					return;
				}
			}
			Hide ();
			return;
		} else if (fingerID < 0) {
            foreach (Touch touch in Input.touches) {
                if (touch.phase == TouchPhase.Began && IsGoodPosition (touch.position)) {
					fingerID = touch.fingerId;
					startPos = touch.position;
					pivot.localPosition = Screen2MUI(startPos);
					Show ();
					return;
				}
			}
		}
		Hide();
	}

	public void Hide()
	{
		fingerID = -1;
		if(pivot.gameObject.activeSelf) {
			pivot.gameObject.SetActive(false);
		}
	}


	
	public void Show()
	{
		if(!pivot.gameObject.activeSelf) {
			pivot.gameObject.SetActive(true);
		}
	}
	
	public bool IsGoodPosition(Vector2 pos)
	{
		// A fifth of screen height is excluded at the bottom, left and right edges (216 pixels on
		// a 1080-high screen), but not at the top.
		int border = Screen.height / 5;
		if(pos.y < border || pos.x < border || pos.x > Screen.width - border) {
			return false;
		}
		return true;
	}
	
	public Vector3 Delta(Vector2 pos)
	{
		Vector3 d = Vector3.zero;
		// A 50-pixel drag on a 1000-high screen at scale 1 gives 0.5. Longer offsets are clamped
		// to length 1.
		Vector2 v = 10 * (pos - startPos) / Screen.height;
		v /= scale;
		if(v.sqrMagnitude > 1) {
			v = v.normalized;
		}
		d.x = v.x;
		d.y = v.y;
		d.z = 0.1f;
		return d;
	}
	
	public Vector3 Screen2MUI(Vector2 pos)
	{
		Vector3 m = Vector3.zero;
		// Maps pixels to a space 10 units high and 10 × aspect wide, centred on zero, so the
		// screen centre becomes (0, 0, 5).
		m.y = -5 + pos.y * 10 / Screen.height;
		float a = Screen.width * 1f / Screen.height;
		m.x = -5*a + pos.x * 10 * a / Screen.width;
		m.z = 5;
		return m;
	}
}
