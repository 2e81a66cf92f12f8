// Stand-in for the Unity engine's player loop and its plain physics: one frame of the life cycle
// for the host to run, axis-aligned box colliders, raycasts and trigger/collision enters.
// Bodies are not moved by physics. Not Unity's code; written from the game's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        class Pending
        {
            public MonoBehaviour owner;
            public IEnumerator routine;
            public Action action;
            public float due;
        }

        static List<Pending> pending = new List<Pending>();

        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            // In this stub, a yield of anything other than WaitForSeconds waits zero seconds, so a
            // routine started in Update resumes later in the same frame. In Unity, yield return
            // null waits for the next frame.
            if (routine.MoveNext())
                Schedule(owner, (routine.Current as WaitForSeconds)?.seconds ?? 0f, routine, null);
        }

        internal static void Schedule(MonoBehaviour owner, float delay, IEnumerator routine, Action action) =>
            pending.Add(new Pending { owner = owner, routine = routine, action = action, due = Time.time + delay });

        // Clears every object and all engine state, as a fresh start of the program.
        public static void Reset()
        {
            foreach (GameObject go in GameObject.all.ToList())
                Object.DestroyImmediate(go);
            pending.Clear();
            Physics.contacts.Clear();
            SceneManager.pending = null;
            Time.time = 0f;
            Time.timeScale = 1f;
            Input.mouseHeld = false;
            Application.quitRequested = false;
        }

        public static void Frame()
        {
            Time.time += Time.deltaTime;
            SceneManager.Load();
            foreach (MonoBehaviour b in Behaviours())
                if (b && !b.awoken && b.gameObject.activeInHierarchy)
                {
                    b.awoken = true;
                    b.Call("Awake");
                }
            foreach (MonoBehaviour b in Behaviours())
                if (Active(b) && b.awoken && !b.started)
                {
                    b.started = true;
                    b.Call("Start");
                }
            Physics.Step();
            foreach (MonoBehaviour b in Behaviours())
                if (Active(b) && b.started)
                    b.Call("Update");
            foreach (Pending p in pending.Where(p => p.due <= Time.time).ToList())
            {
                pending.Remove(p);
                // In this stub, only a destroyed owner drops its routines and Invoke calls. Unity
                // also stops an object's coroutines when the object is deactivated.
                if (!p.owner)
                    continue;
                if (p.action != null)
                    p.action();
                else
                    Resume(p.owner, p.routine);
            }
            foreach (MonoBehaviour b in Behaviours())
                if (Active(b) && b.started)
                    b.Call("LateUpdate");
        }

        static List<MonoBehaviour> Behaviours() => GameObject.all.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
        static bool Active(MonoBehaviour b) => b && b.enabled && b.gameObject.activeInHierarchy;
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1f, 1f, 1f);
        internal Vector3 min => transform.position - size / 2f;
        internal Vector3 max => transform.position + size / 2f;
    }

    public class Collision
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public enum ForceMode
    {
        Impulse
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public Vector3 velocity;

        // A unit mass: an impulse adds to the velocity as it is.
        public void AddForce(Vector3 force, ForceMode mode) => velocity = velocity + force;
    }

    public static class Physics
    {
        internal static HashSet<(BoxCollider, BoxCollider)> contacts = new HashSet<(BoxCollider, BoxCollider)>();

        static List<BoxCollider> Boxes() => Object.FindObjectsOfType<BoxCollider>().ToList();

        // The nearest box the ray meets within maxDistance; a box it starts inside is passed over.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            Vector3 d = direction.normalized;
            float best = maxDistance;
            foreach (BoxCollider box in Boxes())
            {
                Vector3 lo = box.min, hi = box.max;
                float near = 0f, far = best;
                bool inside = true;
                for (int k = 0; k < 3; k++)
                {
                    inside &= origin[k] > lo[k] && origin[k] < hi[k];
                    if (Math.Abs(d[k]) < 1e-6f)
                    {
                        if (origin[k] < lo[k] || origin[k] > hi[k])
                            far = -1f;
                        continue;
                    }
                    float t1 = (lo[k] - origin[k]) / d[k], t2 = (hi[k] - origin[k]) / d[k];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (!inside && near <= far)
                {
                    best = near;
                    hitInfo.collider = box;
                }
            }
            return hitInfo.collider != null;
        }

        // Every enter of a step is found before any is sent, so a handler's change counts from the next step.
        internal static void Step()
        {
            List<BoxCollider> boxes = Boxes();
            List<(BoxCollider a, BoxCollider b, bool trigger)> enters = new List<(BoxCollider, BoxCollider, bool)>();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    BoxCollider a = boxes[i], b = boxes[j];
                    bool overlap = true;
                    for (int k = 0; k < 3; k++)
                        overlap &= a.min[k] < b.max[k] && b.min[k] < a.max[k];
                    if (!overlap)
                        contacts.Remove((a, b));
                    else if (contacts.Add((a, b)))
                        enters.Add((a, b, a.isTrigger || b.isTrigger));
                }
            foreach ((BoxCollider a, BoxCollider b, bool trigger) in enters)
            {
                // In this stub, enters fire whether or not either object has a Rigidbody. Unity
                // sends trigger and collision messages only when one of the pair has a Rigidbody.
                if (trigger)
                {
                    Send(a, "OnTriggerEnter", b);
                    Send(b, "OnTriggerEnter", a);
                }
                else
                {
                    Send(a, "OnCollisionEnter", new Collision { gameObject = b.gameObject });
                    Send(b, "OnCollisionEnter", new Collision { gameObject = a.gameObject });
                }
            }
        }

        static void Send(Component to, string message, object argument)
        {
            foreach (MonoBehaviour b in to.gameObject.components.OfType<MonoBehaviour>().ToList())
                if (b && b.awoken)
                    b.Call(message, argument);
        }
    }
}
