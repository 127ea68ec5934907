/*
 * Drives a player tank in a 2D Unity scene. Each frame it pushes a Rigidbody2D from keyboard or
 * virtual-stick input, turns the legs toward the velocity and the turret toward the mouse or right
 * stick, and spawns projectiles for one of six guns picked at Start from the saved "EquippedOne"
 * setting. Awake picks the input mode and whether the aim indicator shows; Start applies the gun's
 * outline object and turret animator; Update reruns the aim layout, movement, cooldowns and
 * firing. Each gun has its own cooldown that runs down every live frame and refills on a shot.
 * When the same object's HealthSC drops to zero, Update slows time, plays one explosion, shows
 * FailCanvas and finally destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// Needs a Rigidbody2D and a HealthSC on the same GameObject. Turretti and Legs must each carry an
/// Animator, and every projectile prefab needs a Rigidbody2D, plus a BulletSC on those whose fields
/// are set here.
/// </summary>
public class PlayerMovement : MonoBehaviour
{
    /// <summary>
    /// Force applied while a move input is held, scaled by Time.deltaTime, so with Speed 600 one
    /// frame at 60 fps adds a force of 10.
    /// </summary>
    public float Speed;
    /// <summary>
    /// Launch speed for guns 0, 2 and 3, which all spawn the Bullet prefab.
    /// </summary>
    public float BulletSpeed;
    /// <summary>
    /// Cooldown of the normal gun in scaled seconds. It can fall below zero, and a shot is allowed
    /// once it is zero or less. It also times the turret animator's return to State 0 at 0.4.
    /// </summary>
    public float ReloadTime;
    /// <summary>
    /// Value ReloadTime is refilled with after each normal shot.
    /// </summary>
    public float MaxReloadTime;

    public float LegTurnSpeed;
    public float LegZ;
    public float DesiredLegZ;

    /// <summary>
    /// Scaled seconds from the first dying frame until Destroy. It must start above zero or the
    /// player is destroyed on its first Update.
    /// </summary>
    public float DieTimer;
    /// <summary>
    /// Scaled seconds from the first dying frame until FailCanvas appears. Because dying frames
    /// shrink Time.timeScale, this takes longer in real time.
    /// </summary>
    public float ExploTimer;

    /// <summary>
    /// Turret object. Its rotation aims every shot, and its Animator's State parameter is set to 1
    /// on each shot, to 0 once ReloadTime falls to 0.4, and to 2 while dying.
    /// </summary>
    public GameObject Turretti;
    public GameObject Bullet;
    /// <summary>
    /// Muzzle point for single-shot guns and for the centre shot of guns 2 and 5. BulletPos2 and
    /// BulletPos3 supply both position and rotation of the two side shots.
    /// </summary>
    public GameObject BulletPos;
    public GameObject BulletPos2;
    public GameObject BulletPos3;

    /// <summary>
    /// Rotated to face the direction of movement. Its Animator is paused below a speed of 0.5, and
    /// its scale is set to zero on death.
    /// </summary>
    public GameObject Legs;
    /// <summary>
    /// Scaled to zero on every frame while health is at or below zero.
    /// </summary>
    public GameObject HealthBar;

    /// <summary>
    /// Prefab spawned once on death, with its AudioSource pitch set to 0.2.
    /// </summary>
    public GameObject ExplosionSound;
    /// <summary>
    /// Prefab spawned once per shot or volley; the newest instance is kept in BulletSound.
    /// </summary>
    public GameObject FiringSound;
    /// <summary>
    /// Activated once ExploTimer runs out during death.
    /// </summary>
    public GameObject FailCanvas;
    /// <summary>
    /// Optional. Awake shows it only on Android and skips it when unassigned.
    /// </summary>
    public GameObject Mobilecontrols;

    /// <summary>
    /// Fetched in Start, so Update relies on Start having run first, which Unity does for an
    /// enabled component.
    /// </summary>
    private Rigidbody2D RB;

    /// <summary>
    /// Recomputed from the "Aim" PlayerPrefs key in Awake and again in every Update, so any value
    /// set in the Inspector or elsewhere lasts at most one frame.
    /// </summary>
    public bool ShowAimIndicator;
    /// <summary>
    /// Set at the end of Update while the left mouse button is held, and consumed by the next
    /// Update's firing block. A PC shot therefore leaves one frame after the press is seen.
    /// </summary>
    bool NextFrame;
    public bool DoOnce;
    public bool StartDieTimer;
    /// <summary>
    /// Becomes true once the die timer starts. While it is true, movement, leg and turret rotation,
    /// the cooldown countdown and the slow-motion key are all skipped.
    /// </summary>
    public bool Dead;
    /// <summary>
    /// Guards the explosion sound so that it spawns only on the first dying frame.
    /// </summary>
    public bool DoOnce2;
    public bool StartExploTimer;
    /// <summary>
    /// Both are set true in Start. AbleToShoot gates all six guns; AbleToMove gates only the force
    /// step, not turret aiming.
    /// </summary>
    public bool AbleToShoot;
    public bool AbleToMove;
    /// <summary>
    /// True only when Awake sees RuntimePlatform.Android. It selects virtual sticks over keyboard
    /// and mouse for moving, aiming and firing.
    /// </summary>
    public bool Mobile;

    /// <summary>
    /// Aim-indicator objects. Start and Update show or hide them according to ShowAimIndicator and
    /// GunIndex.
    /// </summary>
    public GameObject SivuHommat;
    public GameObject KeskiHomma;
    public GameObject KeskiYmpyrä;
    public GameObject SivuYmpyrät;

    /// <summary>
    /// Fraction used by the dying slowdown: each dying frame removes 2 × SlowMoSpeed of the current
    /// time scale.
    /// </summary>
    public float SlowMoSpeed;

    /// <summary>
    /// Cooldown pair and damage for gun 3, which fires the same Bullet prefab at BulletSpeed.
    /// </summary>
    public float RapidReloadTime;
    public float maxRapidReload;
    public float rapidFireDamage;

    /// <summary>
    /// Gun 1 fires the Laser prefab at LaserSpeed and sets its BulletSC.Damage to LaserDamage.
    /// </summary>
    public float LaserDamage;
    public float LaserReload;
    public float MaxLaserReload;
    public float LaserSpeed;

    /// <summary>
    /// Gun 2 fires three Bullet prefabs, each given TriDamage.
    /// </summary>
    public float TriReload;
    public float MaxTrireload;
    public float TriDamage;

    /// <summary>
    /// Gun 4 fires Fragbullet at FragSpeed. No BulletSC fields are set for it here.
    /// </summary>
    public float Fragreload;
    public float maxFragReload;
    public float FragSpeed;

    /// <summary>
    /// Gun 5 fires three SuperBullet prefabs at SuperSpeed. No BulletSC fields are set for them
    /// here.
    /// </summary>
    public float SuperSpeed;
    public float SuperReload;
    public float MaxsuperReload;

    /// <summary>
    /// Selected gun: 0 normal Bullet, 1 Laser, 2 three Bullets, 3 rapid Bullet, 4 Fragbullet, 5
    /// three SuperBullets. Any other value fires nothing and leaves the turret's animator
    /// controller as it was.
    /// </summary>
    public int GunIndex;
    public GameObject Laser;

    /// <summary>
    /// Outline objects, one for each gun except 0. Start hides them all, then shows the one
    /// matching GunIndex.
    /// </summary>
    public GameObject LaserGem;
    public GameObject RapidGem;
    public GameObject triGem;
    public GameObject FragGem;
    public GameObject Fragbullet;
    public GameObject SuperBullet;
    public GameObject Supergem;
    /// <summary>
    /// Last firing-sound instance. It is destroyed before the next one spawns, so at most one from
    /// this script exists at a time.
    /// </summary>
    GameObject BulletSound;
    /// <summary>
    /// Turret animator controllers; Start assigns one of them to Turretti by GunIndex.
    /// </summary>
    public RuntimeAnimatorController NormalAnimator;
    public RuntimeAnimatorController TriAnimator;
    public RuntimeAnimatorController LaserAnimator;
    public RuntimeAnimatorController RapidAnimator;
    public RuntimeAnimatorController FragAnimator;
    public RuntimeAnimatorController SuperAnimator;

    /// <summary>
    /// Runs before Start, so Mobile and ShowAimIndicator are ready for Start's layout.
    /// </summary>
    void Awake()
    {
        //Checks if aim is enabled
        if (PlayerPrefs.GetInt("Aim", 0) == 1)
        {
            // A stored 1 turns the indicator off. A 0, which is also the default for a missing
            // key, or any other value keeps it on.
            ShowAimIndicator = false;
        }
        else
        {
            ShowAimIndicator = true;
        }

        //Checks if the game is played on mobile or not, and enables mobile controls if it is.
        if (Application.platform == RuntimePlatform.Android) //11 = android
        {
            Mobile = true;
            // The null check lets scenes without a controls object use this component.
            if (Mobilecontrols != null)
            {
                Mobilecontrols.SetActive(true);
            }
        }
        else
        {
            Mobile = false;
            if (Mobilecontrols != null)
            {
                Mobilecontrols.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Runs after every Awake in the scene and before this component's first Update.
    /// </summary>
    void Start()
    {
        // A missing key gives 0, the normal gun.
        GunIndex = PlayerPrefs.GetInt("EquippedOne", 0);
        Time.timeScale = 1; //Just sets the timescale to 1 at the start in case it is 0
        AbleToMove = true;
        AbleToShoot = true;
        // Cached for Update's force calls and velocity reads.
        RB = this.GetComponent<Rigidbody2D>();
        // All outlines and SivuHommat start hidden, so only the selected gun's objects are
        // switched back on below.
        LaserGem.SetActive(false);
        RapidGem.SetActive(false);
        triGem.SetActive(false);
        FragGem.SetActive(false);
        Supergem.SetActive(false);
        SivuHommat.SetActive(false);

        // This layout lasts only until the first Update, which recomputes every indicator on each
        // frame.
        if (ShowAimIndicator == false)
        {
            SivuHommat.SetActive(false);
            KeskiHomma.SetActive(false);
            SivuYmpyrät.SetActive(false);
            KeskiYmpyrä.SetActive(false);
        }
        else
        {
            KeskiHomma.SetActive(true);
            SivuYmpyrät.SetActive(false);
            KeskiYmpyrä.SetActive(false);
        }

        /*
         * This part activates the desired gun outlines and defines what gun to use for shooting.
         * It also sets the animator to the correct one. The animator is used for firing animation of 
         * the desired gun.
         */
        if (GunIndex == 0)
        {
            // At most one of these branches matches, and only for GunIndex 0 to 5; each sets the
            // turret Animator's controller.
            Turretti.GetComponent<Animator>().runtimeAnimatorController = NormalAnimator;
        }
        if (GunIndex == 1)
        {
            LaserGem.SetActive(true);
            Turretti.GetComponent<Animator>().runtimeAnimatorController = LaserAnimator;
        }
        if (GunIndex == 2)
        {
            if (ShowAimIndicator)
            {
                SivuHommat.SetActive(true);
            }
            triGem.SetActive(true);
            Turretti.GetComponent<Animator>().runtimeAnimatorController = TriAnimator;
        }
        if (GunIndex == 3)
        {
            RapidGem.SetActive(true);
            Turretti.GetComponent<Animator>().runtimeAnimatorController = RapidAnimator;
        }
        if (GunIndex == 4)
        {
            if (ShowAimIndicator)
            {
                KeskiYmpyrä.SetActive(true);
            }
            FragGem.SetActive(true);
            Turretti.GetComponent<Animator>().runtimeAnimatorController = FragAnimator;
        }
        if (GunIndex == 5)
        {
            if (ShowAimIndicator)
            {
                // Update switches KeskiHomma back on for gun 5 on the next frame whenever the
                // indicator is enabled.
                KeskiHomma.SetActive(false);
            }
            Supergem.SetActive(true);
            Turretti.GetComponent<Animator>().runtimeAnimatorController = SuperAnimator;
        }

        // These three PlayerPrefs keys are reset to 0 each time this component starts; nothing
        // here reads them.
        PlayerPrefs.SetInt("NewTimePlaying", 0);
        PlayerPrefs.SetInt("NewTimePlaying2", 0);
        PlayerPrefs.SetInt("NewTimePlaying3", 0);

    }

    /// <summary>
    /// Order matters: aim layout, then movement and cooldowns while alive, then firing, then the
    /// death check. The firing section sits outside the Dead check and is gated only by AbleToShoot
    /// and the cooldowns, so a shot can still leave on the frame health reaches zero.
    /// </summary>
    void Update()
    {
        /*
         * This first section enables aim according to weapon. It checks what gun is being used and enables the aim accordingly.
         * This is a little wonky as it checks all the time if the weapon is active/what weapon.
         * Splitt and super both have their own aims.
         */

        if (PlayerPrefs.GetInt("Aim", 0) == 1)
        {
            // Read every frame, so changing the "Aim" key takes effect without reloading the
            // scene.
            ShowAimIndicator = false;
        }
        else
        {
            ShowAimIndicator = true;
        }
        // Cleared first so that only guns 2 and 5 switch it back on below.
        SivuHommat.SetActive(false);

        if (ShowAimIndicator == false)
        {
            SivuHommat.SetActive(false);
            KeskiHomma.SetActive(false);
            SivuYmpyrät.SetActive(false);
            KeskiYmpyrä.SetActive(false);
        }
        else
        {
            KeskiHomma.SetActive(true);

            // On top of KeskiHomma, gun 4 adds KeskiYmpyrä, gun 2 adds SivuHommat, and gun 5 adds
            // SivuHommat, SivuYmpyrät and KeskiYmpyrä.
            if (GunIndex == 4 && ShowAimIndicator)
            {
                KeskiYmpyrä.SetActive(true);
            }

            if (GunIndex == 2)
            {
                SivuHommat.SetActive(true);
            }

            if (GunIndex == 5)
            {
                SivuHommat.SetActive(true);
                SivuYmpyrät.SetActive(true);
                KeskiYmpyrä.SetActive(true);
            }
        }


        if (Dead == false)
        {
            /*
             * This first section checks if the player is able to move and if the game is paused or not.
             * It is checked if the player is on pc or android. It doesnt work differently really but mobile has axis movement while pc uses wasd.
             * First, if(!Mobile) checks if the player is on pc. Then if the player is using wasd.
             * Then it checks if the player is using only w, wa, or wd and adds force accordingly
             * Next, it checks if the player is using s, sa or sd and adds force accordingly accordingly.
             * Lastly, it checks for regular A and D. W or S dont need to be checked here as if the player used W or S it would have activated the previous statements.
             * If another instance where you dont move diagonally are neccesary, this method should still work, just adding in the key check.
             */

            /*
             * This first section is responsible for player movement. Creates velocity depending on wanted direction
             * It also checks if AbleToMove is turned off, if it is it will not allow player to move.
             * Especally useful for the boss at the end and for the ending scene.
             */
            if (AbleToMove && Time.timeScale != 0)
            {
                // Keyboard branch. Each held key combination adds one unit-length direction, so a
                // diagonal pushes as hard as a straight move.
                if (!Mobile)
                {
                    if (Input.GetKey(KeyCode.W))
                    {
                        if (Input.GetKey(KeyCode.A))
                        {
                            // (0.70710678118, 0.70710678118) has length 1, since 0.7071² + 0.7071²
                            // ≈ 1, so W+A adds Speed × deltaTime, the same amount as W alone.
                            RB.AddForce(new Vector2(-0.70710678118f, 0.70710678118f) * Speed * Time.deltaTime);
                        }
                        else if (Input.GetKey(KeyCode.D))
                        {
                            RB.AddForce(new Vector2(0.70710678118f, 0.70710678118f) * Speed * Time.deltaTime);
                        }
                        else
                        {
                            RB.AddForce(Vector2.up * Speed * Time.deltaTime);
                        }
                    }

                    // Checked separately from W, so holding W and S together adds up and down
                    // forces that cancel in y.
                    if (Input.GetKey(KeyCode.S))
                    {
                        if (Input.GetKey(KeyCode.A))
                        {
                            RB.AddForce(new Vector2(-0.70710678118f, -0.70710678118f) * Speed * Time.deltaTime);
                        }
                        else if (Input.GetKey(KeyCode.D))
                        {
                            RB.AddForce(new Vector2(0.70710678118f, -0.70710678118f) * Speed * Time.deltaTime);
                        }
                        else
                        {
                            RB.AddForce(Vector2.down * Speed * Time.deltaTime);
                        }
                    }

                    // A and D act alone only when neither W nor S is held, because otherwise the
                    // diagonal branches above already applied them. Holding A and D together adds
                    // opposite forces that cancel.
                    if (Input.GetKey(KeyCode.A))
                    {
                        if (!Input.GetKey(KeyCode.W) && !Input.GetKey(KeyCode.S))
                        {
                            RB.AddForce(Vector2.left * Speed * Time.deltaTime);
                        }
                    }

                    if (Input.GetKey(KeyCode.D))
                    {
                        if (!Input.GetKey(KeyCode.W) && !Input.GetKey(KeyCode.S))
                        {
                            RB.AddForce(Vector2.right * Speed * Time.deltaTime);
                        }
                    }
                }
                else
                {
                    // Stick axes go into the force without normalizing, so a full diagonal input
                    // of (1, 1) pushes about 1.41 times as hard as a full straight one.
                    RB.AddForce(new Vector2(CrossPlatformInputManager.GetAxis("Horizontal") * Speed * Time.deltaTime, CrossPlatformInputManager.GetAxis("Vertical") * Speed * Time.deltaTime));
                }
            }

            /*
             * This section is responsible for rotating the legs of the player to the correct direction.
             * It checks the velocity on the gameobject and rounds it to a degree. Moves according to that degree.
             */

            Vector3 dir = RB.velocity;

            // Atan2(x, y) measures the angle clockwise from +y, and negating it for AngleAxis
            // about +z turns the legs' up axis onto the velocity. Example: velocity (1, 0) gives
            // 90°, and a -90° turn maps up (0, 1) to (1, 0). At rest Atan2(0, 0) is 0, so the legs
            // face up.
            float angle = Mathf.Atan2(dir.x, dir.y) * Mathf.Rad2Deg;

            Quaternion rr = Quaternion.AngleAxis(-angle, Vector3.forward);

            Legs.transform.rotation = rr;

            // Animator speed 0 freezes the leg animation on its current frame while the tank is
            // nearly still.
            if (RB.velocity.magnitude < 0.5f)
            {
                Legs.GetComponent<Animator>().speed = 0;
            }
            else
            {
                Legs.GetComponent<Animator>().speed = 1;
            }

            /*
             * This section is for rotating the turret towards the desired direction. It does this for pc and doesnt do it on mobile,
             * as there is dual joysticks for mobile.
             * It checks that the timescale isnt 0, aka the game isnt paused and the taller isnt rotated when game is paused.
             * It rounds the degree again and sets the turret rotation towards the input direction.
             */

            ///turret rotation
            if (!Mobile && Time.timeScale != 0)
            {

                // The mouse position in world space minus the player's position gives the aim
                // vector. Only x and y feed Atan2, so the camera's z offset has no effect.
                Vector3 dir2 = Camera.main.ScreenToWorldPoint(Input.mousePosition) - transform.position;

                float angle2 = Mathf.Atan2(dir2.x, dir2.y) * Mathf.Rad2Deg;

                Quaternion rr2 = Quaternion.AngleAxis(-angle2, Vector3.forward);

                // GameObject.Find returns only active objects, so the turret stops following the
                // aim while an active object named LevelCompleteCanvas exists.
                if (GameObject.Find("LevelCompleteCanvas") == null)
                {
                    Turretti.transform.rotation = rr2;
                }
            }
            else
            {
                if (Time.timeScale != 0)
                {
                    // With the right stick centred, both axes are 0, neither branch runs and the
                    // turret keeps its last direction. The second branch covers pure vertical
                    // input, where Horizontal2 is 0.
                    if (CrossPlatformInputManager.GetAxis("Horizontal2") != 0)
                    {
                        Vector3 dir2 = new Vector2(CrossPlatformInputManager.GetAxis("Horizontal2"), CrossPlatformInputManager.GetAxis("Vertical2"));

                        float angle2 = Mathf.Atan2(dir2.x, dir2.y) * Mathf.Rad2Deg;

                        Quaternion rr2 = Quaternion.AngleAxis(-angle2, Vector3.forward);

                        if (GameObject.Find("LevelCompleteCanvas") == null)
                        {
                            Turretti.transform.rotation = rr2;
                        }
                    }
                    else if (CrossPlatformInputManager.GetAxis("Vertical2") != 0)
                    {
                        Vector3 dir2 = new Vector2(CrossPlatformInputManager.GetAxis("Horizontal2"), CrossPlatformInputManager.GetAxis("Vertical2"));

                        float angle2 = Mathf.Atan2(dir2.x, dir2.y) * Mathf.Rad2Deg;

                        Quaternion rr2 = Quaternion.AngleAxis(-angle2, Vector3.forward);

                        if (GameObject.Find("LevelCompleteCanvas") == null)
                        {
                            Turretti.transform.rotation = rr2;
                        }
                    }
                }
            }

            /*
             * This reduces the timers of the reload timers
             */
            ReloadTime -= Time.deltaTime;
            // These timers run down in scaled time with no lower bound, so slow motion at 0.25
            // makes each cooldown last four times as long in real time.
            LaserReload -= Time.deltaTime;
            RapidReloadTime -= Time.deltaTime;
            TriReload -= Time.deltaTime;
            Fragreload -= Time.deltaTime;
            SuperReload -= Time.deltaTime;

            //Sets slow mo on and off 
            if (Input.GetKeyDown(KeyCode.P))
            {
                // Exact comparison with 0.25: any other time scale, including 1 and a paused 0,
                // switches to 0.25, and only 0.25 switches back to 1.
                if (Time.timeScale == 0.25f)
                {
                    Time.timeScale = 1;
                }
                else
                {
                    Time.timeScale = 0.25f;
                }
            }
        }

        /*
         * This turns the animation of the tank firing off when reload has reached a certain point.
         * This creates the feeling of the tank being reloaded.
         */

        if (ReloadTime <= 0.4f)
        {
            // Only ReloadTime is tested, whatever gun is equipped. With MaxReloadTime 1, the
            // normal gun's firing state returns to 0 about 0.6 seconds after its shot.
            Turretti.GetComponent<Animator>().SetInteger("State", 0);
        }

        /*
         * Instantiate Bullet on mouse click
         * This checks if the player is on pc or not.
         * If not, it checks if the mouse button is clicked.
         * The next frame statement is the for some reason it had to be turned on one frame later than the instantiation :S
         */

        if (!Mobile)
        {
            // NextFrame is cleared after this block whether or not a gun fired, so a press made
            // during a cooldown is dropped unless the button is still held.
            if (NextFrame)
            {
                /*
                 * This checks the which weapon is being used.
                 * If normal, it instantiates a normal bullet.
                 * If laser, it instantiates a laser.
                 * If triple, it instantiates 3 bullets at different degrees.
                 * If rapid, it instantiates a rapid fire bullet.
                 * Destroys a sound object before each sound check so sounds dont overlap.
                 */
                if (ReloadTime <= 0 && AbleToShoot == true && GunIndex == 0)
                {
                    // Every gun block has the same shape: check its own cooldown, AbleToShoot and
                    // GunIndex; replace the sound instance; spawn at BulletPos with the turret's
                    // rotation; set velocity along the spawned object's up axis; set State 0 then
                    // 1; refill the cooldown.
                    if (BulletSound != null)
                    {
                        Destroy(BulletSound);
                    }
                    GameObject BulletTemp = Instantiate(Bullet, BulletPos.transform.position, Turretti.transform.rotation);

                    BulletSound = Instantiate(FiringSound, BulletPos.transform.position, Turretti.transform.rotation);

                    // After Instantiate with a rotation, transform.up already points where the
                    // turret aims, so the velocity follows the aim.
                    BulletTemp.GetComponent<Rigidbody2D>().velocity = BulletTemp.transform.up * BulletSpeed;
                    // The normal gun keeps the prefab's Damage and only marks the bullet as the
                    // player's.
                    BulletTemp.GetComponent<BulletSC>().PlayerBullet = true;
                    Turretti.GetComponent<Animator>().SetInteger("State", 0);
                    Turretti.GetComponent<Animator>().SetInteger("State", 1);
                    ReloadTime = MaxReloadTime;
                }
                if (LaserReload <= 0 && AbleToShoot == true && GunIndex == 1)
                {
                    if (BulletSound != null)
                    {
                        Destroy(BulletSound);
                    }
                    GameObject BulletTemp = Instantiate(Laser, BulletPos.transform.position, Turretti.transform.rotation);

                    BulletSound = Instantiate(FiringSound, BulletPos.transform.position, Turretti.transform.rotation);

                    BulletTemp.GetComponent<Rigidbody2D>().velocity = BulletTemp.transform.up * LaserSpeed;
                    // The laser sets Damage but not PlayerBullet, so that flag keeps the Laser
                    // prefab's value.
                    BulletTemp.GetComponent<BulletSC>().Damage = LaserDamage;
                    Turretti.GetComponent<Animator>().SetInteger("State", 0);
                    Turretti.GetComponent<Animator>().SetInteger("State", 1);
                    LaserReload = MaxLaserReload;
                }
                if (RapidReloadTime <= 0 && AbleToShoot == true && GunIndex == 3)
                {
                    if (BulletSound != null)
                    {
                        Destroy(BulletSound);
                    }
                    GameObject BulletTemp = Instantiate(Bullet, BulletPos.transform.position, Turretti.transform.rotation);

                    BulletSound = Instantiate(FiringSound, BulletPos.transform.position, Turretti.transform.rotation);

                    BulletTemp.GetComponent<Rigidbody2D>().velocity = BulletTemp.transform.up * BulletSpeed;
                    BulletTemp.GetComponent<BulletSC>().PlayerBullet = true;
                    // Same prefab and speed as gun 0; only Damage and the separate maxRapidReload
                    // cooldown differ.
                    BulletTemp.GetComponent<BulletSC>().Damage = rapidFireDamage;
                    Turretti.GetComponent<Animator>().SetInteger("State", 0);
                    Turretti.GetComponent<Animator>().SetInteger("State", 1);
                    RapidReloadTime = maxRapidReload;
                }

                if (TriReload <= 0 && AbleToShoot == true && GunIndex == 2)
                {
                    if (BulletSound != null)
                    {
                        Destroy(BulletSound);
                    }
                    GameObject BulletTemp = Instantiate(Bullet, BulletPos.transform.position, Turretti.transform.rotation);

                    // The side shots take the rotations of BulletPos2 and BulletPos3, so the
                    // spread angle comes from how those objects are placed, not from this code.
                    GameObject BulletTemp2 = Instantiate(Bullet, BulletPos2.transform.position, BulletPos2.transform.rotation);

                    GameObject BulletTemp3 = Instantiate(Bullet, BulletPos3.transform.position, BulletPos3.transform.rotation);


                    // One sound per volley, not one per bullet.
                    BulletSound = Instantiate(FiringSound, BulletPos.transform.position, Turretti.transform.rotation);

                    BulletTemp.GetComponent<Rigidbody2D>().velocity = BulletTemp.transform.up * BulletSpeed;
                    BulletTemp.GetComponent<BulletSC>().PlayerBullet = true;
                    BulletTemp.GetComponent<BulletSC>().Damage = TriDamage;

                    BulletTemp2.GetComponent<Rigidbody2D>().velocity = BulletTemp2.transform.up * BulletSpeed;
                    BulletTemp2.GetComponent<BulletSC>().PlayerBullet = true;
                    BulletTemp2.GetComponent<BulletSC>().Damage = TriDamage;

                    BulletTemp3.GetComponent<Rigidbody2D>().velocity = BulletTemp3.transform.up * BulletSpeed;
                    BulletTemp3.GetComponent<BulletSC>().PlayerBullet = true;
                    BulletTemp3.GetComponent<BulletSC>().Damage = TriDamage;

                    Turretti.GetComponent<Animator>().SetInteger("State", 0);
                    Turretti.GetComponent<Animator>().SetInteger("State", 1);
                    TriReload = MaxTrireload;
                }

                if (Fragreload <= 0 && AbleToShoot == true && GunIndex == 4)
                {
                    if (BulletSound != null)
                    {
                        Destroy(BulletSound);
                    }
                    GameObject BulletTemp = Instantiate(Fragbullet, BulletPos.transform.position, Turretti.transform.rotation);

                    BulletSound = Instantiate(FiringSound, BulletPos.transform.position, Turretti.transform.rotation);

                    // Fragbullet gets only a velocity here; anything else comes from the prefab
                    // itself.
                    BulletTemp.GetComponent<Rigidbody2D>().velocity = BulletTemp.transform.up * FragSpeed;
                    Turretti.GetComponent<Animator>().SetInteger("State", 0);
                    Turretti.GetComponent<Animator>().SetInteger("State", 1);
                    Fragreload = maxFragReload;
                }
                if (SuperReload <= 0 && AbleToShoot == true && GunIndex == 5)
                {
                    if (BulletSound != null)
                    {
                        Destroy(BulletSound);
                    }
                    GameObject BulletTemp = Instantiate(SuperBullet, BulletPos.transform.position, Turretti.transform.rotation);

                    // Same three muzzle points as gun 2, but with SuperBullet and SuperSpeed.
                    GameObject BulletTemp2 = Instantiate(SuperBullet, BulletPos2.transform.position, BulletPos2.transform.rotation);

                    GameObject BulletTemp3 = Instantiate(SuperBullet, BulletPos3.transform.position, BulletPos3.transform.rotation);

                    BulletSound = Instantiate(FiringSound, BulletPos.transform.position, Turretti.transform.rotation);

                    BulletTemp.GetComponent<Rigidbody2D>().velocity = BulletTemp.transform.up * SuperSpeed;

                    BulletTemp2.GetComponent<Rigidbody2D>().velocity = BulletTemp2.transform.up * SuperSpeed;

                    BulletTemp3.GetComponent<Rigidbody2D>().velocity = BulletTemp3.transform.up * SuperSpeed;

                    Turretti.GetComponent<Animator>().SetInteger("State", 0);
                    Turretti.GetComponent<Animator>().SetInteger("State", 1);
                    SuperReload = MaxsuperReload;
                }

                NextFrame = false;
            }
            // GetMouseButton is true on every held frame, so holding the button fires again as
            // soon as the equipped cooldown allows.
            if (Input.GetMouseButton(0))
            {
                NextFrame = true;
            }
        }
        else
        {
            /*
             * This checks the which weapon is being used.
             * If normal, it instantiates a normal bullet.
             * If laser, it instantiates a laser.
             * If triple, it instantiates 3 bullets at different degrees.
             * If rapid, it instantiates a rapid fire bullet.
             * Destroys a sound object before each sound check so sounds dont overlap.
             */
            if (CrossPlatformInputManager.GetAxis("Horizontal2") != 0)
            {
                // On mobile a shot is requested whenever the right stick is off centre. Unlike on
                // PC, there is no one-frame delay.
                if (ReloadTime <= 0 && AbleToShoot == true && GunIndex == 0)
                {
                    if (BulletSound != null)
                    {
                        Destroy(BulletSound);
                    }
                    GameObject BulletTemp = Instantiate(Bullet, BulletPos.transform.position, Turretti.transform.rotation);

                    BulletSound = Instantiate(FiringSound, BulletPos.transform.position, Turretti.transform.rotation);

                    BulletTemp.GetComponent<Rigidbody2D>().velocity = BulletTemp.transform.up * BulletSpeed;
                    BulletTemp.GetComponent<BulletSC>().PlayerBullet = true;
                    Turretti.GetComponent<Animator>().SetInteger("State", 0);
                    Turretti.GetComponent<Animator>().SetInteger("State", 1);
                    ReloadTime = MaxReloadTime;
                }
                if (LaserReload <= 0 && AbleToShoot == true && GunIndex == 1)
                {
                    if (BulletSound != null)
                    {
                        Destroy(BulletSound);
                    }
                    GameObject BulletTemp = Instantiate(Laser, BulletPos.transform.position, Turretti.transform.rotation);

                    BulletSound = Instantiate(FiringSound, BulletPos.transform.position, Turretti.transform.rotation);

                    BulletTemp.GetComponent<Rigidbody2D>().velocity = BulletTemp.transform.up * LaserSpeed;
                    BulletTemp.GetComponent<BulletSC>().Damage = LaserDamage;
                    Turretti.GetComponent<Animator>().SetInteger("State", 0);
                    Turretti.GetComponent<Animator>().SetInteger("State", 1);
                    LaserReload = MaxLaserReload;
                }
                if (RapidReloadTime <= 0 && AbleToShoot == true && GunIndex == 3)
                {
                    if (BulletSound != null)
                    {
                        Destroy(BulletSound);
                    }
                    GameObject BulletTemp = Instantiate(Bullet, BulletPos.transform.position, Turretti.transform.rotation);

                    BulletSound = Instantiate(FiringSound, BulletPos.transform.position, Turretti.transform.rotation);

                    BulletTemp.GetComponent<Rigidbody2D>().velocity = BulletTemp.transform.up * BulletSpeed;
                    BulletTemp.GetComponent<BulletSC>().PlayerBullet = true;
                    BulletTemp.GetComponent<BulletSC>().Damage = rapidFireDamage;
                    Turretti.GetComponent<Animator>().SetInteger("State", 0);
                    Turretti.GetComponent<Animator>().SetInteger("State", 1);
                    RapidReloadTime = maxRapidReload;
                }

                if (TriReload <= 0 && AbleToShoot == true && GunIndex == 2)
                {
                    if (BulletSound != null)
                    {
                        Destroy(BulletSound);
                    }
                    GameObject BulletTemp = Instantiate(Bullet, BulletPos.transform.position, Turretti.transform.rotation);

                    GameObject BulletTemp2 = Instantiate(Bullet, BulletPos2.transform.position, BulletPos2.transform.rotation);

                    GameObject BulletTemp3 = Instantiate(Bullet, BulletPos3.transform.position, BulletPos3.transform.rotation);


                    BulletSound = Instantiate(FiringSound, BulletPos.transform.position, Turretti.transform.rotation);

                    BulletTemp.GetComponent<Rigidbody2D>().velocity = BulletTemp.transform.up * BulletSpeed;
                    BulletTemp.GetComponent<BulletSC>().PlayerBullet = true;
                    BulletTemp.GetComponent<BulletSC>().Damage = TriDamage;

                    BulletTemp2.GetComponent<Rigidbody2D>().velocity = BulletTemp2.transform.up * BulletSpeed;
                    BulletTemp2.GetComponent<BulletSC>().PlayerBullet = true;
                    BulletTemp2.GetComponent<BulletSC>().Damage = TriDamage;

                    BulletTemp3.GetComponent<Rigidbody2D>().velocity = BulletTemp3.transform.up * BulletSpeed;
                    BulletTemp3.GetComponent<BulletSC>().PlayerBullet = true;
                    BulletTemp3.GetComponent<BulletSC>().Damage = TriDamage;

                    Turretti.GetComponent<Animator>().SetInteger("State", 0);
                    Turretti.GetComponent<Animator>().SetInteger("State", 1);
                    TriReload = MaxTrireload;
                }

                if (Fragreload <= 0 && AbleToShoot == true && GunIndex == 4)
                {
                    if (BulletSound != null)
                    {
                        Destroy(BulletSound);
                    }
                    GameObject BulletTemp = Instantiate(Fragbullet, BulletPos.transform.position, Turretti.transform.rotation);

                    BulletSound = Instantiate(FiringSound, BulletPos.transform.position, Turretti.transform.rotation);

                    BulletTemp.GetComponent<Rigidbody2D>().velocity = BulletTemp.transform.up * FragSpeed;
                    Turretti.GetComponent<Animator>().SetInteger("State", 0);
                    Turretti.GetComponent<Animator>().SetInteger("State", 1);
                    Fragreload = maxFragReload;
                }
                if (SuperReload <= 0 && AbleToShoot == true && GunIndex == 5)
                {
                    if (BulletSound != null)
                    {
                        Destroy(BulletSound);
                    }
                    GameObject BulletTemp = Instantiate(SuperBullet, BulletPos.transform.position, Turretti.transform.rotation);

                    GameObject BulletTemp2 = Instantiate(SuperBullet, BulletPos2.transform.position, BulletPos2.transform.rotation);

                    GameObject BulletTemp3 = Instantiate(SuperBullet, BulletPos3.transform.position, BulletPos3.transform.rotation);

                    BulletSound = Instantiate(FiringSound, BulletPos.transform.position, Turretti.transform.rotation);

                    BulletTemp.GetComponent<Rigidbody2D>().velocity = BulletTemp.transform.up * SuperSpeed;

                    BulletTemp2.GetComponent<Rigidbody2D>().velocity = BulletTemp2.transform.up * SuperSpeed;

                    BulletTemp3.GetComponent<Rigidbody2D>().velocity = BulletTemp3.transform.up * SuperSpeed;

                    Turretti.GetComponent<Animator>().SetInteger("State", 0);
                    Turretti.GetComponent<Animator>().SetInteger("State", 1);
                    SuperReload = MaxsuperReload;
                }
            }
            else if (CrossPlatformInputManager.GetAxis("Vertical2") != 0)
            {
                // The same six gun blocks as above, reached only when Horizontal2 is exactly 0 and
                // Vertical2 is not.
                if (ReloadTime <= 0 && AbleToShoot == true && GunIndex == 0)
                {
                    if (BulletSound != null)
                    {
                        Destroy(BulletSound);
                    }
                    GameObject BulletTemp = Instantiate(Bullet, BulletPos.transform.position, Turretti.transform.rotation);

                    BulletSound = Instantiate(FiringSound, BulletPos.transform.position, Turretti.transform.rotation);

                    BulletTemp.GetComponent<Rigidbody2D>().velocity = BulletTemp.transform.up * BulletSpeed;
                    BulletTemp.GetComponent<BulletSC>().PlayerBullet = true;
                    Turretti.GetComponent<Animator>().SetInteger("State", 0);
                    Turretti.GetComponent<Animator>().SetInteger("State", 1);
                    ReloadTime = MaxReloadTime;
                }
                if (LaserReload <= 0 && AbleToShoot == true && GunIndex == 1)
                {
                    if (BulletSound != null)
                    {
                        Destroy(BulletSound);
                    }
                    GameObject BulletTemp = Instantiate(Laser, BulletPos.transform.position, Turretti.transform.rotation);

                    BulletSound = Instantiate(FiringSound, BulletPos.transform.position, Turretti.transform.rotation);

                    BulletTemp.GetComponent<Rigidbody2D>().velocity = BulletTemp.transform.up * LaserSpeed;
                    BulletTemp.GetComponent<BulletSC>().Damage = LaserDamage;
                    Turretti.GetComponent<Animator>().SetInteger("State", 0);
                    Turretti.GetComponent<Animator>().SetInteger("State", 1);
                    LaserReload = MaxLaserReload;
                }
                if (RapidReloadTime <= 0 && AbleToShoot == true && GunIndex == 3)
                {
                    if (BulletSound != null)
                    {
                        Destroy(BulletSound);
                    }
                    GameObject BulletTemp = Instantiate(Bullet, BulletPos.transform.position, Turretti.transform.rotation);

                    BulletSound = Instantiate(FiringSound, BulletPos.transform.position, Turretti.transform.rotation);

                    BulletTemp.GetComponent<Rigidbody2D>().velocity = BulletTemp.transform.up * BulletSpeed;
                    BulletTemp.GetComponent<BulletSC>().PlayerBullet = true;
                    BulletTemp.GetComponent<BulletSC>().Damage = rapidFireDamage;
                    Turretti.GetComponent<Animator>().SetInteger("State", 0);
                    Turretti.GetComponent<Animator>().SetInteger("State", 1);
                    RapidReloadTime = maxRapidReload;
                }

                if (TriReload <= 0 && AbleToShoot == true && GunIndex == 2)
                {
                    if (BulletSound != null)
                    {
                        Destroy(BulletSound);
                    }
                    GameObject BulletTemp = Instantiate(Bullet, BulletPos.transform.position, Turretti.transform.rotation);

                    GameObject BulletTemp2 = Instantiate(Bullet, BulletPos2.transform.position, BulletPos2.transform.rotation);

                    GameObject BulletTemp3 = Instantiate(Bullet, BulletPos3.transform.position, BulletPos3.transform.rotation);


                    BulletSound = Instantiate(FiringSound, BulletPos.transform.position, Turretti.transform.rotation);

                    BulletTemp.GetComponent<Rigidbody2D>().velocity = BulletTemp.transform.up * BulletSpeed;
                    BulletTemp.GetComponent<BulletSC>().PlayerBullet = true;
                    BulletTemp.GetComponent<BulletSC>().Damage = TriDamage;

                    BulletTemp2.GetComponent<Rigidbody2D>().velocity = BulletTemp2.transform.up * BulletSpeed;
                    BulletTemp2.GetComponent<BulletSC>().PlayerBullet = true;
                    BulletTemp2.GetComponent<BulletSC>().Damage = TriDamage;

                    BulletTemp3.GetComponent<Rigidbody2D>().velocity = BulletTemp3.transform.up * BulletSpeed;
                    BulletTemp3.GetComponent<BulletSC>().PlayerBullet = true;
                    BulletTemp3.GetComponent<BulletSC>().Damage = TriDamage;


                    Turretti.GetComponent<Animator>().SetInteger("State", 0);
                    Turretti.GetComponent<Animator>().SetInteger("State", 1);
                    TriReload = MaxTrireload;
                }

                if (Fragreload <= 0 && AbleToShoot == true && GunIndex == 4)
                {
                    if (BulletSound != null)
                    {
                        Destroy(BulletSound);
                    }
                    GameObject BulletTemp = Instantiate(Fragbullet, BulletPos.transform.position, Turretti.transform.rotation);

                    BulletSound = Instantiate(FiringSound, BulletPos.transform.position, Turretti.transform.rotation);

                    BulletTemp.GetComponent<Rigidbody2D>().velocity = BulletTemp.transform.up * FragSpeed;
                    Turretti.GetComponent<Animator>().SetInteger("State", 0);
                    Turretti.GetComponent<Animator>().SetInteger("State", 1);
                    Fragreload = maxFragReload;
                }
                if (SuperReload <= 0 && AbleToShoot == true && GunIndex == 5)
                {
                    if (BulletSound != null)
                    {
                        Destroy(BulletSound);
                    }
                    GameObject BulletTemp = Instantiate(SuperBullet, BulletPos.transform.position, Turretti.transform.rotation);

                    GameObject BulletTemp2 = Instantiate(SuperBullet, BulletPos2.transform.position, BulletPos2.transform.rotation);

                    GameObject BulletTemp3 = Instantiate(SuperBullet, BulletPos3.transform.position, BulletPos3.transform.rotation);

                    BulletSound = Instantiate(FiringSound, BulletPos.transform.position, Turretti.transform.rotation);

                    BulletTemp.GetComponent<Rigidbody2D>().velocity = BulletTemp.transform.up * SuperSpeed;

                    BulletTemp2.GetComponent<Rigidbody2D>().velocity = BulletTemp2.transform.up * SuperSpeed;

                    BulletTemp3.GetComponent<Rigidbody2D>().velocity = BulletTemp3.transform.up * SuperSpeed;

                    Turretti.GetComponent<Animator>().SetInteger("State", 0);
                    Turretti.GetComponent<Animator>().SetInteger("State", 1);
                    SuperReload = MaxsuperReload;
                }
            }
        }

        /*
         * This checks the remaining health of the player.
         * When health is 0, timescale is slowly reduced to proceed to the Fail state.
         * If player is dead, it starts doing stuff.
         */


        if (GetComponent<HealthSC>().DesiredHealth <= 0)
        {
            // Shrinks timeScale by the factor (1 - 2 × SlowMoSpeed) each frame, skipping any step
            // that would go below zero. Example: SlowMoSpeed 0.05 takes 1 to 0.9, then 0.81, then
            // 0.729. A SlowMoSpeed above 0.5 never changes the scale.
            if (Time.timeScale - (SlowMoSpeed * (Time.timeScale * 2)) >= 0f)
            {
                Time.timeScale -= (SlowMoSpeed * (Time.timeScale * 2));
            }
            // Runs on every dying frame after the firing section, so State ends each frame at 2
            // even if a shot set it to 1 earlier in the same Update.
            Turretti.GetComponent<Animator>().SetInteger("State", 2);
            StartDieTimer = true;
            // Zero scale hides the legs without deactivating them.
            Legs.transform.localScale = Vector3.zero;
            if (DoOnce2 == false)
            {
                DoOnce2 = true;
                // Spawned at the player's position with no rotation. Since DoOnce2 stays true,
                // later dying frames skip this.
                GameObject ExplosionTemp = Instantiate(ExplosionSound, transform.position, Quaternion.identity);
                ExplosionTemp.GetComponent<AudioSource>().pitch = 0.2f;
            }
            // Counts in scaled time, so it slows down along with timeScale.
            ExploTimer -= Time.deltaTime;
            if (ExploTimer <= 0)
            {
                // ExploTimer stays at or below zero afterwards, so on every later dying frame the
                // decay step runs first and this line then puts timeScale back to 1.
                Time.timeScale = 1;
                FailCanvas.SetActive(true);
            }
            HealthBar.transform.localScale = Vector3.zero;
        }

        // StartDieTimer is never cleared here, so once dying starts, Dead stays true and DieTimer
        // keeps counting even if health later rises.
        if (StartDieTimer)
        {
            Dead = true;
            DieTimer -= Time.deltaTime;
        }

        // Checked on every frame, not only while dying. Destroy removes the GameObject at the end
        // of the current frame.
        if (DieTimer <= 0)
        {
            Destroy(this.gameObject);
        }
    }

        //This heals the player from heals dropped by the enemies.
        private void OnTriggerEnter2D(Collider2D collision)
    {
        // Matches the medkit only by the exact name "Medkit(Clone)", which Unity gives to an
        // instantiated copy of a prefab named Medkit, so a renamed medkit is ignored. At full
        // health the medkit is left in place.
        if (collision.gameObject.name == "Medkit(Clone)" && GetComponent<HealthSC>().DesiredHealth < GetComponent<HealthSC>().MaxHealth)
        {
            // HealthSC caps DesiredHealth at MaxHealth on its next Update, so healing at 90 out of
            // 100 gives 100.
            GetComponent<HealthSC>().DesiredHealth += 25f;
            // Destroyed right after healing, so each medkit heals only once.
            Destroy(collision.gameObject);
        }
    }
}
