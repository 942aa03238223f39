using UnityEngine;

/// <summary>
/// Destroys its object while the tutorial step is below step.
/// </summary>
public class HideWhentutorialBelow : MonoBehaviour {

	public eTutorial step;
	
	public void Awake () {
		if(Tutorial.GetStep()<(int)step)GameObject.Destroy(gameObject);
	}
}
