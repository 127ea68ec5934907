/*
 * A bomb that explodes when explosiontimer runs out or when it collides with anything not named
 * Player. Update rebuilds its target lists every frame from the Damager and Rammer tags, adding
 * the player unless Super is set. The explosion deals range-falloff damage, sets the animator to
 * State 1 and fires a ring of Seed projectiles. Spawning the seeds sets Doonce, which makes later
 * Explode calls return and starts dietimer, which destroys the bomb when it runs out.
 */
using System.Collections.Generic;
using UnityEngine;

public class FragBombSC : MonoBehaviour
{
    public GameObject Seed;
    public int Totalseeds;
    public float SeedSpeed;
    public float SeedDamage;
    public float ExploDamage;
    public float ExplosionRange;
    public float dietimer;
    public float explosiontimer;
    public bool Doonce;
    public bool Super;
    public GameObject[] Enemies;
    public GameObject[] RammerEnemies;
    private void Update()
    {
        
        Enemies = GameObject.FindGameObjectsWithTag("Damager");
        List<GameObject> Objects = new List<GameObject>();
        for (int i = 0; i < Enemies.Length; i++)
        {
            Objects.Add(Enemies[i]);
        }
        if (!Super)
        {
            // Non-Super bombs also damage the object named Player.
            Objects.Add(GameObject.Find("Player"));
        }
        Enemies = Objects.ToArray();
        RammerEnemies = GameObject.FindGameObjectsWithTag("Rammer");
        if (Doonce)
        {
            dietimer -= Time.deltaTime;
        }
        // dietimer is checked every frame but counts down only after Doonce, so a start value of
        // zero or less removes the bomb on its first frame.
        if (dietimer <= 0)
        {
            Destroy(gameObject);
        }
        explosiontimer -= Time.deltaTime;
        // explosiontimer keeps falling below zero and Explode is called every frame after that,
        // but each call after the first returns at the Doonce check.
        if(explosiontimer <= 0)
        {
            Explode();
        }
    }
    public void SpawnSeeds()
    {
        if (Doonce)
        {
            return;
        }
        // Seeds are spread evenly: with Totalseeds 8 they are 45 degrees apart, at 0 through 315,
        // each moving along its rotated up at SeedSpeed; with 0 the loop never runs and Doonce
        // stays false.
        float Angle = 360f / Totalseeds;
        for(int i = 0; i < Totalseeds; i++)
        {
            Quaternion Rotation = Quaternion.Euler(0, 0, Angle * i);
            GameObject Newseed = Instantiate(Seed, transform.position, Rotation);
            Newseed.GetComponent<Rigidbody2D>().velocity = Newseed.transform.up * SeedSpeed;
            Newseed.GetComponent<BulletSC>().Damage = SeedDamage;
            Newseed.GetComponent<BulletSC>().Seed = true;
            Doonce = true;
        }
    }
    public void Explode()
    {
        if (Doonce)
        {
            return;
        }
        for (int i = 0; i < RammerEnemies.Length; i++)
        {
            float Dist = Vector3.Distance(transform.position, RammerEnemies[i].transform.position);
            if (Dist < ExplosionRange)
            {
                // Damage falls off linearly to zero at the edge: ExplosionRange 3 and distance 1
                // deal 2.
                RammerEnemies[i].GetComponent<HealthSC>().DesiredHealth -= -Dist + ExplosionRange;
            }
        }
        for (int i = 0; i < Enemies.Length; i++)
        {
            float Dist = Vector3.Distance(transform.position, Enemies[i].transform.position);
            if (Dist < ExplosionRange)
            {
                print("Test");
                if(Enemies[i].gameObject.name == "Player")
                {
                    print("Testi");
                    // The player takes five times the falloff damage, so the same example deals
                    // 10.
                    Enemies[i].GetComponent<HealthSC>().DesiredHealth -= (-Dist + ExplosionRange) * 5f;
                }
                else
                {
                    Enemies[i].GetComponent<HealthSC>().DesiredHealth -= -Dist + ExplosionRange;
                }
            }
        }
        GetComponent<Animator>().SetInteger("State", 1);
        // Seeds come after the damage, and spawning them sets Doonce, so this block runs once.
        SpawnSeeds();

    }
    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Touching the player does not set the bomb off.
        if(collision.gameObject.name != "Player")
        {
            Explode();
        }
    }
}
