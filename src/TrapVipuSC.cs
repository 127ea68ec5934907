/*
 * Acts as a floor trigger: when the object named Player enters it, State becomes 2, and from then
 * on it calls CloseDoor on DoorToOpen's DoorScript every frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrapVipuSC : MonoBehaviour
{
    public int State;
    // 0 = Default
    // 1 = Hover
    // 2 = On
    // 3 = Used
    public int thingsDestroyedOnTheList;
    public int EnemiesLevel;
    public float ChangeTimer;
    public float MaxChangeTimer;
    public bool StartChangeTimer;
    public bool OpenWhenThingsDestroyed;
    public bool ReleaseEnemies;
    public GameObject DoorToOpen;
    public List<GameObject> ThingsToBeDestroyed;
    public List<GameObject> EnemiesToRelease;
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Nothing in this script clears State 2, so CloseDoor is called on every frame after the
        // player has stepped in.
        if(State==2)
        {
            DoorToOpen.GetComponent<DoorScript>().CloseDoor();
        }
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // The match is made by object name, not by tag.
        if(collision.gameObject.name=="Player")
        {
            State = 2;
        }
    }
}
