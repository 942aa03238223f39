/*
 * Registers its position as a town tree with ForestGenerator, then destroys itself.
 */
using UnityEngine;

public class TownTree : MonoBehaviour
{
    public void Start()
    {
        ForestGenerator.AddTreeTown(transform.position);
        Destroy(gameObject);
    }
}
