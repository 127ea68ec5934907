/*
 * Opens the linked DoorScript once every object in EnemiesToDestroy is destroyed, and shows the
 * player's IndicatorObject child if it exists.
 */
using System.Collections.Generic;
using UnityEngine;

public class DoorOpener : MonoBehaviour
{
    public GameObject Door;
    public bool OpenDoorWhenEnemiesDestroyed;
    public List<GameObject> EnemiesToDestroy;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (OpenDoorWhenEnemiesDestroyed)
        {
            // Removing while iterating forward shifts the next element into slot i, which is then
            // skipped: [null, null] leaves [null] this frame, and the next frame clears it.
            for(int i = 0; i < EnemiesToDestroy.Count; i++)
            {
                if(EnemiesToDestroy[i] == null)
                {
                    EnemiesToDestroy.Remove(EnemiesToDestroy[i]);
                }
            }
            // An empty list, including one that starts empty, opens the door at once, and OpenDoor
            // is then called again every frame.
            if (EnemiesToDestroy.Count == 0)
            {
                if (GameObject.Find("Player") != null && GameObject.Find("Player").transform.Find("IndicatorObject") != null)
                {
                    GameObject.Find("Player").transform.Find("IndicatorObject").gameObject.SetActive(true);
                }
                Door.GetComponent<DoorScript>().OpenDoor(gameObject);
            }
        }
    }
}
