/*
 * Shows this object while the player's plane is in the damaged state and no message box is open,
 * and pulses its scale while visible. Visibility covers its own renderer, its direct children's
 * renderers and all child colliders. The state is checked every 0.1 seconds, and Hide and Show act
 * only when the hidden flag actually flips.
 */
using UnityEngine;

public class ShowWhenCurrentPlaneDamaged : MonoBehaviour
{
	float time;
	bool hidden;
	Vector3 scale;
    public bool pulse = true;

    public void Start()
    {
		Hide();
		// Setting the next check time in the past makes the first Update check at once.
		time = Time.time - 1.0f;
		scale = transform.localScale;
    }

    public void Update()
    {
        if (pulse && !hidden)                                     
            transform.localScale = scale * (1.0f + Mathf.Sin(Time.time * 3) * 0.2f);

		if (time > Time.time)
			return;
		time = Time.time + 0.1f;

        if (MessageBox.IsOpen())
        {
            Hide();
            return;
        }

        if (PlayerPlanes.playerPlane != null && PlayerPlanes.playerPlane.state == (int)ePlaneState.damaged)
            Show();
        else Hide();
    }
	
    void Hide()
    {
        if (hidden)
            return;
        hidden = true;
        SetVisible(false);
    }

    void Show()
    {
        if (!hidden)
            return;
        hidden = false;
        SetVisible(true);
    }

    void SetVisible(bool b)
    {
		Renderer r = GetComponent<Renderer>();
		if(r != null) r.enabled = b;
        // Iterating the transform visits direct children only, while the collider lookups below
        // also include deeper and inactive children.
        foreach (Transform t in transform)
        {
            r = t.GetComponent<Renderer>();
			if(r != null) r.enabled = b;
        }
        
        BoxCollider[] boxes = gameObject.GetComponentsInChildren<BoxCollider>(true);
        if (boxes != null)
            for (int i = 0; i < boxes.Length; i++)
                boxes[i].enabled = b;
        MeshCollider[] meshes = gameObject.GetComponentsInChildren<MeshCollider>(true);
        if (meshes != null)
            for (int i = 0; i < meshes.Length; i++)
                meshes[i].enabled = b;
    }
}
