using Dreamteck.Splines;
using UnityEngine;

/// <summary>
/// The player's runner. It moves along its spline only while the runners are released and the
/// screen is held.
/// </summary>
public class playerScript : MonoBehaviour
{
    SplineFollower sF;

    void Awake()
    {
        sF = GetComponent<SplineFollower>();
    }

    void Update()
    {
        sF.enabled = !gamemanager.Instance.dontmove && Input.GetMouseButton(0);
    }
}
