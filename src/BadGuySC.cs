/*
 * Controls a basic enemy that faces the object named Player, unless dontRotate is set, and pushes
 * forward with frame-scaled force. When HealthSC.DesiredHealth drops to zero or below, it plays
 * one explosion sound, holds Animator State 2 and hides the health bar. It then counts down
 * Dieanimtimer to spawn drops and DieTimer to destroy itself. Destruction detaches the trail, adds
 * 100 to ScoreSC on the main camera and, for the tutorial variant, reports the kill to TutorialSC.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BadGuySC : MonoBehaviour
{
    public float Speed;


    public float AnimChangeTimer;
    public float MaxAnimChangeTimer;

    public float DieTimer;

    public float Dieanimtimer;

    private Rigidbody2D RB;

    private GameObject Player;

    private GameObject HealthBar;

    public bool Dead;

    public bool StartAnimTimer;

    public bool StartDieTimer;

    public GameObject ExplosionSound;

    public GameObject Trail;

    public bool Tutorial;

    public bool Endless;

    public List<GameObject> Palat;

    public GameObject Pala1;
    public GameObject Pala2;
    public GameObject Pala3;
    public GameObject Pala4;

    public bool dontRotate;

    bool ded;

    // Start is called before the first frame update
    void Start()
    {
        RB = GetComponent<Rigidbody2D>();
        Player = GameObject.Find("Player");
        HealthBar = transform.Find("Healthbar").gameObject;
    }

    // Update is called once per frame
    void Update()
    {
        if (Player == null)
        {
            return;
        }
        // With dontRotate the enemy keeps its current facing, but thrust below still pushes along
        // transform.up.
        if (!dontRotate)
        {
            Vector3 targetOffset = Player.transform.position - transform.position;

            float angle = Mathf.Atan2(targetOffset.x, targetOffset.y) * Mathf.Rad2Deg;

            Quaternion q = Quaternion.AngleAxis(-angle, Vector3.forward);
            transform.rotation = q;
        }

        // Scaling by deltaTime makes Speed a per-second force. The timeScale check skips the push
        // entirely while the game is paused.
        if (Time.timeScale != 0)
        {
            RB.AddForce(transform.up * Speed * Time.deltaTime);
        }
        

        HealthBar.transform.rotation = Quaternion.Euler(0, 0, 0);

        if (GetComponent<HealthSC>().DesiredHealth <= 0)
        {
            // ded keeps the explosion sound to one instance, while State 2 and the hidden health
            // bar are reapplied every frame after death.
            if(!ded)
            {
                Instantiate(ExplosionSound, transform.position, Quaternion.identity);
                ded = true;
            }
                GetComponent<Animator>().SetInteger("State", 2);
            StartDieTimer = true;

            HealthBar.transform.localScale = Vector3.zero;
        }


        if (GetComponent<Animator>().GetInteger("State") == 1)
        {
            StartAnimTimer = true;
        }
        if(StartAnimTimer)
        {
            AnimChangeTimer -= Time.deltaTime;
        }

        // This reset to State 0 can fire while dying, but the death check above sets State 2 again
        // on the next frame.
        if(AnimChangeTimer <= 0)
        {
            GetComponent<Animator>().SetInteger("State", 0);
            AnimChangeTimer = MaxAnimChangeTimer;
            StartAnimTimer = false;
        }

        if(StartDieTimer)
        {
            Dieanimtimer -= Time.deltaTime;
            if (Dieanimtimer <= 0)
            {
                // In these scenes i always yields one of four drops. j ranges 0 to 5, with 4 and 5
                // spawning nothing, so a second drop has a 4-in-6 chance.
                if (SceneManager.GetActiveScene().name == "EndlessMode" || SceneManager.GetActiveScene().name == "Lvl6")
                {
                    int i = Random.Range(0, 4);
                    if (i == 0)
                        Instantiate(Pala1, transform.position, Quaternion.identity);
                    if (i == 1)
                        Instantiate(Pala2, transform.position, Quaternion.identity);
                    if (i == 2)
                        Instantiate(Pala3, transform.position, Quaternion.identity);
                    if (i == 3)
                        Instantiate(Pala4, transform.position, Quaternion.identity);

                    int j = Random.Range(0, 6);
                    if (j == 0)
                        Instantiate(Pala1, transform.position, Quaternion.identity);
                    if (j == 1)
                        Instantiate(Pala2, transform.position, Quaternion.identity);
                    if (j == 2)
                        Instantiate(Pala3, transform.position, Quaternion.identity);
                    if (j == 3)
                        Instantiate(Pala4, transform.position, Quaternion.identity);
                }
                else
                {
                    for (int i = 0; i < Palat.Count; i++)
                    {
                        Instantiate(Palat[i], transform.position, Quaternion.identity);
                    }
                }
                // Setting Dieanimtimer to 1000 stops the drops from respawning during whatever is
                // left of DieTimer.
                Dieanimtimer = 1000;
            }
            DieTimer -= Time.deltaTime;
        }

        // DieTimer only falls after death, so a nonpositive inspector value destroys the enemy on
        // its first frame. Destroy is deferred to the end of the frame, so the score line after it
        // still runs.
        if(DieTimer <= 0)
        {
            if (Tutorial)
            {
                GameObject.Find("TutorialCanvas").GetComponent<TutorialSC>().WormKilled = true;
            }

            Trail.transform.parent = null;
            Destroy(gameObject);
            Camera.main.GetComponent<ScoreSC>().Score += 100;
        }
    }
}
