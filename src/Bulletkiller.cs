/*
 * Destroys clones named "Bullet(Clone)" that hit this object: always on a collision, and on a
 * trigger overlap only when KillWithTrigger is set.
 */
using UnityEngine;

public class Bulletkiller : MonoBehaviour
{
    public bool KillWithTrigger;
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.name == "Bullet(Clone)")
        {
            Destroy(collision.gameObject);
        }

    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (KillWithTrigger && collision.gameObject.name == "Bullet(Clone)")
        {
            
            Destroy(collision.gameObject);
        }
    }
}
