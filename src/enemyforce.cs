using UnityEngine;

/// <summary>
/// Knocks the eliminated runner out of the race, up and backwards.
/// </summary>
public class enemyforce : MonoBehaviour
{
    public void looseMethod()
    {
        Rigidbody rb = GetComponent<Rigidbody>();
        rb.isKinematic = false;
        rb.AddForce((Vector3.up - transform.forward) * 10f, ForceMode.Impulse);
    }
}
