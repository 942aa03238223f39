/*
 * One frame after being enabled, hides the renderer, then shows it again only if every token index
 * from 1 through 39 has a count of zero.
 */
using UnityEngine;
using System.Collections;

public class ShowIfNoBaseTokens : MonoBehaviour
{
	
    void OnEnable()
    {
        StartCoroutine("Check");
    }

    IEnumerator Check()
    {
        yield return null;
        GetComponent<Renderer>().enabled = false;
        // The loop stops at 39, so index 40 is not checked.
        for (int i = 1; i < 40; i++)
        {
            if (Premium.GetTokenCount((eToken)i) > 0)
            {
                yield break;

            }
        }
        GetComponent<Renderer>().enabled = true;
    }
}
