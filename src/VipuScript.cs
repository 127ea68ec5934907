/*
 * A switch the player touches to open a door and release frozen enemies. Start freezes the listed
 * enemies and, for generated tiles, picks the nearest Door-tagged object. The trigger steps State
 * from 0 to 1, or from 1 to 2 unless UseAsOneOfMany is set. Update acts on the door and enemies in
 * States 1 and 2, and ChangeTimer later returns State to 0. The switch stays hidden until
 * ThingsToBeDestroyed is empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class VipuScript : MonoBehaviour
{
    public Animator Vipu;
    public List<GameObject> ThingsToBeDestroyed;
    public List<GameObject> EnemiesToRelease;
    GameObject[] Doors;
    public GameObject DoorToOpen;


    public int State;
    public int thingsDestroyedOnTheList;
    public int EnemiesLevel;

    // 1 = Avaa
    // 2 = Ota kiinni
    // 0 = Ei tee mitään
    public float ChangeTimer;
    public float MaxChangeTimer;
    public bool StartChangeTimer;
    public bool OpenWhenThingsDestroyed;
    public bool ReleaseEnemies;
    public bool TileGenerated;
    public bool UseAsOneOfMany;

    void Start()
    {

        ChangeToZero();
        // EnemiesLevel picks which enemy component to zero, and levels other than 1 to 3 leave the
        // enemies untouched.
        for (int i = 0; i < EnemiesToRelease.Count; i++)
        {
            if (EnemiesLevel == 1)
            {
                EnemiesToRelease[i].GetComponent<BadGuySC>().Speed = 0;
            }
            if (EnemiesLevel == 2)
            {
                EnemiesToRelease[i].GetComponent<BadGuy2Script>().Speed = 0;
            }
            if (EnemiesLevel == 3)
            {
                EnemiesToRelease[i].GetComponent<BadGuy3Script>().Speed = 0;
            }
        }
        // Doors more than 1000 units away are never counted as closer, and if all of them are that
        // far, index 0 is still chosen.
        float closestDistance = 1000;
        int ClosestValue = 0;
        Doors = GameObject.FindGameObjectsWithTag("Door");
        if (Doors == null)
        {
            return;
        }
        // Without TileGenerated, DoorToOpen keeps whatever was assigned in the scene.
        if (Doors.Length == 0 || TileGenerated == false)
        {
            return;
        }
        for (int i = 0; i < Doors.Length; i++)
        {
            if (Vector3.Distance(transform.position, Doors[i].transform.position) < closestDistance)
            {
                closestDistance = Vector3.Distance(transform.position, Doors[i].transform.position);
                ClosestValue = i;
            }

        }
        DoorToOpen = Doors[ClosestValue];


    }
    public void ChangeToOne()
    {
        Vipu.SetInteger("State", 1);
    }
    public void ChangeToTwo()
    {
        Vipu.SetInteger("State", 2);
    }
    public void ChangeToThree()
    {
        Vipu.SetInteger("State", 3);
    }
    public void ChangeToZero()
    {
        Vipu.SetInteger("State", 0);
    }
    // Update is called once per frame
    void Update()
    {
        // StartChangeTimer is set on the step from 1 to 2. When the timer reaches zero, State and
        // the animator reset to 0 and the timer reloads, so the switch can be pressed again.
        if (StartChangeTimer)
        {
            ChangeTimer -= Time.deltaTime;
            if (ChangeTimer <= 0)
            {
                StartChangeTimer = false;
                Vipu.SetInteger("State", 0);
                State = 0;

                ChangeTimer = MaxChangeTimer;
            }
        }

        // This runs every frame while State stays 1, so the door call and the speeds are reapplied
        // each frame. The release speeds are 500, 150 and 2000 for levels 1 to 3.
        if (State == 1)
        {
            if (DoorToOpen != null)
            {
                DoorToOpen.GetComponent<DoorScript>().OpenDoor(gameObject);
            }
                
            if (ReleaseEnemies == true)
            {
                for (int i = 0; i < EnemiesToRelease.Count; i++)
                {
                    if (EnemiesLevel == 1)
                    {
                        EnemiesToRelease[i].GetComponent<BadGuySC>().Speed = 500;
                    }
                    if (EnemiesLevel == 2)
                    {
                        EnemiesToRelease[i].GetComponent<BadGuy2Script>().Speed = 150;
                    }
                    if (EnemiesLevel == 3)
                    {
                        EnemiesToRelease[i].GetComponent<BadGuy3Script>().Speed = 2000;
                    }
                }
            }
        }
        if (State == 2 && DoorToOpen != null)
        {
            DoorToOpen.GetComponent<DoorScript>().CloseDoor();
        }

        if (OpenWhenThingsDestroyed == true)
        {
            for (int i = 0; i < ThingsToBeDestroyed.Count; i++)
            {
                // Destroyed objects compare equal to null, so each one found is counted and
                // dropped from the list.
                if (ThingsToBeDestroyed[i] == null)
                {
                    thingsDestroyedOnTheList += 1;
                    ThingsToBeDestroyed.Remove(ThingsToBeDestroyed[i]);
                }
            }
        }
        // This visibility test runs whether or not OpenWhenThingsDestroyed is set, so an empty
        // list shows the switch at 0.7 scale from the first frame.
        if (ThingsToBeDestroyed.Count <= 0)
        {

                transform.localScale = new Vector3(0.7f,0.7f,1);
        }
            else
        {
            transform.localScale = Vector3.zero;
        }

    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.gameObject.name != "Player")
        {
            return;
        }
        // The check for 1 comes before the check for 0 so that one entry moves only one step. In
        // the reverse order, a touch at 0 would go straight to 2.
        if (State == 1 && UseAsOneOfMany == false)
        {
            State = 2;
            Vipu.SetInteger("State", 2);
            StartChangeTimer = true;
          
        }
        if (State == 0)
        {
            State = 1;
            Vipu.SetInteger("State", 1);
        }


    }

}
