using UnityEngine;
// Laser main script
public class LaserSC : MonoBehaviour {
    public float LifeTime;
    public float MaxLifeTime;
    /// <summary>
    /// Starts at the full sprite length; it shrinks to zero as the laser fades.
    /// </summary>
    public float CurLength = 5.3f;
    public float Speed;
    public float EndingSpeed;
    public bool SpawnTrash; // Spawns trash if laser ends
    public GameObject Roska1;
    public GameObject Roska2;
    public GameObject Roska3;
    public GameObject splat;
    public bool PlayerLaser; // Player uses a diferent script, if laser stops
    // doesn't continue with crits anymore if not immediantly placed to an enemy
    // because of these delayed bullet hits
    public bool HitAndcantDoAnything;
    private bool Doonce;

    void Start () {
        // The starting lifetime is kept so OnTriggerEnter2D can tell a hit right after spawning.
        MaxLifeTime = LifeTime;
    }

    private void Update () {
        // Counts down life
        LifeTime -= Time.deltaTime;
        // Laser Flies forward with a speed
        transform.position += transform.up * Speed * Time.deltaTime;
        // Laser looking right scale and box collider right
        // Laser losing stuff animation
        if (LifeTime <= 0.21f) {
            // Shorter laser
            CurLength -= EndingSpeed * Time.deltaTime;
            // Spawn trash if should
            if (SpawnTrash && !Doonce) {
                // The int overload returns 0, 1 or 2, so exactly one of the three trash prefabs
                // spawns.
                float i = Random.Range(0, 3);
                if (i == 0)
                    Instantiate(Roska1, transform.position, Quaternion.identity);
                if (i == 1)
                    Instantiate(Roska2, transform.position, Quaternion.identity);
                if (i == 2)
                    Instantiate(Roska3, transform.position, Quaternion.identity);

                Doonce = true;
            }
        }
        // Less than 0
        if (CurLength < 0)
            CurLength = 0;

        // Scaling of laser and sprite affter
        GetComponent<SpriteRenderer>().size = new Vector2(5f, CurLength);
        //Same to collider 
        GetComponent<BoxCollider2D>().size = new Vector2(GetComponent<BoxCollider2D>().size.x, CurLength);
        // The offset is half the length so the collider grows from the origin forward, matching
        // the sprite.
        GetComponent<BoxCollider2D>().offset = new Vector2(0, CurLength / 2);

        // Despawns if dead and spawn light effect
        if (LifeTime <= 0) {
            Instantiate(splat, transform.position, Quaternion.Euler(0, 0, Random.Range(0, 360)));
            Destroy(gameObject);
        }
    }

    // Ignorance to other bullets
    private void OnTriggerEnter2D(Collider2D collision) {
        if (collision.gameObject.tag == "Bullet" || collision.gameObject.tag == "EnemyReleaser")
            return;

        // Help with timing
        if (LifeTime >= MaxLifeTime - 0.1f) {
            if (collision.gameObject.name != "Player")
                HitAndcantDoAnything = true;

            Destroy(gameObject);
        }
        // Any other hit cuts the remaining life to 0.3 seconds, which enters the 0.21 second
        // shrink phase shortly after.
        LifeTime = 0.3f;
    }
}
