using UnityEngine;

/// <summary>
/// Tutorial canvas; the tutorial's worm or rammer sets WormKilled when it dies.
/// </summary>
public class TutorialSC : MonoBehaviour
{
    public bool WormKilled;
}
