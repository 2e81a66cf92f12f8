/*
 * While the game runs, bobs this object's children one at a time. The current child rises 1 unit
 * in local Y and returns, then the next child takes its turn, wrapping to the first after the
 * last.
 */
using System.Collections.Generic;
using UnityEngine;

public class crowd : MonoBehaviour
{
    public float speed = 7f;
    int childno;
    /// <summary>
    /// Holds the current child's two targets, index 0 raised and index 1 at rest; listno picks
    /// which one is being chased.
    /// </summary>
    List<Vector3> movelist = new List<Vector3>();
    int listno;
    Vector3 newpos, oldpos;

    // Start is called before the first frame update
    void Start()
    {
        newpos = new Vector3(this.transform.GetChild(childno).localPosition.x, this.transform.GetChild(childno).localPosition.y + 1f, this.transform.GetChild(childno).localPosition.z);
        oldpos = this.transform.GetChild(childno).localPosition;
        movelist.Add(newpos);
        movelist.Add(oldpos);
    }

    void Update()
    {
        if (gamemanager.Instance.gameStart)
        {
            this.transform.GetChild(childno).localPosition = Vector3.MoveTowards(this.transform.GetChild(childno).localPosition, movelist[listno], speed * Time.deltaTime);

            // A 0.001 threshold marks arrival; after the return leg, the next child's targets are
            // rebuilt from its position at that moment.
            if (Vector3.Distance(this.transform.GetChild(childno).localPosition, movelist[listno]) < 0.001f)
            {
                if (listno == 0)
                    listno = 1;
                else
                {
                    listno = 0;
                    if (childno < this.transform.childCount - 1)
                    {
                        childno += 1;
                    }
                    else
                    {
                        childno = 0;
                    }
                    newpos = new Vector3(this.transform.GetChild(childno).localPosition.x, this.transform.GetChild(childno).localPosition.y + 1f, this.transform.GetChild(childno).localPosition.z);
                    oldpos = this.transform.GetChild(childno).localPosition;
                    movelist.Clear();
                    movelist.Add(newpos);
                    movelist.Add(oldpos);
                }
            }
        }
    }
}
