/*
 * Spawns the town prefab at this spot at the fixed height 20.3 and passes it the size. After four
 * frames it triggers Generate, then removes itself. When the mission has no town party, it only
 * destroys itself.
 */
using UnityEngine;
using System.Collections;

public class TownLoader : MonoBehaviour
{
	public GameObject prefab;
	public Vector2 size = new Vector2(3, 3);

	public void Start()
	{
		StartCoroutine(StartYielded());
	}

	public IEnumerator StartYielded()
	{
		if( MissionGenerator.GetTownParty() == eParty.none )
		{
			Destroy (gameObject);
		}
		else
		{
			Vector3 pos = transform.position;
			pos.y = 20.3f;
			GameObject go = Instantiate(prefab, pos, transform.rotation) as GameObject;
			go.SendMessage("SetSize", size);

			yield return 1;
			yield return 1;
			yield return 1;
			yield return 1;
			
			go.SendMessage("Generate", size);
			Destroy (gameObject);
		}
	}
}
