/*
 * Moves the camera each LateUpdate in one of three modes chosen from gamemanager state. It either
 * follows the player at a fixed offset or hands over to nextCamera. Once winPos reaches the last
 * place in playerList it circles the player. While rotate is set it runs a timed fly-in to
 * cameraRotate, then settles at lastPos and opens the win panel.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    [Range(0.1f, 1)]
    public float Smooth = 0.5f;

    public Transform Player;
    public Transform nextCamera;
    public Transform cameraRotate;
    public Transform lastPos;

    Vector3 _cameraoffset;
    public bool move;
    public float cameraMoveSpeed = 0.1f;
    float timer;
    public bool mainCamera;

    void Start()
    {
        // The offset is taken once, so following keeps the spacing the scene starts with.
        _cameraoffset = transform.position - Player.transform.position;
    }
    void LateUpdate()
    {
        if (!gamemanager.Instance.rotate)
        {
            if (gamemanager.Instance.winPos < gamemanager.Instance.playerList.Count - 1)
            {
                if (!move)
                {
                    Vector3 newPos = Player.transform.position + _cameraoffset;

                    // A fixed Slerp factor covers a share of the remaining gap each frame, e.g.
                    // Smooth 0.5 halves it.
                    transform.position = Vector3.Slerp(transform.position, newPos, Smooth);

                }
                else
                {
                    transform.position = Vector3.Slerp(transform.position, nextCamera.position, cameraMoveSpeed);
                    transform.rotation = Quaternion.Slerp(transform.rotation, nextCamera.rotation, cameraMoveSpeed);

                    float distance = Vector3.Distance(transform.position, nextCamera.position);
                    // Within 0.1 units the target camera object is enabled and this one disabled,
                    // which ends these updates; only the camera flagged mainCamera starts the game
                    // and shows the UI panel.
                    if (distance < 0.1f)
                    {
                        nextCamera.gameObject.SetActive(true);
                        this.gameObject.SetActive(false);
                        print("changecamera!!");
                        if(mainCamera)
                        {
                            gamemanager.Instance.gameStart = true;
                            canvasmanager.Instance.uIPanel.SetActive(true);
                        }
                    }
                    else
                    {
                        // Between 0.1 and 0.6 units the lock set by MoveCamera is released just
                        // before the handover.
                        if (distance < 0.6f)
                            gamemanager.Instance.dontmove = false;
                    }
                }
            }
            else
            {
                // It closes in only while farther than 10 units, orbiting at 45 degrees per second
                // while facing the player.
                if (Vector3.Distance(transform.position, Player.position) > 10f)
                {
                    transform.position = Vector3.MoveTowards(transform.position, Player.position, 2.5f * Time.deltaTime);
                    transform.RotateAround(Player.transform.position, Vector3.up, -45 * Time.deltaTime);
                    transform.LookAt(Player);
                }
            }
        }
        else
        {
            // timer stops growing after 3 s: up to 1.8 s the move runs at 10 units/s and up to 3 s
            // at 9, then it slerps to lastPos.
            if (timer < 1.8f)
            {
                transform.position = Vector3.MoveTowards(transform.position, cameraRotate.position, 10f * Time.deltaTime);
                transform.LookAt(Player);
                timer += Time.deltaTime;
            }
            else
            {
                if (timer < 3f)
                {
                    transform.position = Vector3.MoveTowards(transform.position, cameraRotate.position, 9f * Time.deltaTime);
                    transform.LookAt(Player);
                    timer += Time.deltaTime;
                }
                else
                {
                    transform.position = Vector3.Slerp(transform.position, lastPos.position, cameraMoveSpeed * 2);
                    transform.rotation = Quaternion.Slerp(transform.rotation, lastPos.rotation, cameraMoveSpeed * 2);
                    if (Vector3.Distance(transform.position, lastPos.position) < 3f)
                    {
                        canvasmanager.Instance.winPanel.SetActive(true);
                    }
                }
                SystemCaller.Instance.DisplayADNotify("1");
            }
        }
    }
    public void MoveCamera()
    {
        move = true;
        gamemanager.Instance.dontmove = true;
    }
}
