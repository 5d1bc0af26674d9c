// Stand-in for Unity's 2D physics: Rigidbody2D keeps mass and velocity, and Physics2D.Raycast finds
// the box collider that holds a point. Collisions are not solved: the host delivers contacts.
namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public float mass = 1;
        public Vector2 velocity;

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        // An impulse adds force / mass to the velocity.
        public void AddRelativeForce(Vector2 force, ForceMode2D mode)
        {
            velocity = velocity + force / mass;
        }

        public void MovePosition(Vector2 position)
        {
            this.position = position;
        }
    }

    public enum ForceMode2D
    {
        Impulse
    }

    public class Collider2D : Component
    {
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;

        public Transform transform
        {
            get { return collider ? collider.transform : null; }
        }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.collider;
        }
    }

    public static class Physics2D
    {
        // With a zero direction: the active box collider that holds the point, if any.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            foreach (GameObject g in Engine.scene)
            {
                BoxCollider2D box = g.Live ? g.GetComponent<BoxCollider2D>() : null;
                Vector2 p = g.transform.position;
                if (box != null && System.Math.Abs(origin.x - p.x) <= box.size.x / 2 && System.Math.Abs(origin.y - p.y) <= box.size.y / 2)
                {
                    return new RaycastHit2D { collider = box };
                }
            }
            return new RaycastHit2D();
        }
    }
}
