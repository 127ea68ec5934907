/*
 * Plays a staged intro. Two images fade in and out in turn, then an animated sprite fades in,
 * holds for ImageTimer seconds and fades out. After that the updater and music objects are
 * switched on and the black panel is hidden. Start skips the whole sequence when the
 * "NewTimePlaying3" preference is 0, which the menu and level-select scripts write. It does this
 * by disabling this component. A mouse click jumps straight to the final stage.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Logo at the beginning of running game
/// </summary>
public class LogoSC : MonoBehaviour {
    public Image NorvafenGames; // Studio
    public Image AlnezaGames;
    public Image panel; // Black panel
    public float ImageTimer; // Counts
    public float MaxImageTImer; // Max com to show
    public float AlphaSpeed;
    public int Stage;
    public SpriteRenderer DorreTix; // Real studio
    public GameObject Updater; // Check if game has new version
    public GameObject Music; // Audiosource to hear in this scene
    public Text ClickToSkip;

    private void Start() {
        Updater.SetActive(false);
        Music.SetActive(false);

        // If you have beeen elsewhere then don't show all the process
        if (PlayerPrefs.GetInt("NewTimePlaying3", 1) == 0) {
            // New Launch
            print("test");
            // With the component disabled, Update never runs, so the stage machine is bypassed
            // while the rest of Start still finishes.
            enabled = false;
            // Disable all
            NorvafenGames.gameObject.SetActive(false);
            AlnezaGames.gameObject.SetActive(false);
            DorreTix.gameObject.SetActive(false);
            ClickToSkip.gameObject.SetActive(false);
            Music.SetActive(true);
        }
        else {
            // Starting animation
            panel.gameObject.SetActive(true);
        }
    }

    private void Update () {
        // Stage 7 is checked later in this same Update, so a click ends the intro within the
        // frame.
        if (Input.GetMouseButtonDown(0)) {
            Stage = 7;
        }

        // Studio
        if (Stage == 0) {
            // Lerp only approaches full alpha, so the 0.95 threshold is what ends the fade-in; the
            // lower-stage fades use 0.05 the same way.
            if (NorvafenGames.color.a <= 0.95f) {
                NorvafenGames.color = Color.Lerp(NorvafenGames.color, new Color(1, 1, 1, 1), AlphaSpeed);
            }
            else {
                Stage = 1;
            }
        }
        // Stages are separate if blocks rather than else-ifs, so finishing one stage lets the next
        // stage start in the same frame.
        if (Stage == 1) {
            if (NorvafenGames.color.a >= 0.05f) {
                NorvafenGames.color = Color.Lerp(NorvafenGames.color, new Color(1, 1, 1, 0), AlphaSpeed);
            }
            else {
                Stage = 2;
                print("Test");
                NorvafenGames.gameObject.SetActive(false);
            }
        }
        // Studio 2
        if (Stage == 2) {
            if (AlnezaGames.color.a <= 0.95f) {
                AlnezaGames.color = Color.Lerp(AlnezaGames.color, new Color(1, 1, 1, 1), AlphaSpeed);
            }
            else {
                Stage = 3;
            }
        }
        if (Stage == 3) {
            if (AlnezaGames.color.a >= 0.05f) {
                AlnezaGames.color = Color.Lerp(AlnezaGames.color, new Color(1, 1, 1, 0), AlphaSpeed);
            }
            else {
                Stage = 4;
                print("Test");
                AlnezaGames.gameObject.SetActive(false);
            }
        }
        // Studio 3
        if (Stage == 4) {
            // The animator state is set again on every frame that stage 4 lasts.
            DorreTix.gameObject.GetComponent<Animator>().SetInteger("State", 1);

            if (DorreTix.color.a <= 0.95f) {
                DorreTix.color = Color.Lerp(DorreTix.color, new Color(1, 1, 1, 1), AlphaSpeed);
            }
            else {
                Stage = 5;
            }
        }
        if (Stage == 5) {
            ImageTimer -= Time.deltaTime;

            // For example, with ImageTimer set to 2 in the inspector, the sprite stays fully shown
            // for about two seconds before fading out.
            if (ImageTimer <= 0) {
                Stage = 6;
            }
        }
        // Fade out
        if (Stage == 6) {
            if (DorreTix.color.a >= 0.05f) {
                DorreTix.color = Color.Lerp(DorreTix.color, new Color(1, 1, 1, 0), AlphaSpeed);
            }
            else {
                Stage = 7;
            }
        }
        // Start animation complete
        if (Stage == 7) {
            // Nothing moves Stage past 7, so these calls repeat on every later frame.
            DorreTix.gameObject.SetActive(false);
            AlnezaGames.gameObject.SetActive(false);
            NorvafenGames.gameObject.SetActive(false);
            ClickToSkip.gameObject.SetActive(false);
            Stage = 7;
            Updater.SetActive(true);
            Music.SetActive(true);
            panel.gameObject.SetActive(false);
        }
    }
}
