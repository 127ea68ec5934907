/*
 * Hides its object by scaling it to zero, either when Timer runs out if Timed is set, or on any
 * held key or left click if PressAnything is set.
 */
using UnityEngine;

public class TutorialSC2 : MonoBehaviour
{
   

    public bool Timed;
    public bool PressAnything;

    public float Timer;



    private void Update()
    {
        if (Timed == true)
        {
            Timer -= Time.deltaTime;
            if (Timer <= 0)
            {
                transform.localScale = Vector3.zero;
            }
        }
        if (PressAnything == true)
        {
            if (Input.GetMouseButtonDown(0) || Input.anyKey == true)
            {
                transform.localScale = Vector3.zero;
            }
        }
    }

}
