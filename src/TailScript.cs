/*
 * Moves one worm tail segment after WormPartToFollow and passes bullet hits to ParentWorm, which
 * holds the health and hurt logic for the whole worm. Hurt starts a hurt animation that returns to
 * State 0 after AnimTimer, and setting Dead destroys the segment.
 */
using UnityEngine;

public class TailScript : MonoBehaviour
{
    public GameObject ParentWorm;
    public GameObject WormPartToFollow;
    public float Speed;
    public bool Dead;
    public bool AlmostDead;
    public float AnimTimer;
    float MaxAnimTimer;
    bool Hurted;
    // Start is called before the first frame update
    void Start()
    {
        // The inspector value of AnimTimer becomes the reset value for every later hurt animation.
        MaxAnimTimer = AnimTimer;
    }

    // Update is called once per frame
    void Update()
    {
        if(WormPartToFollow!=null&&!AlmostDead)
        {
            Vector3 dir = WormPartToFollow.transform.position - transform.position;
            // Atan2(x, y) measures the angle from the up axis; negating it about Z turns
            // transform.up toward the target. For a target straight to the right, dir is (1, 0),
            // the angle is 90 degrees, and the rotation of -90 points up to the right.
            float angle = Mathf.Atan2(dir.x, dir.y) * Mathf.Rad2Deg;
            Quaternion q = Quaternion.AngleAxis(-angle, Vector3.forward);
            transform.rotation =  q;
            // The segment always moves along its facing direction at Speed, without stopping when
            // it reaches the part it follows.
            transform.position += transform.up * Speed * Time.deltaTime;
        }
        if(Hurted)
        {
            if(AnimTimer>0)
            {
                AnimTimer -= Time.deltaTime;
            }
            else
            {
                Hurted = false;
                GetComponent<Animator>().SetInteger("State", 0);
                AnimTimer = MaxAnimTimer;
            }
        }
        if (Dead)
            Destroy(this.gameObject);
    }
    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Damage is taken from the parent's health rather than from this segment, so hitting any
        // segment hurts the whole worm.
        if(collision.gameObject.tag=="Bullet")
        {
            ParentWorm.GetComponent<BadGuy1MatoSC>().Hurt();
            ParentWorm.GetComponent<HealthSC>().DesiredHealth -= collision.gameObject.GetComponent<BulletSC>().Damage;
        }
    }
    public void Hurt()
    {
        GetComponent<Animator>().SetInteger("State", 1);
        Hurted = true;
    }
}
