/*
 * Acts as a pressure switch: on Start it binds to the nearest Door-tagged object, opens that door
 * while an object named Kivi or Player overlaps its trigger, and closes it when one leaves; Update
 * shows DOWN or UP from On.
 */
using UnityEngine;

public class NappulaSC : MonoBehaviour
{
    public Sprite UP;
    public Sprite DOWN;
    public bool On;
    public bool openDoor;
    public bool TileGenerated;
    public bool Doonce;

    public GameObject DoorToOpen;
    private GameObject[] Doors;
    
    // Start is called before the first frame update
    void Start()
    {
        float closest = 1000;
        int closestIndex = 0;

        Doors = GameObject.FindGameObjectsWithTag("Door");

        // With no doors or TileGenerated false, DoorToOpen keeps whatever the Inspector assigned.
        if(Doors.Length == 0 || !TileGenerated)
        {
            return;
        }
        
        // If no door is nearer than 1000 units, closestIndex stays 0 and the first door found is
        // used.
        for (int i = 0; i < Doors.Length; i++)
        {
            if (Vector3.Distance(transform.position, Doors[i].transform.position) < closest)
            {
                closest = Vector3.Distance(transform.position, Doors[i].transform.position);
                closestIndex = i;
            }
        }

        DoorToOpen = Doors[closestIndex];
        
    }

    // Update is called once per frame
    void Update()
    {
        if(On)
        {
            GetComponent<SpriteRenderer>().sprite = DOWN;
            
        }
        else
        {
            GetComponent<SpriteRenderer>().sprite = UP;
        }

    }
    void OnTriggerEnter2D(Collider2D collision)
    {

       if(collision.gameObject.name == "Kivi" || collision.gameObject.name == "Player")
        {
            On = true;
            DoorToOpen.GetComponent<DoorScript>().OpenDoor(gameObject);

        }
    }
    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.name == "Kivi" || collision.gameObject.name == "Player")
        {
            On = false;
            DoorToOpen.GetComponent<DoorScript>().CloseDoor();



        }
    }
    /// <summary>
    /// Runs every physics step during overlap, so if one of two objects exits and closes the door,
    /// the one still inside reopens it.
    /// </summary>
    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject.name == "Kivi" || collision.gameObject.name == "Player")
        {
            On = true;
            DoorToOpen.GetComponent<DoorScript>().OpenDoor(gameObject);

        }
    }

}
