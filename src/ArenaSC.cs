/*
 * Counts a survival timer down once the object named Player enters this trigger, and shows the
 * rounded seconds left in every listed UI text each frame. At zero it deactivates its own object
 * and sets the finish object's OpenDoorWhenEnemiesDestroyed flag. Pausing the application writes 1
 * into three PlayerPrefs keys.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ArenaSC : MonoBehaviour
{
    public bool StartTimer;

    public float TimerToSurvive;

    public FinishSC Finish;

    public List<Text> TimerTexts;

    // Update is called once per frame
    void Update()
    {
        if(!StartTimer)
        {
            return;
        }

        if(TimerToSurvive > 0)
        {
            TimerToSurvive -= Time.deltaTime;
        }
        else
        {
            // SetActive(false) does not stop the rest of this Update, so the texts below still get
            // one last refresh showing 0.
            TimerToSurvive = 0;
            gameObject.SetActive(false);
            Finish.OpenDoorWhenEnemiesDestroyed = true;
        }

        for (int i = 0; i < TimerTexts.Count; i++)
        {
            TimerTexts[i].text = Mathf.RoundToInt(TimerToSurvive).ToString();
        }
        
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.name == "Player")
        {
            StartTimer = true;
        }

    }

    private void OnApplicationPause(bool pause)
    {
         PlayerPrefs.SetInt("NewTimePlaying", 1);
         PlayerPrefs.SetInt("NewTimePlaying2", 1);
         PlayerPrefs.SetInt("NewTimePlaying3", 1);
    }
}
