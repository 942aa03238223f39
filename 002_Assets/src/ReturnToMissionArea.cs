/*
 * Counts down against the player's plane when it flies beyond 2500 units horizontally from the
 * world origin without turning back. After five seconds, CheckBack runs once a second and shows an
 * arrow and a countdown message.
 */
using UnityEngine;
using System.Collections;

public class ReturnToMissionArea : MonoBehaviour
{
    public GameObject arrowRight, arrowLeft;
    private string text = string.Empty;
    private int counter = 10;

    public void Start()
    {
        arrowRight.SetActive(false);
        arrowLeft.SetActive(false);
        
        text = Trl.Get("tReturntoMissionArea");
        StartCoroutine(Idle());
    }

    public IEnumerator Idle()
    {
        yield return new WaitForSeconds(5);

        while (true)
        {
            CheckBack();
            yield return new WaitForSeconds(1);
        }
    }
    //--------------------------------------------------------------------------------------------

    public void CheckBack()
    {
        if (PlaneSteering.GetPlane() == null) return;

        Transform t = PlaneSteering.GetPlane().transform;

        Vector3 a = t.position; a.y = 0;

        float d = a.magnitude;

        arrowRight.SetActive(false);
        arrowLeft.SetActive(false);
        if (d > 2500f)
        {
            a /= d;

            // c is the cosine between the heading and the way back; below 0.2, roughly more than
            // 78 degrees off, it counts as not returning.
            float c = Vector3.Dot(t.forward, -a);

            if (c < 0.2f)
            {
                // The message shows 9s first and 0s last. The next check sends Hit 10000, and
                // turning back or re-entering resets the count to 10.
                counter--;
                if (counter < 0)
                {
                    PlaneSteering.GetPlane().SendMessage("Hit", 10000);
                    return;
                }

                string tx = text + " " + counter + "s";

                // a points away from the origin, so a positive dot with the plane's right puts the
                // way back on its left.
                if (Vector3.Dot(t.right, a) > 0)
                {
                    arrowLeft.SetActive(true);
                }
                else
                {
                    arrowRight.SetActive(true);
                }
                Message.Show(tx, 1.2f);
            }
            else
            {
                counter = 10;
            }
        }
        else { counter = 10; }
    }
}
