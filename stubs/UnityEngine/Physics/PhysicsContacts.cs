// Part of the physics stand-in (no Unity counterpart): after each fixed step, pushes moving bodies out of the
// solid colliders they sank into, finds which collider bounds touch, and sends OnTrigger*/OnCollision* messages.
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class PhysicsContacts
    {
        /// <summary>Solid colliders closer than this are in contact (Unity's default contact offset).</summary>
        const float ContactOffset = 0.01f;

        sealed class Contact
        {
            public Collider a, b;
            public bool trigger;
        }

        static Dictionary<long, Contact> s_Contacts = new Dictionary<long, Contact>();

        internal static void Reset()
        {
            s_Contacts = new Dictionary<long, Contact>();
        }

        internal static void Step()
        {
            List<Collider> colliders = Physics.LiveColliders();
            int n = colliders.Count;
            Rigidbody[] bodies = new Rigidbody[n];
            for (int i = 0; i < n; i++)
                bodies[i] = colliders[i].attachedRigidbody;

            Resolve(colliders, bodies);

            Bounds[] bounds = new Bounds[n];
            for (int i = 0; i < n; i++)
                bounds[i] = colliders[i].bounds;

            Dictionary<long, Contact> now = new Dictionary<long, Contact>();
            for (int i = 0; i < n; i++)
            {
                for (int j = i + 1; j < n; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody ra = bodies[i], rb = bodies[j];
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!Interacts(ra, rb, trigger))
                        continue;
                    if (!Touch(bounds[i], bounds[j], trigger ? 0f : ContactOffset))
                        continue;
                    Contact c = new Contact();
                    c.a = a;
                    c.b = b;
                    c.trigger = trigger;
                    now[Key(a, b)] = c;
                }
            }

            // Decide every message first, then send: receivers may destroy or move things.
            List<KeyValuePair<string, Contact>> messages = new List<KeyValuePair<string, Contact>>();
            foreach (KeyValuePair<long, Contact> old in s_Contacts)
            {
                // A pair whose collider was destroyed, disabled or deactivated ends silently, as in Unity.
                if (!now.ContainsKey(old.Key) && old.Value.a.IsLive && old.Value.b.IsLive)
                    messages.Add(new KeyValuePair<string, Contact>(old.Value.trigger ? "OnTriggerExit" : "OnCollisionExit", old.Value));
            }
            foreach (KeyValuePair<long, Contact> pair in now)
            {
                bool known = s_Contacts.ContainsKey(pair.Key);
                string name = pair.Value.trigger ? (known ? "OnTriggerStay" : "OnTriggerEnter") : (known ? "OnCollisionStay" : "OnCollisionEnter");
                messages.Add(new KeyValuePair<string, Contact>(name, pair.Value));
            }
            s_Contacts = now;

            foreach (KeyValuePair<string, Contact> m in messages)
            {
                Send(m.Key, m.Value.a, m.Value.b, m.Value.trigger);
                Send(m.Key, m.Value.b, m.Value.a, m.Value.trigger);
            }
        }

        /// <summary>Unity's rule: a trigger pair needs a rigidbody on one side; a solid pair needs a
        /// non-kinematic one. Colliders of one body never meet, nor do those of a body that detects no collisions.</summary>
        static bool Interacts(Rigidbody ra, Rigidbody rb, bool trigger)
        {
            if (ra == null && rb == null)
                return false;
            if (ra != null && ra == rb)
                return false;
            if ((ra != null && !ra.detectCollisions) || (rb != null && !rb.detectCollisions))
                return false;
            return trigger || IsDynamic(ra) || IsDynamic(rb);
        }

        static bool IsDynamic(Rigidbody body)
        {
            return body != null && !body.isKinematic && body.detectCollisions;
        }

        /// <summary>Moving (non-kinematic) bodies are pushed out of static and kinematic solid colliders along
        /// the axis of least overlap, and lose their velocity into that surface. Moving bodies pass through each other.</summary>
        static void Resolve(List<Collider> colliders, Rigidbody[] bodies)
        {
            for (int i = 0; i < colliders.Count; i++)
            {
                Rigidbody body = bodies[i];
                Collider a = colliders[i];
                if (!IsDynamic(body) || a.isTrigger)
                    continue;
                for (int j = 0; j < colliders.Count; j++)
                {
                    Collider b = colliders[j];
                    Rigidbody other = bodies[j];
                    if (b.isTrigger || other == body || IsDynamic(other) || (other != null && !other.detectCollisions))
                        continue;
                    Bounds ba = a.bounds, bb = b.bounds;
                    int axis = -1;
                    float depth = float.PositiveInfinity;
                    for (int k = 0; k < 3; k++)
                    {
                        float overlap = Mathf.Min(ba.max[k], bb.max[k]) - Mathf.Max(ba.min[k], bb.min[k]);
                        if (overlap <= 0f) { axis = -1; break; }
                        if (overlap < depth) { depth = overlap; axis = k; }
                    }
                    if (axis < 0)
                        continue;
                    Vector3 normal = Vector3.zero;
                    normal[axis] = ba.center[axis] < bb.center[axis] ? -1f : 1f;
                    body.transform.position += normal * depth;
                    body.StopAlong(normal);
                }
            }
        }

        static bool Touch(Bounds a, Bounds b, float margin)
        {
            Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
            for (int k = 0; k < 3; k++)
                if (amin[k] > bmax[k] + margin || bmin[k] > amax[k] + margin)
                    return false;
            return true;
        }

        static long Key(Collider a, Collider b)
        {
            long x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? (x << 32) ^ (y & 0xffffffffL) : (y << 32) ^ (x & 0xffffffffL);
        }

        /// <summary>Sends the message about `other` to `self`'s object, and to its body's object when that is another one.</summary>
        static void Send(string message, Collider self, Collider other, bool trigger)
        {
            if (self == null || other == null)
                return;
            object arg = trigger ? (object)other : new Collision(other);
            GameObject go = self.gameObject;
            Rigidbody body = self.attachedRigidbody;
            go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            if (body != null && body.gameObject != go && body.gameObject != null)
                body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }
    }
}
