/*
 * Times the turret's animations. Shoot plays State 1 and goes back to 0 after the shoot duration,
 * and Die plays State 2 and destroys the object after the die duration. A big turret also passes
 * trigger enter and exit events to the TurretSC on its parent.
 */
using UnityEngine;

public class TurretAnimSC : MonoBehaviour
{
    public float DieTimer;
    public float ShootTimer;
    float MaxDieTimer;
    float MaxShootTimer;
    bool StartDieTimer;
    bool StartShootTimer;
    public bool BigTurret;
    public GameObject CollisionObj;
    // Start is called before the first frame update
    void Start()
    {
        // The inspector values are kept as durations and then the counters are zeroed, so nothing
        // is timed until Shoot or Die is called.
        MaxDieTimer = DieTimer;
        MaxShootTimer = ShootTimer;
        DieTimer = 0;
        ShootTimer = 0;
    }

    // Update is called once per frame
    void Update()
    {
        // The object is destroyed only after Die has started the timer and it has run down to 0.
        if (DieTimer <= 0)
        {
            if (StartDieTimer)
            {
                Destroy(this.gameObject);
                StartDieTimer = false;
            }
        }
        else
            DieTimer -= Time.deltaTime;
        if(ShootTimer<=0)
        {
            if(StartShootTimer)
            {
                GetComponent<Animator>().SetInteger("State", 0);
                StartShootTimer = false;
            }
        }
        else
            ShootTimer -= Time.deltaTime;
    }
    public void Shoot()
    {
        // Once Die has set State 2, Shoot calls are ignored, so a dying turret never goes back to
        // its shooting animation.
        if (this.GetComponent<Animator>().GetInteger("State") != 2)
        {
            this.GetComponent<Animator>().SetInteger("State", 1);
            StartShootTimer = true;
            ShootTimer = MaxShootTimer;
        }
    }
    public void Die()
    {
        this.GetComponent<Animator>().SetInteger("State", 2);
        StartDieTimer = true;
        DieTimer = MaxDieTimer;
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(BigTurret)
        {
            // CollisionObj keeps the most recent object that entered or left, and the parent
            // TurretSC is notified in each case.
            CollisionObj = collision.gameObject;
            transform.parent.GetComponent<TurretSC>().Enter();
        }
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (BigTurret)
        {
            CollisionObj = collision.gameObject;
            transform.parent.GetComponent<TurretSC>().Exit();
        }
    }
}
