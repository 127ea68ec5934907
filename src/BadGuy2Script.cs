/*
 * Controls a flying enemy that turns smoothly toward the object named Player and pushes forward
 * with frame-scaled force. While Player is inside its trigger and Reload has expired, it switches
 * to Animator State 2 and fires once Shoottimer runs down. Every ShotsTillTrash-th shot, up to
 * maxtotalTrash times, flags the bullet's LaserSC to spawn trash. Die starts the death sequence.
 * AnimDieTimer spawns the drop prefabs once, and DieTimer destroys the object. EndlessMode and
 * Lvl6 use random drops instead of all five.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class BadGuy2Script : MonoBehaviour
{
    public bool targetvisible;

    public bool StartAnimTimer;

    public bool StartShoottimer;

    public bool DoOnce;

    public float Speed;

    public float Rotspeed;

    public float Reload;

    public float MaxReload;

    public float BulletSpeed;

    public float BulletDamage;

    public float AnimChangeTimer;
    public float MaxAnimChangeTimer;

    public float Shoottimer;

    public float MaxShoottimer;

    public float DieTimer;

    public float AnimDieTimer;

    private Rigidbody2D RB;

    private GameObject Player;

    private GameObject HealthBar;

    public GameObject BulletPos;

    public GameObject Bullet;

    public GameObject Pala1;
    public GameObject Pala2;
    public GameObject Pala3;
    public GameObject Pala4;
    public GameObject Pala5;

    public bool StartDieTimer;

    private float MaxDieTimer;

    public int ShotsTillTrash;

    public int totalTrash;

    public int maxtotalTrash;

    private int TrashOnesCounter;

    // Start is called before the first frame update
    void Start()
    {
        RB = GetComponent<Rigidbody2D>();
        Player = GameObject.Find("Player");
        HealthBar = transform.Find("Healthbar").gameObject;
        // Zeroing DieTimer keeps the countdown below idle until Die restores it from the stored
        // inspector value.
        MaxDieTimer = DieTimer;
        DieTimer = 0;
    }

    // Update is called once per frame
    void Update()
    {
        if (Player == null)
        {
            return; 
        }
        Vector3 targetOffset = Player.transform.position - transform.position;

        float angle = Mathf.Atan2(targetOffset.x, targetOffset.y) * Mathf.Rad2Deg;

        Quaternion q = Quaternion.AngleAxis(-angle, Vector3.forward);
        // Lerp by Rotspeed * deltaTime eases the turn each frame rather than snapping. A factor of
        // 1 or more reaches the target in one frame.
        transform.rotation = Quaternion.Lerp(transform.rotation, q, Rotspeed * Time.deltaTime);
        if (Time.timeScale != 0)
        {
            RB.AddForce(transform.up * Speed * Time.deltaTime);
        }

        HealthBar.transform.rotation = Quaternion.Euler(0, 0, 0);

        
        Reload -= Time.deltaTime;
        if (targetvisible && Reload <= 0 && !StartDieTimer)
        {
            GetComponent<Animator>().SetInteger("State", 2);
            StartShoottimer = true;
        }

        if (StartShoottimer)
        {
            Shoottimer -= Time.deltaTime;
        }

        // Shoottimer holds at its last value unless StartShoottimer is set, so this fires once per
        // shot window; a dying enemy holds fire so the death animation state stays.
        if(Shoottimer <= 0 && !StartDieTimer)
        {
            GameObject B =  Instantiate(Bullet, BulletPos.transform.position, transform.rotation);
            B.GetComponent<BulletSC>().Damage = BulletDamage;

            // With ShotsTillTrash 3 and maxtotalTrash 2, shots 3 and 6 carry trash. After the cap,
            // the counter keeps growing past 3 without a reset, so it never matches again. The
            // spawned bullet must carry a LaserSC for this branch.
            TrashOnesCounter++;

            if(TrashOnesCounter == ShotsTillTrash && totalTrash < maxtotalTrash)
            {
                B.GetComponent<LaserSC>().SpawnTrash = true;
                TrashOnesCounter = 0;
                totalTrash++;
            }
            

            Reload = MaxReload;
            StartShoottimer = false;
            GetComponent<Animator>().SetInteger("State", 0);
            Shoottimer = MaxShoottimer;
        }


        // Animator State 1 is set from outside this script. Seeing it starts a countdown of
        // AnimChangeTimer seconds that returns the Animator to State 0.
        if(GetComponent<Animator>().GetInteger("State") == 1)
        {
            StartAnimTimer = true;
        }

        if(StartAnimTimer)
        {
            AnimChangeTimer -= Time.deltaTime;
        }

        if(AnimChangeTimer <= 0 && !StartDieTimer)
        {
            GetComponent<Animator>().SetInteger("State", 0);
            AnimChangeTimer = MaxAnimChangeTimer;
            StartAnimTimer = false;
        }


        // Destruction needs both a prior Die call and DieTimer counting down to zero. The
        // countdown itself runs whenever DieTimer is positive.
        if (DieTimer <= 0)
        {
            if(StartDieTimer)
            {
                Destroy(gameObject);
            }
        }
        else
        {
            DieTimer -= Time.deltaTime;
        }




        if(StartDieTimer)
        {
            AnimDieTimer -= Time.deltaTime;
        }

        // This check is not gated on StartDieTimer, so it relies on AnimDieTimer starting above
        // zero. Afterwards, the huge value keeps the drops from spawning again before destruction.
        if(AnimDieTimer <= 0)
        {
            if (SceneManager.GetActiveScene().name == "EndlessMode" || SceneManager.GetActiveScene().name == "Lvl6")
            {
                // In these scenes i always picks exactly one of the five prefabs. j ranges 0 to 6,
                // where 5 and 6 spawn nothing, so there is a 5-in-7 chance of one extra drop.
                int i = Random.Range(0, 5);
                if (i == 0)
                    Instantiate(Pala1, transform.position, Quaternion.identity);
                if (i == 1)
                    Instantiate(Pala2, transform.position, Quaternion.identity);
                if (i == 2)
                    Instantiate(Pala3, transform.position, Quaternion.identity);
                if (i == 3)
                    Instantiate(Pala4, transform.position, Quaternion.identity);
                if (i == 4)
                    Instantiate(Pala5, transform.position, Quaternion.identity);

                int j = Random.Range(0, 7);
                if (j == 0)
                    Instantiate(Pala1, transform.position, Quaternion.identity);
                if (j == 1)
                    Instantiate(Pala2, transform.position, Quaternion.identity);
                if (j == 2)
                    Instantiate(Pala3, transform.position, Quaternion.identity);
                if (j == 3)
                    Instantiate(Pala4, transform.position, Quaternion.identity);
                if (j == 4)
                    Instantiate(Pala5, transform.position, Quaternion.identity);
            }
            else
            {
                Instantiate(Pala1, transform.position, Quaternion.identity);
                Instantiate(Pala2, transform.position, Quaternion.identity);
                Instantiate(Pala3, transform.position, Quaternion.identity);
                Instantiate(Pala4, transform.position, Quaternion.identity);
                Instantiate(Pala5, transform.position, Quaternion.identity);
            }

            AnimDieTimer = 1000000;


        }

    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            targetvisible = true;
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            targetvisible = false;
        }
    }


    /// <summary>
    /// DoOnce sets the death animation only on the first call. Each later call still resets
    /// DieTimer to its full value, which pushes destruction back.
    /// </summary>
    public void Die()
    {
        if(!DoOnce)
        {
            GetComponent<Animator>().SetInteger("State", 4);
        }
        StartDieTimer = true;
        
        DieTimer = MaxDieTimer;
        DoOnce = true;
    }
}
