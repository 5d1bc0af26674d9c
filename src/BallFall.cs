/*
 * The first time this object enters a trigger whose grandparent is tagged Obstacle, its
 * Rigidbody2D mass is multiplied by 200.
 */
using UnityEngine;

public class BallFall : MonoBehaviour
{
    bool wasMassIncreased;

    private void OnTriggerEnter2D(Collider2D other)
    {
        // The flag stops later contacts from raising the mass again.
        if(!wasMassIncreased)
        if (other.transform.parent != null && other.transform.parent.parent != null)
        {
                print(other.transform.parent.parent);
                if (other.transform.parent.parent.tag == "Obstacle")
                {
                    Rigidbody2D rigidbody = GetComponent<Rigidbody2D>();
                    rigidbody.mass *= 200f;
                    wasMassIncreased = true;
                }
        }
    }
}
