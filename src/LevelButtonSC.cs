using UnityEngine;
using UnityEngine.UI;

// Main level menu stuff after main menu
public class LevelButtonSC : MonoBehaviour {
    // Different star levels
    public Sprite S3;
    public Sprite S2;
    public Sprite S1;

    public Sprite NotTried; // Sprite of not 
    public Sprite Puu; // After factory is destroyed this comes

    public GameObject Lukko; // Lock
    public GameObject Tehdas; // Factory

    public bool Locked;
    public bool SelectedThis;
    public bool DoInNextFrame;
    public bool Factory;

    public Text Numero; // Level numeral showed in button
    public int Numeroint; // Numeral of this level

    private void Start () {
        // Tells if locked or not
        if (PlayerPrefs.GetInt("Level" + Numeroint + "Open", 0) == 1)
            Locked = false;
        else
            Locked = true;

        // Sets level one open 
        if (Numeroint == 1)
            Locked = false;

        // Checks which star this level has been finished with and shows it
        if (PlayerPrefs.GetInt("Level" + Numeroint + "Stars", 0) == 1)
            GetComponent<SpriteRenderer>().sprite = S1;
        // With zero or missing stars the sprite set in the editor is left unchanged.
        if (PlayerPrefs.GetInt("Level" + Numeroint + "Stars", 0) == 2)
            GetComponent<SpriteRenderer>().sprite = S2;
        if (PlayerPrefs.GetInt("Level" + Numeroint + "Stars", 0) == 3)
            GetComponent<SpriteRenderer>().sprite = S3;

        // Shows the animations of factory countdown. Factory animations are customized for each level
        if (Factory) {
            if (PlayerPrefs.GetInt("Level" + Numeroint + "TehdasDestroyed", 0) == 1) {
                Tehdas.GetComponent<SpriteRenderer>().sprite = Puu;
                Tehdas.GetComponent<Animator>().enabled = false;
            }
            else if (PlayerPrefs.GetInt("Level" + (Numeroint + 1) + "Open", 0) == 1) {
                print("Tes");
                Tehdas.GetComponent<Animator>().SetInteger("State", 1);
                PlayerPrefs.SetInt("Level" + Numeroint + "TehdasDestroyed", 1);
            }
            else {
                Tehdas.GetComponent<Animator>().SetInteger("State", 0);
            }
        }
	}

    private void Update () {
        // Shows lock to user which is customized for each level
        if (Locked) {
            Lukko.SetActive(true);
            Numero.text = string.Empty;
            // Written every frame, so the saved open flag always mirrors Locked.
            PlayerPrefs.SetInt("Level" + Numeroint + "Open", 0);
        }
        else {
            Lukko.SetActive(false);
            Numero.text = Numeroint.ToString();
            PlayerPrefs.SetInt("Level" + Numeroint + "Open", 1);
        }

        // Fix for weird bug
        if (DoInNextFrame) {
            // Set by GoToLevel when another button is picked, so the next press on this one must
            // select again before loading.
            SelectedThis = false;
            DoInNextFrame = false;
        }
    }
}
