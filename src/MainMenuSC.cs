using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

// Main menu scripts buttons
public class MainMenuSC : MonoBehaviour {
    public Text Versiontext; // Version showed in main menu left down corner
    public Settings SettingsPanel; // Settings panel opened by the settings button

    public void Start() {
        // A level may have left time scaled down, so the menu puts it back to normal.
        Time.timeScale = 1f; // Resets just in case

        // Writes the version
        if (Versiontext != null)
            Versiontext.text = Application.version;
    }

    public void Play() {
        SceneManager.LoadScene("LevelSelection");
        // These menu routes clear the flag so returning to the logo scene skips the intro.
        PlayerPrefs.SetInt("NewTimePlaying3", 0);
    }

    public void Settings() {
        SettingsPanel.Open();
    }

    public void Credits() {
        SceneManager.LoadScene("Credits");
    }

    public void Shop() {
        SceneManager.LoadScene("Shop");
        PlayerPrefs.SetInt("NewTimePlaying3", 0);
    }

    public void MainMenu() {
        SceneManager.LoadScene("Menu");
        PlayerPrefs.SetInt("NewTimePlaying3", 0);
    }

    public void Quit() {
        Application.Quit();
    }

    public void Endless() {
        SceneManager.LoadScene("EndlessMode");
    }

    private void OnApplicationPause(bool pause) {
        // Marks a fresh session so the next menu visit replays the intro.
        PlayerPrefs.SetInt("NewTimePlaying", 1);
        PlayerPrefs.SetInt("NewTimePlaying2", 1);
        PlayerPrefs.SetInt("NewTimePlaying3", 1);
    }
}
