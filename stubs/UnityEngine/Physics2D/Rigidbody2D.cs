// Stand-in for UnityEngine.Rigidbody2D (Unity engine): a body moved in the fixed step; dynamic ones fall with gravity and
// stop on the contact normal of the solid colliders they meet (no bounce, no friction, mass 1).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }
    public enum ForceMode2D { Force = 0, Impulse = 1 }

    public class Rigidbody2D : Component
    {
        internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();

        public RigidbodyType2D bodyType { get; set; }
        public bool isKinematic { get => bodyType == RigidbodyType2D.Kinematic; set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        public float gravityScale { get; set; } = 1f;
        public Vector2 velocity { get; set; }
        // Degrees a second about z.
        public float angularVelocity { get; set; }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (bodyType == RigidbodyType2D.Dynamic) velocity += mode == ForceMode2D.Impulse ? force : force * Time.fixedDeltaTime;
        }

        void OnEnable()
        {
            bodies.Add(this);
            Simulation.Hook();
        }

        void OnDisable() => bodies.Remove(this);

        internal void Integrate(float dt)
        {
            if (bodyType == RigidbodyType2D.Static) return;
            if (bodyType == RigidbodyType2D.Dynamic) velocity += Physics2D.gravity * gravityScale * dt;
            Transform t = transform;
            t.position += (Vector3)(velocity * dt);
            if (angularVelocity != 0f) t.rotation = Quaternion.Euler(0f, 0f, angularVelocity * dt) * t.rotation;
            if (bodyType == RigidbodyType2D.Dynamic) Resolve();
        }

        // Pushes the body out of the deepest solid overlap, a few times, and takes the velocity into the surface away.
        void Resolve()
        {
            List<Collider2D> own = Collider2D.all.FindAll(c => !c.isTrigger && c.attachedRigidbody == this);
            List<Collider2D> others = Collider2D.all.FindAll(c => !c.isTrigger && c.attachedRigidbody != this);
            for (int pass = 0; pass < 4; pass++)
            {
                float depth = 0f;
                Vector2 normal = Vector2.zero;
                foreach (Collider2D a in own)
                    foreach (Collider2D b in others)
                    {
                        if (Physics2D.GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer)) continue;
                        Shape sa = a.World(), sb = b.World();
                        if (!sa.BoundsTouch(sb.min, sb.max, 0f)) continue;
                        float d = -sa.Separation(sb, out Vector2 n);
                        if (d > depth)
                        {
                            depth = d;
                            normal = n;
                        }
                    }
                if (depth <= 0f) return;
                transform.position += (Vector3)(normal * depth);
                float into = Vector2.Dot(velocity, normal);
                if (into < 0f) velocity -= normal * into;
            }
        }
    }
}
