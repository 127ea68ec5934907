/*
 * Trigger zone that holds a set of enemies still until the player enters it. Start zeroes each
 * listed enemy's speed, and its rotation when denyRotation is set, according to its entry in
 * EnemyLevels, or switches a level-0 spawner off. Entering the trigger restores fixed speeds and
 * rotation, switches spawners on and can close a door.
 */
using System.Collections.Generic;
using UnityEngine;

public class enemyRelease : MonoBehaviour
{
    public List<GameObject> EnemiesToRelease;
    public List<int> EnemyLevels;
    public bool closeDoorWhenActivated;
    public bool denyRotation;
    public GameObject DoorToclose;

    void Start()
    {
        // EnemyLevels is matched to EnemiesToRelease by index, so it needs at least as many
        // entries. Null entries, such as enemies already destroyed, are skipped.
        for (int i = 0; i < EnemiesToRelease.Count; i++)
        {
            if (EnemiesToRelease[i] != null)
            {
                if (EnemyLevels[i] == 1)
                {

                    EnemiesToRelease[i].GetComponent<BadGuySC>().Speed = 0;
                    // Level 1 uses a dontRotate flag while levels 2 and 3 zero Rotspeed, so each
                    // enemy type is stopped through its own field.
                    if (denyRotation == true)
                    {
                        EnemiesToRelease[i].GetComponent<BadGuySC>().dontRotate = true;
                    }


                }
                if (EnemyLevels[i] == 2)
                {

                    EnemiesToRelease[i].GetComponent<BadGuy2Script>().Speed = 0;
                    if(denyRotation == true)
                    {
                        EnemiesToRelease[i].GetComponent<BadGuy2Script>().Rotspeed = 0;
                    }
                    

                }
                if (EnemyLevels[i] == 3)
                {

                    EnemiesToRelease[i].GetComponent<BadGuy3Script>().Speed = 0;
                    if(denyRotation == true)
                    {
                        EnemiesToRelease[i].GetComponent<BadGuy3Script>().Rotspeed = 0;
                    }

                }
                // Level 0 marks a SpawnerMachineSC rather than an enemy.
                if(EnemyLevels[i] == 0)
                {
                    EnemiesToRelease[i].GetComponent<SpawnerMachineSC>().ON = false;
                }

            }
          
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.name == "Player")
        {
            // Nothing stops repeat entries, but each one writes the same fixed values, so
            // releasing twice changes nothing.
            for (int i = 0; i < EnemiesToRelease.Count; i++)
            {
                if (EnemiesToRelease[i] != null)
                {
                    if (EnemyLevels[i] == 1)
                    {

                        // These release speeds are the same as a lever's (VipuScript).
                        EnemiesToRelease[i].GetComponent<BadGuySC>().Speed = 500;
                        if (denyRotation == true)
                        {
                            EnemiesToRelease[i].GetComponent<BadGuySC>().dontRotate = false;
                        }

                    }
                    if (EnemyLevels[i] == 2)
                    {

                        EnemiesToRelease[i].GetComponent<BadGuy2Script>().Speed = 150;
                        if (denyRotation == true)
                        {
                            // The restored rotation speeds, 0.3 for level 2 and 30 for level 3,
                            // replace whatever Rotspeed the enemy had before Start zeroed it.
                            EnemiesToRelease[i].GetComponent<BadGuy2Script>().Rotspeed = 0.3f;
                        }

                    }
                    if (EnemyLevels[i] == 3)
                    {

                        EnemiesToRelease[i].GetComponent<BadGuy3Script>().Speed = 2000;
                        if(denyRotation == true)
                        {
                            EnemiesToRelease[i].GetComponent<BadGuy3Script>().Rotspeed = 30;
                        }
                       
                    }
                    if (EnemyLevels[i] == 0)
                    {
                        EnemiesToRelease[i].GetComponent<SpawnerMachineSC>().ON = true;
                    }
                }
              
            }
            // DoorToclose must be assigned when closeDoorWhenActivated is set, and the door closes
            // on every player entry.
            if(closeDoorWhenActivated == true)
            {
                DoorToclose.GetComponent<DoorScript>().CloseDoor();
            }
        }
    }
}
