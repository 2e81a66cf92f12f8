/*
 * Controls an AI runner moved along a Dreamteck spline by a SplineFollower, started and stopped by
 * enabling or disabling the follower. Update halts it when an enemy-tagged object is within 3
 * units ahead and resumes it when the way is clear. It ends the race once when loose is set or
 * winPos reaches the last place. Public methods switch ladder, crawl, crouch, jump and swim modes
 * through flags and Animator bools. Enemy triggers and LaserMethod send the runner back to a
 * spline percent from respawnPos after two seconds, with dontMove, wait and hit holding Update off
 * meanwhile.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dreamteck.Splines;

public class enemyscript : MonoBehaviour
{
    public SplineFollower sF;
    private Animator aiAnim;
    public Transform rayPos;
    bool hit;
    bool wait;
    double respawnCount;
    string countname;
    bool start;
    bool swim;
    GameObject smokeEffect;
    bool over;
    bool crouch;
    public bool loose;
    public bool dontMove;
    public bool jump;
    public bool ladder;
    public bool crawl;
    public Transform crownPos;
    Rigidbody rb;
    public float orgOffset = 6.02f;
    public float startOffset = 5.52f;

    // Start is called before the first frame update
    void Start()
    {
        // An int Random.Range excludes 9, so the index is 0 to 8 and the shared list needs at
        // least nine names; the chosen entry is removed from it.
        int randinx = Random.Range(0, 9);
        this.transform.name = gamemanager.Instance.randomNames[randinx];
        gamemanager.Instance.randomNames.Remove(gamemanager.Instance.randomNames[randinx]);
        // Child 0 must carry the Animator and child 1 the smoke effect.
        aiAnim = transform.GetChild(0).GetComponent<Animator>();
        sF = GetComponent<SplineFollower>();
        // The follower starts off; Update enables it on the first frame that gameStart is true.
        sF.enabled = false;
        smokeEffect = transform.GetChild(1).gameObject;
        smokeEffect.SetActive(false);
        rb = GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {
        if (!dontMove)
        {
            if (!over)
            {
                // Finishing stores this runner's sibling index in the static destroyObject, which
                // canvasmanager reads on a level repeat; over makes this branch run once.
                if (gamemanager.Instance.winPos >= gamemanager.Instance.playerList.Count - 1 || loose)
                {
                    over = true;
                    sF.enabled = false;
                    smokeEffect.SetActive(false);
                    aiAnim.SetBool("loose", true);
                    gamemanager.destroyObject = this.transform.GetSiblingIndex();
                    print(gamemanager.destroyObject);
                    return;
                }
                if (gamemanager.Instance.gameStart)
                {
                    if (!start)
                    {
                        
                        start = true;
                        sF.enabled = true;
                        aiAnim.SetBool("run", false);
                    }

                    // While wait is set the look-ahead is skipped, so the ray cannot restart a
                    // runner during RandomStop or a pending respawn.
                    if (!wait)
                    {
                        RaycastHit Hit;
                        // Casts from rayPos along the facing direction; a hit tagged enemy stops
                        // the follower and picks an idle for the current mode, with ladder and
                        // crawl freezing the Animator instead.
                        if (Physics.Raycast(rayPos.position, transform.forward, out Hit, 3f))
                        {
                            if (Hit.collider.gameObject.tag == "enemy")
                            {
                                if (crouch)
                                {
                                    aiAnim.SetBool("crouch", true);
                                }
                                if (swim)
                                {
                                    aiAnim.SetBool("stay", true);
                                }
                                else if (ladder)
                                {
                                    aiAnim.enabled = false;
                                }
                                else if (crawl)
                                {
                                    aiAnim.enabled = false;
                                }
                                else
                                {
                                    aiAnim.SetBool("run", false);
                                }
                                smokeEffect.SetActive(false);
                                sF.enabled = false;
                            }
                        }
                        else
                        {
                            // With nothing in range movement resumes, and smoke shows only when
                            // not crawling or on a ladder.
                            if (crouch)
                            {
                                aiAnim.SetBool("crouch", false);
                            }
                            if (swim)
                            {
                                aiAnim.SetBool("stay", false);
                            }
                            else if (ladder)
                            {
                                aiAnim.enabled = true;
                            }
                            else if (crawl)
                            {
                                aiAnim.enabled = true;
                            }
                            else
                            {
                                aiAnim.SetBool("up", false);
                                aiAnim.SetBool("run", true);
                            }
                            sF.enabled = true;
                            if (!crawl && !ladder)
                            {
                                smokeEffect.SetActive(true);
                            }
                        }
                    }
                }
            }
        }
        else
        {
            // While dontMove is set the follower is held off, except during a jump, when
            // JumpMethod keeps it on to carry the runner forward.
            if (!jump)
            {
                sF.enabled = false;
            }
        }
    }

    //Ladder animations and functions
    public void LadderStart()
    {
        ladder = true;
        // Stops the follower from setting Y rotation while on the ladder; LadderExit turns it back
        // on.
        sF.motion.applyRotationY = false;
        aiAnim.SetBool("ladder", true);
    }
    public void LadderExit()
    {
        aiAnim.enabled = true;
        ladder = false;
        aiAnim.SetBool("up", true);
        aiAnim.SetBool("ladderdie", false);
        aiAnim.SetBool("ladder", false);
        sF.followSpeed = 10f;
        sF.motion.applyRotationY = true;
    }

    //Animation speed for different animations
    public void animSpeed()
    {
        // Animation runs faster while spline speed drops to 4; animSlow restores speed 1 and 9.9.
        aiAnim.speed = 1.5f;
        sF.followSpeed = 4f;
    }
    public void animSlow()
    {
        aiAnim.speed = 1f;
        sF.followSpeed = 9.9f;
    }
    public void CrouchStartMethod()
    {
        aiAnim.SetBool("restart", false);
        crouch = true;
    }
    public void CrouchEndMethod()
    {
        aiAnim.SetBool("restart", true);
        crouch = false;
    }

    //Crawling animations and function
    public void CrawlMethodStart()
    {
        aiAnim.SetBool("crawl", true);
        smokeEffect.SetActive(false);
        crawl = true;
        sF.followSpeed = 4f;
    }
    public void CrawlMethodEnd()
    {
        aiAnim.SetBool("crawl", false);
        smokeEffect.SetActive(false);
        crawl = false;
        sF.followSpeed = 10f;
    }

    //Jump animations and functions
    public void JumpMethod()
    {
        // The upward impulse of 15 lifts the body while the follower runs at 7.2; JumpExitMethod
        // turns it off and clears both flags, after which Update re-enables it if the way ahead is
        // clear.
        rb.AddForce(Vector3.up * 15f, ForceMode.Impulse);
        sF.followSpeed = 7.2f;
        sF.enabled = true;
        dontMove = true;
        jump = true;
    }
    public void JumpExitMethod()
    {
        sF.followSpeed = 9.9f;
        sF.enabled = false;
        dontMove = false;
        jump = false;
    }
    public void JumpStartAnim()
    {
        aiAnim.SetBool("jump", true);
        smokeEffect.SetActive(false);
    }
    public void JumpEndAnim()
    {
        aiAnim.SetBool("jump", false);
        aiAnim.SetBool("run", false);
    }

    //Obstacle random animations and functions
    public void RandomStop()
    {

        sF.enabled = false;
        // wait keeps the look-ahead from restarting the follower until StopMoving ends after a
        // random 1 to 2.5 seconds.
        wait = true;
        aiAnim.SetBool("run", false);
        smokeEffect.SetActive(false);
        StartCoroutine(StopMoving());
    }
    IEnumerator StopMoving()
    {
        float randomstop = Random.Range(1f, 2.5f);
        yield return new WaitForSeconds(randomstop);
        sF.enabled = true;
        aiAnim.SetBool("run", true);
        smokeEffect.SetActive(true);
        wait = false;
    }
    //Respawn animations and functions
    IEnumerator respawn()
    {
        yield return new WaitForSeconds(2.0f);
        if (swim)
        {
            sF.motion.offset = new Vector2(sF.motion.offset.x, orgOffset);
            sF.followSpeed = 10f;
            aiAnim.SetBool("die", false);
            aiAnim.SetBool("run", false);
            aiAnim.SetBool("swim", false);
            swim = false;
            sF.enabled = true;
        }
        else if (crouch)
        {
            crouch = false;
            aiAnim.SetBool("restart", true);
            aiAnim.SetBool("run", false);
            aiAnim.SetBool("push", false);
        }
        else
        {
            aiAnim.SetBool("ladderdie", false);
            aiAnim.SetBool("run", false);
            aiAnim.SetBool("push", false);
            aiAnim.SetBool("die", false);
        }
        // The runner is placed at the spline point for the stored percent and the follower is set
        // to the same percent, so it resumes from there.
        transform.position = sF.EvaluatePosition(respawnCount, false);
        sF.SetPercent(respawnCount, false);
        print(int.Parse(countname));
        hit = false;
        wait = false;
        dontMove = false;
    }

    //Laser activation For Animation and Respawn
    public void LaserMethod(Transform other)
    {
        smokeEffect.SetActive(false);
        // hit blocks OnTriggerEnter from starting a second respawn while this one is pending.
        // dontMove and wait hold the runner still. respawn clears all three.
        dontMove = true;
        wait = true;
        hit = true;
        aiAnim.SetBool("die", true);
        countname = other.gameObject.name;
        // Object names act as 1-based indexes into respawnPos, e.g. an object named 3 selects
        // respawnPos[2]; a name that is not a number makes int.Parse throw.
        respawnCount = gamemanager.Instance.respawnPos[int.Parse(countname) - 1];
        sF.enabled = false;
        StartCoroutine(respawn());
    }
    private void OnTriggerEnter(Collider other)
    {
        // Any enemy-tagged trigger halts the runner and picks a reaction by mode; jump takes
        // precedence over swim and crouch, and the plain case plays die.
        if (other.gameObject.tag == "enemy" && !hit)
        {
            dontMove = true;
            wait = true;
            aiAnim.SetBool("run", false);
            smokeEffect.SetActive(false);
            hit = true;
            // Ladder and crawl are cleared with the Animator re-enabled, since the look-ahead may
            // have disabled it.
            if (ladder)
            {
                aiAnim.enabled = true;
                aiAnim.SetBool("ladder", false);
                aiAnim.SetBool("ladderdie", true);
                sF.followSpeed = 10f;
                sF.motion.applyRotationY = true;
                ladder = false;
            }
            if (crawl)
            {
                crawl = false;
                aiAnim.enabled = true;
                aiAnim.SetBool("crawl", false);
                aiAnim.SetBool("push", true);
            }
            if (jump)
            {
                aiAnim.SetBool("push", true);
                aiAnim.SetBool("jump", false);
                sF.followSpeed = 9.9f;
            }
            else if (swim)
            {
                aiAnim.SetBool("die", true);
            }
            else if (crouch)
            {
                aiAnim.SetBool("restart", true);
                aiAnim.SetBool("run", false);
                aiAnim.SetBool("push", false);
                crouch = false;
            }
            else
            {
                aiAnim.SetBool("die", true);
            }
            countname = other.gameObject.name;
            respawnCount = gamemanager.Instance.respawnPos[int.Parse(countname) - 1];
            sF.enabled = false;
            StartCoroutine(respawn());
        }
        // These tags set water mode, speed 5 with startOffset in water and speed 10 with orgOffset
        // on land; they are checked even when a hit is pending.
        if (other.gameObject.tag == "swim")
        {
            swim = true;
            aiAnim.SetBool("swim", true);
            sF.followSpeed = 5f;
            sF.motion.offset = new Vector2(sF.motion.offset.x, startOffset);
        }
        if (other.gameObject.tag == "run")
        {
            swim = false;
            aiAnim.SetBool("swim", false);
            sF.followSpeed = 10f;
            sF.motion.offset = new Vector2(sF.motion.offset.x, orgOffset);
        }
    }
}
