/*
 * Drives a projectile: a lifetime countdown that can leave a Flower behind, rotation to face its
 * velocity for laser shots, and damage to named enemies on trigger contact. Layer 19 objects also
 * switch their polygon collider on while overlapping shields or layers 17 and 18, and off again on
 * any trigger exit. Several checks compare against Unity's "(Clone)" name suffix, so they match
 * only instantiated copies.
 */
using UnityEngine;

public class BulletSC : MonoBehaviour
{
    public float Damage;
    public float LifeTime;
    public bool HitTheShield;
    public bool bullet;
    public bool PlayerBullet;
    public bool LaserShot;
    public bool Seed;
    public GameObject Flower;
    public Sprite Bio;
    // Start is called before the first frame update
    void Start()
    {
        if (PlayerBullet)
        {
            // Player bullets swap to the Bio sprite when they start.
            GetComponent<SpriteRenderer>().sprite = Bio;
        }
    }
    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Only clones named Bullet take this path: touching a Shield sets the flag, and hitting a
        // worm tail damages the worm.
        if(gameObject.name == "Bullet(Clone)")
        {
            if (collision.gameObject.tag == "Shield")
            {
                HitTheShield = true;
            }
            if (collision.gameObject.name == "BadGuy1MatoTail(Clone)")
            {
                // The damage goes to the parent worm's HealthSC through TailScript, not to the
                // tail segment.
                collision.gameObject.GetComponent<TailScript>().ParentWorm.GetComponent<HealthSC>().DesiredHealth -= Damage;
                Destroy(gameObject);
            }
        }
        if(collision.gameObject.name == "Kivi" && gameObject.name == "Bullet(Clone)")
        {
            Destroy(gameObject);
        }
        
    }
    private void Update()
    {
        // Only objects with the bullet flag expire; when they do, player bullets and seeds first
        // leave a Flower at their final position.
        if (bullet)
        {
            LifeTime -= Time.deltaTime;
            if (LifeTime <= 0)
            {
                if (PlayerBullet || Seed)
                {
                    GameObject newFlower = Instantiate(Flower, transform.position, Quaternion.identity);
                    if (LaserShot)
                    {
                        // Laser shots give their Flower's SplatSC a lifetime of 5.
                        newFlower.GetComponent<SplatSC>().lifetime = 5f;
                    }
                }
                Destroy(gameObject);
            }
        }
        if (LaserShot)
        {
            Vector3 bulletVelocity = GetComponent<Rigidbody2D>().velocity;
            // Atan2(x, y) measures from the +Y axis toward +X, and negating it about Z points the
            // sprite's up along the velocity: for velocity (1,0) the angle is 90 and the -90
            // rotation turns up (0,1) into (1,0).
            float Angle = Mathf.Atan2(bulletVelocity.x, bulletVelocity.y) * Mathf.Rad2Deg;
            Quaternion Rotation = Quaternion.AngleAxis(-Angle, Vector3.forward);
            transform.rotation = Rotation;
        }
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Because && binds tighter than ||, this reads as: on layer 19, and the other object is
        // tagged Shield or is on layer 17 or 18.
        if(gameObject.layer == 19 && collision.gameObject.tag == "Shield" || (gameObject.layer == 19 && collision.gameObject.layer == 17 || gameObject.layer == 19 && collision.gameObject.layer == 18))
        {
            GetComponent<PolygonCollider2D>().enabled = true;
        }
        // Only objects named BadGuy1, BadGuy2 or BadGuy3, or their clones, take damage here.
        if (collision.gameObject.name == "BadGuy2" || collision.gameObject.name == "BadGuy3" || collision.gameObject.name == "BadGuy2(Clone)" || collision.gameObject.name == "BadGuy3(Clone)" || collision.gameObject.name == "BadGuy1" || collision.gameObject.name == "BadGuy1(Clone)")
        {
            if (!collision.isTrigger && collision.gameObject.tag != "Shield" && collision.gameObject.name != "Shield")
            {
                // Solid, non-shield colliders are the only targets, and a zero or negative Damage
                // skips both the damage and the hurt effects.
                if (Damage <= 0)
                {
                    return;
                }
                collision.GetComponent<HealthSC>().DesiredHealth -= Damage;
                if (collision.gameObject.GetComponent<HealthSC>().ChangeAnimWhenDamaged == true)
                {
                    // Enemies flagged for it switch their animator to State 1 and play their
                    // AudioSource when hit.
                    collision.gameObject.GetComponent<HealthSC>().ObjWithAnimator.GetComponent<Animator>().SetInteger("State", 1);
                    collision.gameObject.GetComponent<AudioSource>().Play();
                }
            }   
                
        }
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        if(gameObject.layer == 19)
        {
            // Any trigger exit turns the collider off, even while another qualifying overlap
            // continues.
            GetComponent<PolygonCollider2D>().enabled = false;
        }
    }
}
