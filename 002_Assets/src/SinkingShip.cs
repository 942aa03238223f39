/*
 * Sinks the ship while slowly rolling it, with a downward speed that grows by 0.1 units per second
 * every second. It destroys the ship once it is below y = -50.
 */
using UnityEngine;
using System.Collections;

public class SinkingShip : MonoBehaviour
{
	public void Start()
    {
		StartCoroutine(Sink());
    }

    public IEnumerator Sink()
    {
        float f = 0.0f;
        while (transform.position.y > -50)
        {
            // f is the sinking speed, so after 10 seconds the ship drops about 1 unit per second.
            f += Time.deltaTime * 0.1f;
            Vector3 p = transform.position;
            p.y -= f * Time.deltaTime;
            transform.position = p;
            
            transform.Rotate(Time.deltaTime, 0, Time.deltaTime * 5);
            yield return null;
        }
        Destroy(gameObject);
	}
}
