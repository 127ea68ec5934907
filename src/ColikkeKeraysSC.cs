/*
 * Counts coins on trigger entry: KeksiKolikke clones add 5 and PikkuKolikke clones add 1, and the
 * coin objects are not destroyed here.
 */
using UnityEngine;

public class ColikkeKeraysSC : MonoBehaviour
{
    public int Koliket;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.gameObject.name == "KeksiKolikke(Clone)")
        {
            Koliket += 5;
        }
        if (collision.gameObject.name == "PikkuKolikke(Clone)")
        {
            Koliket += 1;
        }
    }
}
