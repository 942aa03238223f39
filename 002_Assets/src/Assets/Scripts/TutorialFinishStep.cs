/*
 * When enabled, finishes the tutorial only if its current step equals this step.
 */
using UnityEngine;

public class TutorialFinishStep : MonoBehaviour 
{
	public eTutorial step;
	public void OnEnable()
	{
		Debug.Log("TutorialFinishStep " + step + "  actualStep: "+Tutorial.GetStep());
		if( Tutorial.GetStep() == (int)step )
		{
			Tutorial.StepFinished();
		}
	}
}
