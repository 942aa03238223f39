using System.Collections;
using UnityEngine;

/// <summary>
/// <para>Use this script in order to show a list of inactive GameObjects after a period of time.</para>
/// </summary>
public class ShowGameObjectDelayed : MonoBehaviour {
	
	/// <summary>
	/// List of GameObjects.
	/// </summary>
	public GameObject[] objectToShow;
	
	public int delayInSeconds = 3;
	
	IEnumerator Start ()
	{
		// The wait uses scaled time, so a timeScale of zero holds it indefinitely.
		yield return new WaitForSeconds(delayInSeconds);
		
		for(int i=0; i<objectToShow.Length; i++)
		{
			// A null entry throws, and the objects after it stay hidden.
			objectToShow[i].SetActive(true);				
		}
	}
}
