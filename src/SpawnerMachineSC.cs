/*
 * Drives a spawner through Animator State values while ON is set. TimerToSpawn sets State 1; after
 * AnimChangetimer the object is spawned and State becomes 2, and after a second wait it returns to
 * 0. State 3 returns to 0 after hurtExitTimer. When the HealthSC DesiredHealth drops to zero,
 * State 4 and DestroyTimer lead to spawning every Palat prefab and destroying the spawner.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpawnerMachineSC : MonoBehaviour
{
    public GameObject ObjToSpawn;
    public List<GameObject> Palat;
    public float TimerToSpawn;
    public float MaxTimerToSpawn;
    public float AnimChangetimer;
    public float MaxAnimChangeTimer;
    public float hurtExitTimer;
    public float MaxHurtExitTimer;
    public float DestroyTimer;
    public bool StartanimTimer;
    public bool ON;
    public bool DietimerOn;

    // Update is called once per frame
    void Update()
    {
        if (!ON) return;
        TimerToSpawn -= Time.deltaTime;
        // The spawn timer keeps counting during a running cycle, so another State 1 request can
        // start before the previous cycle ends.
        if(TimerToSpawn<=0)
        {
            GetComponent<Animator>().SetInteger("State", 1);
            StartanimTimer = true;
            TimerToSpawn = MaxTimerToSpawn;
        }
        if(StartanimTimer)
        {
            AnimChangetimer -= Time.deltaTime;
            if(AnimChangetimer<=0)
            {
                // State 2 is checked before State 1 so the switch to 2 below cannot reach this
                // check in the same frame; in the other order, State would go 1, 2, 0 in one frame
                // after resetting the timer.
                if(GetComponent<Animator>().GetInteger("State")==2)
                {
                    GetComponent<Animator>().SetInteger("State", 0);
                    AnimChangetimer = MaxAnimChangeTimer;
                    StartanimTimer = false;
                }
                if(GetComponent<Animator>().GetInteger("State") == 1)
                {
                    Instantiate(ObjToSpawn, this.transform.position, Quaternion.identity);
                    GetComponent<Animator>().SetInteger("State", 2);
                    AnimChangetimer = MaxAnimChangeTimer;
                }
            }
        }
        // Nothing here sets State 3; whichever code does must leave it there long enough for
        // hurtExitTimer to run out.
        if(GetComponent<Animator>().GetInteger("State")==3)
        {
            hurtExitTimer -= Time.deltaTime;
            if(hurtExitTimer<=0)
            {
                GetComponent<Animator>().SetInteger("State", 0);
                hurtExitTimer = MaxHurtExitTimer;
            }
        }
        // This is checked every frame, so State 4 is set again each frame and overrides any state
        // chosen above in the same frame.
        if(GetComponent<HealthSC>().DesiredHealth<=0)
        {
            GetComponent<Animator>().SetInteger("State", 4);
            DietimerOn = true;
        }
        if(DietimerOn)
        {
            DestroyTimer -= Time.deltaTime;
            if(DestroyTimer<=0)
            {
                for(int _i=0;_i<Palat.Count;_i++)
                {
                    Instantiate(Palat[_i], this.transform.position, Quaternion.identity);
                }
                Destroy(this.gameObject);
            }
        }
    }
}
