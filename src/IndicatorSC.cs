using System.Collections.Generic;
using UnityEngine;

// Points to target
public class IndicatorSC : MonoBehaviour {
    public GameObject Goal; // Normal giving the goal in inspector. If nothing then NotArena
    public GameObject IndicatorObject;
    //Indicator for level2 not there
    public List<GameObject> EnemiesTodestroy; // Some levels have enemies that must be killed. When enemies are destroyed then indicator shows where goal it/
    public bool NotArena;

    private void Update () {
        // With NotArena set this never rotates; the child IndicatorObject is pointed instead.
        if (Goal != null && NotArena == false) {
            // Rotates towards goal
            transform.LookAt(Goal.transform);
        }

        // Removes any null enemy reference
        if (NotArena) {
            // RemoveAt shifts the next item into slot i, which the loop then skips; a missed entry
            // is caught on a later frame.
            for (int i = 0; i < EnemiesTodestroy.Count; i++) {
                if (EnemiesTodestroy[i].gameObject == null)
                    EnemiesTodestroy.RemoveAt(i);
            }
            
            // If all removed then shows indicator
            if (EnemiesTodestroy.Count <= 0) {
                // Goal must be assigned here, or LookAt has no target once every enemy is gone.
                IndicatorObject.SetActive(true);
                IndicatorObject.transform.LookAt(Goal.transform);
            }
            else {
                IndicatorObject.SetActive(false);
            }
        }
    }
}
