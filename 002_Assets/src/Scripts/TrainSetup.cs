/*
 * Spawns the wagon prefabs in order at this object's pose one frame after starting, sends each its
 * destroy callback, objective flag and party, and links each wagon to the next through SetWagon.
 * The static car counts are shared by every instance. Once the first spawned wagon is destroyed,
 * Update puts the surviving wagons on the radar a single time.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;


public class TrainSetup : MonoBehaviour
{
	public GameObject[] wagons;

    private GameObject[] spawnedWagons;

    /// <summary>
    /// Shared across all TrainSetup instances; each Start overwrites maxCars and recounts
    /// currentCars from zero.
    /// </summary>
    public static int maxCars = 1;
    public static int currentCars = 1;
    
    private eParty party;

    private bool check;

    public bool isObjective;

    public void Destroyed()
    {
        currentCars--;
    }

    public void SetParty(eParty p)
    {
        party = p;
    }

    /// <summary>
    /// Yields one frame first, so SetParty and SetObjective calls made right after creation are in
    /// place before the wagons are spawned.
    /// </summary>
    public IEnumerator Start ()
	{
        yield return null;

        GameObject previous = null;

        currentCars = 0;

        maxCars = wagons.Length;

        spawnedWagons = new GameObject[maxCars];

        for (int i = 0; i < wagons.Length; i++)
        {
            currentCars++;

            GameObject wagon = wagons[i];

            GameObject spawned = UnityEngine.Object.Instantiate<GameObject>(wagon, base.transform.position, base.transform.rotation);
            spawned.SendMessage("SetDestroyCallback", this.gameObject);
            spawned.SendMessage("SetObjective", isObjective);
            
            // Wagons hidden from the radar get no party until the lead wagon is destroyed.
            if (spawned.GetComponent<Train>().showOnRadar)
            {
                spawned.SendMessage("SetParty", party);
            }
            else
            {
                spawned.SendMessage("SetParty", eParty.none);
            }

            if (previous != null)
            {
                previous.SendMessage("SetWagon", spawned);
            }

            spawnedWagons[i] = spawned;

            previous = spawned;
        }

        check = true;

	}

    public void SetObjective(bool b)
    {
        isObjective = b;
    }

    public void Update()
    {
        if (!this.check)
        {
            return;
        }

        // A destroyed Unity object compares equal to null, so this waits for the lead wagon to go;
        // e.g. with three wagons, wagons 1 and 2 then receive the party.
        if (spawnedWagons[0] != null)
        {
            return;
        }

        this.check = false;

        for (int i = 1; i < this.spawnedWagons.Length; i++)
        {
            GameObject wagon = this.spawnedWagons[i];

            if (wagon == null)
            {
                continue;
            }

            wagon.SendMessage("SetParty", party);
            wagon.SendMessage("AddToRadar");
        }
    }

    
}
