using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Music script is used for music songs, so they are not restarted or searched for each new level and the progress of a song is returned
/// </summary>
public class MusicSC : MonoBehaviour {
    public float Progress; // Saves the progress of this particular song in case player leaves game
    public int SongIndex; // Index of the song, so the audio can be changed
    
    void Start () {
        // Starts the audio job
        Progress = PlayerPrefs.GetFloat("AudioProgress" + SongIndex, 0);
        // Resumes where the song stopped; the saved key is per SongIndex, so songs keep separate
        // positions.
        GetComponent<AudioSource>().time = Progress;
    }
	
	void Update () {
        // Progress saving
        Progress = GetComponent<AudioSource>().time;
        // Saved every frame so leaving at any moment keeps the latest position.
        PlayerPrefs.SetFloat("AudioProgress" + SongIndex, Progress);
    }
}
