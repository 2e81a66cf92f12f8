/*
 * Drops the object in local Y to valueY, raises it back to its start at double speed, then
 * disables the component, so it runs exactly one cycle.
 */
using UnityEngine;

public class DropStones : MonoBehaviour
{
    public float valueY;
    float speed = 10f;
    Vector3 newPos;
    Vector3 startPos;
    bool down;

    private void Start()
    {
        startPos = transform.localPosition;
        newPos = new Vector3(transform.localPosition.x,valueY, transform.localPosition.z);
        down = true;
    }
    // Update is called once per frame
    void Update()
    {
        if(down)
        {
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, newPos, speed * Time.deltaTime);
            // A 0.1 threshold ends each leg; with speed 10 the fall covers 10 units per second and
            // the rise 20.
            if(Vector3.Distance(transform.localPosition, newPos) < 0.1f)
            {
                down = false;
            }
        }
        else
        {
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, startPos, speed * 2 * Time.deltaTime);
            if (Vector3.Distance(transform.localPosition, startPos) < 0.1f)
            {

                enabled = false;

            }
        }
    }
}
