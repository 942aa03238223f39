using UnityEngine;

// Anchor of a group of MUI controls: the group is scaled by the UI scale (MUI_data.scale) from its scale in the
// scene. "UpdateScale" applies the current UI scale again (e.g. before the group's content is measured).
public class MUI_Anchor : MonoBehaviour
{
	Vector3 sceneScale;
	bool sceneScaleSet;

	void Awake()
	{
		UpdateScale();
	}

	public void UpdateScale()
	{
		if (!sceneScaleSet)
		{
			sceneScale = transform.localScale;
			sceneScaleSet = true;
		}
		transform.localScale = sceneScale * MUI_data.scale;
	}
}
