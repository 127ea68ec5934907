/*
 * Enemy turret that turns its base and barrel toward the object named Player, shoots while the
 * player is inside its trigger, and spawns pieces and destroys itself once Dead is set. Visibility
 * comes from the trigger callbacks or from Enter and Exit, and Update then runs the reload, shot
 * delay, animation and death timers each frame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TurretSC : MonoBehaviour
{
    public bool targetvisible;
    public bool StartAnimTimer;
    public bool StartShoottimer;

    public float Rotspeed;
    public float Reload;
    public float MaxReload;
    public float BulletSpeed;
    public float BulletDamage;
    public float AnimChangeTimer;
    public float MaxAnimChangeTimer;
    public float Shoottimer;
    public float MaxShoottimer;
    public float TurretRotSpeed;
    public float Dieanimtimer;
    public float PreviousTurretAngle;

    public GameObject Pala1;
    public GameObject Pala2;
    public GameObject Pala3;
    public GameObject Pala4;
    public GameObject FiringSound;
    GameObject Player;
    GameObject HealthBar;
    GameObject BulletSound;
    public GameObject BulletPos;
    public GameObject Bullet;
    public GameObject Turret;
    public bool Dead;


    public TurretAnimSC turretSC;

    // Start is called before the first frame update
    void Start()
    {
        Player = GameObject.Find("Player");
        HealthBar = transform.Find("Healthbar").gameObject;
    }

    // Update is called once per frame
    void Update()
    {
        // Unity compares destroyed objects equal to null, so losing the player freezes the turret,
        // and that includes any death sequence already running.
        if (Player == null)
        {
            return;
        }
        Vector3 difference = Player.transform.position - transform.position;
        // Atan2(x, y) measures from +Y toward +X while AngleAxis turns counterclockwise, hence the
        // minus sign: a player straight to the right gives 90 and a -90 turn, so the up axis
        // points right.
        float rotationZ = Mathf.Atan2(difference.x, difference.y) * Mathf.Rad2Deg;
        Quaternion lookdir = Quaternion.AngleAxis(-rotationZ, Vector3.forward);
        transform.rotation = Quaternion.RotateTowards(transform.rotation, lookdir, Rotspeed * Time.deltaTime);
        // This is reset every frame so the bar stays level while its parent turns.
        HealthBar.transform.rotation = Quaternion.Euler(0, 0, 0);

        Reload-= Time.deltaTime;

        // Firing has two stages: a visible target with Reload spent starts Shoottimer, and the
        // shot leaves when Shoottimer reaches zero, even if the player has gone by then. With
        // MaxShoottimer 0.5 and MaxReload 2, the first shot comes 0.5 s after sighting and later
        // ones every 2.5 s.
        if (targetvisible == true && Reload <= 0)
        {
            StartShoottimer = true;


        }
        if (StartShoottimer == true)
        {
            Shoottimer -= Time.deltaTime;
           
        }
        if (Shoottimer <= 0 && Dead == false)
        {
            // Keeps at most one firing sound from this turret alive.
            if (BulletSound != null)
            {
                Destroy(BulletSound);

            }
            // Uses the barrel's rotation, so the shot flies along the barrel's up axis rather than
            // the base's.
            GameObject Shot = Instantiate(Bullet, BulletPos.transform.position, Turret.transform.rotation);
            Shot.GetComponent<Rigidbody2D>().velocity = Shot.transform.up * BulletSpeed;
            Shot.GetComponent<BulletSC>().Damage = BulletDamage;
            Shot.layer = 12;
            Shot.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
            Shot.GetComponent<Rigidbody2D>().mass = 1;

            BulletSound = Instantiate(FiringSound, transform);
            turretSC.Shoot();
            Reload = MaxReload;
            StartShoottimer = false;
            GetComponent<Animator>().SetInteger("State", 0);

            Shoottimer = MaxShoottimer;
        }
        // A base State of 1 sets the barrel to 3 and starts AnimChangeTimer. When that timer runs
        // out, both animators go back to 0 and the timer reloads.
        if (GetComponent<Animator>().GetInteger("State") == 1)
        {
            Turret.GetComponent<Animator>().SetInteger("State", 3);
            StartAnimTimer = true;
        }
        if (StartAnimTimer == true)
        {
            AnimChangeTimer -= Time.deltaTime;
        }
        if (AnimChangeTimer <= 0)
        {
            GetComponent<Animator>().SetInteger("State", 0);
            Turret.GetComponent<Animator>().SetInteger("State", 0);

            AnimChangeTimer = MaxAnimChangeTimer;
            StartAnimTimer = false;
        }
        Vector3 TurretAnim = Player.transform.position - transform.position;
        float TurretAnimZ = Mathf.Atan2(TurretAnim.x, TurretAnim.y) * Mathf.Rad2Deg;
        Quaternion TurretAnimLook = Quaternion.AngleAxis(-TurretAnimZ, Vector3.forward);
        Turret.transform.rotation = Quaternion.RotateTowards(Turret.transform.rotation, TurretAnimLook, TurretRotSpeed * Time.deltaTime);
        PreviousTurretAngle = TurretAnimZ;

        if (Dead == true)
        {
            turretSC.Die();
            GetComponent<Animator>().SetInteger("State", 3);
            Dieanimtimer -= Time.deltaTime;
            if (Dieanimtimer <= 0)
            {
                if (SceneManager.GetActiveScene().name != "EndlessMode")
                {
                    Instantiate(Pala1, transform.position, Quaternion.identity);
                    Instantiate(Pala2, transform.position, Quaternion.identity);
                    Instantiate(Pala3, transform.position, Quaternion.identity);
                    Instantiate(Pala4, transform.position, Quaternion.identity);

                }
                else
                {
                    // Range(0, 6) gives 0 to 5, so each piece drops with a one-in-six chance and
                    // at most one drops.
                    int random = UnityEngine.Random.Range(0, 6);
                    if (random == 0)
                    {
                        Instantiate(Pala1, transform.position, Quaternion.identity);
                    }
                    if (random == 1)
                    {
                        Instantiate(Pala2, transform.position, Quaternion.identity);
                    }
                    if (random == 2)
                    {
                        Instantiate(Pala3, transform.position, Quaternion.identity);
                    }
                    if (random == 3)
                    {
                        Instantiate(Pala4, transform.position, Quaternion.identity);
                    }
                }
                Destroy(gameObject);
                GetComponent<TurretSC>().enabled = false;
            }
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
    /// Works like the trigger handlers but tests turretSC.CollisionObj. Both routes write
    /// targetvisible, so the last call wins.
    /// </summary>
    public void Enter()
    {
        if (turretSC.CollisionObj.tag == "Player")
        {
            targetvisible = true;
        }
    }
    public void Exit()
    {
        if (turretSC.CollisionObj.tag == "Player")
        {
            targetvisible = false;
        }
    }
    void OnApplicationPause(bool pause)
    {
        // Runs on pause and resume alike. Setting NewTimePlaying3 to 1 lets UpdaterScript run its
        // version check at its next Start.
        PlayerPrefs.SetInt("NewTimePlaying", 1);
        PlayerPrefs.SetInt("NewTimePlaying2", 1);
        PlayerPrefs.SetInt("NewTimePlaying3", 1);
    }
}
