using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

// Tank movement in levels
// Gets levels from a list that Level Button scripts have set
public class LevelselectTankMovementSC : MonoBehaviour {
    public GameObject Legs; // Rotation anims
    public GameObject Turret;
    private Rigidbody2D RB;
    public bool Moving; // Is tank moving
    public bool doinnextframe;
    private Vector3 LastPos; // To animate movement
    public float speed;
    public GameObject WalkTarget;
    public List<GameObject> Levelbuttons; // Buttons from where tank can travel
    public int CurlevelIndex;
    public int IndexToGo;
    public int LastMovingTargetIndex;
    public bool movingToLevel; // Is going to level
    private GameObject LastIndexToGo;

    private void Start() {
        // New game so restart anims and such
        PlayerPrefs.SetInt("NewTimePlaying3", 0);
        doinnextframe = true;
        LastPos = transform.position;
    }

    private void Update () {
        // Used for getting previous leveel
        if (doinnextframe) {
            // Sets the tank back in the same level but camera resets so can only go one level each time
            if (PlayerPrefs.HasKey("LevelFrom") && PlayerPrefs.GetInt("NewTimePlaying", 0) == 0) {
                // LevelFrom is 1-based while Levelbuttons is 0-based; LevelFrom 3 puts the tank at
                // element 2.
                transform.position = Levelbuttons[PlayerPrefs.GetInt("LevelFrom", 1) - 1].transform.position;
                // This marks the returned-to button as selected, so one more press on it enters
                // the level.
                GoToLevel(PlayerPrefs.GetInt("LevelFrom", 1) - 1);
                // CurlevelIndex is set one above the button index, so the first movement walks
                // toward the previous button.
                CurlevelIndex = PlayerPrefs.GetInt("LevelFrom", 1);
                Camera.main.transform.position = Levelbuttons[PlayerPrefs.GetInt("LevelFrom", 1) - 1].transform.position;
                // The camera keeps z at -10 so the 2D scene stays in front of it.
                Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, -10);
            }
            doinnextframe = false;
        }
        
        // Rotation calculation
        var dir = transform.position - LastPos;
        // Atan2 takes x then y, so the angle is measured from up; the negation turns it into a z
        // rotation.
        float angle = Mathf.Atan2(dir.x, dir.y) * Mathf.Rad2Deg;
        var q = Quaternion.AngleAxis(-angle, Vector3.forward);

        // Stop animation while not moving
        if (dir == Vector3.zero) {
            // A zero offset since last frame pauses the legs animation without changing rotation.
            Legs.GetComponent<Animator>().speed = 0;
        }
        // Rotation of legs and turret
        else {
            Legs.GetComponent<Animator>().speed = 1;
            Legs.transform.rotation = q;
            Turret.transform.rotation = q;
        }

        // Saved before moving, so next frame's dir is this frame's step.
        LastPos = transform.position;
        // Moving
        transform.position =
            Vector3.MoveTowards(transform.position, WalkTarget.transform.position, speed * Time.deltaTime);

        // Moving to level is like a pass through to another level
        // But goes to next level until specified levels are reached
        // Buildings functionality is in its own script
        if (movingToLevel) {
            // Simple goes to next
            // Forward
            if (IndexToGo > CurlevelIndex) {
                // The tank walks one button at a time, only counting a step once it reaches that
                // button exactly.
                WalkTarget = Levelbuttons[CurlevelIndex + 1];
                if (transform.position == Levelbuttons[CurlevelIndex + 1].transform.position) {
                    CurlevelIndex++;
                }
            }
            // Reverse
            else if (IndexToGo < CurlevelIndex) {
                WalkTarget = Levelbuttons[CurlevelIndex - 1];
                if (transform.position == Levelbuttons[CurlevelIndex - 1].transform.position) {
                    CurlevelIndex--;
                }
            }

            LastMovingTargetIndex = IndexToGo;
        }
    }

    // Tells the level button which one is going to be loaded
    public void GoToLevel(int Indextogo) {
        // Doesn't allow going to lcoked helps with the pass through functionality because the original pressed button isn't necessarily active due to the pass through
        if (Levelbuttons[Indextogo].GetComponent<LevelButtonSC>().Locked)
            return;

        if (LastIndexToGo != null && LastIndexToGo != Levelbuttons[Indextogo])
            LastIndexToGo.GetComponent<LevelButtonSC>().DoInNextFrame = true;

        movingToLevel = true;
        IndexToGo = Indextogo;
        // If level has already been selected enters the level
        if (Levelbuttons[Indextogo].GetComponent<LevelButtonSC>().SelectedThis) {
            // Scenes are ordered so button index 0 loads build index 1; index 0 is the main menu.
            SceneManager.LoadScene(Indextogo + 1);
        }

        // Tells that its selected this so enters the level next time
        Levelbuttons[Indextogo].GetComponent<LevelButtonSC>().SelectedThis = true;
        LastIndexToGo = Levelbuttons[Indextogo];
    }

    // Button functionality which returns to the main menu
    public void ReturnToMainMenu() {
        SceneManager.LoadScene(0);
    }

    // Now played has also timer for level
    private void OnApplicationQuit() {
        // Quitting or pausing marks every NewTimePlaying flag, so the next launch shows the full
        // intro and does not restore LevelFrom.
        PlayerPrefs.SetInt("NewTimePlaying", 1);
        PlayerPrefs.SetInt("NewTimePlaying2", 1);
        PlayerPrefs.SetInt("NewTimePlaying3", 1);
    }

    private void OnApplicationPause(bool pause) {
        PlayerPrefs.SetInt("NewTimePlaying", 1);
        PlayerPrefs.SetInt("NewTimePlaying2", 1);
        PlayerPrefs.SetInt("NewTimePlaying3", 1);
    }
}
