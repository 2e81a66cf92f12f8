/*
 * Alternates between turning to a target Y angle and spinning freely. In rotate mode it slerps
 * toward value, and within 1 degree it starts stoprot, which spins for 2 seconds, lowers value by
 * 90 and resumes targeting, e.g. -90 then -180. handleScale is true only for the first 1.5 s of
 * each spin.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class glovesObs : MonoBehaviour
{
    public bool rotate = true;
    public bool handleScale = true;
    int value = -90;
    public float speed = -60f;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (rotate)
        {

            Quaternion targetRotation = Quaternion.Euler(0, value, 0);
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, 3 * Time.deltaTime);

            if (Quaternion.Angle(transform.rotation, targetRotation) < 1)
            {
                StartCoroutine(stoprot());
            }
        }
        else
        {
            Vector3 rotvec = new Vector3(0f, speed * Time.deltaTime, 0f);
            transform.Rotate(rotvec);
        }
    }
    IEnumerator stoprot()
    {
        handleScale = true;
        rotate = false;
        yield return new WaitForSeconds(1.5f);
        handleScale = false;
        yield return new WaitForSeconds(0.5f);
        value -= 90;
        rotate = true;
    }
}
