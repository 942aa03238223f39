using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using GameplayEntities;


public class TrainSetup : MonoBehaviour
{
	public GameObject[] wagons;

    private GameObject[] spawnedWagons;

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

    public IEnumerator Start ()
	{
        yield return null;

        GameObject gameObject = null;

        currentCars = 0;

        maxCars = wagons.Length;

        spawnedWagons = new GameObject[maxCars];

        for (int i = 0; i < wagons.Length; i++)
        {
            currentCars++;

            GameObject wagon = wagons[i];

            GameObject gameObject2 = UnityEngine.Object.Instantiate<GameObject>(wagon, base.transform.position, base.transform.rotation);
            gameObject2.SendMessage("SetDestroyCallback", this.gameObject);
            gameObject2.SendMessage("SetObjective", isObjective);
            
            if (gameObject2.GetComponent<Train>().showOnRadar)
            {
                gameObject2.SendMessage("SetParty", party);
            }
            else
            {
                gameObject2.SendMessage("SetParty", eParty.none);
            }

            if (gameObject != null)
            {
                gameObject.SendMessage("SetWagon", gameObject2);
            }

            spawnedWagons[i] = gameObject2;

            gameObject = gameObject2;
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

        if (spawnedWagons[0] != null)
        {
            return;
        }

        this.check = false;

        for (int i = 1; i < this.spawnedWagons.Length; i++)
        {
            GameObject gameObject = this.spawnedWagons[i];

            if (gameObject == null)
            {
                continue;
            }

            gameObject.SendMessage("SetParty", party);
            gameObject.SendMessage("AddToRadar");
        }
    }

    
}
