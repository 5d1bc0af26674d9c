/*
 * Destroys any object tagged BallFall entering this trigger, first passing it to
 * GameManager.RemoveFromAllBallFalls.
 */
using UnityEngine;

public class DestroyerBallFall : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "BallFall")
        {
            GameManager.Instance.RemoveFromAllBallFalls(other.gameObject);

            Destroy(other.gameObject);
        }
    }
}
