/*
 * Checks for a newer build at start. Unless NewTimePlaying3 is 0, a coroutine fetches a version
 * string, and if it differs from Application.version the update panel shows both versions in the
 * language picked by the Language pref. yesClick builds a download address from the platform and
 * the fetched string, opens it and quits, while noClick only hides the panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UpdaterScript : MonoBehaviour
{
    WWW net;
    public Text versions;
    public GameObject updater;
    public Text checking;
    string download;
    void Start()
    {
        // A stored 0 skips the check, hiding the checking label too; the default of 1 means the
        // check runs when the key is missing.
        updater.transform.localScale = Vector3.zero;
        if(PlayerPrefs.GetInt("NewTimePlaying3", 1) == 0)
        {
            checking.transform.localScale = Vector3.zero;
            enabled = false;
            return;
        }

        StartCoroutine("readLatestVersion");

    }         

    IEnumerator readLatestVersion()
    {
        net = new WWW("https://updates.example/versions/tankman.txt");
        yield return net;
        // This is an exact string comparison, so any difference, including an older remote
        // version, shows the panel.
        if (net.error == null && net.text != Application.version)
        {
            if(PlayerPrefs.GetInt("Language", 0) == 1)
            {
                versions.text = "Nykyinen versio: " + Application.version + System.Environment.NewLine + "Uusin versio: " + net.text;
            }
            if (PlayerPrefs.GetInt("Language", 0) == 0)
            {
                versions.text = "Current version: " + Application.version + System.Environment.NewLine + "Latest version: " + net.text;
            }
            updater.transform.localScale = Vector3.one;
        }
        checking.transform.localScale = Vector3.zero;
    }
    /// <summary>
    /// Reads net.text, so the fetch must have finished before this is clicked.
    /// </summary>
    public void yesClick()
    {
        if(Application.platform == RuntimePlatform.Android)
        {
            download = "https://updates.example/games/download/Tankman_Mobile_" + net.text + ".apk";
        }
        if(Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
        {
            // Whether the data path holds that folder decides between the installer and the zip
            // build.
            if (Application.dataPath.Contains("Tankman_Data") == false)
            {
                download = "https://updates.example/games/download/Tankman_Windows_" + net.text + ".zip";
            }
            else
            {
                download = "https://updates.example/games/download/Tankman_" + net.text + "_setup.exe";
            }
            
        }
        Application.OpenURL(download);
        Application.Quit();
    }
    public void noClick()
    {
        updater.transform.localScale = Vector3.zero;
    }
}
