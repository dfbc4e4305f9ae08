// Stand-in for Unity physics (UnityEngine): the world that each fixed step moves the free bodies, keeps them out
// of static colliders, and sends OnTriggerEnter/Stay/Exit and OnCollisionEnter/Stay/Exit where colliders overlap;
// and the sweeps behind Physics.SphereCast and CapsuleCast. Plain geometry: spheres and capsules are a segment
// with a radius, boxes are oriented boxes, all in world space from their transforms.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    internal static class PhysicsWorld
    {
        const float SleepSpeed = 0.1f;   // below this a free body comes to rest (Unity's default sleep threshold)
        const float Touch = 1e-4f;       // colliders this close count as touching

        static bool registered;
        static int nextId;
        static Dictionary<long, Contact> contacts = new Dictionary<long, Contact>();

        class Contact { public Collider a, b; public bool trigger; }

        internal static void Register()
        {
            if (registered) return;
            registered = true;
            Engine.FixedStepHook += Step;
            Host.ResetHooks += () => { contacts.Clear(); queryColliders = null; };
        }

        static bool Valid(Collider c) =>
            !c.destroyed && c.enabled && c.gameObject.IsLive && c.gameObject.activeInHierarchy;

        static List<T> Live<T>() where T : Component
        {
            var list = new List<T>();
            foreach (GameObject go in Engine.LiveObjects())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is T t && !c.destroyed) list.Add(t);
            return list;
        }

        static bool Dynamic(Rigidbody rb) => rb != null && !rb.isKinematic;

        // ---------------------------------------------------------------- the fixed step
        static void Step()
        {
            float dt = Time.fixedDeltaTime;
            foreach (Rigidbody rb in Live<Rigidbody>())
            {
                if (rb.isKinematic) continue;
                Vector3 v = rb.linearVelocity * MathF.Max(0f, 1f - dt * rb.linearDamping);
                if (v.sqrMagnitude < SleepSpeed * SleepSpeed) v = Vector3.zero;
                rb.linearVelocity = v;
                if (v.sqrMagnitude > 0f) rb.transform.position += v * dt;
            }

            List<Collider> cols = Live<Collider>().Where(c => c.enabled).ToList();
            List<Rigidbody> bodies = cols.Select(c => c.attachedRigidbody).ToList();
            List<Shape> shapes = cols.Select(Shape.Of).ToList();
            if (KeepOutOfStatics(cols, bodies, shapes)) shapes = cols.Select(Shape.Of).ToList();

            var now = new Dictionary<long, Contact>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Rigidbody ra = bodies[i], rb = bodies[j];
                    if (ra == null && rb == null || ra != null && ra == rb) continue;
                    bool trigger = cols[i].isTrigger || cols[j].isTrigger;
                    if (!trigger && !Dynamic(ra) && !Dynamic(rb)) continue; // collisions need a body that moves freely
                    if (!shapes[i].Near(shapes[j]) || Distance(shapes[i], shapes[j], out _, out _) > Touch) continue;
                    now[Key(cols[i], cols[j])] = new Contact { a = cols[i], b = cols[j], trigger = trigger };
                }

            Dictionary<long, Contact> before = contacts;
            contacts = now;
            // Enter for new pairs, Exit for gone ones, then Stay: for every trigger pair (Unity keeps its trigger pairs
            // and sends them all Stay each step, new ones too), for collision pairs from their second step
            foreach (var pair in now)
                if (!before.ContainsKey(pair.Key)) Send(pair.Value, "Enter");
            foreach (var pair in before)
                if (!now.ContainsKey(pair.Key)) Send(pair.Value, "Exit");
            foreach (var pair in now)
                if (pair.Value.trigger || before.ContainsKey(pair.Key)) Send(pair.Value, "Stay");
        }

        static long Key(Collider a, Collider b)
        {
            if (a.physicsId == 0) a.physicsId = ++nextId;
            if (b.physicsId == 0) b.physicsId = ++nextId;
            int lo = Math.Min(a.physicsId, b.physicsId), hi = Math.Max(a.physicsId, b.physicsId);
            return ((long)lo << 32) | (uint)hi;
        }

        // A free body's sphere or capsule that sinks into a static collider (one with no Rigidbody) is pushed back
        // out and loses the velocity into it (no bounce), so walls hold the ball. Bodies pass through each other.
        // Parents first, each shape read afresh: a body held under another (the ball a player carries) is moved
        // with its parent's push before its own, so it ends touching the wall rather than a little off it.
        static bool KeepOutOfStatics(List<Collider> cols, List<Rigidbody> bodies, List<Shape> shapes)
        {
            bool moved = false;
            foreach (int i in Enumerable.Range(0, cols.Count).OrderBy(k => cols[k].transform.Depth))
            {
                Rigidbody rb = bodies[i];
                if (!Dynamic(rb) || cols[i].isTrigger || shapes[i].box) continue;
                shapes[i] = Shape.Of(cols[i]);
                for (int j = 0; j < cols.Count; j++)
                {
                    if (bodies[j] != null || cols[j].isTrigger || !shapes[i].Near(shapes[j])) continue;
                    if (!Penetration(shapes[i], shapes[j], out Vector3 n, out float depth)) continue;
                    rb.transform.position += n * depth;
                    float into = Vector3.Dot(rb.linearVelocity, n);
                    if (into < 0f) rb.linearVelocity -= into * n;
                    shapes[i] = Shape.Of(cols[i]);
                    moved = true;
                }
            }
            return moved;
        }

        static bool Penetration(Shape s, Shape t, out Vector3 n, out float depth)
        {
            n = Vector3.zero;
            float d = Distance(s, t, out Vector3 ps, out Vector3 pt);
            depth = -d;
            if (d >= 0f) return false;
            Vector3 away = ps - pt;
            if (away.sqrMagnitude > 1e-10f) { n = away.normalized; return true; }
            if (!t.box) return false;
            // the core is inside the box: out through the nearest face
            Vector3 local = ps - t.c;
            float best = float.MaxValue;
            for (int k = 0; k < 3; k++)
            {
                float along = Vector3.Dot(local, t.Axis(k));
                float gap = t.Half(k) - MathF.Abs(along);
                if (gap < best) { best = gap; n = t.Axis(k) * (along < 0 ? -1f : 1f); }
            }
            depth = best + s.r;
            return true;
        }

        // As Unity: trigger messages go to the collider's object and to its Rigidbody's object, collision messages
        // to the Rigidbody's object (the collider's when it has none); to every script there, disabled ones too.
        // The other side gets the same with the roles turned.
        static void Send(Contact c, string phase)
        {
            if (c.trigger)
            {
                Deliver(c.a, "OnTrigger" + phase, c.b, c.b, true);
                Deliver(c.b, "OnTrigger" + phase, c.a, c.a, true);
            }
            else
            {
                Deliver(c.a, "OnCollision" + phase, c.b, new Collision { collider = c.b, body = c.b.attachedRigidbody }, false);
                Deliver(c.b, "OnCollision" + phase, c.a, new Collision { collider = c.a, body = c.a.attachedRigidbody }, false);
            }
        }

        static void Deliver(Collider self, string message, Collider other, object arg, bool toCollider)
        {
            if (!Valid(self) || !Valid(other)) return;
            Rigidbody rb = self.attachedRigidbody;
            var targets = new List<GameObject>();
            if (toCollider || rb == null) targets.Add(self.gameObject);
            if (rb != null && !targets.Contains(rb.gameObject)) targets.Add(rb.gameObject);
            foreach (GameObject go in targets)
                foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                    if (!mb.destroyed && go.IsLive && go.activeInHierarchy) Engine.Invoke(mb, message, arg);
        }

        // ---------------------------------------------------------------- sweeps
        // The closest collider that the segment p1..p2 with radius r meets moving along dir, up to maxDistance;
        // one it already overlaps at the start is not hit, as in Unity.
        internal static bool Sweep(Vector3 p1, Vector3 p2, float r, Vector3 dir, out RaycastHit hit, float maxDistance, int layerMask, QueryTriggerInteraction qti)
        {
            hit = default;
            Vector3 d = dir.normalized;
            if (d.sqrMagnitude == 0f || maxDistance <= 0f) return false;
            float max = float.IsInfinity(maxDistance) ? 1e5f : maxDistance;
            bool hitTriggers = qti == QueryTriggerInteraction.Collide || qti == QueryTriggerInteraction.UseGlobal && Physics.queriesHitTriggers;
            var mover = Shape.Segment(p1, p2, r);
            float best = float.MaxValue;
            foreach (Collider col in QueryColliders())
            {
                if (!Valid(col) || (layerMask & (1 << col.gameObject.layer)) == 0 || col.isTrigger && !hitTriggers) continue;
                Shape target = Shape.Of(col);
                if (DistanceToSegment(target.boundC, mover.boundC, mover.boundC + d * max) > mover.boundR + target.boundR) continue;
                float F(float t) => Distance(mover.Moved(d * t), target, out _, out _);
                // along a straight sweep the gap is convex in the distance moved: one that starts closed, or that
                // does not shrink at once, is not hit; else the hit is the first zero before the gap's lowest point
                float f0 = F(0f);
                if (f0 <= 0f || F(max * 1e-4f) >= f0) continue;
                float b = max;
                if (F(max) > 0f)
                {
                    b = Lowest(F, 0f, max);
                    if (F(b) > 0f) continue;
                }
                float a = 0f;
                for (int k = 0; k < 24; k++)
                {
                    float m = (a + b) / 2f;
                    if (F(m) > 0f) a = m; else b = m;
                }
                if (b >= best) continue;
                best = b;
                Distance(mover.Moved(d * b), target, out Vector3 ps, out Vector3 pt);
                Vector3 n = (ps - pt).normalized;
                hit = new RaycastHit { collider = col, distance = b, point = pt + n * target.r };
            }
            return best < float.MaxValue;
        }

        // The lowest point of a convex function on [lo, hi] (golden-section search).
        static float Lowest(Func<float, float> f, float lo, float hi)
        {
            const float g = 0.618034f;
            float x1 = hi - g * (hi - lo), x2 = lo + g * (hi - lo), f1 = f(x1), f2 = f(x2);
            for (int k = 0; k < 30; k++)
            {
                if (f1 <= f2) { hi = x2; x2 = x1; f2 = f1; x1 = hi - g * (hi - lo); f1 = f(x1); }
                else { lo = x1; x1 = x2; f1 = f2; x2 = lo + g * (hi - lo); f2 = f(x2); }
            }
            return (lo + hi) / 2f;
        }

        // The colliders the queries see: gathered once per frame and fixed step (their shapes are read at each
        // query), as Unity's queries see the physics scene of the last update.
        static List<Collider> queryColliders;
        static (int, float, float) queryStamp;
        static List<Collider> QueryColliders()
        {
            var stamp = (Time.frameCount, Time.fixedTime, Time.unscaledTime);
            if (queryColliders == null || queryStamp != stamp) { queryColliders = Live<Collider>(); queryStamp = stamp; }
            return queryColliders;
        }

        // ---------------------------------------------------------------- geometry
        internal struct Shape
        {
            public bool box;
            public Vector3 a, b; public float r;                  // sphere and capsule: segment a..b, radius r
            public Vector3 c, h, x, y, z;                         // box: centre, half size, axes
            public Vector3 boundC; public float boundR;           // a sphere around it

            public Vector3 Axis(int k) => k == 0 ? x : k == 1 ? y : z;
            public float Half(int k) => k == 0 ? h.x : k == 1 ? h.y : h.z;

            public static Shape Segment(Vector3 a, Vector3 b, float r) =>
                new Shape { a = a, b = b, r = r, boundC = (a + b) / 2f, boundR = (b - a).magnitude / 2f + r };

            public Shape Moved(Vector3 by)
            {
                Shape s = this;
                s.a += by; s.b += by; s.c += by; s.boundC += by;
                return s;
            }

            // a quick test before the exact one: the bounding spheres meet, and a box meets the other's sphere
            public bool Near(Shape o)
            {
                if ((boundC - o.boundC).magnitude > boundR + o.boundR + Touch) return false;
                if (box && !o.box) return (o.boundC - ClosestOnBox(o.boundC, this)).magnitude <= o.boundR + Touch;
                if (o.box && !box) return (boundC - ClosestOnBox(boundC, o)).magnitude <= boundR + Touch;
                return true;
            }

            public static Shape Of(Collider col)
            {
                Transform t = col.transform;
                Vector3 s = t.lossyScale; s = new Vector3(MathF.Abs(s.x), MathF.Abs(s.y), MathF.Abs(s.z));
                Quaternion q = t.rotation;
                switch (col)
                {
                    case SphereCollider sc:
                        {
                            Vector3 p = t.TransformPoint(sc.center);
                            return Segment(p, p, sc.radius * MathF.Max(s.x, MathF.Max(s.y, s.z)));
                        }
                    case CapsuleCollider cc:
                        {
                            int k = Math.Clamp(cc.direction, 0, 2);
                            Vector3 axis = k == 0 ? Vector3.right : k == 1 ? Vector3.up : Vector3.forward;
                            float along = k == 0 ? s.x : k == 1 ? s.y : s.z;
                            float across = k == 0 ? MathF.Max(s.y, s.z) : k == 1 ? MathF.Max(s.x, s.z) : MathF.Max(s.x, s.y);
                            float r = cc.radius * across;
                            float half = MathF.Max(0f, cc.height * along / 2f - r);
                            Vector3 p = t.TransformPoint(cc.center), w = (q * axis).normalized * half;
                            return Segment(p - w, p + w, r);
                        }
                    case BoxCollider bc:
                        {
                            Vector3 h = Vector3.Scale(bc.size, s) / 2f;
                            h = new Vector3(MathF.Abs(h.x), MathF.Abs(h.y), MathF.Abs(h.z));
                            Vector3 c = t.TransformPoint(bc.center);
                            return new Shape { box = true, c = c, h = h, x = q * Vector3.right, y = q * Vector3.up, z = q * Vector3.forward, boundC = c, boundR = h.magnitude };
                        }
                }
                throw new NotSupportedException(col.GetType().Name);
            }
        }

        // The gap between two shapes' surfaces (below 0: they overlap), with the closest points of their cores.
        static float Distance(Shape s, Shape t, out Vector3 ps, out Vector3 pt)
        {
            if (!s.box && !t.box) return SegmentSegment(s.a, s.b, t.a, t.b, out ps, out pt) - s.r - t.r;
            if (!s.box) return SegmentBox(s, t, out ps, out pt) - s.r;
            if (!t.box) return SegmentBox(t, s, out pt, out ps) - t.r;
            ps = s.c; pt = t.c;
            return BoxesOverlap(s, t) ? -1f : 1f;
        }

        static float SegmentSegment(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2, out Vector3 c1, out Vector3 c2)
        {
            Vector3 d1 = q1 - p1, d2 = q2 - p2, r = p1 - p2;
            float a = Vector3.Dot(d1, d1), e = Vector3.Dot(d2, d2), f = Vector3.Dot(d2, r);
            float s, t;
            if (a <= 1e-12f && e <= 1e-12f) { s = t = 0f; }
            else if (a <= 1e-12f) { s = 0f; t = Math.Clamp(f / e, 0f, 1f); }
            else
            {
                float c = Vector3.Dot(d1, r);
                if (e <= 1e-12f) { t = 0f; s = Math.Clamp(-c / a, 0f, 1f); }
                else
                {
                    float b = Vector3.Dot(d1, d2), denom = a * e - b * b;
                    s = denom > 1e-12f ? Math.Clamp((b * f - c * e) / denom, 0f, 1f) : 0f;
                    t = (b * s + f) / e;
                    if (t < 0f) { t = 0f; s = Math.Clamp(-c / a, 0f, 1f); }
                    else if (t > 1f) { t = 1f; s = Math.Clamp((b - c) / a, 0f, 1f); }
                }
            }
            c1 = p1 + d1 * s; c2 = p2 + d2 * t;
            return (c1 - c2).magnitude;
        }

        static Vector3 ClosestOnBox(Vector3 p, Shape box)
        {
            Vector3 local = p - box.c, result = box.c;
            for (int k = 0; k < 3; k++)
                result += box.Axis(k) * Math.Clamp(Vector3.Dot(local, box.Axis(k)), -box.Half(k), box.Half(k));
            return result;
        }

        // The distance from a segment to a box is convex along the segment: find its lowest point.
        static float SegmentBox(Shape seg, Shape box, out Vector3 ps, out Vector3 pb)
        {
            float D(float u) { Vector3 p = seg.a + (seg.b - seg.a) * u; return (p - ClosestOnBox(p, box)).magnitude; }
            float u = (seg.b - seg.a).sqrMagnitude > 1e-12f ? Lowest(D, 0f, 1f) : 0f;
            ps = seg.a + (seg.b - seg.a) * u;
            pb = ClosestOnBox(ps, box);
            return (ps - pb).magnitude;
        }

        // Separating axes: the boxes' faces and the crossings of their edges.
        static bool BoxesOverlap(Shape p, Shape q)
        {
            Vector3 between = q.c - p.c;
            var axes = new List<Vector3>();
            for (int i = 0; i < 3; i++) { axes.Add(p.Axis(i)); axes.Add(q.Axis(i)); }
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++) axes.Add(Vector3.Cross(p.Axis(i), q.Axis(j)));
            foreach (Vector3 l in axes)
            {
                if (l.sqrMagnitude < 1e-10f) continue;
                float rp = 0f, rq = 0f;
                for (int k = 0; k < 3; k++)
                {
                    rp += p.Half(k) * MathF.Abs(Vector3.Dot(p.Axis(k), l));
                    rq += q.Half(k) * MathF.Abs(Vector3.Dot(q.Axis(k), l));
                }
                if (MathF.Abs(Vector3.Dot(between, l)) > rp + rq + Touch) return false;
            }
            return true;
        }

        static float DistanceToSegment(Vector3 p, Vector3 a, Vector3 b) => SegmentSegment(p, p, a, b, out _, out _);
    }
}
