using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the round's state. It sits on the finish line's trigger and counts each runner of
/// playerList that gets home; the round ends when all but one are home.
/// </summary>
public class gamemanager : MonoBehaviour
{
    public static gamemanager Instance;
    public static bool levelRepeat;
    public static int destroyObject;
    public static int killedno;
    public bool gameStart;
    public bool rotate;
    // Runners are held until the camera releases them.
    public bool dontmove = true;
    public int winPos;
    public List<GameObject> playerList = new List<GameObject>();
    public List<string> randomNames = new List<string>();
    // Spline percents of the checkpoints; a hazard named "N" respawns at respawnPos[N-1].
    public float[] respawnPos;

    private void Awake()
    {
        Instance = this;
    }

    private void OnTriggerEnter(Collider other)
    {
        // A runner that arrives after the round has ended is not counted.
        if (!playerList.Contains(other.gameObject) || winPos >= playerList.Count - 1)
        {
            return;
        }
        winPos++;
        if (other.GetComponent<playerScript>())
        {
            rotate = true;
        }
        if (winPos == playerList.Count - 1)
        {
            if (rotate)
            {
                canvasmanager.Instance.EliminatedTextMethod();
                killedno++;
            }
            else
            {
                canvasmanager.Instance.failPanel.SetActive(true);
            }
        }
    }
}
