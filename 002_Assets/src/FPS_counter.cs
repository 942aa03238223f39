/*
 * Writes a once-per-second frame count, the resolution text and, during a mission, plane speed and
 * target count into this object's TextMesh, and clears the text while the testing helper or its
 * FPS flag is off.
 */
using UnityEngine;

public class FPS_counter : MonoBehaviour
{
	TextMesh tm;

	int frame;
	float time;

	public void Awake()
	{
		tm = GetComponent<TextMesh>();
		tm.text = string.Empty;
	}

	public void Update()
	{		
		if (!TestingHelper.instance || !TestingHelper.instance.showFPS)
		{
			if (tm.text.Length > 0)
				tm.text = string.Empty;

			return;
		}
		
		time += Time.deltaTime;
		frame++;
		
		// Frames are counted until just over one second has passed, so the count shown is roughly
		// the frame rate; for example, 61 frames in 1.01 s shows "FPS 61".
		if (time > 1)
		{
			tm.text = "FPS " + frame + "";
			tm.text += "\n " + ColorSetup.GetResolutionText();

			if (Mission.on)
			{
				if (PlaneSteering.GetPlane() != null)
					tm.text += "\n" + (int)(PlaneSteering.GetPlane().speed * 3.6f) + " km/h";

				tm.text += "\nTargets: " + Mission.GetTargetsCount();
			}


			time = 0;
			frame = 0;
		}
	}
}
