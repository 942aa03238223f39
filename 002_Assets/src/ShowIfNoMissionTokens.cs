/*
 * One frame after being enabled, hides the renderer, then shows it again only if every token index
 * from 41 through 46 has a count of zero.
 */
using UnityEngine;
using System.Collections;

public class ShowIfNoMissionTokens : MonoBehaviour
{
	
    void OnEnable()
    {
        StartCoroutine("Check");
    }

    IEnumerator Check()
    {
        yield return null;
        GetComponent<Renderer>().enabled = false;
        // The upper bound is exclusive, so index 47 is not checked.
        for (int i = 41; i < 47; i++)
        {
            if (Premium.GetTokenCount((eToken)i) > 0)
            {
                yield break;
            }
        }
        GetComponent<Renderer>().enabled = true;
    }
}
