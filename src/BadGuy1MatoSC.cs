/*
 * Drives a worm enemy whose head steers by force toward the object named Player, while its tail
 * segments follow a separate sequence. The sequence starts when HealthSC.DesiredHealth reaches
 * zero. The tail is frozen and one segment at a time gets Animator State 2, spaced by
 * MaxExplosionDelay. Once every segment has gone, DieTimer runs out and the segments are parented
 * to the head and flagged AlmostDead. Every DieSpeed seconds the front segment is then marked Dead
 * and dropped from the list, and the head destroys itself once the list is empty. Hurt plays State
 * 1 on the head for AnimTimer seconds and forwards the hit to each segment's TailScript.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BadGuy1MatoSC : MonoBehaviour
{
    public float Speed;

    public float DieTimer;

    public float ExplosionDelay;

    public float MaxExplosionDelay;

    private Rigidbody2D RB;

    private GameObject Player;

    private GameObject HealthBar;

    public bool Dead;

    public bool StartDieTimer;

    public bool DoOnce;

    public bool StartDying;

    public GameObject ExplosionSound;

    public GameObject Tail;

    public bool TutorialWorm;
    public List<GameObject> Tailparts;

    public List<GameObject> TailPartsToChild;

    public float DieSpeed;

    private float MaxDieSpeed;

    private int index;

    public float AnimTimer;
    private float MaxAnimTimer;

    private bool AnimTimerON;

    private int i;
    // Start is called before the first frame update
    void Start()
    {
        // The inspector values are kept here so the Hurt animation timer and the tail-removal
        // interval can be restored after each use.
        MaxAnimTimer = AnimTimer;

        MaxDieSpeed = DieSpeed;
        RB = GetComponent<Rigidbody2D>();
        Player = GameObject.Find("Player");
        HealthBar = transform.Find("Healthbar").gameObject;
        // Both fields now refer to the same list object, so every later change to Tailparts is
        // also seen through TailPartsToChild.
        TailPartsToChild = Tailparts;
    }

    // Update is called once per frame
    void Update()
    {
        // Set by Hurt. It holds Animator State 1 for AnimTimer seconds, then returns to State 0
        // and rearms the timer.
        if(AnimTimerON)
        {
            if(AnimTimer > 0)
            {
                AnimTimer -= Time.deltaTime;
            }
            else
            {
                AnimTimerON = false;
                GetComponent<Animator>().SetInteger("State", 0);
                AnimTimer = MaxAnimTimer;
            }
        }

        if(!StartDying)
        {
            // Atan2(x, y) measures the angle clockwise from straight up, and negating it for a
            // Z-axis rotation turns transform.up toward the target. For a Player directly to the
            // right, the offset is (1,0), atan2 gives 90° and the rotation is -90°, so up points
            // along +x.
            Vector3 targetOffset = Player.transform.position - transform.position;

            float angle = Mathf.Atan2(targetOffset.x, targetOffset.y) * Mathf.Rad2Deg;

            Quaternion q = Quaternion.AngleAxis(-angle, Vector3.forward);
            transform.rotation = q;

            RB.AddForce(transform.up * Speed);

            // Resets the health bar to world-aligned each frame, so it does not spin with the
            // head.
            HealthBar.transform.rotation = Quaternion.Euler(0, 0, 0);

            if(GetComponent<HealthSC>().DesiredHealth <= 0)
            {
                // DoOnce limits the explosion sound to one instance even though this health check
                // repeats every frame until StartDying.
                if(!DoOnce)
                {
                    Instantiate(ExplosionSound, transform.position, Quaternion.identity);
                    DoOnce = true;
                }
                StartDieTimer = true;

                HealthBar.transform.localScale = Vector3.zero;




            }
        }


        if (StartDieTimer)
        {
            // Zeroes every segment's velocity every frame while dying, so the segments stay put
            // during the staggered explosions.
            for (int j = 0; j < Tailparts.Count; j++)
            {
                Tailparts[j].GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            }

            ExplosionDelay -= Time.deltaTime;
            // Each frame advances only one segment. With 3 segments and MaxExplosionDelay 0.2, the
            // last one changes state about 0.6 s after the first, and DieTimer only starts falling
            // after that.
            if (i < Tailparts.Count && ExplosionDelay <= 0)
            {
                Tailparts[i].GetComponent<Animator>().SetInteger("State", 2);
                i++;
                ExplosionDelay = MaxExplosionDelay;
            }
            else if(i >= Tailparts.Count)
            {
                DieTimer -= Time.deltaTime;
            }



            GetComponent<Animator>().SetInteger("State", 2);
        }

        if(DieTimer <= 0)
        {
            if (TutorialWorm)
            {
                GameObject.Find("TutorialCanvas").GetComponent<TutorialSC>().WormKilled = true;
            }


            // The guard makes this block and the +5 score run on one frame only, because
            // StartDying is set right after and never cleared.
            if (!StartDying)
            {

                // Here index is still 0, so the loop runs at most Tailparts.Count times. Each pass
                // parents the front segment to the head and rotates it to the back of the list,
                // and after a full pass the original order is back.
                while (Tailparts[0].gameObject.transform.parent != gameObject && index < Tailparts.Count)
                {
                    index++;
                    Tailparts[0].transform.parent = gameObject.transform;

                    Tailparts.Insert(Tailparts.Count, Tailparts[0]);
                    Tailparts.RemoveAt(0);

                    print("One more");
                }
                Camera.main.GetComponent<ScoreSC>().Score += 5;
            }
            StartDying = true;
        }

        // From here on, index is reused as a plain loop counter and ends equal to the list count.
        if (StartDying)
        {
            index = 0;
            while(index < Tailparts.Count)
            {
                Tailparts[index].GetComponent<TailScript>().AlmostDead = true;
                Tailparts[index].GetComponent<Rigidbody2D>().velocity = Vector3.zero;
                index++;
            }


            GetComponent<Rigidbody2D>().velocity = Vector3.zero;

            // Every MaxDieSpeed seconds the front segment is marked Dead and removed. For example,
            // 4 segments with DieSpeed 0.5 destroy the head about 2.5 s later, on the tick after
            // the last removal.
            if(DieSpeed > 0)
            {
                DieSpeed -= Time.deltaTime;
            }
            else
            { 
                Tailparts = TailPartsToChild;
                DieSpeed = MaxDieSpeed;
                GetComponent<SpriteRenderer>().enabled = false;
                if (Tailparts.Count > 0)
                {
                    Tailparts[0].GetComponent<TailScript>().Dead = true;
                    Tailparts.Remove(Tailparts[0]);
                }
                else
                {
                    Destroy(gameObject);
                }
            }
        }

    }


    private void OnCollisionEnter2D(Collision2D collision)
    {
        if(collision.gameObject.tag == "Bullet")
        {
            Hurt();
        }
    }


    /// <summary>
    /// Can be called by other scripts, not only by bullet collisions. Each call restarts the visual
    /// hurt state but changes no health here.
    /// </summary>
    public void Hurt()
    {
        GetComponent<Animator>().SetInteger("State", 1);
        AnimTimerON = true;

        for (int i = 0; i < Tailparts.Count; i++)
        {
            Tailparts[i].GetComponent<TailScript>().Hurt();
        }

    }
}
