/*
 * Gives this pickup a random push and spin when it starts, then each frame measures its distance
 * to the object named Player. Once that distance is 0.5 units or less, it adds 1 to the ScoreSC
 * counter on the main camera and 10 to Score, then destroys itself.
 */
using UnityEngine;

public class RoskaSC : MonoBehaviour
{
    public float RandomSpeed;
    public float RandomTorgue;
    public GameObject player;
    // Start is called before the first frame update
    void Start()
    {
        GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-RandomSpeed, RandomSpeed), Random.Range(-RandomSpeed, RandomSpeed)));
        GetComponent<Rigidbody2D>().AddTorque(Random.Range(-RandomTorgue, RandomTorgue));
        player = GameObject.Find("Player");
    }

    // Update is called once per frame
    void Update()
    {
        // Player is looked up only once, in Start, so if no object named Player existed then, this
        // pickup can never be collected.
        if (player == null) return;
        if (Vector3.Distance(player.transform.position, this.transform.position) <= 0.5f)
        {
            Camera.main.GetComponent<ScoreSC>().roskat++;
            Camera.main.GetComponent<ScoreSC>().Score+=10;
            Destroy(this.gameObject);
        }
    }
}
