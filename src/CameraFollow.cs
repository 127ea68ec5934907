using UnityEngine;

/// <summary>
/// Pulls the camera toward the player with a force that grows with the distance.
/// </summary>
public class CameraFollow : MonoBehaviour
{
    public float Speed;
    Rigidbody2D RB;
    GameObject Player;
    // Start is called before the first frame update
    void Start()
    {
        RB = GetComponent<Rigidbody2D>();
        Player = GameObject.Find("Player");
    }

    // Update is called once per frame
    void Update()
    {
        // Skipped while paused.
        if (Player != null && Time.timeScale != 0)
        {
            RB.AddForce((Player.transform.position - transform.position) * Speed);
        }
    }
}
