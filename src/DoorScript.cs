/*
 * Animates a two-leaf door by easing CurX toward +doorDistance when open or -doorDistance when
 * closed, with the left leaf at local Y CurX and the right leaf at -CurX. Open is set through
 * OpenDoor from other scripts, from the player entering the trigger when Automatic, or when every
 * required lever is in State 1.
 */
using System.Collections.Generic;
using UnityEngine;

public class DoorScript : MonoBehaviour
{
    public bool Automatic;
    public bool RequiresManyLevers;
    public bool Open;
    public float CurX;
    public float DoorSpeed;
    public int LeversDone; 
    public GameObject LeftDoor;
    public GameObject RightDoor;
    public List<VipuScript> LeversToRequire;
    public float doorDistance = 0.5f;
    // Update is called once per frame
    void Update()
    {
        if (Open)
        {
            // Lerp with DoorSpeed * deltaTime closes a fixed share of the remaining gap each
            // frame: DoorSpeed 5 at 60 fps covers about 8 percent per frame, and a factor of 1 or
            // more snaps straight to the target.
            CurX = Mathf.Lerp(CurX, doorDistance, DoorSpeed * Time.deltaTime);
        }
        if (!Open)
        {
            CurX = Mathf.Lerp(CurX, -doorDistance, DoorSpeed * Time.deltaTime);
        }
		LeftDoor.transform.localPosition = new Vector3(LeftDoor.transform.localPosition.x, CurX, 0);
		RightDoor.transform.localPosition = new Vector3(RightDoor.transform.localPosition.x, -CurX, 0);
        // The count restarts every frame; the lever path only ever opens the door, and an empty
        // LeversToRequire matches 0 == 0 and opens it immediately.
        LeversDone = 0;
		if (RequiresManyLevers)
        {
			for (int i = 0; i < LeversToRequire.Count; i++)
			{
				if (LeversToRequire[i].State == 1)
				{
					LeversDone++;
				}
			}
			if (LeversDone == LeversToRequire.Count && RequiresManyLevers)
			{
				OpenDoor(gameObject);
			}
		}
    }
    /// <summary>
    /// The argument is not used; the door only sets Open.
    /// </summary>
    public void OpenDoor(GameObject theobject)
    {
        Open = true;
    }
    public void CloseDoor()
    {
        Open = false;
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Automatic doors open when an object named Player enters and close when it leaves.
        if(Automatic && collision.gameObject.name == "Player")
        {
            OpenDoor(gameObject);
        }
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        if (Automatic && collision.gameObject.name == "Player")
        {
            CloseDoor();
        }
    }
}
