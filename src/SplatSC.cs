using System.Collections.Generic;
using UnityEngine;

public class SplatSC : MonoBehaviour
{
    public float lifetime = 5f;
    public List<Sprite> SplatImages;
    // Start is called before the first frame update
    void Start()
    {
        // The upper bound of Random.Range with ints is exclusive, so Count+1 allows a value equal
        // to Count. That value matches no index and keeps the prefab's sprite; with 3 images, 1
        // draw in 4 does this.
        int _Rand = Random.Range(0, SplatImages.Count+1);
        for(int _i=0;_i<SplatImages.Count;_i++)
        {
            if (_i == _Rand)
                GetComponent<SpriteRenderer>().sprite = SplatImages[_i];
        }
    }

    // Update is called once per frame
    void Update()
    {
        lifetime -= Time.deltaTime;
        if (lifetime <= 0)
            Destroy(this.gameObject);
    }
}
