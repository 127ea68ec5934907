using UnityEngine;
using UnityEngine.SceneManagement;

public class HealthSC : MonoBehaviour {
    public float Health; // HP
    public float MaxHealth; // Max HP
    public float DesiredHealth;
    public float TotalHealthLost;
    public RectTransform Green; // Health bar color
    public bool ChangeAnimWhenDamaged; // Should this play a damage animation when damaged
    public bool DoOnce;
    public bool SpawnMedkit; // Should this spawn a medkit
    //have to do this since bullets collide after this
    public bool LoseHealthInNextframe;
    public bool DontloseHealth;
    public GameObject ObjWithAnimator;
    public GameObject ExplosionSound;
    public GameObject Medkit; // Medkit that should be spawned
    public float AmountToLose;

    private void Update () {
        // Sets the max health if desired health is bigger than max
        if (DesiredHealth > MaxHealth)
            DesiredHealth = MaxHealth;

        // Moves a tenth of the gap per frame at 60 fps (10 * 0.0167 ≈ 0.17), so the bar eases
        // toward the new value instead of jumping.
        Health = Mathf.Lerp(Health, DesiredHealth, 10f * Time.deltaTime); // Uses a lerp to get a nice damage effect
        // Bar width is the Health to MaxHealth ratio, so MaxHealth must not be zero; 50 of 100
        // gives a scale of 0.5.
        Green.localScale = new Vector3((Health / MaxHealth),Green.localScale.y, Green.localScale.z); // Translates the health bar

        // Check if dead
        if (DesiredHealth <= 0) {
            // Spawn the medkit if should
            if (SpawnMedkit) {
                // Endless gets medkits less because it would be kind of op
                if (SceneManager.GetActiveScene().name == "EndlessMode") {
                    // Random.Range with ints excludes the upper bound, so this is 0 or 1 and a
                    // medkit drops half the time.
                    int ma = Random.Range(0, 2);
                    if (ma == 0) {
                        Instantiate(Medkit, transform.position, Quaternion.identity);
                    }
                }
                else {
                    Instantiate(Medkit, transform.position, Quaternion.identity);
                }
                // Clearing the flag keeps this to one roll, not one on every later frame while
                // still dead.
                SpawnMedkit = false;
            }

            // Disables the enemy healthbar due to bug where healthbar didnt disappear
            GetComponentInChildren<Canvas>().enabled = false;

            // Dont destroy player, player is handled in another script
            if (gameObject.tag == "Player") 
                return;
            else {
                // Own die method for rammer
                if (gameObject.tag == "Rammer") {
                    // Rammers only get the flag and return before the explosion sound and destroy
                    // below.
                    GetComponent<BadGuySC>().Dead = true;
                    return;
                }
                // Collision layers
                else if (gameObject.layer == 11) {
                    GetComponent<BadGuy3Script>().Dead = true;
                    // The death branch runs every frame while DesiredHealth stays at or below
                    // zero, so DoOnce limits the sound to one spawn.
                    if (!DoOnce) {
                        Instantiate(ExplosionSound, transform.position, Quaternion.identity);
                        DoOnce = true;
                    }
                    return;
                }

                // Explode when dies
                if (!DoOnce) {
                    Instantiate(ExplosionSound, transform.position, Quaternion.identity);
                    DoOnce = true;
                }
            }

            // Names: Players name in hierarchy, where more detailed names are specified
            // Unique die methods
            if (gameObject.name == "BadGuy2" || gameObject.name == "BadGuy2(Clone)") {
                // Disabling this component afterwards keeps the 300 points from being added again
                // on the next frame.
                Camera.main.GetComponent<ScoreSC>().Score += 300;
                GetComponent<BadGuy2Script>().Die();
                GetComponent<HealthSC>().enabled = false;
            }

            // Instant die
            else if (gameObject.name != "Big Turret" && gameObject.layer != 20)
                Destroy(gameObject);
            else {
                // Objects reaching here are "Big Turret" or on layer 20; they are not destroyed
                // here.
                if (gameObject.name == "BadGuy3" || gameObject.name == "BadGuy3(Clone)") {
                    Camera.main.GetComponent<ScoreSC>().Score += 500;
                }

                if (gameObject.name == "Big Turret")
                    GetComponent<TurretSC>().Dead = true;
            }
        }
    }
    
    // Collisions (Bullet layer is used)
    private void OnCollisionEnter2D(Collision2D collision) {
        // Uses the first contact only; a hit on a shield collider ends the handling before any
        // damage.
        if (collision.contacts[0].collider.gameObject.tag == "Shield") {
            print("Test");
            return; // Shield protects other than player
        }

        // Damage is only taken while alive, so overkill hits after death add nothing to
        // TotalHealthLost.
        if (DesiredHealth > 0 && collision.gameObject.tag != "Shield") {
            // Rammer damage
            if (collision.gameObject.tag == "Damager" && gameObject.tag != "Rammer") {
                print("Test4");
                DesiredHealth -= collision.gameObject.GetComponent<BulletSC>().Damage;
                TotalHealthLost += collision.gameObject.GetComponent<BulletSC>().Damage;
            }
            // Bullet damage
            if (collision.gameObject.tag == "Bullet" && gameObject.tag != "Shield") {
                Collider2D cs = collision.contacts[0].otherCollider;
                if (cs.gameObject.tag == "Shield")
                    return;
                // Seed bullets never hurt the object named "Player".
                if (collision.gameObject.tag == "Bullet" && collision.gameObject.GetComponent<BulletSC>().Seed && gameObject.name == "Player")
                    return;

                DesiredHealth -= collision.gameObject.GetComponent<BulletSC>().Damage;
                TotalHealthLost += collision.gameObject.GetComponent<BulletSC>().Damage;

                // Laser 19
                if (collision.gameObject.layer != 19)
                    Destroy(collision.gameObject);

                // Play animation (Additional check if desired health is over 0 due to a bug where animator is null)
                if (ChangeAnimWhenDamaged) {
                    // For BadGuy2 the damage animation is skipped once its die timer has started.
                    if (gameObject.name == "BadGuy2" || gameObject.name == "BadGuy2(Clone)") {
                        if (GetComponent<BadGuy2Script>().StartDieTimer == false) {
                            ObjWithAnimator.GetComponent<Animator>().SetInteger("State", 1);
                            GetComponent<AudioSource>().Play();
                        }
                    }
                    else if (DesiredHealth > 0) {
                        // Player or big turret has extra animations than the rest
                        if (gameObject.layer != 20)
                            ObjWithAnimator.GetComponent<Animator>().SetInteger("State", 1);
                        else
                            ObjWithAnimator.GetComponent<Animator>().SetInteger("State", 3);

                        GetComponent<AudioSource>().Play();
                    }
                }
            }
        }
    }

    private void OnCollisionStay2D(Collision2D collision) {
        // Rammer damage
        if (Health > 0 && collision.gameObject.tag != "Shield") {
            if (collision.gameObject.tag == "Rammer" && gameObject.tag == "Player") {
                print("Test2");
                // Scaled by deltaTime, so Damage is health lost per second of contact; 20 over
                // half a second costs 10.
                DesiredHealth -= collision.gameObject.GetComponent<BulletSC>().Damage * Time.deltaTime;
                TotalHealthLost += collision.gameObject.GetComponent<BulletSC>().Damage * Time.deltaTime;
            }
        }
    }

    /// <summary>
    /// Damage queued in OnTriggerEnter2D is applied here, after that frame's other collision
    /// callbacks.
    /// </summary>
    private void LateUpdate() {
        if (LoseHealthInNextframe) {
            // A laser that had already hit something skips only its own queued damage.
            if (!DontloseHealth) {
                DesiredHealth -= AmountToLose;
                TotalHealthLost += AmountToLose;
            }
            LoseHealthInNextframe = false;
            DontloseHealth = false;
        }
    }

    // Different collision types:
    // Laser
    private void OnTriggerEnter2D(Collider2D collision) {
        // The BadGuy1, BadGuy2 and BadGuy3 objects and their clones ignore trigger hits entirely.
        if (gameObject.name != "BadGuy2" && gameObject.name != "BadGuy3" &&
            gameObject.name != "BadGuy2(Clone)" && gameObject.name != "BadGuy3(Clone)" && gameObject.name != "BadGuy1" && gameObject.name != "BadGuy1(Clone)") {
            if (collision.gameObject.tag == "Bullet" && gameObject.tag != "Shield") {
                // Only player loses some amount of health delayed due to an Unity error
                if (collision.gameObject.name == "Laser(Clone)") {
                    if (collision.GetComponent<LaserSC>().HitAndcantDoAnything)
                        DontloseHealth = true;
                }

                // Delayed if player
                if (gameObject.name != "Player") {
                    // Everything but "Player" loses health at once; "Player" queues it for
                    // LateUpdate.
                    DesiredHealth -= collision.gameObject.GetComponent<BulletSC>().Damage;
                    TotalHealthLost += collision.gameObject.GetComponent<BulletSC>().Damage;
                }
                else {
                    print("ShotTes");
                    LoseHealthInNextframe = true;
                    AmountToLose = collision.gameObject.GetComponent<BulletSC>().Damage;
                }
                
                // Laser 19
                if (collision.gameObject.name != "Laser(Clone)" || collision.gameObject.layer != 19)
                    Destroy(collision.gameObject);

                // Plays damage animation
                if (ChangeAnimWhenDamaged) {
                    ObjWithAnimator.GetComponent<Animator>().SetInteger("State", 1);
                }
            }
        }
    }
}
