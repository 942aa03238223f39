/*
 * Raises and tilts a plane on its stand outside missions, and records or restores its height and
 * pitch.
 */
using UnityEngine;

public class PlaneStand : MonoBehaviour
{
	public float y = 1.84f;
	public float angle = -15.68f;

	public void Start()
	{
		if (Mission.on)
			return ;
		
		Vector3 pos = transform.position;
		pos.y += y;
		transform.position = pos;

		Vector3 an = transform.localEulerAngles;
		an.x = angle;
		transform.localEulerAngles = an;
	}

	public void UpdateData()
	{
		// Height is stored relative to 21, so world y 22.84 stores 1.84; RestorePositionOnMission
		// uses 20.3 as the base instead.
		y = transform.position.y - 21.0f;
		angle = transform.localEulerAngles.x;
	}

	public void RestorePosition()
	{
		Vector3 pos = transform.position;
		pos.y = y + 21.0f;
		transform.position = pos;

		Vector3 an = transform.localEulerAngles;
		an.x = angle;
		transform.localEulerAngles = an;
	}

	public void RestorePositionOnMission()
	{
		Vector3 pos = transform.position;
		pos.y = y + 20.3f;
		transform.position = pos;

		Vector3 an = transform.localEulerAngles;
		an.x = angle;
		transform.localEulerAngles = an;
	}
}
