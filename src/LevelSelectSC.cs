/*
 * Loads a scene by build index when a level button is pressed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

// Level menu's script
public class LevelSelectSC : MonoBehaviour {

    public void LoadLevel (int Num) {
        SceneManager.LoadScene(Num);
    }
}
