/*
 * Keeps one on-screen text message with a background: static Show sets the text and a hide time,
 * and LateUpdate resizes the background and hides the message once that time passes.
 */
using UnityEngine;

/// <summary>
/// On-screen text message with a background /// </summary>
public class Message : MonoBehaviour
{
	public TextMesh text;

	/// <summary>
	/// Backgroud mesh /// </summary>
	public GameObject bkg;

	/// <summary>
	/// Instance of this class /// </summary>
	static Message inst;

	/// <summary>
	/// Update bkg size to match text size /// </summary>
	bool updateBkg;

	float time = 30000f;

	public void Awake()
	{
		inst = this; Hide();
	}

	public static void Hide()
	{
		if ( inst == null )
			return;
		// Pushes the hide time far ahead so LateUpdate does not call Hide again every frame.
		inst.time = Time.time + 100000f;

		inst.bkg.SetActive(false);
		inst.text.gameObject.SetActive(false);
	}

	public static void Show(string t)
	{
		if ( inst == null )
			return;
		Show(t, 10000f);
	}

	public static bool IsVisible()
	{
		if ( inst == null )
			return false;
		return inst.text.gameObject.activeSelf;
	}
	public static void Show(string t, float delay)
	{
		if ( inst == null )
			return;
		inst.transform.localScale = new Vector3(1f, 1f, 1f);
		inst.time = Time.time + delay;

		inst.text.gameObject.SetActive(true);
		inst.bkg.SetActive(true);
		inst.text.text = t;
		// Resizing the background is deferred to the next LateUpdate.
		inst.updateBkg = true;
	}

	public void UpdateBkg()
	{
		updateBkg = false;

		Bounds b = inst.text.GetComponent<Renderer>().bounds;
		// Pads the text bounds; for example, a 2 x 0.5 text gives a 2.9 x 0.7 background before
		// division by MUI_data.scale.
		Vector3 s = b.size + new Vector3(0.9f, 0.2f, 0f);
		s /= MUI_data.scale;
		inst.bkg.transform.localScale = s;

		Vector3 v = inst.text.transform.localPosition;
		// Text and background get the same vertical offset so they stay aligned.
		v.y = -s.y / 2f;
		inst.text.transform.localPosition = v;

		v = inst.bkg.transform.localPosition;
		v.y = -s.y / 2f;
		inst.bkg.transform.localPosition = v;
		if ( inst.bkg.activeInHierarchy )
			inst.bkg.SendMessage("Calculate");
	}

	public void LateUpdate()
	{
		if ( updateBkg )
			UpdateBkg();
		if ( time < Time.time )
			Hide();
	}

}
