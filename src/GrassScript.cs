using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gives each grass object a random sprite once at start; an empty list throws.
/// </summary>
public class GrassScript : MonoBehaviour
{
    public List<Sprite> Sprites;
    // Start is called before the first frame update
    void Start()
    {
        int random = Random.Range(0, Sprites.Count);
        GetComponent<SpriteRenderer>().sprite = Sprites[random];
    }
}
