/*
 * Plays one clip chosen at random from clips on this object's AudioSource when it starts, then
 * destroys the object after DestroyTimer seconds, default 2, whatever the clip's length.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExplosionSoundScript : MonoBehaviour
{
    public List<AudioClip> clips;
    public float DestroyTimer = 2f;
    private void Start()
    {
        int random = Random.Range(0, clips.Count);
        GetComponent<AudioSource>().clip = clips[random];
        GetComponent<AudioSource>().Play();
    }
    private void Update()
    {
        DestroyTimer -= Time.deltaTime;
        if (DestroyTimer <= 0)
        {
            Destroy(gameObject);
        }
    }
}
