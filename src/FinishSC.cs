/*
 * Controls a level's end: Escape toggles pause, and in arena mode EnemiesToDestroy is rebuilt
 * every frame from the Damager and Rammer tags. An empty enemy list opens the door. LevelComplete
 * is shown when the player enters this trigger, or Wintimer seconds after every object in
 * eneimesToDestroytowin is gone. Retry and Quit load a scene, reset the NewTimePlaying flags to 0
 * and restore timeScale, while an application pause sets those flags to 1.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class FinishSC : MonoBehaviour
{
    public GameObject LevelComplete;
    public GameObject Door;
    public GameObject PauseCanvas;
    public bool OpenDoorWhenEnemiesDestroyed;
    public bool ArenaMode;
    public bool winWhenEnemiesDestroyed;
    public float Wintimer = 4f;
    public List<GameObject> EnemiesToDestroy;
    public List<GameObject> eneimesToDestroytowin;
   private void Start()
    {
        // BadGuySpawning's quit handler and this script's application-pause handler set this flag
        // back to 1.
        PlayerPrefs.SetInt("NewTimePlaying", 0);
    }
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (Time.timeScale == 0)
            {
                UnPause();
            }
            else
            {
                Pause();
            }
        }
        if (ArenaMode)
        {
            // Rebuilding every frame replaces anything else added to the list, such as
            // BadGuySpawning's spawned enemies.
            EnemiesToDestroy.Clear();
            GameObject[] Enemies = GameObject.FindGameObjectsWithTag("Damager");
            GameObject[] RammerEnemies = GameObject.FindGameObjectsWithTag("Rammer");
            for (int i = 0; i < Enemies.Length; i++)
            {
                EnemiesToDestroy.Add(Enemies[i]);
            }
            for (int i = 0; i < RammerEnemies.Length; i++)
            {
                EnemiesToDestroy.Add(RammerEnemies[i]);
            }
        }
        if (OpenDoorWhenEnemiesDestroyed)
        {
            // Same forward removal as DoorOpener: a null that shifts into a removed slot is
            // skipped and caught on a later frame.
            for (int i = 0; i < EnemiesToDestroy.Count; i++)
            {
                if (EnemiesToDestroy[i] == null)
                {
                    EnemiesToDestroy.Remove(EnemiesToDestroy[i]);
                }
            }
            if (EnemiesToDestroy.Count == 0)
            {
                // With nothing left, the door is told to open and the indicator is shown on every
                // following frame.
                if (GameObject.Find("Player") != null && GameObject.Find("Player").transform.Find("IndicatorObject") != null)
                {
                    GameObject.Find("Player").transform.Find("IndicatorObject").gameObject.SetActive(true);
                }
                Door.GetComponent<DoorScript>().OpenDoor(gameObject);
            }
        }
        if (winWhenEnemiesDestroyed)
        {
            for (int i = 0; i < eneimesToDestroytowin.Count; i++)
            {
                if (eneimesToDestroytowin[i] == null)
                {
                    eneimesToDestroytowin.Remove(eneimesToDestroytowin[i]);
                }
            }
            if (eneimesToDestroytowin.Count == 0)
            {
                // The countdown starts only once the list is empty and is never refilled: with the
                // default 4, LevelComplete appears 4 seconds after the last one is gone.
                Wintimer -= Time.deltaTime;
                if (Wintimer <= 0)
                {
                    LevelComplete.SetActive(true);
                }
            }
        }
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.gameObject.name == "Player")
        {
            // Reaching the goal completes the level at once, whatever enemies remain.
            LevelComplete.SetActive(true);
        }
    }
    private void OnApplicationPause(bool pause)
    {
        // Unity calls this both when the application pauses and when it resumes, and the flags are
        // set to 1 either way.
        PlayerPrefs.SetInt("NewTimePlaying", 1);
        PlayerPrefs.SetInt("NewTimePlaying2", 1);
        PlayerPrefs.SetInt("NewTimePlaying3", 1);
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
        // The load happens on the next frame, so the lines after it still run in the current
        // scene.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        PlayerPrefs.SetInt("NewTimePlaying", 0);
        PlayerPrefs.SetInt("NewTimePlaying2", 0);
        PlayerPrefs.SetInt("NewTimePlaying3", 0);
        // Clears any pause so the reloaded level does not start frozen.
        Time.timeScale = 1;
    }

    public void Quit()
    {
        SceneManager.LoadScene("LevelSelection");
        PlayerPrefs.SetInt("NewTimePlaying", 0);
        PlayerPrefs.SetInt("NewTimePlaying2", 0);
        PlayerPrefs.SetInt("NewTimePlaying3", 0);
        // The active scene is still the one being left, so LevelFrom records its build index.
        PlayerPrefs.SetInt("LevelFrom", SceneManager.GetActiveScene().buildIndex);
        Time.timeScale = 1;
    }


}
