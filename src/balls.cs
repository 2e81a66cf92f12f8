/*
 * Handles two kinds of ball, chosen by controller. A controller ball gets a random colour. When it
 * hits a Rigidbody tagged enemy, it freezes that body and half a second later drives it down with
 * an impulse. Any other ball snaps to a fixed local height 0.7 s after touching a Player or AI
 * object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class balls : MonoBehaviour
{
    Rigidbody rb;
    MeshRenderer rend;
    Color randomColor;
    BoxCollider colls;
    public bool controller = true;
    Vector3 newPos;
    // Start is called before the first frame update
    void Start()
    {
        newPos = new Vector3(this.transform.localPosition.x, -0.2558731f, this.transform.localPosition.z);
        if (controller)
        {
            StartCoroutine(startFunc());
            rend = transform.GetChild(0).GetComponent<MeshRenderer>();
            randomColor = new Color(Random.value, Random.value, Random.value, 1.0f);
            rend.material.color = randomColor;
        }
    }
    IEnumerator startFunc()
    {
        // The collider is a trigger for one second, at spawn and again after each hit, so it
        // passes through objects meanwhile.
        colls = GetComponent<BoxCollider>();
        colls.isTrigger = true;
        yield return new WaitForSeconds(1.0f);
        colls.isTrigger = false;
    }
    IEnumerator StopBall(Rigidbody rb)
    {
        yield return new WaitForSeconds(0.5f);
        rb.isKinematic = false;
        rb.AddForce(Vector3.down * 150f, ForceMode.Impulse);
    }
    void Move()
    {
        this.transform.localPosition = newPos;
    }
    private void OnCollisionEnter(Collision collision)
    {
        if (controller)
        {
            if (collision.gameObject.tag == "enemy" && collision.transform.GetComponent<Rigidbody>() != null)
            {
                rb = collision.transform.GetComponent<Rigidbody>();
                // Kinematic holds the body still until StopBall turns physics back on and applies
                // the 150 impulse.
                rb.isKinematic = true;
                StartCoroutine(StopBall(rb));
                StartCoroutine(startFunc());
            }
        }
        else
        {
            if (collision.gameObject.tag == "Player" || collision.gameObject.tag == "AI")
            {
                Invoke("Move", 0.7f);
            }
        }
    }
}
