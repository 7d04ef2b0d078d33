// Stand-in for Unity's 2D physics, plain: each fixed step a Rigidbody2D moves its transform by its velocity
// (no gravity, no forces), then overlapping BoxCollider2D boxes (position + offset, size; scale and rotation
// ignored) send OnTriggerEnter2D (one is a trigger) or OnCollisionEnter2D to both objects, once per new contact.
// As in Unity, a pair touches only if at least one of them has a Rigidbody2D.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;

        public Rigidbody2D() { Physics2D.Hook(); }

        /// <summary>The body's position is its transform's (z kept).</summary>
        public Vector2 position {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        protected Collider2D() { Physics2D.Hook(); }

        public Rigidbody2D attachedRigidbody => GetComponent<Rigidbody2D>();
        public abstract Bounds bounds { get; }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public override Bounds bounds => new Bounds((Vector2)transform.position + offset, size);
    }

    /// <summary>OnCollisionEnter2D's argument (the game reads nothing from it).</summary>
    public class Collision2D { }

    public static class Physics2D
    {
        static bool sHooked;
        static HashSet<(Collider2D, Collider2D)> sContacts = new HashSet<(Collider2D, Collider2D)>();

        internal static void Hook() {
            if (sHooked) return;
            sHooked = true;
            EngineLoop.FixedTick += Simulate;
        }

        /// <summary>One fixed step: bodies move, then new contacts are told to both objects.</summary>
        static void Simulate() {
            List<GameObject> live = GameObject.sAll.Where(g => g.activeInHierarchy).ToList();
            foreach (Rigidbody2D rb in live.SelectMany(g => g.mComponents.OfType<Rigidbody2D>()).ToList())
                if (!rb.mDestroyed && rb.velocity != Vector2.zero)
                    rb.position += rb.velocity * Time.fixedDeltaTime;

            List<Collider2D> colliders = live.SelectMany(g => g.mComponents.OfType<Collider2D>()).Where(c => c.enabled).ToList();
            var contacts = new HashSet<(Collider2D, Collider2D)>();
            var begun = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++) {
                    Collider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((ra == null && rb == null) || (ra != null && ra == rb) || !a.bounds.Intersects(b.bounds)) continue;
                    contacts.Add((a, b));
                    if (!sContacts.Contains((a, b))) begun.Add((a, b));
                }
            sContacts = contacts;
            foreach ((Collider2D a, Collider2D b) in begun) {
                if (a.isTrigger || b.isTrigger) {
                    Tell(a, "OnTriggerEnter2D", b);
                    Tell(b, "OnTriggerEnter2D", a);
                } else {
                    Tell(a, "OnCollisionEnter2D", new Collision2D());
                    Tell(b, "OnCollisionEnter2D", new Collision2D());
                }
            }
        }

        static void Tell(Collider2D to, string message, object arg) {
            if (to != null && to.gameObject != null)
                to.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }
    }
}
