using UnityEngine;

/// <summary>
/// Fills AIPilot's static layer masks for ground, hull, and both together.
/// </summary>
public class InitiateLayerMasks : MonoBehaviour {

	public void Awake()
	{
		AIPilot.groundLayerMask = LayerMask.GetMask("Ground");
		AIPilot.hullLayerMask = LayerMask.GetMask("Hull");
		AIPilot.hullGroundLayerMask = LayerMask.GetMask("Hull") | LayerMask.GetMask("Ground");
	}
}
