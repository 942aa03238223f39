using UnityEngine;

/// <summary>
/// On awake, turns on L_O_D.off and the plane body bone-test flag.
/// </summary>
public class TestPlaneBones : MonoBehaviour {
	public void Awake () {
		L_O_D.off = true;
		PlaneBody.testBones = true;
	}
}
