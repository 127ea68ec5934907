/*
 * Holds the run's score, counters and high score, and copies them into the UI Text lists every
 * frame unless Shop is set. The high score and coins are read from PlayerPrefs at start, and the
 * high score is written back whenever the app pauses. Clicking the super button enough times
 * unlocks a flag that is kept in PlayerPrefs, and shows a message that SecretTextTimer later
 * hides.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScoreSC : MonoBehaviour
{
    public int Score;
    public int roskat;
    public int Koliket;
    public float SecretTextTimer;
    public int HighScore;
    public int ClicksOnSuper;
    public int ClickstoGetSuper;
    public bool SupertimerOn;
    public List<Text> ScoreTexts;
    public GameObject SecretUnlockedtext;
    public List<Text> HighScoreTexts;
    public List<Text> Roskatexts;
    public List<Text> KolikkeTexts;
    public bool Shop;
    // Start is called before the first frame update
    void Start()
    {
        if (PlayerPrefs.HasKey("HighScore"))
        {
            HighScore = PlayerPrefs.GetInt("HighScore");
        }
        // Coins default to 0 when the key has never been written.
        Koliket = PlayerPrefs.GetInt("Coins", 0);
        
        if (GameObject.Find("SuperButton") != null)
        {
        }
        
    }

    // Update is called once per frame
    void Update()
    {
        
        // SecretTextTimer counts down only after a super unlock sets SupertimerOn; it must already
        // hold a positive duration, otherwise the text is hidden on the very next frame.
        if(SecretUnlockedtext!=null&&SupertimerOn)
        {
            SecretTextTimer -= Time.deltaTime;
            if(SecretTextTimer<=0&&SecretUnlockedtext!=null)
            {
                SecretUnlockedtext.transform.localScale = Vector3.zero;
                SupertimerOn = false;
            }
        }
        // With Shop set, the timer above still runs, but the text lists and the SecretText lookup
        // below are skipped.
        if (Shop) return;
        for (int _i = 0; _i <= ScoreTexts.Count - 1; _i++)
        {
            // Language 1 selects the Finnish labels, and any other value selects English.
            if(PlayerPrefs.GetInt("Language",0)==1)
                ScoreTexts[_i].text = "Pisteet: " + Score;
            else
                ScoreTexts[_i].text = "Score: " + Score;
        }
        for (int _i = 0; _i <= HighScoreTexts.Count - 1; _i++)
        {
            if (PlayerPrefs.GetInt("Language", 0) == 1)
                HighScoreTexts[_i].text = "Ennätyspisteet: " + HighScore;
            else
                HighScoreTexts[_i].text = "Highscore: " + HighScore;
        }
        for (int _i = 0; _i <= Roskatexts.Count - 1; _i++)
        {
            Roskatexts[_i].text = "" + roskat;
        }
        for (int _i = 0; _i <= KolikkeTexts.Count - 1; _i++)
        {
            KolikkeTexts[_i].text = "" + Koliket;
        }
        // SecretText is searched for again every frame, so the timer above always works on the
        // object found the frame before.
        SecretUnlockedtext = GameObject.Find("SecretText");
    }
    private void OnApplicationPause(bool pause)
    {
        // Save only records the high score in memory, and PlayerPrefs.Save then writes it to disk,
        // so the high score survives the app being suspended.
        Save();
        PlayerPrefs.Save();
    }
    public void Save()
    {
        // The stored high score is never lowered: with Score 40 and HighScore 100, 100 is written
        // again.
        if (Score > HighScore)
        {
            HighScore = Score;
        }
        PlayerPrefs.SetInt("HighScore", HighScore);
    }
    public void clickOnSuperbutton()
    {
        ClicksOnSuper++;
        // Every click is counted, but once SuperOpen is 1, reaching the threshold does nothing
        // more, so the message appears only on the first unlock.
        if(ClicksOnSuper>=ClickstoGetSuper)
        {
            if (PlayerPrefs.GetInt("SuperOpen", 0) == 1)
                return;
            SecretUnlockedtext = GameObject.Find("SecretText");
            SupertimerOn = true;
            if(SecretUnlockedtext!=null)
            SecretUnlockedtext.transform.localScale = Vector3.one;
            PlayerPrefs.SetInt("SuperOpen", 1);
        }
    }
}
