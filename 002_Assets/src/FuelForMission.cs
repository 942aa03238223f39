using UnityEngine;

/// <summary>
/// Shows how much fuel the planes need for a mission when enabled.
/// </summary>
public class FuelForMission : MonoBehaviour
{
	public void OnEnable()
	{
		GetComponent<TextMesh>().text = ""+Player.GetFuelAmountForPlanes();
	}
}
