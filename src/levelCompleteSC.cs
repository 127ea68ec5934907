/*
 * Runs the level-complete screen. When enabled, it stops the player moving and shooting, copies
 * the trash and coin counts from the main camera's ScoreSC, and awards up to three stars against
 * HealthSC.TotalHealthLost. It then writes progress to PlayerPrefs. LevelComplete sets StartTimer,
 * which lets Update count Timer down and then move trash into coins one unit at a time, keeping
 * ScoreSC and every listed Text in step. The button methods save PlayerPrefs and load another
 * scene; in build index 12 they first call ScoreSC.Save.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class levelCompleteSC : MonoBehaviour
{
    public Sprite Gold, Gray;
    public GameObject Star1, Star2, Star3;

    public List<Text> TrashTexts;
    public List<Text> CoinTexts;

    /// <summary>
    /// Health-lost thresholds for each star; the comparison is inclusive, so losing exactly
    /// Star2Amount still earns star two.
    /// </summary>
    public int Star1Amount, Star2Amount, Star3Amount;

    public int Trash, Coins, Stars;

    public bool StartTimer;
    public bool LevelCompleteCanvas;
    public bool Endless;

    bool doonce;

    public float Timer;

    public float TimerToJee;
    public float MaxTimerToJee;

    public float KokoAika;

    void Update()
    {
        if (StartTimer)
        {
            Timer -= Time.deltaTime;

            // The step time is fixed once, from the trash count on the first timed frame; for
            // example, KokoAika 2 and Trash 8 give 0.25 seconds per unit.
            if (doonce == false)
            {
                MaxTimerToJee = KokoAika / Trash;
                doonce = true;
            }
        }
        else
        {
            // Until the timer starts, the local copies follow ScoreSC every frame.
            Trash = Camera.main.GetComponent<ScoreSC>().roskat;
            Coins = Camera.main.GetComponent<ScoreSC>().Koliket;
        }

        if (Timer <= 0)
        {
            TimerToJee -= Time.deltaTime;
        }

        // A loop rather than an if, so a long frame converts several units at once: with a step of
        // 0.25 and TimerToJee at -0.6, three units move and TimerToJee ends at 0.15.
        while (TimerToJee <= 0)
        {
            // Once all trash is converted, the method returns early and TimerToJee stays at or
            // below zero.
            if (Trash <= 0)
            {
                return;
            }
            Trash--;
            Camera.main.GetComponent<ScoreSC>().roskat--;
            Camera.main.GetComponent<ScoreSC>().Koliket++;
            Coins++;
            // Coins plus Trash stays the same during conversion, so the stored value does not
            // change: Trash 5 and Coins 10 store 15 at every step.
            PlayerPrefs.SetInt("Coins", Coins + Trash);
            for (int i = 0; i < TrashTexts.Count; i++)
            {
                TrashTexts[i].text = Trash.ToString();
            }
            for (int i = 0; i < CoinTexts.Count; i++)
            {
                CoinTexts[i].text = Coins.ToString();
            }
            TimerToJee += MaxTimerToJee;
        }
    }
    private void OnEnable()
    {
        // The time scale is restored so that Time.deltaTime advances the timers in Update.
        Time.timeScale = 1;

        LevelComplete();

        Trash = Camera.main.GetComponent<ScoreSC>().roskat;
        Coins = Camera.main.GetComponent<ScoreSC>().Koliket;
    }

    public void LevelComplete()
    {

        if (SceneManager.GetActiveScene().buildIndex == 12)
        {
            Camera.main.gameObject.GetComponent<ScoreSC>().Save();
        }

        Time.timeScale = 1;

        GameObject.Find("Player").GetComponent<PlayerMovement>().AbleToMove = false;
        GameObject.Find("Player").GetComponent<PlayerMovement>().AbleToShoot = false;

        Trash = Camera.main.GetComponent<ScoreSC>().roskat;
        Coins = Camera.main.GetComponent<ScoreSC>().Koliket;

        // The stored total counts uncollected trash as coins already.
        PlayerPrefs.SetInt("Coins", Coins + Trash);

        for (int i = 0; i < TrashTexts.Count; i++)
        {
            TrashTexts[i].text = Camera.main.GetComponent<ScoreSC>().roskat.ToString();
        }



        // The three stars are checked independently, and each gold star adds one to Stars.
        if (GameObject.Find("Player").GetComponent<HealthSC>().TotalHealthLost <= Star1Amount)
        {
            Star1.GetComponent<Image>().sprite = Gold;
            Stars += 1;
        }
        else
        {
            Star1.GetComponent<Image>().sprite = Gray;
        }

        if (GameObject.Find("Player").GetComponent<HealthSC>().TotalHealthLost <= Star2Amount)
        {
            Star2.GetComponent<Image>().sprite = Gold;
            Stars += 1;
        }
        else
        {
            Star2.GetComponent<Image>().sprite = Gray;
        }

        if (GameObject.Find("Player").GetComponent<HealthSC>().TotalHealthLost <= Star3Amount)
        {
            Star3.GetComponent<Image>().sprite = Gold;
            Stars += 1;
        }
        else
        {
            Star3.GetComponent<Image>().sprite = Gray;
        }

        for (int i = 0; i < CoinTexts.Count; i++)
        {
            CoinTexts[i].text = Camera.main.GetComponent<ScoreSC>().Koliket.ToString();
        }

        // Setting this starts the countdown in Update and freezes the local counts.
        StartTimer = true;

        if (Endless == false)
        {
            // Endless runs, and screens without LevelCompleteCanvas, write no progress. Otherwise,
            // completing build index 3 sets Level4Open.
            if (LevelCompleteCanvas == true)
            {
                // Deblokataan seuraava kenttä
                PlayerPrefs.SetInt("Level" + (SceneManager.GetActiveScene().buildIndex + 1) + "Open", 1);

                // Taallennetaan, miten monta tähteä pelaaja sai kentältä
                if (Stars > PlayerPrefs.GetInt("Level" + SceneManager.GetActiveScene().buildIndex + "Stars", 0))
                {
                    PlayerPrefs.SetInt("Level" + SceneManager.GetActiveScene().buildIndex + "Stars", Stars);
                }

                // Records which build index the player just finished.
                PlayerPrefs.SetInt("LevelFrom", SceneManager.GetActiveScene().buildIndex);

            }
        }
    }

    private void OnApplicationPause(bool pause)
    {
        if (SceneManager.GetActiveScene().buildIndex == 12)
        {
            Camera.main.gameObject.GetComponent<ScoreSC>().Save();
        }
    }

    private void OnApplicationQuit()
    {
        if (SceneManager.GetActiveScene().buildIndex == 12)
        {
            Camera.main.gameObject.GetComponent<ScoreSC>().Save();
        }
    }

    public void NextLevel()
    {
        PlayerPrefs.Save();
        // PlayerPrefs are saved even when no scene past index 10 is loaded.
        if (SceneManager.GetActiveScene().buildIndex + 1 > 10)
        {
            return;
        }
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }
    public void RetryLevel()
    {
        if (SceneManager.GetActiveScene().buildIndex == 12)
        {
            Camera.main.gameObject.GetComponent<ScoreSC>().Save();
        }
        PlayerPrefs.Save();
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }
    public void MainMenu()
    {
        if (SceneManager.GetActiveScene().buildIndex == 12)
        {
            Camera.main.gameObject.GetComponent<ScoreSC>().Save();
        }
        PlayerPrefs.Save();
        SceneManager.LoadScene("LevelSelection");
    }

    public void ActualMainMenu()
    {
        if (SceneManager.GetActiveScene().buildIndex == 12)
        {
            Camera.main.gameObject.GetComponent<ScoreSC>().Save();
        }
        PlayerPrefs.Save();
        SceneManager.LoadScene(0);
    }
}
