/// <summary>
/// Points an on-screen arrow at the radar symbol nearest the camera. Symbols offer themselves
/// through AddNearest, which keeps the closest by squared distance unless an aim target is set;
/// Update clears that choice and the Hide flag each frame, and LateUpdate shows the arrow once a
/// symbol was collected. Bombing mode rotates by horizontal direction, otherwise by side and pitch.
/// </summary>
public class RadarArrows : UnityEngine.MonoBehaviour
{
	public static RadarSymbol nearest;
	public static int direction;
	public UnityEngine.GameObject arrow;
	private static bool show = true;

	public static void AddNearest(RadarSymbol n)
	{
		if (PlaneSteering.aimTarget != null) {
			return;
		}
		if (nearest != null) {
			UnityEngine.Vector3 offset = PlaneCamera.t.position - n.transform.position;
			if (offset.sqrMagnitude > (PlaneCamera.t.position - nearest.transform.position).sqrMagnitude) {
				return;
			}
		}
		nearest = n;
	}
	public void Update()
	{
		direction = 0;
		nearest = null;
		show = true;
		arrow.SetActive(false);
	}
	public void LateUpdate()
	{
		if (nearest == null || PlaneCamera.t == null) {
			return;
		}
		Show();
	}
	public static void Hide()
	{
		show = false;
	}
	public void Show()
	{
		if (!show || PlaneSteering.diveMode) {
			return;
		}
		arrow.SetActive(true);
		UnityEngine.Vector3 offset = PlaneCamera.t.position - nearest.transform.position;
		if (PlaneSteering.bomb) {
			UnityEngine.Vector3 angles = transform.localEulerAngles;
			UnityEngine.Vector3 forward = PlaneCamera.t.forward;
			forward.y = 0f;
			offset.y = 0f;
			offset = offset.normalized;
			forward = forward.normalized;
			// Maps alignment with the camera's flat forward to 90 to 270 degrees; a dot of 1 gives
			// 270.
			angles.z = 90f * UnityEngine.Vector3.Dot(offset, forward) + 180f;
			if (UnityEngine.Vector3.Dot(PlaneCamera.t.right, offset) < 0f) {
				angles.z = 180f - angles.z;
			}
			transform.localEulerAngles = angles;
			return;
		}
		direction = (int)UnityEngine.Mathf.Sign(UnityEngine.Vector3.Dot(PlaneCamera.t.right, offset));
		// Turns the vertical share of the offset into degrees; y at half the distance gives 45.
		float pitch = 90f * offset.y / offset.magnitude;
		UnityEngine.Vector3 euler = transform.localEulerAngles;
		if (direction < 0) {
			euler.z = -pitch;
		} else {
			euler.z = 180f + pitch;
		}
		transform.localEulerAngles = euler;
	}
}
