/*
 * Controls a tank enemy. The hull turns toward the object named Player at no more than Rotspeed
 * degrees per second and drives forward, while a separate Turret tracks the Player at
 * TurretRotSpeed. Once Player is inside the trigger and Reload has expired, each Shoottimer expiry
 * fires a bullet along the turret's facing, restarts the firing sound and plays the turret's shot
 * animation. Dead is not set here. Once it is true, the tracks are detached, the death animations
 * play, and after Dieanimtimer the drops spawn and the tank is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BadGuy3Script : MonoBehaviour
{
    public bool targetvisible;

    public bool StartAnimTimer;

    public bool StartShoottimer;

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

    public float TurretRotSpeed;

    public float Dieanimtimer;

    public float PreviousTurretAngle;


    public GameObject Pala1;
    public GameObject Pala2;
    public GameObject Pala3;
    public GameObject Pala4;

    public GameObject FiringSound;

    public List<GameObject> Palat;

    private Rigidbody2D RB;

    private GameObject Player;

    private GameObject HealthBar;

    private GameObject BulletSound;

    public GameObject BulletPos;

    public GameObject Bullet;

    public GameObject Turret;

    public bool Dead;

    public TurretAnimSC turretSC;

    public GameObject Traks1;

    public GameObject Traks2;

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
        Vector3 targetOffset = Player.transform.position - transform.position;

        float angle = Mathf.Atan2(targetOffset.x, targetOffset.y) * Mathf.Rad2Deg;

        Quaternion q = Quaternion.AngleAxis(-angle, Vector3.forward);

        // RotateTowards caps the step at Rotspeed * deltaTime degrees. At Rotspeed 90 and 60 fps,
        // that is 1.5° per frame.
        transform.rotation = Quaternion.RotateTowards(transform.rotation, q, Rotspeed * Time.deltaTime);
        if (Time.timeScale != 0)
        {
            RB.AddForce(transform.up * Speed * Time.deltaTime);
        }

        HealthBar.transform.rotation = Quaternion.Euler(0, 0, 0);

        
        Reload -= Time.deltaTime;
        if (targetvisible && Reload <= 0)
        {
            StartShoottimer = true;
        }

        if (StartShoottimer)
        {
            Shoottimer -= Time.deltaTime;
        }

        if (Shoottimer <= 0 && !Dead)
        {
            // Destroying the previous sound instance first keeps at most one firing-sound child
            // from this tank alive at a time.
            if(BulletSound != null)
            {
                Destroy(BulletSound);
            }

			GameObject spawnedbullet = Instantiate(Bullet, BulletPos.transform.position, Turret.transform.rotation);
            // Velocity is set directly from the turret-aligned spawn rotation, so the bullet flies
            // where the turret points, not where the hull points.
            spawnedbullet.GetComponent<Rigidbody2D>().velocity = spawnedbullet.transform.up * BulletSpeed;

            spawnedbullet.GetComponent<BulletSC>().Damage = BulletDamage;
            spawnedbullet.layer = 12;

            BulletSound = Instantiate(FiringSound, transform);

            turretSC.Shoot();

            Reload = MaxReload;
            StartShoottimer = false;
            GetComponent<Animator>().SetInteger("State", 0);
            Shoottimer = MaxShoottimer;
        }


        // While the hull shows Animator State 1, the turret is held in its State 3. Both reset to
        // 0 together once AnimChangeTimer runs out.
        if (GetComponent<Animator>().GetInteger("State") == 1)
        {
            Turret.GetComponent<Animator>().SetInteger("State", 3);

            StartAnimTimer = true;   
        }

		if (StartAnimTimer)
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

		Vector3 TurretOffset = Player.transform.position - transform.position;

		float angle2 = Mathf.Atan2(TurretOffset.x, TurretOffset.y) * Mathf.Rad2Deg;

		Quaternion q2 = Quaternion.AngleAxis(-angle2, Vector3.forward);
        Turret.transform.rotation = Quaternion.RotateTowards(Turret.transform.rotation, q2, TurretRotSpeed * Time.deltaTime);

        // This stores the target angle to the Player, not the turret's actual rotation, which may
        // still lag behind it.
        PreviousTurretAngle = angle2;


        if (Dead)
        {
            // Unparenting the tracks lets them remain in the scene after the tank object is
            // destroyed.
            Traks1.transform.parent = null;
			Traks2.transform.parent = null;
            // This runs every frame while Dead, so turretSC.Die and State 3 are reapplied until
            // the countdown ends.
            turretSC.Die();
            GetComponent<Animator>().SetInteger("State", 3);
            Dieanimtimer -= Time.deltaTime;
            if(Dieanimtimer <=0)
            {
                if (SceneManager.GetActiveScene().name == "EndlessMode" || SceneManager.GetActiveScene().name == "Lvl6")
                {
                    // i always selects one of the four prefabs. j ranges 0 to 5, where 4 and 5 add
                    // nothing, giving a 4-in-6 chance of a second drop.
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
                Destroy(gameObject);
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

}
