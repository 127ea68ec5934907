/*
 * Spawns enemies on a countdown at random points away from the player, and over time makes them
 * harder by unlocking more prefabs and shortening the spawn interval. Start stores the inspector
 * timer values as reset periods and calls UnPause. Update then counts the timers down with
 * unscaled-by-pause deltaTime and places this object's transform at each accepted spawn point
 * before instantiating there. Retry and Quit add roskat into Koliket on the main camera's ScoreSC,
 * zero roskat and store the total under "Coins" before loading a scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class BadGuySpawning : MonoBehaviour
{
    public float TimerToSpawn;
    public float TimerIncrease;
    public float TimerToWorseGuys;
    public float NoAreaSizeX;
    public float MinMaxTimer;
    public float NoAreaSizeY;
    public float MapEdgeX;
    public float MapEdgeY;
    public int MaxToSpawn;
    public bool ArenaMode;
    public GameObject Player;
    public GameObject EndCanvas;
    public GameObject PauseCanvas;
    public GameObject Goal;
    public float MaxTimerToWorseGuys;
    public float MaxTimerToSpawn;
    public List<GameObject> BadGuys;
    // Start is called before the first frame update
    void Start()
    {
        if (!ArenaMode)
        {
            // Outside arena mode the pool of spawnable prefabs starts at zero and grows by one
            // each time TimerToWorseGuys runs out; Unity's integer Random.Range(0, 0) returns 0,
            // so only the first prefab is picked until then.
            MaxToSpawn = 0;
        }
        // The inspector values become the reset periods that the countdowns are refilled from.
        MaxTimerToSpawn = TimerToSpawn;
        MaxTimerToWorseGuys = TimerToWorseGuys;
        // Resetting timeScale to 1 here means a scene reloaded while paused starts running.
        UnPause();
    }

    // Update is called once per frame
    void Update()
    {
        // In arena mode the goal's FinishSC toggles the pause on Escape.
        if (!ArenaMode && Input.GetKeyDown(KeyCode.Escape))
        {
            // A timeScale of 0 is treated as the paused state.
            if (Time.timeScale == 0)
            {
                UnPause();
            }
            else
            {
                Pause();
            }
        }
        // Once the player object is gone, spawning and the difficulty ramp stop, but pausing above
        // still works.
        if(Player == null)
        {
            return;
        }

        //Spawn
        while (TimerToSpawn <= 0)
        {
            //Find new position
            transform.position = new Vector3(Random.Range(-MapEdgeX, MapEdgeX), Random.Range(-MapEdgeY, MapEdgeY), 0);
            // Points within NoAreaSizeX (straight-line distance) of the player are rejected and
            // the while loop retries with a new random point.
            if (Vector3.Distance(transform.position, Player.transform.position) > NoAreaSizeX)
            {
                //Spawn
                GameObject BadGuyToSpawn = BadGuys[Random.Range(0, Mathf.Min(MaxToSpawn, BadGuys.Count))];
                // The prefab index is random in [0, min(MaxToSpawn, BadGuys.Count)), so later list
                // entries unlock as MaxToSpawn grows, capped at the list length.
                GameObject SpawnBadGuy = Instantiate(BadGuyToSpawn, transform.position, Quaternion.identity);
                // Clones keep the source's active state, so this makes copies of an inactive
                // listed object run.
                SpawnBadGuy.SetActive(true);
                // The loop repeats while the timer is still non-positive, so a long frame spawns
                // several enemies: with TimerToSpawn -0.5 and period 0.3 it spawns twice, ending
                // at 0.1.
                TimerToSpawn += MaxTimerToSpawn;
                if (ArenaMode)
                {
                    // In arena mode FinishSC rebuilds this list from tags every frame, so this
                    // addition only lasts until its next Update.
                    Goal.GetComponent<FinishSC>().EnemiesToDestroy.Add(SpawnBadGuy);
                }

            }
        }
        if(TimerToSpawn > 0)
        {
            TimerToSpawn -= Time.deltaTime;
        }
        if(TimerToWorseGuys <= 0)
        {
            MaxToSpawn += 1;
            TimerToWorseGuys = MaxTimerToWorseGuys;
        }
        else
        {
            TimerToWorseGuys -= Time.deltaTime;
        }
        // The period shrinks by TimerIncrease per second; from 3 with TimerIncrease 0.1 it reaches
        // 2 after 10 seconds, and may end slightly below MinMaxTimer because the check precedes
        // the subtraction.
        if(MaxTimerToSpawn > MinMaxTimer)
        {
            MaxTimerToSpawn -= TimerIncrease * Time.deltaTime;
        }
    }
    public void Pause()
    {
        Time.timeScale = 0;
        PauseCanvas.SetActive(true);
    }
    public void UnPause()
    {
        Time.timeScale = 1;
        PauseCanvas.SetActive(false);
    }
    public void Retry()
    {
        Camera.main.GetComponent<ScoreSC>().Koliket += Camera.main.GetComponent<ScoreSC>().roskat;
        Camera.main.GetComponent<ScoreSC>().roskat = 0;
        PlayerPrefs.SetInt("Coins", Camera.main.GetComponent<ScoreSC>().Koliket);
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        // LoadScene takes effect on the next frame, so the active scene here is still the one
        // being left and Save runs only when leaving scene 12.
        if (SceneManager.GetActiveScene().buildIndex == 12)
        {
            Camera.main.gameObject.GetComponent<ScoreSC>().Save();
        }
    }
    public void Quit()
    {
        Camera.main.GetComponent<ScoreSC>().Koliket += Camera.main.GetComponent<ScoreSC>().roskat;
        Camera.main.GetComponent<ScoreSC>().roskat = 0;
        PlayerPrefs.SetInt("Coins", Camera.main.GetComponent<ScoreSC>().Koliket);
        SceneManager.LoadScene(0);
        if (SceneManager.GetActiveScene().buildIndex == 12)
        {
            Camera.main.gameObject.GetComponent<ScoreSC>().Save();
        }
    }
    private void OnApplicationQuit()
    {
        // FinishSC sets NewTimePlaying back to 0 when a level starts, retries or quits.
        PlayerPrefs.SetInt("NewTimePlaying", 1);
        PlayerPrefs.SetInt("NewTimePlaying2", 1);
        PlayerPrefs.SetInt("NewTimePlaying3", 1);
    }
}
