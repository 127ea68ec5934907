/*
 * Spawns the Medkit prefab at a random point in a square around the world origin, repeating on a
 * randomized timer.
 */
using UnityEngine;

public class MedkitSpawning : MonoBehaviour {
    public GameObject Medkit;
    public float SpawnSpeed;
    float MaxSpawnSpeed;
    public float Areasize;
    Vector3 Spawnpoint;

    private void Start(){
        MaxSpawnSpeed = SpawnSpeed;
    }

    void Update() {
        SpawnSpeed -= Time.deltaTime;
        if (SpawnSpeed <= 0){
            // Example: with a starting SpawnSpeed of 9, each later delay falls between 6 and 9
            // seconds.
            SpawnSpeed = Random.Range(MaxSpawnSpeed - MaxSpawnSpeed / 3, MaxSpawnSpeed);
            SpawnMedkit();
        }
    }

    void SpawnMedkit(){
         // Coordinates are world space and ignore this object's position.
         Spawnpoint = new Vector3(Random.Range(-Areasize, Areasize), Random.Range(-Areasize, Areasize), 0);
        Instantiate(Medkit, Spawnpoint, Quaternion.identity);
    }
}
