// Stand-in for Unity's 2D simulation step and its messages (Collision2D): after FixedUpdate the bodies move, then the
// touching pairs send OnTriggerEnter2D/Stay2D/Exit2D and OnCollisionEnter2D/Exit2D to the scripts of both sides.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    /// <summary>
    /// Only the two colliders and what follows from them are carried here, while Unity's
    /// Collision2D also gives the contact points, the relative velocity and the contact count.
    /// </summary>
    public class Collision2D
    {
        internal Collision2D(Collider2D collider, Collider2D otherCollider)
        {
            this.collider = collider;
            this.otherCollider = otherCollider;
        }

        // The incoming collider, and this side's.
        public Collider2D collider { get; }
        public Collider2D otherCollider { get; }
        public Rigidbody2D rigidbody => collider.attachedRigidbody;
        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider.gameObject;
    }

    internal static class Simulation
    {
        sealed class Contact
        {
            public Collider2D a, b;
            public bool trigger;
            public long step;
        }

        static readonly Dictionary<(int, int), Contact> contacts = new Dictionary<(int, int), Contact>();
        static bool hooked;
        static long step;

        static Simulation() => Player.Resetting += () =>
        {
            hooked = false;
            Collider2D.all.Clear();
            Rigidbody2D.bodies.Clear();
            contacts.Clear();
        };

        internal static void Hook()
        {
            if (hooked) return;
            hooked = true;
            Player.FixedUpdateHook += Step;
        }

        static void Step()
        {
            foreach (Rigidbody2D rb in Rigidbody2D.bodies.ToArray())
                if (rb.live) rb.Integrate(Time.fixedDeltaTime);
            step++;
            Collider2D[] cs = Collider2D.all.ToArray();
            Rigidbody2D[] bodies = cs.Select(c => c.attachedRigidbody).ToArray();
            Shape[] shapes = cs.Select(c => c.World()).ToArray();
            var touching = new List<Contact>();
            for (int i = 0; i < cs.Length; i++)
                for (int j = i + 1; j < cs.Length; j++)
                {
                    Rigidbody2D ra = bodies[i], rb = bodies[j];
                    if (ra == null && rb == null || ra == rb) continue;
                    bool trigger = cs[i].isTrigger || cs[j].isTrigger;
                    if (!trigger && !Dynamic(ra) && !Dynamic(rb)) continue;
                    if (Physics2D.GetIgnoreLayerCollision(cs[i].gameObject.layer, cs[j].gameObject.layer) || !shapes[i].Touches(shapes[j])) continue;
                    touching.Add(new Contact { a = cs[i], b = cs[j], trigger = trigger });
                }
            foreach (Contact t in touching)
            {
                if (!t.a.live || !t.b.live) continue;
                if (contacts.TryGetValue(Key(t.a, t.b), out Contact c))
                {
                    c.step = step;
                    // Only trigger pairs get a Stay message here; Unity also sends
                    // OnCollisionStay2D to a touching solid pair on each step it stays in contact.
                    if (c.trigger) Send(c, "OnTriggerStay2D");
                    continue;
                }
                t.step = step;
                contacts[Key(t.a, t.b)] = t;
                Send(t, t.trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D");
            }
            foreach ((int, int) k in contacts.Keys.ToArray())
                if (contacts.TryGetValue(k, out Contact c) && c.step != step) Exit(k, c);
        }

        // A collider disabled, deactivated or destroyed leaves its contacts at once.
        internal static void Drop(Collider2D collider)
        {
            foreach (KeyValuePair<(int, int), Contact> p in contacts.ToArray())
                if (p.Value.a == (object)collider || p.Value.b == (object)collider) Exit(p.Key, p.Value);
        }

        static void Exit((int, int) key, Contact c)
        {
            if (!contacts.Remove(key)) return;
            Send(c, c.trigger ? "OnTriggerExit2D" : "OnCollisionExit2D");
        }

        static bool Dynamic(Rigidbody2D rb) => rb != null && rb.bodyType == RigidbodyType2D.Dynamic;

        static (int, int) Key(Collider2D a, Collider2D b) => a.id < b.id ? (a.id, b.id) : (b.id, a.id);

        static void Send(Contact c, string message)
        {
            Deliver(c.a, c.b, message, c.trigger);
            Deliver(c.b, c.a, message, c.trigger);
        }

        // To the scripts on the collider's object and on its body's object (when the collider is on a child).
        static void Deliver(Collider2D self, Collider2D other, string message, bool trigger)
        {
            object arg = trigger ? (object)other : new Collision2D(other, self);
            GameObject go = self.gameObject;
            if (go == null) return;
            go.Deliver(message, arg);
            Rigidbody2D rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != go) rb.gameObject.Deliver(message, arg);
        }
    }
}
