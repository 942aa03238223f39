/*
 * On enable, keeps the renderer on only if the player's nation matches one of the listed nations,
 * so an empty list hides it.
 */
using UnityEngine;

public class ShowWhenNation : MonoBehaviour
{
    public eNation[] nations;
	
    public void OnEnable()
    {
        Renderer r = GetComponent<Renderer>();
        r.enabled = true;
        foreach (eNation n in nations)
			if (Player.GetNation() == (int)n)
                return;
        r.enabled = false;
    }
}
