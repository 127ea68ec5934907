using UnityEngine;
using UnityEngine.UI;

public class TextSC : MonoBehaviour
{
    /// <summary>
    /// Suomi holds the text shown when Language is 1, and Englanti the text shown when it is 0.
    /// </summary>
    public string Suomi;
    public string Englanti;
    public bool mainMenu;
    public bool UseDefaultTextAsEnglish;
    // Start is called before the first frame update
    void Start()
    {
        if (UseDefaultTextAsEnglish)
        {
            // Reading the Text before it is replaced keeps the text from the scene as the English
            // version.
            Englanti = GetComponent<Text>().text;
        }
        if (PlayerPrefs.GetInt("Language", 0) == 1)
            GetComponent<Text>().text = Suomi;
        if (PlayerPrefs.GetInt("Language", 0) == 0)
            GetComponent<Text>().text = Englanti;
    }

    // Update is called once per frame
    void Update()
    {
        // Only texts marked mainMenu follow language changes right away; the others keep the
        // language set at Start.
        if(mainMenu)
        {
            if (PlayerPrefs.GetInt("Language", 0) == 1)
                this.GetComponent<Text>().text = Suomi;
            if (PlayerPrefs.GetInt("Language", 0) == 0)
                this.GetComponent<Text>().text = Englanti;
        }
    }
}
