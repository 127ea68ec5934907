using UnityEngine;

// Generates levels more effective
public class LevelGenerator : MonoBehaviour {
    public Texture2D Map; 
    public GameObject PelkkaRuoho; // The basic ground/grass
    public KokoHomma[] KaikkiHommat; // All variables

    // Generates level on Awake
    private void Awake() {
        // Runs in Awake so tiles exist before any Start method looks for them.
        generateLevel();
    }

    private void generateLevel () {
        for (int x = 0; x < Map.width; x++) {
            for (int y = 0; y < Map.height; y++) {
                // Each pixel becomes one tile; a 64 by 64 map makes 4096 calls.
                GenerateTile(x, y);
            }
        }
    }

    //generate single tile
    private void GenerateTile (int x, int y) {
        // get pixel color
        Color pixelColor = Map.GetPixel(x, y);
        // Transparent pixels get grass; other pixels get only matching prefabs, so unmatched
        // colours leave empty space.
        if (pixelColor.a == 0) {
            // spawn basic ground/grass
            Vector2 Pos = new Vector2(x * 5.12f, y * 5.12f); // Float multiplication is here to make sure that blocks are exactly next to each other.
            // "this" is parent of the spawning objects to keep them in tidy docked into one object
            Instantiate(PelkkaRuoho, Pos, Quaternion.identity, transform);
        }

        foreach (KokoHomma hom in KaikkiHommat) {
            // Every matching entry spawns, so duplicate colours stack prefabs on one tile.
            if (hom.color.Equals(pixelColor)) {
                Vector2 Pos = new Vector2(x * 5.12f, y * 5.12f);
                Instantiate(hom.prefab, Pos, Quaternion.identity, transform);
            }
        }

    }
}
