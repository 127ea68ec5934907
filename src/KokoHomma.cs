using UnityEngine;

// All variables for Level Generator
[System.Serializable]
public class KokoHomma {
    /// <summary>
    /// Matched exactly against map pixels, alpha included, so the texture colours must equal this
    /// value exactly.
    /// </summary>
    public Color color;
    public GameObject prefab;
}
