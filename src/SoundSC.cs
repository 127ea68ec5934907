/*
 * Each frame sets this object's AudioSource volume from PlayerPrefs, using the Music value if a
 * MusicSC component is present and the Sound value otherwise, with 1 when the key is unset.
 */
using UnityEngine;

public class SoundSC : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        if(this.GetComponent<MusicSC>()!=null)
        {
            GetComponent<AudioSource>().volume = PlayerPrefs.GetFloat("Music", 1);
        }
        else
        {
            GetComponent<AudioSource>().volume = PlayerPrefs.GetFloat("Sound", 1);
        }
    }
}
