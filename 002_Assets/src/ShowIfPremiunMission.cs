/*
 * Destroys its object at start unless a premium mission is available or premium mode is on.
 */
using UnityEngine;

public class ShowIfPremiunMission : MonoBehaviour
{
	public void Start () 
    {
		if (Premium.IsPremiumMissionAvailable() || Premium.IsPremiumMode())
            return;
		Destroy(gameObject);
	}
}
