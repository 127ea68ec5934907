/*
 * Ties the settings panel's sliders, toggle and dropdown to PlayerPrefs keys. Slider and dropdown
 * callbacks write the value straight away, Open reloads the stored values, and Close saves and
 * hides the panel. Each frame, slider values at or below 0.05 are snapped to zero and the muted
 * icon is shown.
 */
using UnityEngine;
using UnityEngine.UI;
public class Settings : MonoBehaviour
{
    public float SoundV;
    public float MusicV;
    public bool AimIndicatorOn;
    public Image SoundRenderer;
    public Image MusicRenderer;
    public Sprite SoundPic;
    public Sprite NoSoundPic;
    public Sprite MusicPic;
    public Sprite NoMusicPic;


    public Slider Sound;
    public Slider Music;
    public Toggle AimIndicator;
    public Dropdown Language;
    // Start is called before the first frame update
    void Start()
    {
        // Start falls back to 0.3 for unset volumes, while Load falls back to 1.
        Sound.value = PlayerPrefs.GetFloat("Sound", 0.3f);
        Music.value = PlayerPrefs.GetFloat("Music", 0.3f);
        Language.value = PlayerPrefs.GetInt("Language",0);
    }
    public void Close()
    {
        Save();
        this.gameObject.SetActive(false);
    }
    public void Open()
    {
        Load();
        this.gameObject.SetActive(true);
    }
    public void ChangeSound()
    {
        SoundV = Sound.value;
        PlayerPrefs.SetFloat("Sound", SoundV);
    }
    public void ChangeMusic()
    {
        MusicV = Music.value;
        PlayerPrefs.SetFloat("Music", MusicV);
    }
    public void ChangeAimIndicator()
    {
        // The toggle only changes the field here; the Aim key is written when Save runs.
        AimIndicatorOn = AimIndicator.isOn;
    }
    public void ChangeLanguage()
    {
        PlayerPrefs.SetInt("Language", Language.value);
    }
    public void Save()
    {
        // Aim is stored inverted: 0 means the indicator is on and 1 means off, so an unset key
        // (default 0) counts as on.
        if (AimIndicatorOn)
        {
            PlayerPrefs.SetInt("Aim", 0);
        }
        else
        {
            PlayerPrefs.SetInt("Aim", 1);
        }
        PlayerPrefs.SetFloat("Sound", SoundV);
        PlayerPrefs.SetFloat("Music", MusicV);
        // The volumes are written again together with Aim, and then flushed to disk.
        PlayerPrefs.Save();
    }
    public void Load()
    {
        if (PlayerPrefs.GetInt("Aim",0)==0)
        {
            AimIndicatorOn = true;
            AimIndicator.isOn = AimIndicatorOn;
        }
        else
        {
            AimIndicatorOn = false;
            AimIndicator.isOn = AimIndicatorOn;
        }

        SoundV = PlayerPrefs.GetFloat("Sound", 1);
        MusicV = PlayerPrefs.GetFloat("Music", 1);
        Sound.value = SoundV;
        Music.value = MusicV;
    }
    private void Update()
    {
        // Snapping to 0 makes a nearly empty slider count as fully muted: at 0.04 it becomes 0 and
        // the NoSound icon is shown.
        if (Sound.value <= 0.05f)
        {
            Sound.value = 0;
            SoundRenderer.sprite = NoSoundPic;
        }
        else
        {
            SoundRenderer.sprite = SoundPic;
        }
        if (Music.value <= 0.05f)
        {
            Music.value = 0;
            MusicRenderer.sprite = NoMusicPic;
        }
        else
        {
            MusicRenderer.sprite = MusicPic;
        }
    }
}
